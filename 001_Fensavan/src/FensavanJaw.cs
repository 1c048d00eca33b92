/*
 * Draws a vacuum fitting with four moveable jaws and keeps each jaw's gap in step with read-back
 * values arriving over one grouped link. FensavanJaw owns four MoveableJaw objects held in a fixed
 * Top, Bottom, Left, Right array. startExtraLinks points the internal FensavanComponent at each
 * active jaw's device and property. Update events arrive in splLink_fensavanLinkUpdate, which
 * hands them to setGaps and setGap on the control's thread. setGap turns a read-back into a
 * clamped 0–100 percent gap through MoveableJaw.GetGap, copies it to other visible jaws according
 * to the coupling mode, and refreshes the info pop-up; MoveableJawConverter lets the designer
 * expand each jaw's settings, and FensavanInputBoxMenu is a small context menu for an input box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Linq;
using System.Threading;

namespace Fensavan
{
    /// <summary>
    /// Context menu with two actions, restoring the box's previous text or requesting that its
    /// input be reset; it holds the box it was built for and acts only on that box.
    /// </summary>
    public class FensavanInputBoxMenu : ContextMenu
    {
        private FensavanInputBox box;

        MenuItem back;
        MenuItem reset;

        public FensavanInputBoxMenu(FensavanInputBox box)
        {
            this.box = box;

            back = new MenuItem("Back");
            back.Click += showPrevious;

            reset = new MenuItem("Reset Input");
            reset.Click += resetSelections;

            this.MenuItems.Add(back);
            this.MenuItems.Add(reset);
        }

       /// <summary>
       /// Asks the box for its previous value and puts it back as the text; a null or empty
       /// previous value leaves the current text untouched.
       /// </summary>
       private void showPrevious(Object sender, EventArgs e)
        {
            string str = box.getPrevValue();
            if ( str ==  null || 0 == str.Length )
                return;
            box.Text = str;
        }

       /// <summary>
       /// Only raises the box's resetInputText flag; the box itself acts on the flag.
       /// </summary>
       private void resetSelections(Object sender, EventArgs e)
       {
           box.resetInputText = true;
       }
    }

    /// <summary>
    /// A set of four moveable jaws (top, bottom, left, right) in a vacuum fitting
    /// 	Each jaw can have its own gap, target and read-back link
    /// </summary>
    /// <remarks>
    /// Properties
    ///		All data transport provided by the FensavanComponent are immediately available
    /// </remarks>
    [ToolboxBitmap(typeof(FensavanJaw), "Jaw")]
    [ToolboxItem(true)]
    public class FensavanJaw : FensavanShape
    {
        #region designer properties

        /// <summary>
        /// Widths of the jaw and of its stopper; setJawWidth and setPlungerWidth keep jawWidth no
        /// larger than plungerWidth.
        /// </summary>
        internal int jawWidth = 10;
        internal int plungerWidth = 30;
        /// <summary>
        /// Each colour is paired with a brush of the same colour; setJawColor and setTgtColor
        /// replace the brush whenever the colour changes, so change colours through those setters
        /// and not through the fields.
        /// </summary>
        internal Color tgtColor = Color.Transparent;
        internal Brush tgtBrush = Brushes.Transparent;
        internal Color jawColor = Color.DarkBlue;
        internal Brush jawBrush = Brushes.DarkBlue;
        /// <summary>
        /// Read by MoveableJaw.AtTarget: while false, every jaw reports itself at its target.
        /// </summary>
        public bool showTargets = true;

        /// <summary>
        /// Only stored by SetJawBoundary; setting it requests no repaint.
        /// </summary>
        [Category("Fensavan.Display"),
         Description("Get/Sets the display boundary of the jaws"),
         DefaultValue(JawBoundary.flange)]
        public JawBoundary Boundary { get { return jawBoundary; } set { SetJawBoundary(value); } }

        /// <summary>
        /// Read by setGap and isCoupled on each incoming read-back, so a change takes effect with
        /// the next update rather than at once.
        /// </summary>
        [Category("Fensavan.Display"),
         Description("Get/Sets the coupling relationship among the visible jaws (coupled => the gap is shared)"),
         DefaultValue(JawCoupling.none)]
        public JawCoupling Coupling { get { return jawCoupling; } set { SetJawCoupling(value); } }


        /// <summary>
        /// Content serialization makes the designer write the jaw's own properties, which
        /// MoveableJawConverter exposes as expandable entries, instead of the object itself.
        /// </summary>
        [Category("Fensavan.Display"),
        Description("get/set the top jaw gap parameters"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public MoveableJaw JawTop { get { return jawTop; } set { jawTop = value; } }

        [Category("Fensavan.Display"),
        Description("get/set the bottom jaw gap parameters"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public MoveableJaw JawBottom { get { return jawBot; } set { jawBot = value; } }

        [Category("Fensavan.Display"),
        Description("get/set the left jaw gap parameters"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public MoveableJaw JawLeft { get { return jawLeft; } set { jawLeft = value; } }

        [Category("Fensavan.Display"),
        Description("get/set the right jaw gap parameters"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public MoveableJaw JawRight { get { return jawRight; } set { jawRight = value; } }


        /// <summary>
        /// Setting a value larger than StopperWidth widens the stopper as well.
        /// </summary>
        [Category("Fensavan.Display"),
         Description("establishes the jaw width")]
        public int JawWidth { get { return jawWidth; } set { setJawWidth(value); } }

        /// <summary>
        /// Values below JawWidth are raised to JawWidth.
        /// </summary>
        [Category("Fensavan.Display"),
         Description("establishes the jaw stopper (plunger) width")]
        public int StopperWidth { get { return plungerWidth; } set { setPlungerWidth(value); } }

        [Category("Fensavan.Display"),
         Description("color of the jaw(s)")]
        public Color JawColor { get { return jawColor; } set { setJawColor(value); } }

        [Category("Fensavan.Display"),
         Description("color of the jaw(s) at target position")]
        public Color JawTargetColor { get { return tgtColor; } set { setTgtColor(value); } }

        [Category("Fensavan.Display"),
         Description("if 'true' then jaw at target position will be shown")]
        public bool ShowTarget { get { return showTargets; } set { showTargets = value; } }

        // text settings of the shape that do not apply to the jaws
        [Category("Fensavan.Display"), Browsable(false),
         EditorBrowsable(EditorBrowsableState.Never)]
        public bool RotateText { get; set; }

        /// <summary>
        /// These hidden auto-properties, like RotateText above, are kept out of the property grid
        /// by Browsable(false) and out of IntelliSense by EditorBrowsableState.Never.
        /// </summary>
        [Category("Fensavan.Display"), Browsable(false),
         EditorBrowsable(EditorBrowsableState.Never)]
        public bool DisplayText { get; set; }

        [Category("Fensavan.Display"), Browsable(false),
         EditorBrowsable(EditorBrowsableState.Never)]
        public string DisplayValue { get; set; }

        [Category("Fensavan.Display"), Browsable(false),
         EditorBrowsable(EditorBrowsableState.Never)]
        public string Units { get; set; }

        [Category("Fensavan.Display"), Browsable(false),
         EditorBrowsable(EditorBrowsableState.Never)]
        public int Precision { get; set; }

        [Category("Fensavan.Display"), Browsable(false),
         EditorBrowsable(EditorBrowsableState.Never)]
        public Color TextColor { get; set; }

        [Category("Fensavan.Display"), Browsable(false),
         EditorBrowsable(EditorBrowsableState.Never)]
        public Font TextFont { get; set; }

        [Category("Fensavan.Display"), Browsable(false),
         EditorBrowsable(EditorBrowsableState.Never)]
        public Color HiWarnTextColor { get; set; }

        [Category("Fensavan.Display"), Browsable(false),
         EditorBrowsable(EditorBrowsableState.Never)]
        public Color LowWarnTextColor { get; set; }

        [Category("Fensavan.Display"), Browsable(false),
         EditorBrowsable(EditorBrowsableState.Never)]
        public int RotationAngle { get; set; }

        [Category("Fensavan.Display"), Browsable(false),
         EditorBrowsable(EditorBrowsableState.Never)]
        public int ThresholdMatch { get; set; }

        /// <summary>
        /// Passes straight through to the shape's hot spot accessors; Content serialization writes
        /// the spot's own settings into designer code.
        /// </summary>
        [Category("Fensavan.Display"),
        Description("get/set hot spot parameters"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FensavanSpot Spot { get { return getFensavanHotSpot(); } set { setFensavanHotSpot(value); } }

        #endregion // designer properties
        
        // jaw-boundary descriptors
        public enum JawBoundary
        {
            // the jaw-gap represents the gap of the flange opening
            flange,
            // the jaw-gap represents the gap of the pipe
            pipe
        }

        /// <summary>
        /// The constructor gives Top and Bottom the vertical orientation and Left and Right the
        /// horizontal one; setGap shares gaps only between jaws of the same orientation unless the
        /// mode is all.
        /// </summary>
        public enum JawOrientation
        {
            horizontal,
            vertical
        }

        /// <summary>
        /// Consulted by isCoupled and setGap when a read-back arrives; what is shared is the
        /// computed percent gap, not the raw read-back value.
        /// </summary>
        public enum JawCoupling
        {
            // not jaws are coupled
            none,
            // the horizontal jaws are coupled
            horizontal_only,
            // the vertical jaws are coupled
            vertical_only,
            // the horizontal+vertical are coupled separately
            horiztonal_vertical_separately,
            // all jaws are coupled
            all
        }

        /// <summary>
        /// Fixed order Top, Bottom, Left, Right; this order sets the row order in the info table
        /// and the pairing of rows with link entries in applyToolTipText.
        /// </summary>
        private MoveableJaw[] jaws;

        // the jaw identifiers
        internal MoveableJaw jawTop;
        internal MoveableJaw jawBot;
        internal MoveableJaw jawLeft;
        internal MoveableJaw jawRight;

        internal JawBoundary jawBoundary;
        internal JawCoupling jawCoupling;

        // a set of links for the supplemental jaws
        internal bool supplementaryLinksStarted;
        /// <summary>
        /// True only while startExtraLinks attaches the jaws under the notify lock; the update
        /// handler drops any event that arrives in that window. supplementaryLinksStarted becomes
        /// true only after a start with a non-empty LinkAddress.
        /// </summary>
        internal bool jawLinksStarting;

        // the pop-up with the jaw information
        private ShapeInfoForm infoFrm;

        // descriptors of the for possible table rows
        internal string[] infoDescriptions;

        private IContainer components;
        /// <summary>
        /// One link component shared by all four jaws and owned by components; setGaps expects its
        /// transport link table to hold one entry per active jaw.
        /// </summary>
        private FensavanComponent splLink;

        /// <summary>
        /// Builds the four jaws, all visible with a 50 percent gap, and hands startExtraLinks and
        /// showJawInfo to the base shape as its link-start and information callbacks.
        /// </summary>
        public FensavanJaw()
        {
            InitializeComponent();
            MinimumSize = new Size(20, 20);
            setShapeType(ShapeTypes.jaw);

            // initialize the moveable jaws
            jawTop = new MoveableJaw(this, "Top", JawOrientation.vertical);
            jawBot = new MoveableJaw(this, "Bottom", JawOrientation.vertical);
            jawLeft = new MoveableJaw(this, "Left", JawOrientation.horizontal);
            jawRight = new MoveableJaw(this, "Right", JawOrientation.horizontal);
            jaws = new MoveableJaw[] { jawTop, jawBot, jawLeft, jawRight };

            setStartSupplimentaryLinks(startExtraLinks);

            SetInformationDelegate(showJawInfo);
        }

        /// <summary>
        /// Keeps jawWidth no larger than plungerWidth by widening the stopper: with plungerWidth
        /// 30, setting 40 makes both 40. Setting the current value returns without a repaint.
        /// </summary>
        private void setJawWidth(int value)
        {
            if (value == jawWidth)
                return;

            // the jaw-width is always equal or smaller than the plunger width
            if (value > plungerWidth)
                plungerWidth = value;

            // set the jaw-width
            jawWidth = value;

            // update
            Refresh();
        }


        /// <summary>
        /// Clamps from below: with jawWidth 10, asking for 5 stores 10.
        /// </summary>
        private void setPlungerWidth(int value)
        {
            if (value == plungerWidth)
                return;

            // the jaw-width is always equal or smaller than the plunger width
            if (value < jawWidth) value = jawWidth;
            plungerWidth = value;

            Refresh();
        }


        /// <summary>
        /// Replaces jawBrush with a new SolidBrush of the new colour and repaints; an unchanged
        /// colour does nothing.
        /// </summary>
        private void setJawColor(Color value)
        {
            if (jawColor == value)
                return;
            jawColor = value;
            jawBrush = new SolidBrush(jawColor);
            Refresh();
        }

        /// <summary>
        /// Same steps as setJawColor for the target colour and tgtBrush.
        /// </summary>
        private void setTgtColor(Color value)
        {
            if (tgtColor == value)
                return;
            tgtColor = value;
            tgtBrush = new SolidBrush(tgtColor);
            Refresh();
        }

        /// <summary>
        /// Only stores the value; unlike the width and colour setters, it requests no repaint.
        /// </summary>
        private void SetJawBoundary(JawBoundary value)
        {
            if (value == jawBoundary) return;

            jawBoundary = value;
        }

        /// <summary>
        /// Stores the mode without touching the current gaps; sharing follows the new mode from the
        /// next read-back through setGap.
        /// </summary>
        private void SetJawCoupling(JawCoupling value)
        {
            if (value == jawCoupling) return;

            jawCoupling = value;
        }
        /// <summary>
        /// Reports whether a jaw takes part in the current coupling mode. It is used for the
        /// status message and to decide whether setGap shares a gap.
        /// </summary>
        private bool isCoupled(MoveableJaw jaw)
        {
            if (jawCoupling == JawCoupling.none) return false;
            if (jawCoupling == JawCoupling.all) return true;
            // Every jaw counts as coupled in this mode; setGap then limits sharing to jaws of the
            // same orientation, so Top pairs with Bottom and Left pairs with Right.
            if (jawCoupling == JawCoupling.horiztonal_vertical_separately) return true;
            // In a one-axis mode, jaws on the other axis stay independent: under horizontal_only
            // an update on Top is not shared.
            if (jawCoupling == JawCoupling.horizontal_only &&
                jaw.orientation == JawOrientation.horizontal) return true;
            if (jawCoupling == JawCoupling.vertical_only &&
                jaw.orientation == JawOrientation.vertical) return true;

            return false;
        }

        /// <summary>
        /// Takes the flag by reference so the caller's field is changed in place; repaints only
        /// when the value actually changes.
        /// </summary>
        private void setJawVisible(ref Boolean jaw, Boolean value)
        {
            if (jaw == value)
                return;
            jaw = value;
            Refresh();
        }

        /// <summary>
        /// Does nothing if the links were never started. The detach runs while holding the same
        /// notifyMutex that startExtraLinks holds while attaching.
        /// </summary>
        internal void stopExtraLinks()
        {
            if (!supplementaryLinksStarted) return;

            lock (splLink.notifyMutex)
                splLink.Detach();
            supplementaryLinksStarted = false;
        }

        /// <summary>
        /// Configures the shared link for one jaw and attaches it, skipping inactive jaws. An empty
        /// jaw property or device falls back to the shape's own LinkProperty or LinkDevice.
        /// </summary>
        private void startJawLink(MoveableJaw j)
        {
            if( !j.Active) return;

            string linkProp = j.GetLinkProperty();
            string linkDevi = j.GetLinkDevice();
                        
            if( linkProp == null || linkProp.Length == 0)
                        linkProp = LinkProperty;

            if( linkDevi == null || linkDevi.Length == 0)
                        linkDevi = LinkDevice;

            splLink.LinkContext = LinkContext;
            splLink.LinkServer = LinkServer;
            splLink.LinkProperty = linkProp;
            splLink.LinkDevice = linkDevi;
            splLink.AutoLinkCapacity = 1;

            // provide a means of identifying the additional jaws
            string devName = "/" + LinkContext + "/" + LinkServer + "/" + linkDevi;

            // get the scaling for the jaw readback
            FensavanTransport.DisplaySettings[] ds = FensavanControl.FensavanLink.GetDisplaySettings(LinkProtocol, devName, linkProp);
            // Only the first display setting is used; a null or empty result leaves display null,
            // and both limit steps below are then skipped.
            FensavanTransport.DisplaySettings display = (ds != null && ds.Length != 0) ? ds[0] : null;

            // if not set by the user then get the limits from the device descriptor
            // determine the extent of the op -- i.e. the jaw positions
            // in the actual units of the jaw --i.e as found in the ds
            if (display != null && (j.FullyClosed == 0.0) && (j.FullyOpened == 0.0))
            {
                // Limits are filled only while both are still 0.0, so any limit the user entered
                // is kept. Closed takes the Y maximum and open takes the Y minimum, so GetGap
                // reads the maximum as 0 percent and the minimum as 100 percent.
                j.FullyClosed = display.GetYMaximum();
                j.FullyOpened = display.GetYMinimum();
            }
            if (display != null && j.Units.Length == 0)
                j.Units = display.GetYUnits();

            // now establish the output
            splLink.Attach(j);
            // Waits 100 ms after the attach, then looks up the link under the same devName and
            // property used for the display settings and registers it by its connection key.
            Thread.Sleep(100);
            FensavanControl.FensavanLink lnk = FensavanControl.FensavanLink.GetFensavanLink(linkProt, devName, linkProp, splLink);
            FensavanControl.FensavanLink.AddFensavanLink(lnk.GetConnectionKey(), lnk);
        }

        /// <summary>
        /// Runs on every update event: looks up each active jaw's link again and registers it again
        /// under its connection key.
        /// </summary>
        private void checkGroupLinks()
        {
            checkGroupLinks(jawTop);
            checkGroupLinks(jawBot);
            checkGroupLinks(jawLeft);
            checkGroupLinks(jawRight);
        }

        /// <summary>
        /// Builds the same /context/server/device name as startJawLink, but takes the jaw's
        /// property as it is, without falling back to the shape's LinkProperty.
        /// </summary>
        private void checkGroupLinks(MoveableJaw jaw )
        {
            if (!jaw.Active) return;
            string devName = "/" + LinkContext + "/" + LinkServer + "/" + jaw.GetLinkDevice();
            string linkProp = jaw.GetLinkProperty();
            FensavanControl.FensavanLink lnk = FensavanControl.FensavanLink.GetFensavanLink(linkProt, devName, linkProp, splLink);
            FensavanControl.FensavanLink.AddFensavanLink(lnk.GetConnectionKey(), lnk);
        }

        // starts the jaw links; restarts them if restart is "true"
        internal void startExtraLinks(bool restart)
        {
            // Without restart, a second call does nothing once the links are up.
            if (supplementaryLinksStarted && !restart)
                return;

            // A restart detaches first and waits 100 ms before anything is reattached.
            if (restart)
            {
                stopExtraLinks();
                Thread.Sleep(100);
            }

            // Jaws with an empty device inherit the shape's LinkDevice; GetLinkDevice itself
            // copies that device when the jaw's field is still null.
            if (restart || !supplementaryLinksStarted)
            {
                foreach (MoveableJaw j in jaws)
                    if (j.GetLinkDevice().Length == 0)
                        j.SetLinkDevice(LinkDevice);
            }

            // Without an address nothing is attached and supplementaryLinksStarted stays false, so
            // a later call goes through the whole start again.
            if (LinkAddress.Length == 0)
                return;

            // These settings apply to every jaw attached below, because all four jaws share
            // splLink.
            splLink.LinkProtocol = LinkProtocol;
            splLink.LinkGrouped = true;
            splLink.LinkAddress = LinkAddress;
            splLink.LinkDelay = 50;

            lock (splLink.notifyMutex)
            {
                // jawLinksStarting is raised inside the lock, so the update handler ignores events
                // produced while the four jaws are attached one by one.
                jawLinksStarting = true;
                startJawLink(jawTop);
                startJawLink(jawBot);
                startJawLink(jawLeft);
                startJawLink(jawRight);
                jawLinksStarting = false;
            } // lock

            supplementaryLinksStarted = true;
        }

        /// <summary>
        /// Puts each active, visible jaw's address[property] on the tooltips of that jaw's table
        /// row; updateInfoTable runs it once per form, guarded by hasToolTipText.
        /// </summary>
        private void applyToolTipText( Link lnk )
        {
            if (infoFrm == null || infoFrm.IsDisposed)
                return;

            Link[] lnkTbl = lnk.GetTransportLinkTable();
            if( lnkTbl == null) return;

            String lnkStr = "";

            FensavanTable.TableRow row;
            MoveableJaw jaw;

            int i, jaw_i, k;
            // Three counters: k walks all four jaws, i walks table rows for visible jaws only, and
            // jaw_i walks the link table for active jaws. Example: with Top hidden and inactive
            // and Bottom and Left active, Bottom takes row 0 and link 0, and Left takes row 1 and
            // link 1.
            for( i=0, jaw_i=0, k=0; i<infoFrm.infoTable.NumberRows && k<jaws.Length; k++)
            {
                // The table holds visible jaws alone, so row i belongs to the i_th visible jaw.
                jaw = jaws[k];
                if (!jaw.Visible) continue;
                row = infoFrm.infoTable.tblLst.ElementAt(i++);

                if (jaw.Active)
                {
                    if (jaw_i < lnkTbl.Length && jaw_i < infoFrm.infoTable.NumberRows)
                    {
                        lnkStr = lnkTbl[jaw_i].GetAddress() + "[" + lnkTbl[jaw_i].GetProperty() + "]";
                        if( jaw.Active)
                            jaw_i++;
                    }

                    // traverse all cells of this row
                    applyToolTipText(row.dscLab, lnkStr);
                    foreach (FensavanTable.TableCell c in row.cells)
                    {
                        applyToolTipText(c.valLab, lnkStr);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes an open info pop-up from the latest link and does nothing when the form is
        /// closed or disposed. Tooltips are filled on the first call after a form is created.
        /// </summary>
        private void updateInfoTable(Link lnk)
        {
            if (infoFrm != null && !infoFrm.IsDisposed)
            {
                if (!infoFrm.hasToolTipText)
                {
                    applyToolTipText(lnk);
                    infoFrm.hasToolTipText = true;
                }

                // update the read-back value
                infoFrm.StatusValue.Text = rbvOutput;

                // update the label
                FensavanTable tbl = infoFrm.infoTable;
                // The table is disabled while the link reports a non-zero status.
                tbl.Enabled = (lnk.GetStatus() == 0);

                // record the position
                int i = 0;
                double d;
                String s;
                foreach (MoveableJaw j in jaws) 
                {
                    if (j.Visible)
                    {
                        // Converts the percent gap into a distance in read-back units: a gap of 75
                        // with open 0 and closed 10 gives a range of 10 and 75*10/100 = 7.5.
                        // Active jaws also append their raw read-back in parentheses.
                        d = j.GetGap() * j.GetRange() / 100;
                        s = d.ToString(ShapeInfoForm.GetDisplayPrecision(d));
                        if (j.Active)
                            s += " (" + j.GetRbvAsString() + ")";
                        j.GetRbv();
                        // i counts visible jaws only, which matches the row order built in
                        // showJawInfo.
                        tbl.SetTableValue(i++, s);
                    }
                }

                // update the hot spot info
                if (!infoFrm.InfoLabel.Visible) return;

                // A null hot-spot text hides the label, and the visibility check above then skips
                // this step on later updates.
                String info = getHotSpotInfo();
                if (info != null)
                {
                    infoFrm.InfoLabel.Text = info;
                }
                else
                {
                    infoFrm.InfoLabel.Visible = false;
                }
            }
        }


        // display a form with jaw position gap
        private void showJawInfo()
        {
            // get the link
            GetLink();

            String addr = LinkServer;
            if (addr.Length == 0)
                addr = "(unassigned)";

            // A form is built only when none is open; an open form is left as it is, and
            // updateInfoTable keeps its contents current.
            if (infoFrm == null || infoFrm.IsDisposed)
            {

                // count the viable jaws
                String[] desc = new String[4];

                // desc starts with room for four jaws and is trimmed to the visible count; for
                // example, with Top and Left visible it holds "Top Jaw Gap" and "Left Jaw Gap".
                int indx = 0;
                foreach( MoveableJaw j in jaws )
                    if( j.Visible )
                        desc[indx++] = j.tag + " Jaw Gap";

                Array.Resize(ref desc, indx );

                infoDescriptions = desc;
                // An active hot spot adds eight rows to the form; otherwise no rows are added.
                int hotspotRows = (fensavanHotSpot != null && fensavanHotSpot.Active) ? 8 : 0;
                infoFrm = new ShapeInfoForm(desc, hotspotRows );

                // set the title
                infoFrm.Text = "Moveable jaws at : " + addr;

                // show the form
                infoFrm.Show();
            }
        }


        /// <summary>
        /// Builds a plain-text status report for the shape's main link and each visible jaw. Active
        /// jaws show their device and property, and inactive ones show whether the coupling mode
        /// includes them; with no link, only the unassigned binding line is shown.
        /// </summary>
        private void showJawInfoMB()
        {
            Link lnk = GetLink();
            String lnkStr = (lnk == null) ? "(unassigned)" : lnk.GetAddress() + "[" + lnk.GetProperty() + "]";
            String msg = "This " + GetShapeName() + " status is bound to " + lnkStr;

            if (lnk != null)
            {
                msg += "\n\n\tstatus: " + lnk.GetStatusString();
                msg += "\n\tdata: " + lnk.GetOutputDataAsString(stringDelimiter);
                msg += "\n\tlast arrived: " + FensavanUtils.GetLocalTimefromUtc(lnk.GetTimeStamp());
                msg += "\n\tlink active: " + (lnk.GetLinkId() >= 0);
                msg += "\n\tcoupling: " + jawCoupling;

                // traverse all visible jaws to show their properties
                msg += "\n\nStatus of active jaws:";
                foreach( MoveableJaw j in jaws )
                    if( j.Visible)
                    {
                        if( j.Active)
                        {
                            msg += "\n\t" + j.tag + " is bound to " + j.GetLinkDevice() + ", property: " + j.GetLinkProperty();
                            msg += "\n\tcurrent gap: " + j.GetGap();
                        }
                        else
                        {
                            msg += "\n\t" + j.tag + " is " + (isCoupled( j) ? "coupled" : "not coupled");
                            msg += "\n\tcurrent gap: " + j.GetGap();
                        }
                     }

                String info = getHotSpotInfo();
                if (info != null)
                    msg += "\n\n" + info;
            }

            MessageBox.Show(msg);
        }

        /// <summary>
        /// Counts active jaws whether or not they are visible; setGaps compares this count with the
        /// link table length.
        /// </summary>
        private int getNumActiveJaws()
        {
            int actJaws = 0;
            foreach (MoveableJaw j in jaws)
            {
                if (j.Active)
                    actJaws++;
            }
            return actJaws;
        }

        /// <summary>
        /// Handles one jaw's read-back. The link's callback reference is cast to a MoveableJaw, and
        /// GetGap stores the number as that jaw's rbv and turns it into a clamped percent, which is
        /// then shared according to the coupling mode. Example: under vertical_only, Top at 40
        /// percent sets a visible Bottom to 40, while a Left update stays on Left.
        /// </summary>
        private void setGap(Link lnk)
        {
            MoveableJaw jaw = (MoveableJaw)lnk.GetCallbackReference();
            double rbv = lnk.GetOutputDataAsNumber();
            double gap = jaw.GetGap(rbv);
            jaw.SetGap(gap);
            // The info table is refreshed before sharing, so coupled partners show their new gap
            // in the table only on the next update.
            updateInfoTable(lnk);

            // if the jaws aren't coupled then abort
            if ( jawCoupling == JawCoupling.none) return;

            // if the jaws are not initialized then abort
            if (jaws == null) return;

            // if the jaws are coupled then set the gaps for all jaws
            if (jawCoupling == JawCoupling.all)
            {
                // The all mode ignores orientation: every other visible jaw takes the same
                // percent, and hidden jaws keep their gap.
                foreach (MoveableJaw j in jaws)
                {
                    if (j == jaw) continue;
                    if (!j.Visible) continue;
                    j.SetGap(gap);
                }
                return;
            }

            // only jaws of a coupled orientation share their gap
            if (!isCoupled(jaw)) return;

            // if the vertical and horizontal jaws are jointly coupled then adjust them too
            foreach (MoveableJaw j in jaws)
            {
                if (j == jaw) continue;
                if (!j.Visible) continue;
                // Only jaws on the same axis as the updated jaw take its gap.
                if (jaw.orientation != j.orientation) continue;
                j.SetGap(gap);
            }
        }

        /// <summary>
        /// Applies every entry of the transport link table; a null link or a null table is ignored.
        /// When the table has fewer entries than there are active jaws, the table is fetched again
        /// with the update-all flag.
        /// </summary>
        private void setGaps(Link lnk)
        {
            if (lnk == null) return;
            Link[] lnkTbl = lnk.GetTransportLinkTable();
            if (lnkTbl == null) return;
            if (lnkTbl.Length < getNumActiveJaws())
                lnkTbl = lnk.GetTransportLinkTable(true); // update all
            foreach (Link l in lnkTbl)
            {
                setGap(l);
            }
        }
        

        #region fensavan link methods

        /// <summary>
        /// Used with BeginInvoke to run setGaps on the control's thread.
        /// </summary>
        private delegate void setGapsDelegate(Link lnk);

        /// <summary>
        /// Update handler for splLink, which can fire off the control's thread. It refreshes link
        /// registrations, optionally builds a tooltip text, then runs setGaps on the control's
        /// thread; any exception is recorded through FensavanUtils instead of propagating.
        /// </summary>
        private void splLink_fensavanLinkUpdate(object sender, Link lnk)
        {
            try
            {
                // ignore any updates while the links are being set-up
                if (jawLinksStarting)
                    return;

                // identify the jaw links
                checkGroupLinks();

                // record the link information for the pop-up
                if (lnk != null && useInfoStringAsTooltip)
                {
                    // Lists every transport address and each visible jaw's read-back; the readings
                    // are the values stored by the previous update, because setGaps runs after
                    // this text is built.
                    string info = "";
                    Link[] lnkTbl = lnk.GetTransportLinkTable();

                    info += "Jaws at Addresses: " + Environment.NewLine;
                    for (int i = 0; i < lnkTbl.Length; i++)
                        info += "  " + lnkTbl[i].GetAddress() + "[" + lnkTbl[i].GetProperty() + "]" + Environment.NewLine;

                    info += "status : " + lnk.GetStatusString() + Environment.NewLine;
                    for (int i = 0; i < jaws.Length; i++)
                    {
                        if (jaws[i] != null && jaws[i].Visible)
                            info += jaws[i].tag + " Gap: " + jaws[i].GetRbvAsString() + Environment.NewLine;
                    }

                    // check for thread boundary
                    setInfoString(info);
                }

                // check for thread boundary
                if (this.InvokeRequired)
                {
                    // BeginInvoke queues the call and returns at once, so setGaps runs later on
                    // the control's thread with the same link.
                    this.BeginInvoke(new setGapsDelegate(setGaps), new object[] { lnk });
                    return;
                }

                setGaps(lnk);
            }
            catch (Exception ex)
            {
                FensavanUtils.AddExceptionToList(ex);
            }
        }

        #endregion // fensavan link methods

        /// <summary>
        /// Disposing components also disposes splLink, which was created inside that container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style setup: splLink starts empty with AutoLinkAttach off, because startJawLink
        /// attaches each jaw itself, and its update event is wired to splLink_fensavanLinkUpdate.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splLink = new FensavanComponent(this.components);
            this.SuspendLayout();
            // 
            // splLink
            // 
            this.splLink.AutoLinkAttach = false;
            this.splLink.AutoLinkCapacity = 0;
            this.splLink.LinkAddress = "";
            this.splLink.LinkDelay = 0;
            this.splLink.LinkGrouped = false;
            this.splLink.LinkInputValue = "";
            this.splLink.LinkProtocol = "LANRONIA";
            this.splLink.fensavanLinkUpdate += new FensavanComponent.fensavanUpdate(this.splLink_fensavanLinkUpdate);
            // 
            // FensavanJaw
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "FensavanJaw";
            this.ResumeLayout(false);
        }

    } // class FensavanJaw

    /// <summary>
    /// A set of properties describing the gap for a single jaw
    /// </summary>
    [TypeConverter(typeof(MoveableJawConverter))]
    public class MoveableJaw
    {

        #region designer properties

        /// <summary>
        /// Showing or hiding a jaw repaints the shape. A hidden jaw receives no shared gap from
        /// coupling and gets no row in a newly opened info form.
        /// </summary>
        [Category("Fensavan.Display"),
         Description("if 'true' then the jaw is visible"),
         DefaultValue(true)]
        public Boolean Visible { get { return isVisible; } set { SetVisible(value); } }

        /// <summary>
        /// Only active jaws are attached to a link in startJawLink, and only they get their own
        /// tooltip and read-back text.
        /// </summary>
        [Category("Fensavan.Display"),
         Description("if 'true' then the jaw will use the link property and device to obtain the jaw position"),
         DefaultValue(false)]
        public Boolean Active { get { return GetIsActive(); } set { SetIsActive(value); } }

        /// <summary>
        /// FullyOpened and FullyClosed are the read-back values that map to 100 and 0 percent; when
        /// both are 0.0, startJawLink fills them from the device's display settings.
        /// </summary>
        [Category("Fensavan.Display"), Description("Readback value threshold establishing that the jaw is completely open"),
         DefaultValue(0)]
        public double FullyOpened { get { return GetOpen(); } set { SetOpen(value); } }

        [Category("Fensavan.Display"), Description("Readback value threshold establishing that the jaw is completely shut"),
         DefaultValue(1)]
        public double FullyClosed { get { return GetClosed(); } set { SetClosed(value); } }


        [Category("Fensavan.Display"), Description("The units of the readback position value")]
        public string Units { get { return GetUnits(); } set { SetUnits(value); } }



        /// <summary>
        /// Setting the gap repaints at once; each incoming read-back overwrites it through setGap.
        /// </summary>
        [Category("Fensavan.Display"),
         Description("get/set the jaw gap in percent of maximum")]
        public double Gap { get { return gap; } set { SetGap(value); } }




        /// <summary>
        /// A null value is stored as empty, and an empty property makes startJawLink use the
        /// shape's LinkProperty.
        /// </summary>
        [Category("Fensavan.Transport"), Browsable(true),
         Description("The property this jaw's read-back position value"),
         TypeConverter(typeof(FensavanUserComponent.LinkPropertyConverter))]
        public string PositionProperty{ get { return GetLinkProperty(); } set { SetLinkProperty(value); } }

        [Category("Fensavan.Transport"), Browsable(true),
         Description("The device this jaw's position value"),
         TypeConverter(typeof(FensavanUserComponent.LinkDeviceConverter))]
        public string PositionDevice { get { return GetLinkDevice(); } set { SetLinkDevice(value); } }



        #endregion // designer properties

        /// <summary>
        /// Marks rbv and tgt as not yet received or not set; AtTarget and HasUpdated test against
        /// this value.
        /// </summary>
        private const double NOTSET = -1.0e30;

        private FensavanJaw jaw;

        internal FensavanJaw.JawOrientation orientation;
        internal string tag;
        private string units;

        private Boolean isVisible;
        private Boolean isActive;
        
        private double open;
        private double closed;
        private double gap;
        private double rbv = NOTSET;
        private double tgt = NOTSET;

        private string linkProperty;
        private string linkDevice;

        #region get/set properties

        internal string GetUnits() { if (units == null) return ""; return units; }
        internal void SetUnits(string value) { if (value == null) value = ""; units = value; }

        internal Boolean GetIsActive() { return isActive; }
        internal void SetIsActive(Boolean value)  { isActive = value; }

        internal string GetLinkProperty() { return linkProperty; }
        /// <summary>
        /// The first read while the field is null copies the shape's LinkDevice; later changes to
        /// the shape's device do not reach a jaw that has already copied it.
        /// </summary>
        internal string GetLinkDevice() { if (linkDevice == null) linkDevice = jaw.LinkDevice; return linkDevice; }
        /// <summary>
        /// A change that differs only in letter case is ignored, so "pos" replacing "POS" keeps
        /// "POS".
        /// </summary>
        internal void SetLinkProperty(string value) {

            // ignore null prop -> mag will use default
            if (value == null) value = "";

            // check for unnecessary change
            if (linkProperty == value) return;

            // check for case insensitive match
            if (linkProperty != null && linkProperty.Equals(value, StringComparison.CurrentCultureIgnoreCase))
                // delta occurs only in case -> don't reset == don't stop-start the link
                return;

            // record the new link property
            linkProperty = value;
        }

        /// <summary>
        /// Same rules as SetLinkProperty: null becomes empty, and changes only in letter case are
        /// dropped.
        /// </summary>
        internal void SetLinkDevice(string value)
        {
            // ignore null device -> device will use default
            if (value == null) value = "";

            // check for unnecessary change
            if (linkDevice == value) return;

            // check for case insensitive match
            if (linkDevice != null && linkDevice.Equals(value, StringComparison.CurrentCultureIgnoreCase))
                // delta occurs only in case -> don't reset == don't stop-start the link
                return;

            // record the new link device
            linkDevice = value;

        }

        public double GetOpen() { return open; }
        public void SetOpen(double value) { open = value; }

        public double GetClosed() { return closed; }
        public void SetClosed(double value) { closed = value; }

        public void SetVisible(Boolean value )
        { 
            if( value == isVisible)
                return;
            isVisible = value;
            jaw.Refresh();
        }

        public double GetTarget() { return tgt; }
        public void SetTarget(double value)
        {
            if (tgt == value)
                return;
            tgt = value;
            jaw.Refresh();
        }
        /// <summary>
        /// Returns true when there is nothing to compare: no target, target display turned off, or
        /// no read-back yet. Otherwise the read-back must lie strictly within 1 percent of the
        /// target's magnitude: target 20 accepts values between 19.8 and 20.2, and target 0 allows
        /// no tolerance at all.
        /// </summary>
        public Boolean AtTarget()
        {
            if (tgt == NOTSET)
                return true;

            if (!jaw.showTargets)
                return true;

            if (rbv == NOTSET)
                return true;

            return Math.Abs(rbv - tgt) < Math.Abs(tgt) * 0.01;
        }

        public Boolean HasUpdated() { return (rbv != NOTSET); }

        public double GetRbv() { return rbv; }
        /// <summary>
        /// Formats with the precision chosen for the value and appends the units when any are set.
        /// </summary>
        public string GetRbvAsString()
        {
            string s=rbv.ToString(ShapeInfoForm.GetDisplayPrecision(rbv));
            if (units != null && units.Length > 0)
                s += " " + units;
            return s;
        }

        public void SetRbv(double value)
        {
            rbv = value;
        }

        /// <summary>
        /// Stores the raw read-back and maps it linearly from closed (0 percent) to open (100
        /// percent), clamped to 0..100. Example: closed 10, open 0, rbv 2.5 gives
        /// 100*(2.5-10)/(0-10) = 75; either order of limits works because the signs cancel.
        /// </summary>
        public double GetGap(double rbv)
        {
            this.rbv = rbv;
            
            // When open equals closed the divisor is zero: the result is infinite and clamps to 0
            // or 100, or it is NaN when rbv also equals closed.
            double per = 100.0 * (rbv - closed) / (open - closed);
            if (per < 0) per = 0;
            if (per > 100) per = 100;
            
            return per;
        }

        public double GetGap() { return gap; }

        /// <summary>
        /// Applies the same mapping as GetGap(double) to the target, without storing anything; with
        /// no target it returns the current gap.
        /// </summary>
        public double GetTargetGap()
        {
            if (tgt == NOTSET)
                return GetGap();

            double per = 100.0 * (tgt - closed) / (open - closed);
            if (per < 0) per = 0;
            if (per > 100) per = 100;

            return per;
        }

        /// <summary>
        /// Span between the two limits in read-back units, whichever limit is larger.
        /// </summary>
        public double GetRange() { return Math.Abs(open - closed); }

        public void SetGap( double value)
        {
            gap = value;
            jaw.Refresh();
        }
        #endregion // get/set properties

        /// <summary>
        /// A new jaw is visible and inactive, with a 50 percent gap and both limits at 0.
        /// </summary>
        public MoveableJaw( FensavanJaw jaw, string name, FensavanJaw.JawOrientation orientation)
        {
            this.jaw = jaw;
            isVisible = true;
            gap = 50;
            tag = name;
            this.orientation = orientation;
        }
    }

    /// <summary>
    /// Lets the property grid expand a MoveableJaw: it reports properties as supported and returns
    /// the type's properties, ignoring the context, the value and the attribute filter.
    /// </summary>
    public class MoveableJawConverter : TypeConverter
    {
        public override Boolean GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Object value, Attribute[] attributes)
        {
            return TypeDescriptor.GetProperties(typeof(MoveableJaw));
        }
    }
    
}
