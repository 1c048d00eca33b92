/*
 * Collects, inside the partial chart class, the delegate types and enums the chart's other code
 * refers to: an options event handler, delegates for drawing, screen clearing and list box updates
 * grouped as multi-threading delegates, and event delegates for mouse, zoom, autoscale and
 * annotation notifications. The enums name the chart's autoscale, zoom, scaling, lock, cursor,
 * histogram, legend and colour-step modes.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Fensavan;
using Fensavan.FensavanChartUtil;
using System.Diagnostics;

namespace Fensavan{
	public partial class FensavanChart: FensavanUserComponent, INotifyPropertyChanged
	{
		#region INotify handler region
				public delegate void showMoreOptionsEventHandler(object sender, EventArgs e);
		#endregion

		#region enum region
			public enum AutoScaleMode {off, once, always, peak_hold};
			/// <summary>
			/// The values work as bits: 1 is x, 2 is y and 3 is both (1|2), and each buffered
			/// variant adds 4, so x_axis is 5, y_axis 6 and xy_axes 7, while none is 0.
			/// </summary>
			public enum FensavanZoomModes {none=0,x_axis_unbuffered=1,y_axis_unbuffered=2,xy_axes_unbuffered=3,x_axis=5,y_axis=6,xy_axes=7}
			/// <summary>
			/// ScaleMode is internal, so code outside the assembly cannot name it, unlike the
			/// public enums around it.
			/// </summary>
			internal enum ScaleMode{none, keep_limits, full}
			public enum LockScreenMode {probe=-1,unlocked=0,locked=1 };
			public enum LeadingEdgeCursor {none, horizontal, vertical, both};
			public enum HistogramPositionEnum {left_adjusted, centered, right_adjusted};
			public enum LegendLocation {upper_right, upper_left, lower_right, lower_left, bottom, top}
			public enum ColorIncrement {none, lighter, darker, dramatic}
		#endregion

		#region interface callback information region
			#region multi-threading delegates
				internal delegate void prepareDrawDelegate (bool repaintable, int hDisp);
				private delegate void clearTheScreenDelegate (bool isUsingTextBox);
				private delegate void clearListTextBoxDelegate ();
				public delegate void addItemsToListBoxDelegate (string[] lines);
			#endregion

			#region event delegates
				/// <summary>
				/// Public mouse and zoom delegates all take an FensavanEvent, so every chart mouse
				/// handler shares one argument type.
				/// </summary>
				public delegate void fensavanMouseMove (object sender, FensavanEvent e);
				public delegate void fensavanMouseExit (object sender, FensavanEvent e);
				public delegate void fensavanMouseEnter (object sender, FensavanEvent e);
				public delegate void fensavanMouseClick (object sender, FensavanEvent e);
				public delegate void fensavanMouseDoubleClick (object sender, FensavanEvent e);
				public delegate void fensavanMouseDragged (object sender, FensavanEvent e);
				public delegate void fensavanMousePressed (object sender, FensavanEvent e);
				/// <summary>
				/// Unlike the other event delegates here, this one carries an
				/// FensavanAutoScaleEvent rather than an FensavanEvent.
				/// </summary>
				public delegate void fensavanAutoScaleEvent (object sender, FensavanAutoScaleEvent e);
				public delegate void fensavanMouseZoom (object sender, FensavanEvent e);
				public delegate void fensavanAnnotationClick (object sender, FensavanEvent e);
			#endregion
		#endregion
	}
}
