/*
 * Displays image frames read from a FensavanLink in a PictureBox, with optional rotation,
 * false-color palettes, drag-to-zoom, a grid, a crosshair cursor and row/column intensity
 * profiles. PrimaryUpdate is registered as the non-GUI updater; it reads a frame into oImage,
 * rotates it, computes the profiles and applies the color map. DefaultUpdate is the default
 * updater; it then shows oImage, or a zoomed copy of it, in the picture box. The mouse handlers
 * record a drag rectangle, Painting normalizes it into posRect, and ZoomImage maps posRect back
 * into image pixels on every later frame. When analysis is on, SetAnalysis and OnResize shrink the
 * picture box and place the profile panels along its right and bottom edges.
 */
using Fensavan;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;

namespace Fensavan
{
    /// <summary>
    /// Designer-visible control whose toolbox icon is taken from PictureBox.
    /// </summary>
    [ToolboxItem(true), ToolboxBitmap(typeof(PictureBox))]
    public class FensavanVideo : FensavanUserComponent
    {

        #region Local variables

        /// <summary>
        /// A new dialog is created each time Preferences is chosen from the context menu.
        /// </summary>
        private FrmProperties prop;
        /// <summary>
        /// Analysis settings object exposed through the Analysis property; the constructor builds
        /// it with this control as its owner.
        /// </summary>
        private VideoAnalysis va;
        private PictureBox imageBox = new PictureBox();
        private Panel xPanel = new Panel();
        private Panel yPanel = new Panel();
        /// <summary>
        /// Backing field for KeepAspectRatio; it also tells ZoomImage whether it must correct for
        /// the letterboxing of Zoom size mode.
        /// </summary>
        private bool keepARatio = false;
        /// <summary>
        /// Set by a completed drag in MUp and cleared by a left double-click. While it is true, new
        /// drags are ignored and every frame is shown through ZoomImage.
        /// </summary>
        private bool isZoomed = false;
        private Label msgLabel = new Label();
        /// <summary>
        /// Becomes true once the left button moves after MDown. It makes Painting draw the
        /// selection rectangle and lets MUp finish a zoom.
        /// </summary>
        private bool mouseMoved = false;
        /// <summary>
        /// Compared with each link status in PrimaryUpdate; because the start value is not 0, the
        /// first status-0 read clears the tooltip.
        /// </summary>
        private int lastLinkStatus = 39321;
        /// <summary>
        /// Raw drag in picture box coordinates: X/Y is where the button went down, and Width/Height
        /// may be negative when the drag goes up or left.
        /// </summary>
        Rectangle mouseRect = new Rectangle(0, 0, 0, 0);
        /// <summary>
        /// mouseRect with a positive size, as normalized by Painting; ZoomImage reads it, so the
        /// zoom area is whatever rectangle was last painted.
        /// </summary>
        Rectangle posRect = new Rectangle(0, 0, 0, 0);
        ContextMenu cm = new ContextMenu();
        MenuItem miPref = new MenuItem("Preferences");

        /// <summary>
        /// Profile polylines in panel coordinates, built by AnalysisImage and drawn by the panel
        /// paint handlers; they stay null until the first analysed frame.
        /// </summary>
        private PointF[] yPoints;
        private PointF[] xPoints;
        private bool sGrid = false;
        private int gSize = 30;
        private Color gColor = Color.LightGray;
        private bool iAnalysis = false;
        private int analysisArea = 25;
        private bool sCursor = false;
        private Color curColor = Color.LightGray;
        /// <summary>
        /// Last mouse position in picture box coordinates; it is only tracked while the cursor is
        /// shown.
        /// </summary>
        private Point cursorPos = new Point();

        /// <summary>
        /// Backing field for ColorMap, applied to each frame in PrimaryUpdate after rotation and
        /// analysis.
        /// </summary>
        private colorMapEnum cMap = colorMapEnum.NONE;

        /// <summary>
        /// Latest frame from PrimaryUpdate after rotation and color mapping; DefaultUpdate shows it
        /// or a zoom of it.
        /// </summary>
        private Bitmap oImage = null;
        /// <summary>
        /// Zoomed copy currently held by the picture box, kept so DefaultUpdate can dispose it once
        /// a newer image replaces it.
        /// </summary>
        private Bitmap zoomedShown = null;
        /// <summary>
        /// These pens are reused on every paint, while the grid and cursor pens are created and
        /// disposed inside each paint call.
        /// </summary>
        private Pen grayPen = new Pen(Color.Gray, 0.5f);
        private Pen redPen = new Pen(Color.Red, 0.5f);
        private Pen linePen = new Pen(Color.Black, 0.5f);

        //The graysacle color matrix
        private ColorMatrix cMatrixGray = new ColorMatrix(
            new float[][] {
        new float[] {0.29f,0.29f,0.29f,0,0},
        new float[] {0.59f,0.59f,0.59f,0,0},
        new float[] {0.11f,0.11f,0.11f,0,0},
        new float[] {0,0,0,1,0},
        new float[] {0,0,0,0,1}
            });

     #endregion

        /// <summary>
        /// The order matters: child controls and their handlers exist before VideoAnalysis and the
        /// updaters are set up, and the updater thread is started only when none exists yet.
        /// </summary>
        public FensavanVideo()
        {

         InitializeComponent();

         va = new VideoAnalysis(this);

         // PrimaryUpdate prepares frames and DefaultUpdate displays them; both receive the link
         // being updated.
         SetNonGuiUpdater(new defaultUpdaterType(PrimaryUpdate));
         SetDefaultUpdater(new defaultUpdaterType(DefaultUpdate));
         this.setControlsList(new Control[] { imageBox }, false);
         StartLateInitialization();

         if (updaterThead == null)
         {
                updaterThead = new System.Threading.Thread(UpdaterThreadRun);
                updaterThead.Start();
         }

        }

        #region Boiler plate

        /// <summary>
        /// The picture box starts docked to fill the control; the profile panels get their handlers
        /// here but are only added to the control by SetAnalysis(true).
        /// </summary>
        private void InitializeComponent()
        {

         Size = new Size(200, 200);
         MinimumSize = new Size(50, 50);
         DoubleBuffered = true;

        //Setup the image box
        imageBox.Size = new Size(200, 200);
        imageBox.Location = new Point(0,0);
        imageBox.Dock = System.Windows.Forms.DockStyle.Fill;
        imageBox.SizeMode = PictureBoxSizeMode.StretchImage;
        imageBox.Paint += Painting;
        imageBox.MouseDown += MDown;
        imageBox.MouseUp += MUp;
        imageBox.MouseMove += MMove;
        imageBox.MouseDoubleClick += MDoubleClick;

        xPanel.BackColor = Color.White;
        xPanel.Paint += XAnalysisPaint;

        yPanel.BackColor = Color.White;
        yPanel.Paint += YAnalysisPaint;

        miPref.Click += ApplyPrefClicked;
        cm.MenuItems.Add(miPref);
        imageBox.ContextMenu = cm;

        Controls.Add(imageBox);

        }

        #endregion

        #region Private methods

        private void ApplyPrefClicked(object sender, EventArgs e)
        {
             prop = new FrmProperties(this);
             prop.ShowDialog();
        }

        /// <summary>
        /// Zoom keeps the image's aspect ratio inside the box and StretchImage fills it, which
        /// changes how ZoomImage maps the selection back to pixels.
        /// </summary>
        private void SetKeepARatio(bool value)
        {
         if (keepARatio == value)
             return;
         keepARatio = value;

         if (keepARatio == true)
             imageBox.SizeMode = PictureBoxSizeMode.Zoom;
         else
             imageBox.SizeMode = PictureBoxSizeMode.StretchImage;
        }

        /// <summary>
        /// This only stores the flag; the cursor appears on the next repaint, which MMove triggers
        /// when the mouse moves.
        /// </summary>
        private void SetShowCursor(bool value)
        {
         if (sCursor == value)
             return;
         sCursor = value;
        }

        private void SetCursorColor(Color value)
        {
         if (curColor == value)
             return;
         curColor = value;
        }

        /// <summary>
        /// Unlike the other setters, it repaints the picture box and both panels at once, because
        /// all three draw the grid.
        /// </summary>
        private void SetShowGrid(bool value)
        {
         if (sGrid == value)
             return;
         sGrid = value;
         imageBox.Refresh(); xPanel.Refresh(); yPanel.Refresh();

        }

        /// <summary>
        /// Nothing is repainted here; the new spacing takes effect on the next paint of each
        /// surface.
        /// </summary>
        private void SetGridSize(int value)
        {

         if (gSize == value)
             return;
         gSize = value;

        }

        private void SetGridColor(Color value)
        {

         if (gColor == value)
             return;
         gColor = value;

        }

        private void SetColorMap(colorMapEnum value)
        {

         if (cMap == value)
             return;
         cMap = value;

        }

        /// <summary>
        /// Lays out the image area at the top left, with strips on the right and bottom sized as
        /// analysisArea percent of the control. Example: a 200x200 control with analysisArea 25
        /// gives 50-pixel strips, a 150x150 image box, yPanel at (150,0) sized 50x150, and xPanel
        /// at (0,150) sized 150x50.
        /// </summary>
        public void SetAnalysis(bool value)
        {

         iAnalysis = value;

         if (iAnalysis == true)
         {

             // The division is integer arithmetic done before conversion to double, so fractions
             // are dropped: 201 * 25 / 100 is 50.
             double xPnlwidth = Width * analysisArea / 100;
             double xPnlHeight = Height * analysisArea / 100;

             imageBox.Size = new Size(Width - (int)xPnlwidth, Height - (int)xPnlHeight);

             yPanel.Location = new Point(Width - (int)xPnlwidth, 0);
             yPanel.Size = new Size((int)xPnlwidth, Height - (int)xPnlHeight);

             xPanel.Location = new Point(0, Height - (int)xPnlHeight);
             xPanel.Size = new Size(Width - (int)xPnlwidth, (int)xPnlHeight);
             // Docking has to be turned off, or Fill would override the explicit size set above.
             imageBox.Dock = DockStyle.None;

             Controls.Add(yPanel);
             Controls.Add(xPanel);
         }
         else
         {
             // Turning analysis off removes the panels and lets the image box fill the whole
             // control again.
             Controls.Remove(yPanel);
             Controls.Remove(xPanel);
             imageBox.Dock = DockStyle.Fill;
         }

        }

        /// <summary>
        /// Values outside 10 to 50 percent are ignored without notice; an accepted value reruns the
        /// layout with the current analysis flag.
        /// </summary>
        public void SetAnalysisSize(int value)
        {

         if (analysisArea == value || value < 10 || value > 50) return;
         analysisArea = value;
         SetAnalysis(iAnalysis);

        }

        /// <summary>
        /// Both profile panels always share the same background.
        /// </summary>
        public void SetPanelBgColor(Color value) {

         yPanel.BackColor = value;
         xPanel.BackColor = value;

        }

        /// <summary>
        /// This pen draws the profile polylines on both panels.
        /// </summary>
        public void SetLineColor(Color value)
        {
         linePen.Color = value;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Repeats the SetAnalysis layout on every resize so the strips keep their percentage of
        /// the new size.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {

         if (iAnalysis == true)
         {

             double xPnlwidth = Width * analysisArea / 100;
             double xPnlHeight = Height * analysisArea / 100;

             imageBox.Size = new Size(Width - (int)xPnlwidth, Height - (int)xPnlHeight);

             yPanel.Location = new Point(Width - (int)xPnlwidth, 0);
             yPanel.Size = new Size((int)xPnlwidth, Height - (int)xPnlHeight);

             xPanel.Location = new Point(0, Height - (int)xPnlHeight);
             xPanel.Size = new Size(Width - (int)xPnlwidth, (int)xPnlHeight);
             imageBox.Dock = DockStyle.None;
         }
         else
         {
             imageBox.Size = new Size(Width, Height);
             imageBox.Dock = DockStyle.Fill;
         }


        }

        //Reducing pixels sizes of an image before processing
        private int downsize = 1;
        /// <summary>
        /// A negative value becomes 1. The factor is only used in PrimaryUpdate when it is greater
        /// than 1.
        /// </summary>
        private void setDownsize(int value) {

         if (value < 0)
             value = 1;

         downsize = value;

        }

        /// <summary>
        /// Rotation or flip applied in place to each frame in PrimaryUpdate; it is skipped for
        /// RotateNoneFlipNone.
        /// </summary>
        private RotateFlipType rft = RotateFlipType.RotateNoneFlipNone;

        /// <summary>
        /// Runs only while auto update is on, and processes a frame only when the link status is 0.
        /// Each frame goes through reading, downsizing, rotation, profile analysis (on the zoomed
        /// view when zoomed) and then the color map, so the profiles are taken before any palette
        /// change. Any exception is logged and oImage is set to null, which makes DefaultUpdate
        /// skip until a new frame arrives.
        /// </summary>
        private void PrimaryUpdate(FensavanControl.FensavanLink lnk)
        {
         if (getAutoUpdate())
         {
         try
             {
                int curLinkStatus = lnk.GetStatus();
                if (curLinkStatus == 0)
                {
                    // The tooltip is cleared only on the change into status 0, not on every frame.
                    if (curLinkStatus != lastLinkStatus) { applyToolTipText(null); };
                    string valType = null;
                    oImage = getDataAsImage(lnk, ref valType);
                    // When the link yields no image, the method returns before lastLinkStatus is
                    // updated, and DefaultUpdate then returns early.
                    if (oImage == null) return;
                      if (downsize > 1)
                        oImage.SetResolution(oImage.HorizontalResolution / downsize, oImage.VerticalResolution / downsize);
                      if (rft != RotateFlipType.RotateNoneFlipNone)
                        oImage.RotateFlip(rft);

                    // The panels are invalidated here so they repaint with the points just
                    // computed.
                    if (iAnalysis == true)
                    {
                        if (isZoomed)
                            AnalysisImage(ZoomImage(oImage));
                        else
                            AnalysisImage(oImage);

                        yPanel.Invalidate();
                        xPanel.Invalidate();
                    }

                    if (cMap != colorMapEnum.NONE)
                    {

                        switch (cMap)
                        {
                            // Draws the frame through cMatrixGray into a new bitmap: each output
                            // channel is 0.29 R + 0.59 G + 0.11 B, so pure red (255,0,0) becomes
                            // about (74,74,74). Alpha passes through unchanged.
                            case colorMapEnum.GRAYSCALE:
                                Bitmap new1 = new Bitmap(oImage.Width, oImage.Height);
                                Graphics g1 = Graphics.FromImage(new1);
                                ImageAttributes ia = new ImageAttributes();
                                ia.SetColorMatrix(cMatrixGray);
                                g1.DrawImage(oImage, new Rectangle(0, 0, oImage.Width, oImage.Height), 0, 0, oImage.Width, oImage.Height, GraphicsUnit.Pixel, ia);
                                g1.Dispose();
                                oImage = new1;
                                break;

                            // Palette maps only affect images that have a palette; for other
                            // formats the entry list is empty and the frame is left as it is.
                            // Image.Palette returns a copy, so the edited palette has to be
                            // assigned back.
                            case colorMapEnum.RGB_ZERO_CUBIC:
                                ColorPalette cp3 = oImage.Palette;
                                Color[] ss3 = cp3.Entries;
                                if (ss3 != null && ss3.Length != 0)
                                {
                                    for (int i = 0; i < ss3.Length; i++)
                                    {
                                        // Each table row is inverted: row 0, (1,1,1), gives black
                                        // (0,0,0), and a value of 0.5 gives 255 - 127 = 128.
                                        ss3[i] = Color.FromArgb(255 - (byte)(255 * RGB_ZERO_CUBIC[i, 0]),
                                                                255 - (byte)(255 * RGB_ZERO_CUBIC[i, 1]),
                                                                255 - (byte)(255 * RGB_ZERO_CUBIC[i, 2]));
                                    }
                                    oImage.Palette = cp3;
                                }
                                break;

                            // Builds a blue, cyan, yellow, red ramp over five index ranges,
                            // changing one channel by 4 for each palette entry.
                            case colorMapEnum.JET:
                                ColorPalette cp2 = oImage.Palette;
                                Color[] ss2 = cp2.Entries;
                                if (ss2 != null && ss2.Length != 0)
                                {
                                    for (int i = 0; i < ss2.Length; i++)
                                    {
                                        // Index 0 becomes (0,0,127) and index 31 becomes
                                        // (0,0,251).
                                        if (i < 32)
                                            ss2[i] = Color.FromArgb(0, 0, (byte)(127 + i * 4));

                                        // Green rises from 3 at index 32 to 255 at index 95 while
                                        // blue stays at full.
                                        if (i >= 32 && i < 96)
                                            ss2[i] = Color.FromArgb(0, (byte)(3 + (i - 32) * 4), 255);

                                        // Red rises while blue falls: index 96 is (3,255,255) and
                                        // index 159 is (255,255,3).
                                        if (i >= 96 && i < 160)
                                            ss2[i] = Color.FromArgb((byte)(3 + (i - 96) * 4), 255, (byte)(255 - (i - 96) * 4));

                                        // Green falls from 255 at index 160 to 3 at index 223,
                                        // with red at full.
                                        if (i >= 160 && i < 224)
                                            ss2[i] = Color.FromArgb(255, (byte)(255 - (i - 160) * 4), 0);

                                        // Red falls from 255 at index 224; in a 256-entry palette
                                        // the last index, 255, becomes (131,0,0).
                                        if (i >= 224)
                                            ss2[i] = Color.FromArgb((byte)(255 - (i - 224) * 4), 0, 0);
                                    }

                                    oImage.Palette = cp2;
                                }
                                break;
                        }
                    }

                    // A negative display id is replaced with 1 after each processed frame.
                    if (lnk.GetDisplayId() < 0)
                          lnk.SetDisplayId(1);
                }
                // Stored for every status read, including non-zero ones, so a later return to 0
                // counts as a change.
                lastLinkStatus = curLinkStatus;
            }
             catch (Exception ex)
             {
                FensavanUtils.AddExceptionToList(ex);
                // Dropping the frame makes DefaultUpdate return early until a frame is read
                // without error.
                oImage = null;
             }
         }
        }

        /// <summary>
        /// Shows the latest frame. When zoomed, it builds a new zoomed copy from oImage on every
        /// call, so the zoom follows the live image.
        /// </summary>
        private void DefaultUpdate(FensavanControl.FensavanLink lnk)
        {
         if (oImage == null)
             return;

         // The old zoomed bitmap is disposed only after the picture box holds its replacement, so
         // the box never paints a disposed image; oImage itself is not disposed here.
         Bitmap prevZoom = zoomedShown;
         if (isZoomed == true)
         {
             zoomedShown = ZoomImage(oImage);
             imageBox.Image = zoomedShown;
         }
         else
         {
             zoomedShown = null;
             imageBox.Image = oImage;
         }
         if (prevZoom != null)
             prevZoom.Dispose();

         imageBox.Refresh();

        }

        /// <summary>
        /// Maps posRect from picture box coordinates into image pixels and scales that region up to
        /// a bitmap the size of the whole image. Example without aspect ratio: a 640x480 image in a
        /// 320x240 box gives xRef = yRef = 2, so posRect (10,20,50,40) becomes the source rectangle
        /// (20,40,100,80).
        /// </summary>
        private Bitmap ZoomImage(Bitmap img)
        {

         float xRef = (float)img.Width / (float)imageBox.Width;
         float yRef = (float)img.Height / (float)imageBox.Height;
         int offX = 0, offY = 0;
         // In Zoom mode the image is centred and letterboxed, so the offsets and scale come from
         // the shown size. Example: a 640x480 image in a 400x400 box shows as 400x300, so offY =
         // 50 and xRef = yRef = 1.6.
         if (keepARatio == true)
         {
             Size shown = GetPictureBoxImageSize(img.Size);
             offX = (imageBox.ClientSize.Width - shown.Width) / 2;
             offY = (imageBox.ClientSize.Height - shown.Height) / 2;
             xRef = (float)img.Width / (float)shown.Width;
             yRef = (float)img.Height / (float)shown.Height;
         }
         Rectangle positionRect = new Rectangle((int)((posRect.X - offX) * xRef), (int)((posRect.Y - offY) * yRef), (int)(posRect.Width * xRef), (int)(posRect.Height * yRef));

         Bitmap zoomedImage = new Bitmap(img.Width, img.Height);
         Rectangle zoomRect = new Rectangle(0, 0, zoomedImage.Width, zoomedImage.Height);
         Graphics g = Graphics.FromImage(zoomedImage);

         // Nearest-neighbor sampling with a half-pixel offset turns each source pixel into a sharp
         // block aligned with the source grid, without blending.
         g.PixelOffsetMode = PixelOffsetMode.Half;
         g.InterpolationMode = InterpolationMode.NearestNeighbor;
         g.DrawImage(img, zoomRect, positionRect, GraphicsUnit.Pixel);
         g.Dispose();

         return zoomedImage;

        }
        #endregion

        #region Properties

        /// <summary>
        /// Setting it to true also switches the picture box to Zoom size mode.
        /// </summary>
        [Category("Fensavan.Video"),
        Description("Keep aspect ratio"),
        DefaultValue(false)]
        public Boolean KeepAspectRatio
        {
         get { 
             return keepARatio; 
         }
         set { 
             SetKeepARatio(value); 
         }
        }

        /// <summary>
        /// The setter turns negative values into 1.
        /// </summary>
        [Category("Fensavan.Video"),
        Description("Reduce number of pixels in image"),
        DefaultValue(1)]
        public int DownsizeImageFactor
        {
            get
            {
                return downsize;
            }
            set
            {
                setDownsize(value);
            }
        }

        /// <summary>
        /// Applied to each incoming frame before analysis and color mapping.
        /// </summary>
        [Category("Fensavan.Video"),
        Description("set image rotation")]
        public RotateFlipType Rotataion
        {
            get
            {
                return rft;
            }
            set {
                rft = value;
            }
        }

        [Category("Fensavan.Video"),
        Description("Show a cursor on image"),
        DefaultValue(false)]
        public bool CursorVisible
        {
         get { 
             return sCursor; 
         }
         set { 
             SetShowCursor(value); 
         }
        }

        [Category("Fensavan.Video"),
        Description("The cursor line color"),
        DefaultValue(typeof(Color), "0xD3D3D3")]
        public Color CursorColor
        {
            get
            {
                return curColor;
            }
            set
            {
                SetCursorColor(value);
            }
        }

        [Category("Fensavan.Video"),
        Description("Show grid on image"),
        DefaultValue(false)]
        public Boolean GridVisible
        {
            get
            {
                return sGrid;
            }
            set
            {
                SetShowGrid(value);
            }

        }

        [Category("Fensavan.Video"),
        Description("The horizontal and vertical grid spacing"),
        DefaultValue(30)]
        public int GridSize
        {
            get
            {
                return gSize;
            }
            set
            {
                SetGridSize(value);
            }
        }

        [Category("Fensavan.Video"),
        Description("The grid color"),
        DefaultValue(typeof(Color), "0xD3D3D3")]
        public Color GridColor
        {
            get
            {
                return gColor;
            }
            set
            {
                SetGridColor(value);
            }
        }

        /// <summary>
        /// NONE leaves frame colors unchanged. GRAYSCALE works for any pixel format, while the two
        /// palette maps only change images that have a palette.
        /// </summary>
        public enum colorMapEnum
        {
            NONE,
            GRAYSCALE, 
            RGB_ZERO_CUBIC,
            JET
        }

        [Category("Fensavan.Video"),
        Description("The color palette used by the image"),
        DefaultValue(colorMapEnum.NONE)]
        public colorMapEnum ColorMap
        {
            get
            {
                return cMap;
            }
            set
            {
                SetColorMap(value);
            }
        }

        /// <summary>
        /// Content serialization makes the designer write out the VideoAnalysis object's own
        /// properties rather than replace the object; the setter ignores null.
        /// </summary>
        [Category("Fensavan.Video"),
        Description("Show and setup a simple video analysis"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public VideoAnalysis Analysis
        {
            get
            {
                return va;
            }
            set
            {
                if (value != null)
                    va = value;
            }
        }

     /// <summary>
     /// This property and the hidden ones after it are kept out of the property grid and
     /// IntelliSense.
     /// </summary>
     [Category("Fensavan.Display"),
     Browsable(false),
     EditorBrowsable(EditorBrowsableState.Never)
     ]
     public int Precision
     {
         get;
         set;
     }

     [Category("Fensavan.Display"),
     Browsable(false),
     EditorBrowsable(EditorBrowsableState.Never)
     ]
     public String Description
     {
         get;
         set;
     }

     [Category("Fensavan.Display"),
     Browsable(false),
     EditorBrowsable(EditorBrowsableState.Never)
     ]
     public String Units
     {
         get;
         set;
     }

     [Category("Fensavan.Display"),
     Browsable(false),
     EditorBrowsable(EditorBrowsableState.Never)
     ]
        public bool DisplayAsMultiChannel
        {
            get;
            set;
        }

     [Category("Fensavan.Transport"),
     Browsable(false),
     EditorBrowsable(EditorBrowsableState.Never)
     ]
     public Boolean LinkGrouped
     {
         get;
         set;
     }
     [Category("Fensavan.Transport"),
     Browsable(false),
     EditorBrowsable(EditorBrowsableState.Never)
     ]
     public String LinkList
     {
         get;
         set;
     }
     [Category("Fensavan.Transport"),
     Browsable(false),
     EditorBrowsable(EditorBrowsableState.Never)
     ]
     public Boolean IgnoreLinkGrouped
     {
         get;
         set;
     }
     [Category("Fensavan.Transport"),
     Browsable(false),
     EditorBrowsable(EditorBrowsableState.Never)
     ]
     public String ErrorValue
     {
         get;
         set;
     }
        [Category("Fensavan.Transport"),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public ApplyEventSettingType ApplyEventOrder
        {
            get; set;
        }

        #endregion

        #region Analysis

        /// <summary>
        /// Computes a brightness sum for each column and each row. With one byte per pixel, each
        /// byte is one column; for wider formats the first three bytes of every pixel are added,
        /// which in the common 24- and 32-bit layouts are blue, green and red. The sums are then
        /// scaled so the largest column sum spans the xPanel height and the largest row sum spans
        /// the yPanel width. Exceptions are swallowed, so a frame that fails to analyse leaves the
        /// panels with whatever points were last set.
        /// </summary>
        private void AnalysisImage(Bitmap image)
        {
         try
         {

             // The copied buffer includes stride padding, so each row starts at i * Stride instead
             // of i * w.
             BitmapData data = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, image.PixelFormat);
             int ppixel = Image.GetPixelFormatSize(image.PixelFormat) / 8;
             byte[] buffer = new byte[data.Stride * image.Height];
             System.Runtime.InteropServices.Marshal.Copy(data.Scan0, buffer, 0, buffer.Length);

             int h = data.Height;
             // w is the used length of one row in bytes, without padding.
             int w = data.Width * ppixel;

             xPoints = new PointF[data.Width];
             yPoints = new PointF[h];

             long lcount = 0;
             long[] xSum = new long[data.Width];
             long[] ySum = new long[h];
             int pos = 0;
             int pix;

             for (int i = 0; i < h; i++)
             {
                    pos = i * data.Stride;
                    int cnt = 0;

                   if (ppixel == 1)
                   {
                        for (int y = 0; y < w; y++)
                        {
                         pix = 0;
                         pix = buffer[pos + y];
                         xSum[cnt] += pix;
                         lcount += pix;
                         cnt++;
                        }
                   }
                   else
                   {
                      // The loop stops before w - 2 so the three-byte read of the last pixel stays
                      // inside the row.
                      for (int x = 0; x < (w - 2); x = x + ppixel)
                      {
                        pix = 0;
                        pix = buffer[pos + x] + buffer[pos + x + 1] + buffer[pos + x + 2];
                         xSum[cnt] += pix;
                         lcount += pix;
                         cnt++;
                      }
                   }
                  // The row total is the sum of all its pixel values; lcount is reset so the next
                  // row starts at zero.
                  ySum[i] = lcount;
                  lcount = 0;
             }

             image.UnlockBits(data);
             long xMax = xSum.Max();
             long yMax = ySum.Max();

             // An all-black frame has a maximum of 0; clearing leaves every point at (0,0) and
             // avoids dividing by zero.
             if (yMax == 0)
             {
                 Array.Clear(yPoints, 0, ySum.Length);
             }
             else
             {
                 for (int i = 0; i < ySum.Length; i++)
                 {
                     // Example: yPanel 50 wide, yMax 1000 and a row sum of 500 give x = 50 / 1000
                     // * 500 - 1 = 24, while y spreads the rows evenly down the panel height.
                     yPoints[i] = new PointF((float)yPanel.Width / (float)yMax * ySum[i] - 1, (float)yPanel.Height / (float)h * i);
                 }
             }

             if (xMax == 0)
             {
                 Array.Clear(xPoints, 0, xSum.Length);
             }
             else
             {
                 for (int i = 0; i < xSum.Length; i++)
                 {

                     // w / ppixel is the image width in pixels, so with a 300-pixel-wide image on
                     // a 150-wide panel, column 100 lands at x = 50.
                     xPoints[i] = new PointF((float)xPanel.Width / ((float)w / ppixel) * i, (float)xPanel.Height / (float)xMax * xSum[i] - 1);
                 }
             }

         }
         catch (Exception)
         {
         };

        }

        /// <summary>
        /// Returns the size an image of size tgSize takes up inside the box in Zoom mode, after
        /// letterboxing. Example: a 400x400 box with a 640x480 image has box
        /// ratio 1 &gt; 0.75, which gives 400x300.
        /// </summary>
        private Size GetPictureBoxImageSize(Size tgSize)
        {
            Size pbSize = imageBox.ClientSize;
            double pbRatio = (double)pbSize.Height / pbSize.Width;

            double tgRatio = (double)tgSize.Height / tgSize.Width;

            Size actualImageSize = new Size();
            // Example of the other branch: a 400x200 box (ratio 0.5) with a 640x480 image (ratio
            // 0.75) fills the height and gives 266x200.
            if (pbRatio > tgRatio)
            {
                actualImageSize.Width = pbSize.Width;
                actualImageSize.Height = (int)(tgRatio * pbSize.Width);
            }
            else
            {
                actualImageSize.Height = pbSize.Height;
                actualImageSize.Width = (int)(((double)1 / tgRatio) * pbSize.Height);
            }

            return actualImageSize;
        }

        #endregion

        #region PictureBox Draw Event Handling

        /// <summary>
        /// Paints the column profile under the image: first the optional grid, then the polyline on
        /// top of it. Nothing is drawn until the picture box has an image, and the profile is
        /// skipped in design mode.
        /// </summary>
        private void XAnalysisPaint(object sender, PaintEventArgs e)
        {
         if (imageBox.Image == null)
             return;

         Graphics g = e.Graphics;

         if (sGrid == true)
         {
             Pen gridPen = new Pen(gColor, 0.5f);

             for (int x = 0; x < xPanel.Height; x += gSize)
             {
                 g.DrawLine(gridPen, new Point(0, x), new Point(xPanel.Width, x));
             }

             for (int x = 0; x < xPanel.Width; x += gSize)
             {
                 g.DrawLine(gridPen, new Point(x, 0), new Point(x, xPanel.Height));
             }
             gridPen.Dispose();
         }

         if (IsDesignMode()) return;

         if (xPoints == null) return;
         g.DrawLines(linePen, xPoints);

        }

        /// <summary>
        /// Paints the row profile to the right of the image, in the same order and under the same
        /// conditions as the column panel.
        /// </summary>
        private void YAnalysisPaint(object sender, PaintEventArgs e)
        {
         if (imageBox.Image == null)
             return;

         Graphics g = e.Graphics;

         if (sGrid == true)
         {
             Pen gridPen = new Pen(gColor, 0.5f);

             for (int x = 0; x < yPanel.Height; x += gSize)
             {
                 g.DrawLine(gridPen, new Point(0, x), new Point(yPanel.Width, x));
             }

             for (int x = 0; x < yPanel.Width; x += gSize)
             {
                 g.DrawLine(gridPen, new Point(x, 0), new Point(x, yPanel.Height));
             }
             gridPen.Dispose();
         }

         if (IsDesignMode()) return;

         if (yPoints == null) return;
         g.DrawLines(linePen, yPoints);

        }

        /// <summary>
        /// Only the start point is stored here; MMove fills in the size as the mouse moves.
        /// </summary>
        private void MDown(object sender, MouseEventArgs e)
        {
         if (e.Button != MouseButtons.Left || isZoomed == true)
             return;
         mouseRect.X = e.X;
         mouseRect.Y = e.Y;
        }

        /// <summary>
        /// Completes the zoom when the drag has a non-zero size. The early return needs both a
        /// non-left button and no movement, so releasing after a drag also completes it.
        /// </summary>
        private void MUp(object sender, MouseEventArgs e)
        {
         if ((e.Button != MouseButtons.Left) && (mouseMoved == false))
             return;

         if (mouseRect.Width == 0 || mouseRect.Height == 0)
             return;
         isZoomed = true;
         mouseMoved = false;
        }

        /// <summary>
        /// While the left button drags outside zoom mode, the rectangle size is the offset from the
        /// press point, and the box repaints to show it. Separately, the cursor position is tracked
        /// and repainted whenever the cursor is on.
        /// </summary>
        private void MMove(object sender, MouseEventArgs e)
        {
         if (e.Button == MouseButtons.Left && isZoomed == false)
         {
             if ((mouseRect.X != e.X) || (mouseRect.Y != e.Y))
             {
                 mouseMoved = true;
                 mouseRect.Width = e.X - mouseRect.X;
                 mouseRect.Height = e.Y - mouseRect.Y;
                 imageBox.Refresh();
             };
         }

         if (sCursor == true && IsDesignMode() == false)
         {
             cursorPos = e.Location;
             imageBox.Refresh();
         };
        }

        /// <summary>
        /// A left double-click leaves zoom mode and clears the drag rectangle; the next
        /// DefaultUpdate shows the frame unzoomed.
        /// </summary>
        private void MDoubleClick(object sender, MouseEventArgs e)
        {
         if (e.Button != MouseButtons.Left)
             return;
         isZoomed = false;
         mouseRect.X = 0; mouseRect.Y = 0; mouseRect.Width = 0; mouseRect.Height = 0;
        }

        /// <summary>
        /// The panels are invalidated first so they repaint even when there is no image. With an
        /// image, it is disposed and both the picture box and oImage are cleared, after which the
        /// profile paint handlers return without drawing.
        /// </summary>
        public void ClearScreen()
        {
         xPanel.Invalidate();
         yPanel.Invalidate();

         if (imageBox.Image == null)
             return;

         imageBox.Image.Dispose();
         imageBox.Image = null;
         oImage = null;
        }

        /// <summary>
        /// Overlays are drawn on top of the picture box image in this order: grid, selection
        /// rectangle, cursor, then a one-pixel gray outline.
        /// </summary>
        private void Painting(object sender, PaintEventArgs e)
        {

         Graphics g = e.Graphics;
         // Width - 1 and Height - 1 keep the outline's right and bottom edges inside the visible
         // area.
         Rectangle rec = new Rectangle(0, 0, imageBox.Width - 1, imageBox.Height - 1);

         if (sGrid == true)
         {
             Pen gridPen = new Pen(gColor, 0.5f);

             for (int x = 0; x < imageBox.Height; x += gSize)
                    g.DrawLine(gridPen, new Point(0, x), new Point(imageBox.Width, x));

             for (int x = 0; x < imageBox.Width; x += gSize)
                    g.DrawLine(gridPen, new Point(x, 0), new Point(x, imageBox.Height));
             gridPen.Dispose();

         }

         //Zoom 
         if (mouseMoved == true)
         {
             // Normalizes a drag in any direction. Example: pressing at (100,80) and moving to
             // (40,30) gives mouseRect (100,80,-60,-50) and posRect (40,30,60,50).
             if (mouseRect.Width > 0)
             {
                 posRect.X = mouseRect.X;
                 posRect.Width = mouseRect.Width;
             }
             else
             {
                 posRect.X = mouseRect.X + mouseRect.Width;
                 posRect.Width = -mouseRect.Width;
             }

             if (mouseRect.Height > 0)
             {
                 posRect.Y = mouseRect.Y;
                 posRect.Height = mouseRect.Height;
             }
             else
             {
                 posRect.Y = mouseRect.Y + mouseRect.Height;
                 posRect.Height = -mouseRect.Height;
             }

             g.DrawRectangle(redPen, posRect);
         }         //Cursor
         // Draws a dashed crosshair across the whole box through the last mouse position.
         if (sCursor == true && IsDesignMode() == false)
         {
             Pen cPen = new Pen(curColor, 0.5f);
             cPen.DashStyle = DashStyle.Dash;
             g.DrawLine(cPen, 0, cursorPos.Y, imageBox.Width, cursorPos.Y);
             g.DrawLine(cPen, cursorPos.X, 0, cursorPos.X, imageBox.Height);
             cPen.Dispose();
         };

         //outline
         g.DrawRectangle(grayPen, rec);

        }
        #endregion

        #region Colormaps
        // R = RGB_ZERO_CUBIC[*][0], G = RGB_ZERO_CUBIC[*][1], B = RGB_ZERO_CUBIC[*][2]
        private static double[,] RGB_ZERO_CUBIC = new double[,]
        {
            {1.00000,1.00000,1.00000},
            {0.97298,0.94769,0.98445},
            {0.94596,0.89539,0.96890},
            {0.91893,0.84308,0.95335},
            {0.89191,0.79078,0.93780},
            {0.86489,0.73847,0.92225},
            {0.83787,0.68616,0.90670},
            {0.81085,0.63386,0.89115},
            {0.78382,0.58155,0.87560},
            {0.75680,0.52924,0.86005},
            {0.72978,0.47694,0.84450},
            {0.70276,0.42463,0.82895},
            {0.67574,0.37233,0.81340},
            {0.64871,0.32002,0.79785},
            {0.62169,0.26771,0.78230},
            {0.59467,0.21541,0.76675},
            {0.56765,0.16310,0.75120},
            {0.54063,0.11080,0.73565},
            {0.51360,0.058489,0.72010},
            {0.51332,0.06594,0.73066},
            {0.51286,0.074866,0.74127},
            {0.51224,0.085081,0.75189},
            {0.51146,0.096401,0.76249},
            {0.51054,0.10864,0.77305},
            {0.50949,0.12161,0.78353},
            {0.50832,0.13512,0.79391},
            {0.50704,0.14900,0.80416},
            {0.50566,0.16305,0.81426},
            {0.50420,0.17709,0.82417},
            {0.50266,0.19094,0.83386},
            {0.50105,0.20440,0.84331},
            {0.49939,0.21729,0.85248},
            {0.49769,0.22943,0.86136},
            {0.49596,0.24063,0.86991},
            {0.49420,0.25070,0.87810},
            {0.49200,0.25998,0.88633},
            {0.48975,0.26895,0.89493},
            {0.48689,0.27764,0.90379},
            {0.48368,0.28608,0.91280},
            {0.48015,0.29429,0.92184},
            {0.47635,0.30230,0.93081},
            {0.47232,0.31015,0.93959},
            {0.46812,0.31786,0.94807},
            {0.46378,0.32546,0.95613},
            {0.45935,0.33298,0.96367},
            {0.45488,0.34045,0.97056},
            {0.45041,0.34790,0.97670},
            {0.44598,0.35535,0.98198},
            {0.44164,0.36284,0.98628},
            {0.43743,0.37039,0.98950},
            {0.43340,0.37803,0.99151},
            {0.42960,0.38580,0.99220},
            {0.42596,0.39368,0.99197},
            {0.42237,0.40163,0.99129},
            {0.41883,0.40963,0.99021},
            {0.41533,0.41767,0.98874},
            {0.41186,0.42573,0.98692},
            {0.40840,0.43379,0.98479},
            {0.40496,0.44182,0.98238},
            {0.40152,0.44982,0.97971},
            {0.39807,0.45777,0.97681},
            {0.39461,0.46564,0.97373},
            {0.39112,0.47343,0.97049},
            {0.38759,0.48110,0.96713},
            {0.38402,0.48865,0.96366},
            {0.38039,0.49605,0.96014},
            {0.37670,0.50329,0.95658},
            {0.37294,0.51034,0.95303},
            {0.36910,0.51720,0.94950},
            {0.36517,0.52388,0.94579},
            {0.36117,0.53042,0.94166},
            {0.35710,0.53683,0.93716},
            {0.35297,0.54312,0.93231},
            {0.34878,0.54930,0.92714},
            {0.34454,0.55539,0.92168},
            {0.34026,0.56139,0.91597},
            {0.33593,0.56732,0.91003},
            {0.33158,0.57318,0.90390},
            {0.32720,0.57899,0.89760},
            {0.32280,0.58476,0.89117},
            {0.31838,0.59049,0.88464},
            {0.31396,0.59621,0.87803},
            {0.30953,0.60192,0.87138},
            {0.30511,0.60763,0.86473},
            {0.30070,0.61335,0.85809},
            {0.29630,0.61910,0.85150},
            {0.29165,0.62488,0.84486},
            {0.28655,0.63070,0.83804},
            {0.28108,0.63653,0.83106},
            {0.27534,0.64238,0.82393},
            {0.26943,0.64821,0.81665},
            {0.26345,0.65404,0.80925},
            {0.25748,0.65983,0.80173},
            {0.25163,0.66558,0.79410},
            {0.24599,0.67127,0.78638},
            {0.24066,0.67690,0.77857},
            {0.23572,0.68245,0.77069},
            {0.23129,0.68791,0.76274},
            {0.22744,0.69327,0.75475},
            {0.22429,0.69851,0.74672},
            {0.22191,0.70362,0.73866},
            {0.22042,0.70858,0.73058},
            {0.21990,0.71340,0.72250},
            {0.22020,0.71809,0.71436},
            {0.22105,0.72270,0.70611},
            {0.22241,0.72723,0.69777},
            {0.22422,0.73169,0.68933},
            {0.22643,0.73607,0.68081},
            {0.22898,0.74037,0.67222},
            {0.23182,0.74461,0.66356},
            {0.23490,0.74878,0.65485},
            {0.23815,0.75288,0.64610},
            {0.24154,0.75692,0.63731},
            {0.24500,0.76089,0.62850},
            {0.24848,0.76481,0.61967},
            {0.25193,0.76867,0.61083},
            {0.25528,0.77248,0.60200},
            {0.25850,0.77624,0.59317},
            {0.26153,0.77994,0.58437},
            {0.26430,0.78360,0.57560},
            {0.26692,0.78719,0.56681},
            {0.26953,0.79071,0.55796},
            {0.27212,0.79416,0.54907},
            {0.27471,0.79755,0.54013},
            {0.27729,0.80087,0.53116},
            {0.27988,0.80415,0.52217},
            {0.28246,0.80739,0.51317},
            {0.28506,0.81059,0.50418},
            {0.28766,0.81375,0.49519},
            {0.29028,0.81690,0.48622},
            {0.29292,0.82002,0.47728},
            {0.29559,0.82314,0.46837},
            {0.29828,0.82625,0.45952},
            {0.30100,0.82937,0.45073},
            {0.30376,0.83249,0.44200},
            {0.30656,0.83564,0.43336},
            {0.30940,0.83880,0.42480},
            {0.31221,0.84202,0.41588},
            {0.31492,0.84531,0.40623},
            {0.31756,0.84866,0.39603},
            {0.32015,0.85204,0.38543},
            {0.32273,0.85545,0.37460},
            {0.32533,0.85886,0.36370},
            {0.32796,0.86226,0.35290},
            {0.33065,0.86562,0.34235},
            {0.33344,0.86894,0.33221},
            {0.33635,0.87219,0.32267},
            {0.33940,0.87536,0.31386},
            {0.34263,0.87844,0.30597},
            {0.34605,0.88139,0.29914},
            {0.34971,0.88421,0.29355},
            {0.35361,0.88688,0.28935},
            {0.35780,0.88938,0.28672},
            {0.36230,0.89170,0.28580},
            {0.36748,0.89393,0.28599},
            {0.37365,0.89618,0.28655},
            {0.38071,0.89843,0.28743},
            {0.38856,0.90066,0.28859},
            {0.39711,0.90286,0.29001},
            {0.40627,0.90502,0.29165},
            {0.41594,0.90711,0.29347},
            {0.42603,0.90912,0.29544},
            {0.43644,0.91103,0.29751},
            {0.44708,0.91284,0.29966},
            {0.45785,0.91451,0.30184},
            {0.46866,0.91605,0.30402},
            {0.47941,0.91742,0.30617},
            {0.49002,0.91862,0.30825},
            {0.50038,0.91962,0.31022},
            {0.51041,0.92042,0.31205},
            {0.52000,0.92100,0.31370},
            {0.52943,0.92145,0.31526},
            {0.53900,0.92189,0.31684},
            {0.54868,0.92230,0.31844},
            {0.55846,0.92270,0.32004},
            {0.56828,0.92308,0.32164},
            {0.57814,0.92344,0.32324},
            {0.58800,0.92377,0.32483},
            {0.59782,0.92408,0.32639},
            {0.60758,0.92436,0.32794},
            {0.61726,0.92462,0.32945},
            {0.62681,0.92484,0.33092},
            {0.63622,0.92504,0.33235},
            {0.64545,0.92520,0.33373},
            {0.65447,0.92533,0.33505},
            {0.66326,0.92542,0.33630},
            {0.67178,0.92548,0.33749},
            {0.68000,0.92550,0.33860},
            {0.68805,0.92550,0.33966},
            {0.69607,0.92550,0.34069},
            {0.70403,0.92550,0.34169},
            {0.71191,0.92550,0.34267},
            {0.71971,0.92550,0.34362},
            {0.72739,0.92550,0.34455},
            {0.73496,0.92550,0.34545},
            {0.74238,0.92550,0.34632},
            {0.74964,0.92550,0.34717},
            {0.75673,0.92550,0.34798},
            {0.76362,0.92550,0.34877},
            {0.77031,0.92550,0.34953},
            {0.77677,0.92550,0.35027},
            {0.78299,0.92550,0.35097},
            {0.78894,0.92550,0.35164},
            {0.79462,0.92550,0.35229},
            {0.80000,0.92550,0.35290},
            {0.80509,0.92507,0.35348},
            {0.80992,0.92384,0.35404},
            {0.81453,0.92187,0.35457},
            {0.81893,0.91923,0.35507},
            {0.82316,0.91599,0.35556},
            {0.82724,0.91221,0.35603},
            {0.83120,0.90797,0.35648},
            {0.83508,0.90333,0.35692},
            {0.83889,0.89836,0.35736},
            {0.84268,0.89313,0.35778},
            {0.84645,0.88771,0.35820},
            {0.85026,0.88216,0.35862},
            {0.85411,0.87655,0.35904},
            {0.85804,0.87095,0.35947},
            {0.86208,0.86543,0.35990},
            {0.86626,0.86006,0.36035},
            {0.87060,0.85490,0.36080},
            {0.87521,0.84978,0.36129},
            {0.88013,0.84450,0.36182},
            {0.88530,0.83904,0.36238},
            {0.89066,0.83341,0.36297},
            {0.89616,0.82762,0.36358},
            {0.90174,0.82168,0.36419},
            {0.90733,0.81557,0.36480},
            {0.91289,0.80931,0.36539},
            {0.91834,0.80290,0.36596},
            {0.92364,0.79635,0.36650},
            {0.92872,0.78964,0.36700},
            {0.93353,0.78280,0.36745},
            {0.93801,0.77583,0.36784},
            {0.94209,0.76871,0.36816},
            {0.94572,0.76147,0.36840},
            {0.94884,0.75410,0.36855},
            {0.95140,0.74660,0.36860},
            {0.95365,0.73893,0.36855},
            {0.95587,0.73102,0.36841},
            {0.95805,0.72289,0.36819},
            {0.96019,0.71455,0.36787},
            {0.96225,0.70598,0.36747},
            {0.96423,0.69722,0.36699},
            {0.96612,0.68825,0.36642},
            {0.96790,0.67908,0.36578},
            {0.96955,0.66973,0.36506},
            {0.97106,0.66019,0.36427},
            {0.97241,0.65047,0.36341},
            {0.97360,0.64057,0.36248},
            {0.97461,0.63051,0.36149},
            {0.97541,0.62029,0.36043},
            {0.97601,0.60991,0.35931},
            {0.97637,0.59938,0.35813},
            {0.97650,0.58870,0.35690}
            
        };
        #endregion
    }
}
