/*
 * Defines an oval shape control for the toolbox. The constructor sets the base shape type to oval,
 * and the properties pass hot spot and trip log settings through to the base FensavanShape
 * members.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Fensavan
{
	[
		ToolboxItem(true),
		ToolboxBitmap(typeof(FensavanOval), "Oval"),
	]
	public partial class FensavanOval : FensavanShape
	{
		/// <summary>
		/// Marked non-browsable so it stays out of the property grid and IntelliSense; no code in
		/// this class reads the value.
		/// </summary>
		[Category("Fensavan.Display"),
			Browsable(false),
			EditorBrowsable(EditorBrowsableState.Never)
		]
		public int CornerRadius
		{
			get;
			set;
		}

		[Category("Fensavan.Display"),
			Description("get/set hot spot parameters"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public FensavanSpot Spot
		{
			get { return getFensavanHotSpot(); }
			set { setFensavanHotSpot(value); }
		}

		[Category("Fensavan.Display"),
			Description("Determines whether treshold violations are added to the application's trip log"),
		]
		public bool AddToTripLog
		{
			get { return needsTripLogSetting; }
			set { setNeedsTripLog(value); }
		}

		public FensavanOval()
			: base()
		{
			InitializeComponent();

			setShapeType(ShapeTypes.oval);
		}
	}
}
