/*
 * Nests a private enum in the form listing address levels, property through protocol, then all.
 */
using System.Windows.Forms;


using Fensavan;
using Newtonsoft.Json;







namespace Instant_Client
{
    public partial class Form_InstantClient : FensavanForm
    {
        private enum AddrHierarchy { property, device, server, subsystem, context, protocol, all };
    }
}
