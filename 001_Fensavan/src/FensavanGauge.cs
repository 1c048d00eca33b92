using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using FensavanTransport;

namespace Fensavan
{
	/// <summary>
	/// Fensavan gauge control
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmapAttribute(typeof(System.Windows.Forms.ProgressBar))]
	public class FensavanGauge : Fensavan.FensavanUserComponent
	{
		#region designer variables

		private Label descLabel = new Label();
		private Label valueLabel = new Label();
		private Label unitLabel = new Label();

		private Pen scalePen;
		private SolidBrush barBackBrush;
		private SolidBrush barForeBrush;
		private SolidBrush needleBrush;
		private SolidBrush refBrush;
		
		private Color barBack_Color = Color.White;
		private Color barFore_Color = Color.FromArgb(100,100,100);
		private Color needle_Color = Color.DarkBlue;
		private Color ref_Color = Color.FromArgb(100,100,100);
		private Color warnBack_Color = Color.Yellow;
		private Color errorBack_Color = Color.Red;
		
		private double maxValue = 100;
		private double minValue;
		private double actValue;
		private double oldValue;
		private double thresholdHigh = MAX_THRESHOLD;
		private double thresholdLow = -MAX_THRESHOLD;
		private double refValue = -1E100;
		
		private int xStart = 20;
		private int barTicksValue  = -1;
		private int oldTicks = 10;
		private int bWidth;
		private int bHeight;
		private int lastLinkStatus = 39321;

		private bool showHead = true;
		private bool showTickVal = true;
		private bool showSubTickLines = true;
		private bool isLogScale = false;
		
		private RegionOfInterest roi1;
		private RegionOfInterest roi2;
		
		private orientationEnum ori;
		
		private FensavanGaugeContextMenu cm;

		// set these flags to 'true' to allow mutliple instances of the control panel applications with multiple instances of this control.
		// use 'SetControlPanel(newName)' to then change the application to be shown
		internal bool allowMultipleControlPanels = false;
		protected internal string ctrlApps = "";
		internal string ctrlAppsText = "";
		internal string[] ctrlApp = new string[] {"","","",""};
		internal string[] ctrlAppText = new string[] {"Control Panel","","",""};
		internal Form[] ctrlFrm = new Form[] { null, null, null, null };

		#endregion
		
		#region define events and enums
		
		public FensavanGauge() : base()
		{
			
			InitializeComponent();
			
			roi1 = new RegionOfInterest(this);
			roi2 = new RegionOfInterest(this);
			
			SetDefaultUpdater(new FensavanUserComponent.defaultUpdaterType(defaultUpdate));
			// all dragndrop are allowed by default (Define where drag'n'drop is allowed)
			allowDragAndDrop(new Control[] {this});
			setControlsList(new Control[] {this, valueLabel, descLabel, unitLabel}, true);					

			applyToolTipText(valueLabel, "the current value");
			
			SetLateInitializerProlog(new FensavanUserComponent.lateInitializerPrologDelegate(initTransportInfo));
			StartLateInitialization();

			//contextmenu
			cm = new FensavanGaugeContextMenu(this);
			this.ContextMenu = cm;
		}
		public enum orientationEnum
		{
			Horizontal,
			Vertical,
		}
		public enum regionChangedEnum
		{
			Warn1_IN_MIN,
			Warn1_OUT_MIN,
			Warn1_IN_MAX,
			Warn1_OUT_MAX,
			Warn2_IN_MIN,
			Warn2_OUT_MIN,
			Warn2_IN_MAX,
			Warn2_OUT_MAX,
		}
		public delegate void regionChangedEventHandler(object sender, RegionChangedEventArgs e);

		// set "value" string to be shown in the control panel menu
		// allow up to 4 strings in the form: string1;string2;string3;string4
		public void SetControlPanel(string value)
		{
			if (value == null)
			{
				value = "";
			}
			ctrlApps = value;

			// Empty entries are dropped before copying. Slots beyond the supplied entries keep
			// their previous strings. More than four entries do not fit the four-slot array, and
			// CopyTo throws.
			value.Split(new char[] {';'}, StringSplitOptions.RemoveEmptyEntries).CopyTo(ctrlApp,0);

			if (cm != null)
			{
				for (int i=0; i<4; i++)
				{
					// Only empty slots are hidden here. Visibility is decided again on each
					// right-click, where an attached Form also counts.
					if (ctrlApp[i].Length == 0)
					{
						cm.ctrl[i].Visible = false;
					}
				}
			}
		}

		// set "value" string to be used as menu text to launch the inputted control panel application
		// allow up to 4 strings in the form: string1;string2;string3;string4
		public void SetControlPanelText(string value)
		{
			if (value == null)
			{
				value = "";
			}
			ctrlAppsText = value;

			// Menu texts fill the slots in order, as the application names do. Unsupplied slots
			// keep their earlier text.
			value.Split(new char[] {';'}, StringSplitOptions.RemoveEmptyEntries).CopyTo(ctrlAppText,0);

			if (cm != null)
			{
				for (int i=0; i<4; i++)
				{
					cm.ctrl[i].Text = ctrlAppText[i];
				}
			}
		}

		// set "value" Form to be used in the first slot menu item
		public void SetControlPanel(Form value)
		{
			ctrlFrm[0] = value;
		}

		// set "value" Form to be used in the indicate menu item
		public void SetControlPanel(Form value, int index)
		{
			// Indexes outside the four slots are ignored silently.
			if (index < 0 || index > (ctrlFrm.Length - 1))
			{
				return;
			}
			ctrlFrm[index] = value;
		}

		#endregion define events and enums
		
		#region component initializer, big time!

		/// <summary>
		/// assembles all visible components at runtime
		/// </summary>
		private void InitializeComponent()
		{

			Size = new Size(275,95);
			MinimumSize = new Size(100,90);
			DoubleBuffered = true;
			
			descLabel.Location = new System.Drawing.Point(1, 5);
			descLabel.Font = new Font(FontFamily.GenericSansSerif,8.25F,FontStyle.Bold);
			descLabel.Text = "description";
			descLabel.AutoSize = true;
			descLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
			
			valueLabel.Text = "0.00";
			valueLabel.Location = new System.Drawing.Point(0 ,Height - 30);
			valueLabel.AutoSize = true;
			valueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			valueLabel.Size = new System.Drawing.Size(this.Width / 2,30);
			valueLabel.Anchor = AnchorStyles.Bottom;
			
			unitLabel.Text = "unit";
			unitLabel.Location = new System.Drawing.Point(this.Width / 2, Height - 30);
			unitLabel.AutoSize = true;
			unitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			unitLabel.Size = new System.Drawing.Size(this.Width / 2,30);
			unitLabel.Anchor = AnchorStyles.Bottom;
			
			barBackBrush = new SolidBrush(barBack_Color);
			barForeBrush = new SolidBrush(barFore_Color);
			needleBrush = new SolidBrush(needle_Color);
			refBrush = new SolidBrush(ref_Color);

			Controls.Add(valueLabel);
			Controls.Add(unitLabel);
			Controls.Add(descLabel);
			this.MouseDown+=new MouseEventHandler(fensavanGaugeMouseDown);
		}

		private void fensavanGaugeMouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				thisTT.Hide(this);

				// The menu opens at the cursor position in client coordinates.
				Point p = PointToClient(Cursor.Position);
				int k = 0;
				// set visibility of certain menu items
				for (int i=0; i<4; i++)
				{
					// A slot is shown if it has either an application name or a Form. Shown slots
					// are disabled while the control is ReadOnly.
					if (ctrlApp[i].Length == 0 && ctrlFrm[i] == null)
					{
						cm.ctrl[i].Visible = false;
					}
					else
					{
						k++;
						cm.ctrl[i].Visible = true;
						cm.ctrl[i].Enabled = !(ReadOnly);
					}
				}
				cm.Show(this, p, LeftRightAlignment.Right);
			}
		}

		private void SetShowHeader(bool value)
		{
			// The orientation is reapplied afterwards because the minimum size depends on whether
			// the header is shown.
			if (showHead == value)
				return;
			
			showHead = value;
			if (showHead)
			{
				Controls.Add(valueLabel);
				Controls.Add(unitLabel);
				Controls.Add(descLabel);
			}
			else
			{
				Controls.Remove(valueLabel);
				Controls.Remove(unitLabel);
				Controls.Remove(descLabel);
			}
			setOrientation(ori);
		}

		private void SetShowTickValues(bool value)
		{
			if (showTickVal == value)
				return;
			showTickVal = value;
			this.Refresh();
		}
		private void SetShowSubTicksLines(bool value)
		{
			if (showSubTickLines == value)
				return;
			showSubTickLines = value;
			this.Refresh();
		}

		private void setBarBackColor(Color value)
		{
			if (barBack_Color == value)
				return;
			
			barBack_Color = value;
			barBackBrush.Color = barBack_Color;
			this.Refresh();
		}

		private void setBarForeColor(Color value)
		{
			if (barFore_Color == value)
				return;
			barFore_Color = value;
			barForeBrush.Color = barFore_Color;
			this.Refresh();
		}
		
		private void setNeedleColor(Color value)
		{
			if (needle_Color == value)
				return;
			needle_Color = value;
			needleBrush.Color = needle_Color;
			this.Refresh();
		}

		private void SetRefColor(Color value)
		{
			if (ref_Color == value)
				return;
			
			ref_Color = value;
			refBrush.Color = ref_Color;
			this.Refresh();
		}

		private void setBarTicks(int value)
		{
			if (barTicksValue == value)
				return;

			barTicksValue = value;
			this.Refresh();
		}
		
		private void setThresholdHigh(double value)
		{
			// MAX_THRESHOLD acts as the unset sentinel, so assigning it is ignored and does not
			// reset the limit. Any other value also becomes the scale maximum directly.
			if (value != MAX_THRESHOLD)
			{
				thresholdHigh = value;
				maxValue = value;
				this.Refresh();
			}
		}
		
		private void setThresholdLow(double value)
		{
			// -1E100 acts as the unset sentinel for the minimum, in the same way as the maximum.
			if (value != -MAX_THRESHOLD)
			{
				thresholdLow = value;
				minValue = value;
				this.Refresh();
			}
		}
		
		private void setRefValue(double value)
		{
			if (refValue == value)
				return;
			
			refValue = value;
			this.Refresh();
		}
		
		private void setOrientation(orientationEnum value)
		{
			// Layout is suspended while Size and MinimumSize change, to avoid an intermediate
			// relayout. Changing the orientation always resets the size to its default for that
			// orientation.
			SuspendLayout();
			
			ori = value;
			switch (ori)
			{
				case orientationEnum.Horizontal:
					Size = new Size(275,95);
					if (showHead)
						MinimumSize = new Size(100,90);
					else
						MinimumSize = new Size(100,30);
					setLabelLocations(true);
					break;

				case orientationEnum.Vertical:
					Size = new Size(95,275);
					if (showHead)
						MinimumSize = new Size(70,150);
					else
						MinimumSize = new Size(40,91);
					setLabelLocations(false);
					break;
			}
			ResumeLayout();
			this.Refresh();
		}
		
		private void setLabelLocations(bool isHorizontal)
		{
			// The value label takes half the width when horizontal and two thirds when vertical.
			// The unit label gets the rest of the width.
			int w = isHorizontal ? Width / 2 : 2 * Width / 3;
			valueLabel.Location = new System.Drawing.Point(0 ,Height - 30);
			valueLabel.Size = new System.Drawing.Size(w, 30);
			unitLabel.Location = new System.Drawing.Point(w, Height - 30);
			unitLabel.Size = new System.Drawing.Size(Width - w, 30);
		}
		
		private void setBarValue(double value)
		{
			if (actValue == value)
				return;
			
			actValue = value;
			valueLabel.Text = value.ToString();
			this.Refresh();
		}
		
		private void SetLogScale(bool value)
		{
			if (isLogScale == value)
				return;

			isLogScale = value;
			this.Refresh();
		}
		
		public void applyErrorStatus(string sts, bool applyToTTT)
		{
			valueLabel.Text = sts;
			valueLabel.ForeColor = Color.Red;
			if (applyToTTT)
			{
				applyToolTipText(sts);
			}
		}
		/// <summary>
		/// updates when new data are passed from the transport layer
		/// </summary>
		/// <param name="lnk">Handle of the Acoplink</param>
		private void defaultUpdate(FensavanControl.FensavanLink lnk)
		{
			// This runs for each transport update and does nothing while auto-update is off.
			int linkError;

			if (getAutoUpdate() == false)
				return;
			
			linkError = lnk.GetStatus();

			// always initialize in case of error value, otherwise we would never recover, since transport layer returns same link error all the time
			if (linkError != 0 && ErrorValue.Length == 0)
			{
				applyErrorStatus(lnk.GetStatusString(), (linkError != lastLinkStatus));

				lastLinkStatus = linkError;
				return;
			}

			// When the status changes away from an error, the error tooltip is cleared.
			if (linkError != lastLinkStatus)
			{
				applyToolTipText((string)null);
			}
			
			double val = getValueAsDouble(lnk);

			string sval = null;
			if (getValueAvailableAsNumber())
			{
				sval = getLabelString(val,6);
			}
			else
			{
				sval =  lnk.GetOutputDataAsString()[0];
			}

			// Do some initialization
			if (lnk.GetDisplayId() < 0)
			{
				if (!displaySettingsAcquired)
				{
					initTransportInfo();
				}

				lnk.SetDisplayId(1);

				SetResetValue(val);
				
				applyToolTipText(descLabel, Description);
				
				valueLabel.Text = getLabelString(val,6);
			}
				
			valueLabel.Text = sval;
			valueLabel.ForeColor = Color.Empty;
			try
			{
				// A non-numeric string leaves actValue unchanged, so the needle stays at the last
				// numeric value while the label shows the text.
				actValue = System.Convert.ToDouble(sval);
			}
			catch (FormatException)
			{}
			this.Refresh();

			lastLinkStatus = linkError;
		}
		
		private void initTransportInfo()
		{
			if (IsDesignMode())
			{
				return;
			}

			string[] options = null;
			DisplaySettings displaySettings = null;

			// Without any link attach or update, labels come only from the configured Description
			// and Units.
			if (AutoLinkAttach == false && AutoLinkUpdate == false)
			{
				descLabel.Text = Description;
				unitLabel.Text = Units;

				displaySettingsAcquired = true;

				return;
			}
				
			displaySettings = acquireAndApplyDisplaySettings(LinkAddress, LinkProperty, ref options, false);

			// Stale or missing settings leave displaySettingsAcquired false, so defaultUpdate
			// retries on the next first-time pass.
			if (displaySettings == null || displaySettings.SettingsStale())
			{
				return;
			}
				
			displaySettingsAcquired = true;

			unitLabel.Text = (Units.Length > 0 ? Units : displaySettings.GetYUnits());

			// Limits from the display settings are used only where no explicit
			// Maximum/MinimumValue has been set.
			if (thresholdHigh == MAX_THRESHOLD)
				maxValue = displaySettings.GetYMaximum();
			if (thresholdLow == -MAX_THRESHOLD)
				minValue = displaySettings.GetYMinimum();
			// An equal minimum and maximum is widened to a span of 100, which keeps
			// calcPosFromValue from dividing by zero.
			if (maxValue == minValue)
				maxValue = minValue + 100; //Irgendein (halbwegs sinnvoller) Wert
				
			descLabel.Text = (getIsMCA() && getDisplayAsMCA()) ? getMCADescription() : getDescription();
		}

		#endregion component initializer, big time!
		
		#region paint area
		
		/// <summary>
		/// prepares and rotates the control if necessary
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// The gauge is drawn into an off-screen bitmap and copied onto the control. In
			// vertical mode the bitmap is built with width and height swapped, drawn as if
			// horizontal, then rotated.
			base.OnPaint(e);
			
			Bitmap bm;
			if (ori == orientationEnum.Horizontal)
			{
				if (showHead)
				{
					// These size checks return before the bitmap is built, so its width and height
					// stay positive. With the header shown, 60 px of height are reserved for the
					// labels.
					if (Width < xStart || Height < 70)
						return;
					bm = new Bitmap(Width-10,Height-60,e.Graphics);
				}
				else
				{
					if (Width < xStart || Height < xStart)
						return;
					bm = new Bitmap(Width-1,Height-1,e.Graphics);
				}
			}
			else
			{
				if (showHead)
				{
					if (Width < 70 || Height < 150)
						return;
					// Height and width are swapped here so the horizontal drawing code can be
					// reused; the bitmap is rotated 270 degrees at the end.
					bm = new Bitmap(Height-60,Width-10,e.Graphics);
				}
				else
				{
					if (Width < 40 || Height < 91)
						return;
					bm = new Bitmap(Height-1,Width-1,e.Graphics);
				}
			}

			// bWidth and bHeight are read by every drawing helper and by calcPosFromValue, so they
			// must be set before those are called.
			bWidth = bm.Width;
			bHeight = bm.Height;
			Graphics g = Graphics.FromImage(bm);
			g.SmoothingMode = SmoothingMode.HighQuality;
			Rectangle rect = new Rectangle(0, 0, bWidth-1, bHeight-1);
			
			scalePen = new Pen(barFore_Color,1);

			g.FillRectangle(barBackBrush,rect);
			g.DrawRectangle(scalePen,rect);

			// Regions are drawn first so the scale and needle paint over them. This call also
			// fires WarnRegionChanged, so region events are raised only when the control repaints.
			drawRegionsOfInterest(g,minValue,maxValue);
			drawBarScale(g,minValue,maxValue,barTicksValue);
			drawBarNeedle(g,actValue,minValue,maxValue);

			if (ori == orientationEnum.Vertical)
				bm.RotateFlip(RotateFlipType.Rotate270FlipNone);

			if (showHead)
				e.Graphics.DrawImageUnscaled(bm,5,25);
			else
				e.Graphics.DrawImageUnscaled(bm,0,0);

			g.Dispose();
			bm.Dispose();
			scalePen.Dispose();
		}

		/// <summary>
		/// converts from linear to logarithmic scale
		/// like this, we can reduce the number of conversions needed to a minimum
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private double ConvertToLog(double value)
		{
			// A zero minimum would make Math.Log(max/min) infinite, so it is replaced by 0.1. This
			// writes the field itself, so later paints also use 0.1.
			if (minValue == 0)
				minValue = 0.1;

			// The scale maps the linear range [min,max] onto an exponential curve that hits min at
			// min and max at max. Example: with min 1 and max 100, k = ln(100)/99 ≈ 0.0465, and
			// the position value 50.5 maps to 10.
			double k = Math.Log(maxValue / minValue) / (maxValue - minValue);
			return maxValue / Math.Exp(k * maxValue) * Math.Exp(k * value);
		}

		/// <summary>
		/// converts from logarithmic to linear scale
		/// like this, we can reduce the number of conversions needed to a minimum
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private double ConvertToLin(double value)
		{
			// The same zero-minimum substitution as ConvertToLog keeps the two conversions
			// consistent with each other.
			if (minValue == 0)
				minValue = 0.1;

			double k = Math.Log(maxValue / minValue) / (maxValue - minValue);
			double a = maxValue / Math.Exp(k * maxValue);
			// This is the inverse of ConvertToLog. With min 1 and max 100, the value 10 maps back
			// to about 50.5.
			return -1 * (Math.Log(a / value) / k);
		}

		/// <summary>
		/// we can show subticks, optionally a number of ticks in logarithmic or linear scale
		/// </summary>
		/// <param name="g"></param>
		/// <param name="minValue"></param>
		/// <param name="maxValue"></param>
		/// <param name="ticks"></param>
		private void drawBarScale(Graphics g,double minValue,double maxValue,int ticks)
		{
			// A tick count of 0 draws no ticks, labels or baseline.
			if (ticks == 0)
				return;

			float p1 = xStart;
			float p2 = xStart;
			
			int t = oldTicks;
			
			SizeF strSize = new SizeF();
			
			StringFormat strFormat = new StringFormat();

			if (ticks == -1)
			{
				// In auto mode, one tick is planned per 50 px of usable width. An even count or
				// exactly 1 is accepted; an odd count reuses the last accepted count. Example:
				// bWidth 265 with margin 20 gives 225/50 = 4 ticks.
				int tt = (int)(bWidth - 2 * p1) / 50;
				if (tt % 2 == 0)
				{
					t = tt;
					oldTicks = t;
				}
				else if (tt == 1)
				{
					t = 1;
					oldTicks = t;
				}
				else
				{
					t = oldTicks;
				}
			}
			else
			{
				t = ticks;
			}

			// z is the pixel distance between ticks. The loop draws t+1 ticks so that both ends of
			// the range get one.
			float z = (float)(bWidth - 2 * p1) / (t);
			
			double oldNum = 0;
			for (int i = 0; i < t+1; i++)
			{
				p1 = xStart + i * z;
				
				// Tick values are spaced evenly in linear space. On a log scale they are then
				// mapped through ConvertToLog, so the labels show the logarithmic value at that
				// position.
				double num = (i * Math.Abs(maxValue - minValue) / t) + minValue;
				if (isLogScale)
					num = ConvertToLog(num);
				
				strSize = g.MeasureString(getLabelString(num,6),this.Font);

				if (showTickVal)
				{
					if (ori == orientationEnum.Vertical)
					{
						strFormat.FormatFlags = StringFormatFlags.DirectionVertical;
						g.DrawString(getLabelString(num,6),this.Font,barForeBrush,
						             p1 - strSize.Height/2,bHeight/2 - strSize.Width,strFormat);
					}
					else
					{
						g.DrawString(getLabelString(num,6),this.Font,barForeBrush,
						             p1 - strSize.Width/2,bHeight/2 - this.Font.Height);
					}
				}
				g.DrawLine(scalePen,p1,bHeight/2,p1,bHeight-10);
				if (showSubTickLines)
					drawBarSubTicks(g,p2,p1,oldNum);
				oldNum = num;
				p2 = p1;
			}
			g.DrawLine(scalePen,xStart,bHeight-10,p1,bHeight-10);
		}

		/// <summary>
		/// we can show subticks, optionally a number of ticks in logarithmic or linear scale
		/// </summary>
		/// <param name="g"></param>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <param name="number"></param>
		private void drawBarSubTicks(Graphics g,float p1,float p2,double number)
		{
			
			// Intervals narrower than 15 px get no subticks.
			if (p2 - p1 < 15)
				return;
			
			if (isLogScale == true)
			{
				for (int i = 1; i < 10; i++)
				{
					// On a log scale, subticks are placed at 1..9 times the value of the
					// interval's starting tick, converted back to a linear position.
					double num = ConvertToLin(number * i);
					double pos = calcPosFromValue(num, minValue, maxValue);
					g.DrawLine(scalePen,(float)pos,bHeight / 2 + bHeight / 8,(float)pos,bHeight-10);
				}
			}
			else
			{
				// On a linear scale, each interval is split into 5 equal parts. The part at the
				// current tick is skipped because the main tick line covers it.
				float z = (p2 - p1 ) /5;
				
				for (int i = 0; i < 5; i++)
				{
					float x = p1 + i * z;
					g.DrawLine(scalePen,x,bHeight / 2 + bHeight / 8,x,bHeight-10);
				}
			}

		}

		/// <summary>
		/// draws the needle and, if set, the reference marker
		/// </summary>
		/// <param name="g"></param>
		/// <param name="value"></param>
		/// <param name="minValue"></param>
		/// <param name="maxValue"></param>
		private void drawBarNeedle(Graphics g,double value,double minValue,double maxValue)
		{
			
			FillMode fm = FillMode.Winding;
			// The needle value is converted back to a linear position so that it lines up with the
			// log-scaled tick labels.
			if (isLogScale)
				value = ConvertToLin(value);
			
			double pos = calcPosFromValue(value,minValue,maxValue);
			// The needle is clamped to the bitmap so that out-of-range values pin to an edge
			// instead of disappearing.
			if (pos > bWidth)
				pos = bWidth-1;
			if (pos < 0)
				pos = 0;
			
			PointF p1 = new PointF((float)pos,bHeight/2);
			PointF p2 = new PointF((float)pos+4,bHeight);
			PointF p3 = new PointF((float)pos-4,bHeight);
			
			PointF[] p = {p1,p2,p3};
			
			g.FillPolygon(needleBrush,p,fm);
			
			// -1E100 means that no reference value is set. The reference marker points down from
			// the top edge, while the needle points up from the bottom.
			if (refValue != -1E100)
			{
				double refNum = refValue;
				if (isLogScale)
					refNum = ConvertToLin(refNum);

				double refPos = calcPosFromValue(refNum,minValue,maxValue);
				if (refPos > bWidth)
					refPos = bWidth-1;
				if (refPos < 0)
					refPos = 0;
				
				p1 = new PointF((float)refPos,bHeight/2-10);
				p2 = new PointF((float)refPos+4,0);
				p3 = new PointF((float)refPos-4,0);
				
				PointF[] p4 = {p1,p2,p3};
				
				g.FillPolygon(refBrush,p4,fm);
			}
		}

		/// <summary>
		/// we can indicate a warning region on the bar
		/// </summary>
		/// <param name="g"></param>
		/// <param name="minValue"></param>
		/// <param name="maxValue"></param>
		private void drawRegionsOfInterest(Graphics g,double minValue,double maxValue)
		{
			if (!roi1.Visible  && !roi2.Visible)
				return;
			
			if (roi1.Visible)
			{
				Brush b = new SolidBrush(roi1.RegionBackColor);
				double p1 = 0;
				double p2 = bWidth - 2; // Hack to get to the end of Baklit

				// A region bound is converted to a position only when it lies inside the scale.
				// Otherwise the fill starts at the left edge or runs to the right end.
				if (roi1.RegionMinValue > minValue)
				{
					double num = roi1.RegionMinValue;
					if (isLogScale == true)
						num = ConvertToLin(num);
					p1 = calcPosFromValue(num,minValue,maxValue);
				}
				
				if (roi1.RegionMaxValue < maxValue)
				{
					double num = roi1.RegionMaxValue;
					if (isLogScale == true)
						num = ConvertToLin(num);
					p2 = calcPosFromValue(num,minValue,maxValue);
				}

				RectangleF rect = new RectangleF((float)p1, 1, (float)p2 - (float)p1 - xStart + 3, //+ offset for border
				                                bHeight - 3);
				g.FillRectangle(b,rect);
				b.Dispose();
			}

			if (roi2.Visible)
			{
				Brush b = new SolidBrush(roi2.RegionBackColor);
				double p1 = 0;
				double p2 = bWidth - 1;

				if (roi2.RegionMinValue > minValue)
				{
					double num = roi2.RegionMinValue;
					if (isLogScale == true)
						num = ConvertToLin(num);
					p1 = calcPosFromValue(num,minValue,maxValue);
				}
				
				if (roi2.RegionMaxValue < maxValue)
				{
					double num = roi2.RegionMaxValue;
					if (isLogScale == true)
						num = ConvertToLin(num);
					p2 = calcPosFromValue(num,minValue,maxValue);
				}

				RectangleF rect = new RectangleF((float)p1, 1, (float)p2 - (float)p1 - xStart + 3, //+ offset for border
				                                bHeight - 3);
				g.FillRectangle(b,rect);
				b.Dispose();
			}
			
			checkRegionChanged(actValue,oldValue);
			// oldValue is updated only here, so crossings are detected between successive paints,
			// not between successive data updates.
			oldValue = actValue;
		}

		/// <summary>
		/// should be converted to pixels
		/// </summary>
		/// <param name="value"></param>
		/// <param name="min"></param>
		/// <param name="max"></param>
		/// <returns></returns>
		private double calcPosFromValue(double value, double min, double max)
		{
			// This is the absolute distance from min, made negative below min. The result maps
			// linearly onto the width between the margins. Example: value 50 on a 0..100 scale
			// with bWidth 275 and margin 20 gives 20 + 235*0.5 = 137.5.
			double num = Math.Sqrt(Math.Pow(value - min,2));
			if (value < min)
				num = (-1) * num;
			// If max equals min, this divides by zero. initTransportInfo widens an equal range by
			// 100 to avoid that.
			return xStart + (bWidth - 2 * xStart) * num / Math.Abs(max - min);
		}

		/// <summary>
		/// we can flag a region change
		/// </summary>
		/// <param name="act"></param>
		/// <param name="old"></param>
		private void checkRegionChanged(double act,double old)
		{
			// Events fire only when the value has moved. Crossing a region's minimum upward
			// reports IN_MIN, and crossing it downward reports OUT_MIN. Crossing its maximum
			// upward reports OUT_MAX, and crossing it downward reports IN_MAX.
			if (act == old)
				return;

			if (roi1.Visible)
			{
				if (act > old)
				{
					if ((act > roi1.RegionMinValue) && (old <= roi1.RegionMinValue))
						OnRegionChanged(new RegionChangedEventArgs(regionChangedEnum.Warn1_IN_MIN));
					if ((act > roi1.RegionMaxValue) && (old <= roi1.RegionMaxValue))
						OnRegionChanged(new RegionChangedEventArgs(regionChangedEnum.Warn1_OUT_MAX));
				}
				if (act < old)
				{
					if ((act < roi1.RegionMinValue) && (old >= roi1.RegionMinValue))
						OnRegionChanged(new RegionChangedEventArgs(regionChangedEnum.Warn1_OUT_MIN));
					if ((act < roi1.RegionMaxValue) && (old >= roi1.RegionMaxValue))
						OnRegionChanged(new RegionChangedEventArgs(regionChangedEnum.Warn1_IN_MAX));
				}
			}
			if (roi2.Visible)
			{
				if (act > old)
				{
					if ((act > roi2.RegionMinValue) && (old <= roi2.RegionMinValue))
						OnRegionChanged(new RegionChangedEventArgs(regionChangedEnum.Warn2_IN_MIN));
					if ((act > roi2.RegionMaxValue) && (old <= roi2.RegionMaxValue))
						OnRegionChanged(new RegionChangedEventArgs(regionChangedEnum.Warn2_OUT_MAX));
				}
				if (act < old)
				{
					if ((act < roi2.RegionMinValue) && (old >= roi2.RegionMinValue))
						OnRegionChanged(new RegionChangedEventArgs(regionChangedEnum.Warn2_OUT_MIN));
					if ((act < roi2.RegionMaxValue) && (old >= roi2.RegionMaxValue))
						OnRegionChanged(new RegionChangedEventArgs(regionChangedEnum.Warn2_IN_MAX));
				}
			}
		}

		protected virtual void OnRegionChanged(RegionChangedEventArgs e)
		{
			if (WarnRegionChanged != null)
				WarnRegionChanged(this, e);
		}
		
		#endregion paint area

		#region Public properties
		
		/// <summary>
		/// set the name of an application to use as a control panel
		/// </summary>
		[Category("Fensavan.Display")]
		[Description("provide the name of an application to use as a control panel.")]
		public string ControlPanelApplication
		{
			get {return ctrlApps;}
			set {SetControlPanel(value);}
		}

		/// <summary>
		/// set the name of menu item for an application control panel
		/// </summary>
		[Category("Fensavan.Display")]
		[Description("provide the name of menu item for an application control panel.")]
		public string ControlPanelMenuText
		{
			get {return ctrlAppsText;}
			set {SetControlPanelText(value);}
		}

		/// <summary>
		/// set when to allow multiple instances of this control to start a control panel application
		/// </summary>
		[Category("Fensavan.Display")]
		[Description("when 'true' allows multiple instances of this control to start a control panel application")]
		public bool AllowMultiplePanelApplications
		{
			get {return allowMultipleControlPanels;}
			set {allowMultipleControlPanels = value;}
		}

		/// <summary>
		/// event handler to detect warning region changes
		/// </summary>
		[Category("Fensavan.Display")]
		[Description("Occurs when the value has entered or left a defined warning region.")]
		public event regionChangedEventHandler WarnRegionChanged;
		
		/// <summary>
		/// public Color
		/// </summary>
		[Category("Fensavan.Display")]
		[Description("The bar background color")]
		[DefaultValue(typeof(Color), "0xFFFFFF")]
		public Color BarBackColor
		{
			get {return barBack_Color;}
			set {setBarBackColor(value);}
		}

		/// <summary>
		/// public Color
		/// </summary>
		[Category("Fensavan.Display")]
		[Description("The bar foreground color")]
		[DefaultValue(typeof(Color), "0x646464")]
		public Color BarForeColor
		{
			get {return barFore_Color;}
			set {setBarForeColor(value);}
		}
		
		/// <summary>
		/// public Color
		/// </summary>
		[Category("Fensavan.Display")]
		[Description("The needle color")]
		[DefaultValue(typeof(Color), "0x00008B")]
		public Color NeedleColor
		{
			get {return needle_Color;}
			set {setNeedleColor(value);}
		}
		
		/// <summary>
		/// set the gauge orientation
		/// </summary>
		[Category("Fensavan.Display")]
		[Description("Set the gauge orientation")]
		[DefaultValue(orientationEnum.Horizontal)]
		public orientationEnum Orientation
		{
			get {return ori;}
			set {setOrientation(value);}
		}

		/// <summary>
		/// set this value to override the automatically adopted value from designer limits
		/// </summary>
		[Category("Fensavan.Display")]
		[Description("The maximum setting value")]
		[DefaultValue(MAX_THRESHOLD)]
		public double MaximumValue
		{
			get {return thresholdHigh;}
			set {setThresholdHigh(value);}
		}

		/// <summary>
		/// set this value to override the automatically adopted value from designer limits
		/// </summary>
		[Category("Fensavan.Display")]
		[Description("The minimum setting value")]
		[DefaultValue(-MAX_THRESHOLD)]
		public double MinimumValue
		{
			get {return thresholdLow;}
			set {setThresholdLow(value);}
		}

		/// <summary>
		/// set this value to override the automatically adopted margin width
		/// </summary>
		[Category("Fensavan.Display")]
		[Description("The gauge margin width")]
		[DefaultValue(20)]
		public int MarginWidth
		{
			get {return xStart;}
			set {setMargin(value);}
		}

		private void setMargin(int value)
		{
			// Margins below 5 px are rejected and the previous margin is kept.
			if (value < 5)
				return;
			
			xStart = value;
			this.Refresh();
		}
		
		/// <summary>
		/// set a reference value to be shown in the bar
		/// </summary>
		[Category("Fensavan.Display")]
		[Description("Set a reference value to be shown in the bar")]
		[DefaultValue(-1E100)]
		public double ReferenceValue
		{
			get {return refValue;}
			set {setRefValue(value);}
		}
		
		/// <summary>
		/// set the number of tick marks to be shown along the bar
		/// </summary>
		[Category("Fensavan.Display")]
		[Description("Set the number tick marks (-1 : auto; 0 : no marks and scale)")]
		[DefaultValue(-1)]
		public int BarTicks
		{
			get {return barTicksValue;}
			set {setBarTicks(value);}
		}
		
		/// <summary>
		/// set the actual value shown and indicated with the pointer
		/// </summary>
		[Category("Fensavan.Display")]
		[Description("The bar value")]
		[DefaultValue(0)]
		public double BarValue 
		{
			get {return actValue;}
			set {setBarValue(value);}
		}
		
		/// <summary>
		/// define a warning region (a section of the bar that may be colored differently)
		/// </summary>
		[Category("Fensavan.Display")]
		[Description("Define a different backcolored area on the bar")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RegionOfInterest Region1Warn 
		{
			get {return roi1;}
			set
			{
				// A null assignment is ignored, so both regions are always present for painting
				// and event checks.
				if (value != null)
					roi1 = value;
			}
		}

		/// <summary>
		/// define a warning region (a section of the bar that may be colored differently)
		/// </summary>
		[Category("Fensavan.Display")]
		[Description("Define a different backcolored area on the bar")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RegionOfInterest Region2Warn 
		{
			get {return roi2;}
			set
			{
				if (value != null)
					roi2 = value;
			}
		}
		
		/// <summary>
		/// set the switch whether to show a header with labels
		/// </summary>
		[Category("Fensavan.Display")]
		[Description("Show description, unit and value")]
		[DefaultValue(true)]
		public bool ShowHeader
		{
			get {return showHead;}
			set {SetShowHeader(value);}
		}

		/// <summary>
		/// set the switch whether to show tick mark values
		/// </summary>
		[Category("Fensavan.Display")]
		[Description("Show tick values")]
		[DefaultValue(true)]
		public bool ShowTickValues
		{
			get {return showTickVal;}
			set {SetShowTickValues(value);}
		}

		/// <summary>
		/// test ability to show subticks
		/// </summary>
		[Category("Fensavan.Display")]
		[Description("Show the subticks lines")]
		[DefaultValue(true)]
		public bool ShowSubTicks
		{
			get {return showSubTickLines;}
			set {SetShowSubTicksLines(value);}
		}

		/// <summary>
		/// test ability to show logarithmic scale
		/// </summary>
		[Category("Fensavan.Display")]
		[Description("If true use a log scale")]
		[DefaultValue(false)]
		public bool LogScale
		{
			get {return isLogScale;}
			set {SetLogScale(value);}
		}
		
		/// <summary>
		/// set the reference value color
		/// </summary>
		[Category("Fensavan.Display")]
		[Description("Set the color of the reference marker")]
		[DefaultValue(typeof(Color), "0x646464")]
		public Color ReferenceColor
		{
			get {return ref_Color;}
			set {SetRefColor(value);}
		}
		
		#endregion Public properties
		
		#region Unused properties
		/// <summary>
		/// tell the transport layer that group is enabled
		/// </summary>
		[Category("Fensavan.Transport")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool LinkGrouped { get; set; }
		/// <summary>
		/// tell the transport layer that we don't use group here
		/// </summary>
		[Category("Fensavan.Transport")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IgnoreLinkGrouped { get; set; }

		// hide
		[Category("Fensavan.Transport")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public event fensavanApplySetting fensavanApply;
		[Category("Fensavan.Transport")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ApplyEventSettingType ApplyEventOrder {get;set;}
		[Category("Fensavan.Display")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool DisplayAsMultiChannel {get;set;}
		#endregion Unused properties
		#region for Support of Designer defaults
		public override Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				base.Font=value;
			}
		}
		#endregion for Support of Designer defaults
	}
}
