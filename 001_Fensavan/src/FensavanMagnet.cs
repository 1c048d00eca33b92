using System.ComponentModel;

namespace Fensavan
{
    // Controls that the link dialog (LinkProperties) and the shape information form tell apart by
    // type only; they draw and link as their base classes do.

    [ToolboxItem(true)]
    public class FensavanMagnet : FensavanShape { }

    [ToolboxItem(true)]
    public class FensavanTriangle : FensavanShape { }

    [ToolboxItem(true)]
    public class FensavanValve : FensavanShape { }

    [ToolboxItem(true)]
    public class FensavanComboBox : FensavanUserComponent { }
}
