// GroupBox with caption is rendered to client area
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms.VisualStyles;

namespace Fensavan
{
  using GroupBoxState = System.Windows.Forms.VisualStyles.GroupBoxState;
  [ToolboxItem(true), ToolboxBitmap(typeof(GroupBox))]
  public class FensavanGroupBox : GroupBox
  {
    private System.ComponentModel.IContainer components;
    private Color _borderColor = Color.Black;
    private int _borderWidth = 2;
    private float _borderRadius = 5;

    /// <summary>
    /// Default Rounded group box can be used as container for other controls
    ///  Default width is 2 , radius is 5 and is Black in color
    /// </summary>
    public FensavanGroupBox()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Group box with default properties can be used as container for other controls
    /// </summary>
    /// <param name="width">Enter border width</param>
    /// <param name="radius">Enter border radius</param>
    /// <param name="color">Enter the border color</param>
    public FensavanGroupBox(int width, float radius, Color color)
    {
      // Width is clamped to at least 1 and radius to at least 0, matching the checks in the
      // property setters.
      _borderWidth = Math.Max(1, width);  // minimum width = 1
      _borderColor = color;
      _borderRadius = Math.Max(0, radius); // minimum radius = 0
      InitializeComponent();
    }

    /// <summary>
    /// Enter the border color for the group box
    /// </summary>
    [Category("Fensavan.Display")]
    [Description("Sets/gets the border color")]
    public Color BorderColor
    {
      get { return _borderColor; }
      set { _borderColor = value; Refresh(); }
    }

    /// <summary>
    /// Enter the border width for the group box
    /// </summary>
    [Category("Fensavan.Display"), Description("Sets/gets the border width")] // Set Category to "Fensavan.Display" and description for setting border width to be used in propery annotation.
    public int BorderWidth
    {
      get { return _borderWidth; }
      // Values of zero or below are ignored; larger values are capped at 10 pixels.
      set { if (value > 0) { _borderWidth = Math.Min(value, 10); Refresh(); } }
    }

    /// <summary>
    /// Enter the radius for the group box
    /// </summary>
    [Category("Fensavan.Display"), Description("Sets/gets the corner radius")]  // Set Category to "Fensavan.Display" and description for setting radius to be used in propery annotation.
    public float BorderRadius
    {
      get { return _borderRadius; }
      // A negative radius is ignored and the previous value is kept.
      set { if (value >= 0) { _borderRadius = value; Refresh(); } }
    }

    /// <summary>
    /// OnPaint renders the caption and the rounded border. If the control is disabled, the caption is rendered in the gray text color.
    /// </summary>
    /// <param name="e">The paint event arguments.</param>
    protected override void OnPaint(PaintEventArgs e)
    {
      GroupBoxState state = Enabled ? GroupBoxState.Normal : GroupBoxState.Disabled;

      TextFormatFlags flags =
          TextFormatFlags.TextBoxControl |
          TextFormatFlags.WordBreak |
          TextFormatFlags.PreserveGraphicsClipping |
          TextFormatFlags.PreserveGraphicsTranslateTransform;

      Color textColor = ForeColor;

      if (!ShowKeyboardCues)
        flags |= TextFormatFlags.HidePrefix;

      if (RightToLeft == RightToLeft.Yes)
        flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;

      if (!Enabled)
        textColor = SystemColors.GrayText;

      // The whole control is drawn by hand; the base GroupBox painting is not called.
      DrawGroupBox(e.Graphics, new Rectangle(0, 0, Width, Height),
          Text, Font, textColor, flags, state);

      // Raise the paint event
      // This will invoke any subscribed event handlers and ensure Paint events work as normal
      RaisePaintEvent(this, e);
    }

    /// <summary>
    /// DrawGroupBox draws the caption and the border for the control in the client area.
    /// </summary>
    /// <param name="g">The graphics object on which to draw.</param>
    /// <param name="bounds">The group box bounds in which to draw.</param>
    /// <param name="groupBoxText">The string to use for the group box caption.</param>
    /// <param name="font">The font to use for the group box caption.</param>
    /// <param name="titleColor">The color with which the caption's font is rendered.</param>
    /// <param name="flags">Specifies how the group box caption text will be rendered.</param>
    /// <param name="state">The state used to render a group box with visual style</param>
    void DrawGroupBox(
                  Graphics g,
                  Rectangle bounds,
                  String groupBoxText,
                  Font font,
                  Color titleColor,
                  TextFormatFlags flags,
                  GroupBoxState state)
    {
      Rectangle textRect = bounds;
      // Leaves an 8-pixel inset for the caption on the side where it starts.
      textRect.Width -= 8;
      Size textSize = TextRenderer.MeasureText(
                          g, groupBoxText, font,
                          new Size(textRect.Width, textRect.Height),
                          flags);
      textRect.Width = textSize.Width;
      textRect.Height = textSize.Height;
      // With right-to-left text the caption sits 8 pixels from the right edge instead of the left.
      if ((flags & TextFormatFlags.Right) == TextFormatFlags.Right)
      {
        textRect.X = bounds.Right - textRect.Width - 8;
      }
      else
      {
        textRect.X += 8;
      }

      TextRenderer.DrawText(
          g, groupBoxText, font, textRect, titleColor, flags);

      // Adds 2 pixels either side so the top border line stops short of the caption text.
      if (textRect.Width > 0)
        textRect.Inflate(2, 0);

      // Each arc is drawn in a box twice the radius, e.g. a radius of 5 gives a 10x10 ellipse box.
      float x = _borderRadius * 2;
      SizeF Radii = new SizeF(x, x);

      RectangleF NewRectangle;
      int thick = BorderWidth;
      // Insets the border by the pen width so a thick pen is not clipped at the control edge.
      bounds = new Rectangle(bounds.Left + thick, bounds.Top + thick, bounds.Width - 2 * thick, bounds.Height - 2 * thick);

      g.SmoothingMode = SmoothingMode.HighQuality;
      using (Pen pen = new Pen(this.BorderColor, thick))
      {
        // The top edge runs through the middle of the caption line, so the caption appears to
        // interrupt the border.
        int offset = bounds.Top + font.Height / 2;
        NewRectangle = new RectangleF(bounds.Left, offset - 1, Radii.Width, Radii.Height);
        g.DrawArc(pen, NewRectangle, 180, 90);
        NewRectangle.X = bounds.Width - thick - NewRectangle.Width;
        g.DrawArc(pen, NewRectangle, 270, 90);
        NewRectangle.Y = bounds.Bottom - thick - NewRectangle.Height;
        g.DrawArc(pen, NewRectangle, 0, 90);
        NewRectangle.X = bounds.Left;
        g.DrawArc(pen, NewRectangle, 90, 90);

        //Left line
        g.DrawLine(pen, bounds.Left, offset - 1 + (NewRectangle.Height / 2), bounds.Left, bounds.Height - (NewRectangle.Height / 2));
        //Bottom
        g.DrawLine(pen, bounds.Left + NewRectangle.Width / 2, bounds.Height, bounds.Width - NewRectangle.Width / 2, bounds.Height);
        //Right
        if (bounds.Width - (NewRectangle.Width / 2) > (textRect.X + textRect.Width + 2))
          g.DrawLine(pen, textRect.X + textRect.Width + 2, offset - 1, bounds.Width - (NewRectangle.Width / 2), offset - 1);
        //Top, left of the caption
        if (textRect.X - 2 > bounds.Left + (NewRectangle.Width / 2))
          g.DrawLine(pen, bounds.Left + (NewRectangle.Width / 2), offset - 1, textRect.X - 2, offset - 1);
        g.DrawLine(pen, bounds.Width - thick, offset - 1 + (NewRectangle.Height / 2), bounds.Width - thick, bounds.Height - (NewRectangle.Height / 2));
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
    }
  }
}
