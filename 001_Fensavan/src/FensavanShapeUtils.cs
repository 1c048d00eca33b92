using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Collections.Generic;


namespace Fensavan
    {
    /// <summary>
    /// Provides a set of methods and properties that help for new style FENSAVAN graphics.
    /// <para>Support routines include enhanced simple line draw and several shape related acbtop functions.</para>
    /// </summary>
    public static class FensavanShapeUtils
        {
        /// <summary>
        /// Smallest edge in pixels of any shape that may be drawn.
        /// </summary>
        private const int minEdge = 5;
        /// <summary>
        /// A value that limits the aspect (height:width) ratio of all shape height and widths to 
        /// retain visibility.
        /// </summary>
        private const int maxAspect = 100;

        /// <summary>
        /// Contains information on a tagged line that tracks its geometry.
        /// </summary>
        private struct TaggedLine
        {
            private string tag;
            public Pen pen;
            public GraphicsPath path;
            public TaggedLine(string tag, Pen pen, GraphicsPath path)
                {
                this.tag = tag;
                this.pen = pen;
                this.path = path;
                }
            }        

        /// <summary>
        /// A set of cached line draw information.
        /// </summary>
        private static Dictionary<string, TaggedLine> tlines = new Dictionary<string, TaggedLine>();

        #region Rounded Polygon
        /// <summary>
        /// Support routine to create a rounded polygon path with the given orientation - typical rotation zero 
        /// degrees.
        /// </summary>
        /// <param name="bounds">The bounding rectangle.</param>
        /// <param name="sides">The sides of polygon (3-ish).</param>
        /// <param name="radius">The corner radius in pixels.</param>
        /// <returns>A path being the reuested shape.</returns>
        private static GraphicsPath RoundedPolygon(Rectangle bounds, int sides, int radius)
            {
            return RoundedPolygon(bounds, sides, radius, 0);
            }
        /// <summary>
        /// Support routine to create a rounded polygon path with the given orientation - typical rotation zero 
        /// degrees.
        /// </summary>
        /// <param name="bounds">The bounding rectangle.</param>
        /// <param name="sides">The sides of polygon (3-ish).</param>
        /// <param name="radius">The corner radius in pixels.</param>
        /// <param name="flags">Contains the required position of the right angle for the right angle triangle
        /// make dependent on spin.</param>
        /// <returns>A path being the reuested shape.</returns>
        private static GraphicsPath RoundedPolygon(Rectangle bounds, int sides, int radius, int flags)
            {
            if (sides < 3)
                sides = 3;

            // Caps the corner radius at a quarter of the shorter side, using integer division;
            // bounds 30 by 18 with radius 10 give 4. Every triangle side is at least as long as
            // the shorter side of bounds, so at least half of each side is left after trimming.
            if (radius > bounds.Height / 4)
                radius = bounds.Height / 4;
            if (radius > bounds.Width / 4)
                radius = bounds.Width / 4;

            GraphicsPath path = new GraphicsPath();
            Point[] p = new Point[sides];

            if (sides == 3)                 // triangle
                {
                // Flag 1 uses bottom-left, bottom-right and top-left vertices, and flag 2 uses
                // bottom-left, bottom-right and top-right. Flag 3 points down, 5 points right and
                // 6 points left. Any other value, including 4, points up with the apex at the top
                // centre.
                if( flags == 1 )
                    {
                    // first corner
                    p[0] = new Point(bounds.X, bounds.Y + bounds.Height);
                    // second corner is right angle
                    p[1] = new Point(bounds.X + bounds.Width, bounds.Y + bounds.Height);
                    // third corner
                    p[2] = new Point(bounds.X, bounds.Y);
                    }
                else if(flags == 2)
                    {
                    p[0] = new Point(bounds.X, bounds.Y + bounds.Height);
                    p[1] = new Point(bounds.X + bounds.Width, bounds.Y + bounds.Height);
                    p[2] = new Point(bounds.X + bounds.Width, bounds.Y);
                    }
                else if(flags == 3)
                    {
                    p[0] = new Point(bounds.X, bounds.Y);
                    p[1] = new Point(bounds.X + bounds.Width, bounds.Y);
                    p[2] = new Point(bounds.X + bounds.Width/2, bounds.Y + bounds.Height);
                    }
                else if (flags == 5)
                    {
                    p[0] = new Point(bounds.X, bounds.Y + bounds.Height);
                    p[1] = new Point(bounds.X, bounds.Y);
                    p[2] = new Point(bounds.X + bounds.Width, bounds.Y + bounds.Height/2);
                    }
                else if (flags == 6)                // oriented left
                    {
                    p[0] = new Point(bounds.X + bounds.Width, bounds.Y + bounds.Height);
                    p[1] = new Point(bounds.X, bounds.Y + bounds.Height/2);
                    p[2] = new Point(bounds.X + bounds.Width, bounds.Y);
                    }
                else
                    {
                    p[0] = new Point(bounds.X, bounds.Y + bounds.Height);
                    p[1] = new Point(bounds.X + bounds.Width, bounds.Y + bounds.Height);
                    p[2] = new Point(bounds.X + bounds.Width / 2, bounds.Y);
                    }
                }


            if (radius == 0)
                path.AddPolygon(p);
            else
                {
                List<Line> lines = new List<Line>();
                int i;
                // This builds one more trimmed edge than there are sides, so edge i + 1 exists for
                // the last corner. Because of the wrap with % 3, the extra edge is a copy of edge
                // 0 and the outline closes on the first corner.
                for (i = 0; i < sides + 1; ++i)
                    {
                    lines.Add(shortenLine(new Line(p[i % 3], p[(i + 1) % 3]), radius));
                    }
                // Each pass draws one trimmed edge, then a three-point curve around corner p[(i +
                // 1) % 3] into the start of the next trimmed edge.
                for (i = 0; i < lines.Count - 1; ++i)
                    {
                    path.AddLine(lines[i].P1, lines[i].P2);
                    path.AddCurve(new Point[] { lines[i].P2, supPoint(lines[i].P2, p[(i + 1) % 3], lines[i + 1].P1), lines[i + 1].P1 });
                    }
                }
            return path;
            }
        /// <summary>
        /// Extension method to Graphics used to draw a rounded polygon. Function is limited in the size
        /// available to draw an operational shape.
        /// </summary>
        /// <param name="graphics">The graphics device to draw the shape on.</param>
        /// <param name="pen">The pen with which to draw the shape.</param>
        /// <param name="bounds">The bounding rectangle.</param>
        /// <param name="sides">The sides of polygon (3-ish).</param>
        /// <param name="cornerRadius">The radius of the corner(s) in pixels.</param>
        /// <param name="rotation">The rotation in degrees of the shape.</param>
        public static void DrawRoundedPolygon(this Graphics graphics, Pen pen, Rectangle bounds, int sides, int cornerRadius, int rotation)
            {
            DrawRoundedPolygon(graphics, pen, bounds, sides, cornerRadius, rotation, 0);
            }
        /// <summary>
        /// Extension method to Graphics used to draw a rounded polygon. Function is limited in the size
        /// available to draw an operational shape.
        /// </summary>
        /// <param name="graphics">The graphics device to draw the shape on.</param>
        /// <param name="pen">The pen with which to draw the shape.</param>
        /// <param name="bounds">The bounding rectangle.</param>
        /// <param name="sides">The sides of polygon (3-ish).</param>
        /// <param name="cornerRadius">The radius of the corner(s) in pixels.</param>
        /// <param name="rotation">The rotation in degrees of the shape.</param>
        /// <param name="flags">Shape specific control flags.</param>
        public static void DrawRoundedPolygon(this Graphics graphics, Pen pen, Rectangle bounds, 
            int sides, int cornerRadius, int rotation, int flags)
            {
            if (graphics == null)
                throw new ArgumentNullException("graphics");
            if (pen == null)
                throw new ArgumentNullException("pen");
            // Shapes with either side under minEdge pixels are not drawn. The aspect test compares
            // the difference between height and width, not their ratio: 300 by 150 differs by 150
            // and is skipped, while 500 by 420 is drawn.
            if( bounds.Height < minEdge || bounds.Width < minEdge )
                return;
            if (Math.Abs(bounds.Height - bounds.Width) > maxAspect)
                return;

            using (Matrix myMatrix = new Matrix())
                {
                // RotateAt turns about the centre of bounds using integer halves, so 25 by 25 at
                // the origin turns about (12,12). Assigning graphics.Transform replaces any
                // transform already on the device. ResetTransform afterwards leaves the identity,
                // not the earlier transform.
                myMatrix.RotateAt(rotation, new PointF(bounds.Left + (bounds.Width / 2),
                                                        bounds.Top + (bounds.Height / 2)));
                graphics.Transform = myMatrix;

                using (GraphicsPath path = RoundedPolygon(bounds, sides, cornerRadius, flags))
                    {
                    graphics.DrawPath(pen, path);
                    }
                graphics.ResetTransform();
                }
            }
        /// <summary>
        /// Extension method to Graphics used to fill a rounded polygon. Function is limited in the size
        /// available to draw an operational shape.
        /// </summary>
        /// <param name="graphics">The graphics device to draw the shape on..</param>
        /// <param name="brush">The brush that defines the shape colour.</param>
        /// <param name="bounds">The bounding rectangle.</param>
        /// <param name="sides">The sides of polygon (3-ish).</param>
        /// <param name="cornerRadius">The radius of the corner(s) in pixels.</param>
        /// <param name="gradientStyle">A two byte integer defining the fill brush gradient mode and angle.</param>
        /// <param name="gradient">An integer value equating to a shade or tint value. Range -100 to 100.</param>
        /// <param name="rotation">The rotation in degrees of the shape.</param>
        /// <param name="rgn">A Region that is defined by the shape.</param> 
        public static void FillRoundedPolygon(this Graphics graphics, Brush brush, Rectangle bounds,
            int sides, int cornerRadius, int gradientStyle, int gradient, int rotation, ref Region rgn)
            {
            FillRoundedPolygon(graphics, brush, bounds, sides, cornerRadius,
                gradientStyle, gradient, rotation, 0, ref rgn);
            }
        /// <summary>
        /// Extension method to Graphics used to fill a rounded polygon. Function is limited in the size
        /// available to draw an operational shape.
        /// </summary>
        /// <param name="graphics">The graphics device to draw the shape on..</param>
        /// <param name="brush">The brush that defines the shape colour.</param>
        /// <param name="bounds">The bounding rectangle.</param>
        /// <param name="sides">The sides of polygon (3-ish).</param>
        /// <param name="cornerRadius">The radius of the corner(s) in pixels.</param>
        /// <param name="gradientStyle">A two byte integer defining the fill brush gradient mode and angle.</param>
        /// <param name="gradient">An integer value equating to a shade or tint value. Range -100 to 100.</param>
        /// <param name="rotation">The rotation in degrees of the shape.</param>
        /// <param name="flags">Extra bit settings to select the short edge location of a right angle triangle.</param>
        /// <param name="rgn">A Region that is defined by the shape.</param>
        public static void FillRoundedPolygon(this Graphics graphics, Brush brush, Rectangle bounds, 
            int sides, int cornerRadius, 
            int gradientStyle, int gradient, int rotation, int flags, ref Region rgn)
            {
            if (graphics == null)
                throw new ArgumentNullException("graphics");
            if (brush == null)
                throw new ArgumentNullException("brush");

            using (Matrix myMatrix = new Matrix())
                {
                myMatrix.RotateAt(rotation, new PointF(bounds.Left + (bounds.Width / 2),
                                                        bounds.Top + (bounds.Height / 2)));
                graphics.Transform = myMatrix;

                using (GraphicsPath path = RoundedPolygon(bounds, sides, cornerRadius, flags))
                    {
                    // The brush must be a SolidBrush whatever the style, because its colour seeds
                    // both ends of the gradient. A gradient of 0 pairs it with a lighter colour;
                    // any other value pairs it with a darker one.
                    Color c = (brush as SolidBrush).Color;
                    Color o = gradient == 0 ? ControlPaint.Light(c, 50) : ControlPaint.Dark(c, 50);
                    // Flags 4 and 6 swap the two colours, which reverses which end of the gradient
                    // is light.
                    if (flags == 4 || flags == 6)
                        {
                        Color temp = c;
                        c = o;
                        o = temp;
                        }

                    switch (gradientStyle)
                        {
                        case 0:
                            graphics.FillPath(brush, path);
                            break;
                        case 5: // special one!
                            GraphicsPath gpaux = new GraphicsPath();
                            gpaux.AddRectangle(bounds);
                            pathGradientBrush = new PathGradientBrush(gpaux);
                            // Style 5 shades from c at CenterPoint out to o on the outline of the
                            // bounds rectangle. CenterPoint sits in the middle of bounds using
                            // integer halves of the size, so a width of 25 puts it 12 from the left.
                            pathGradientBrush.CenterPoint = new PointF((float)(bounds.X + bounds.Width / 2),
                                                    (float)(bounds.Y + bounds.Height / 2));
                            pathGradientBrush.CenterColor = c;
                            pathGradientBrush.SurroundColors = new Color[] { o };
                            graphics.FillPath(pathGradientBrush, path);
                            break;
                        default:
                            // Any style other than 0 and 5 indexes gradientAngles, so it must lie
                            // between 1 and 4. Those give angles of 0, 90, 45 or 135 degrees
                            // across bounds.
                            linearGradientBrush =
                                new LinearGradientBrush(bounds, c, o, gradientAngles[gradientStyle]);
                            graphics.FillPath(linearGradientBrush, path);
                            break;
                        }
                    // The region is built from the untransformed path, so it holds the shape
                    // before rotation. It replaces whatever Region the caller passed in.
                    rgn = new Region(path);
                    }

                graphics.ResetTransform();
                }
            }
        #endregion

        #region Simple Shapes
        /// <summary>
        /// Support routine to create the simple rounded recangle path.
        /// </summary>
        /// <param name="bounds">The bounding rectangle.</param>
        /// <param name="radius">The radius of the corner(s) in pixels.</param>
        /// <returns>A path being the reuested shape.</returns>
        public static GraphicsPath RoundedRect(Rectangle bounds, int radius, float fraction)
            {
            // A fraction below 1 narrows the width by a whole percentage and keeps the left edge
            // and the height. Width 200 with fraction 0.375 becomes 200 * 37 / 100 = 74. Fractions
            // of 1 or more leave the width alone.
            if (fraction < 1)
                {
                // The fraction floors at one percent, and the width never drops below 2 pixels
                // after the cut.
                if (fraction < 0.01)
                    fraction = (float)0.01;
                bounds.Width = bounds.Width * (int)(fraction * 100) / maxAspect;
                if (bounds.Width < 2)
                    bounds.Width = 2;
                }

            // The radius cap is checked after narrowing, so a narrow fill gets tighter corners
            // than the full shape.
            if (radius > bounds.Height / 4)
                radius = bounds.Height / 4;
            if (radius > bounds.Width / 4)
                radius = bounds.Width / 4;

            int diameter = radius * 2;
            Size size = new Size(diameter, diameter);
            Rectangle arc = new Rectangle(bounds.Location, size);
            GraphicsPath path = new GraphicsPath();

            // A zero radius, including one capped to zero by a side under 4 pixels, gives a
            // square-cornered rectangle.
            if (radius == 0)
                {
                path.AddRectangle(bounds);
                return path;
                }

            // top left arc  
            path.AddArc(arc, 180, 90);
            // top right arc  
            arc.X = bounds.Right - diameter;
            // Each arc is a quarter circle of the given diameter in its corner, added clockwise
            // from the top left. CloseFigure then adds the left side back to the start.
            path.AddArc(arc, 270, 90);
            // bottom right arc 
            arc.Y = bounds.Bottom - diameter;
            path.AddArc(arc, 0, 90);
            // bottom left arc
            arc.X = bounds.Left;
            path.AddArc(arc, 90, 90);
            path.CloseFigure();

            return path;
            }
        /// <summary>
        /// Caluclates the actual bounding box of the rotated rectangle described by the given bounds and angle.
        /// </summary>
        /// <param name="r">The basic rectangle to be considered.</param>
        /// <param name="angle">The rotation angle of the rectangle.</param>
        /// <returns>A rectangle defining the bounding box of the rotated rectangle.</returns>
        public static Rectangle GetBoundingBox(Rectangle r, float angle)
            {
            // An angle of zero returns r as is. Otherwise the box is for r turned about its own
            // top-left corner, not about its centre.
            if (angle == 0)
                return r;

            // The C# remainder keeps the sign, so -30 stays -30 and 450 becomes 90. Angles above
            // 180 or below -180 are then folded, so 300 is treated as -60.
            angle = angle % 360;
            if (angle > 180)
                angle = angle - 360;
            else if (angle < -180)
                angle = angle + 360;

            // From here on, angle holds radians, and the branch tests below compare it against
            // radian limits.
            angle = angle * (float)(Math.PI / 180.0);

            double cos = Math.Cos(angle);
            double sin = Math.Sin(angle);

            double minx = r.X;
            double maxx = r.X + r.Width;
            double miny = r.Y;
            double maxy = r.Y + r.Height;

            // Worked case: r at (0,0), sized 100 by 50, at 30 degrees. The corners span x from -25
            // to 86.6 and y from 0 to 93.3, and the result is (-25, 0, 111, 93).
            if (angle > 0)      // clockwise
                {
                if (angle < (Math.PI / 2))
                    {
                    miny = r.Y;
                    maxy = r.Y + r.Height * cos + r.Width * sin;
                    minx = r.X - r.Height * sin;
                    maxx = r.X + r.Width * cos;
                    }
                else
                    {
                    miny = r.Y + r.Height * cos;
                    maxy = r.Y + r.Width * sin;
                    minx = r.X - r.Height * sin + r.Width * cos;
                    maxx = r.X;
                    }
                }
             else               // counter clockwise
                {
                if (angle > -(Math.PI / 2))
                    {
                    miny = r.Y + r.Width * sin;
                    maxy = r.Y + r.Height * cos;
                    minx = r.X;
                    maxx = r.X + r.Width * cos - r.Height * sin;
                    }
                else
                    {
                    miny = r.Y + r.Width * sin + r.Height * cos;
                    maxy = r.Y;
                    minx = r.X + r.Width * cos;
                    maxx = r.X - r.Height * sin;
                    }
                }

            double w = maxx - minx;
            double h = maxy - miny;
            // If either side of the result is under minEdge, or the width to height ratio is above
            // 10 or below 0.1, r is returned unchanged.
            if( w < minEdge || h < minEdge )
                return r;
            if (w / h > 10 || w / h < 0.1)                  // bounds aspect limit
                return r;

            // The casts truncate toward zero, so a negative minimum such as -25.4 becomes -25.
            return new Rectangle((int)minx, (int)miny, (int)w, (int)h);
            }
        /// <summary>
        /// Extension method to Graphics used to draw a rounded rectangle.
        /// </summary>
        /// <param name="graphics">The graphics device to draw the shape on.</param>
        /// <param name="pen">The pen with which to draw the shape.</param>
        /// <param name="bounds">The bounding rectangle.</param>
        /// <param name="cornerRadius">The radius of the corner(s) in pixels.</param>
        /// <param name="rotation">The rotation in degrees of the shape.</param>
        public static void DrawRoundedRectangle(this Graphics graphics, Pen pen, Rectangle bounds, int cornerRadius, int rotation)
            {
            if (graphics == null)
                throw new ArgumentNullException("graphics");
            if (pen == null)
                throw new ArgumentNullException("pen");

            using (Matrix myMatrix = new Matrix())
                {
                myMatrix.RotateAt(rotation, new PointF(bounds.Left + (bounds.Width / 2),
                                                        bounds.Top + (bounds.Height / 2)));
                graphics.Transform = myMatrix;

                // A fraction of 1 keeps the full width.
                using (GraphicsPath path = RoundedRect(bounds, cornerRadius, 1))
                    {
                    graphics.DrawPath(pen, path);
                    }
                graphics.ResetTransform();
                }
            }
        /// <summary>
        /// Shape function to draw a ring shape.
        /// </summary>
        /// <param name="graphics">The graphics device to draw the shape on.</param>
        /// <param name="pen">pen to draw the outlines.</param>
        /// <param name="bounds">Bounding box of ring.</param>
        /// <param name="width">Width of the ring arc.</param>
        /// <param name="extension">shrinkage around the ring.</param>
        public static void DrawRing(this Graphics graphics, Pen pen, Rectangle bounds, 
                    int width, int extension)
            {
            if (graphics == null)
                throw new ArgumentNullException("graphics");
            if (pen == null)
                throw new ArgumentNullException("pen");

            // The insets match FillRing: extension for the outer outline and extension + width for
            // the inner one.
            int min = extension;
            graphics.DrawEllipse(pen, bounds.X + min, bounds.Y + min, 
                bounds.Width - (2 * min), bounds.Height - (2 * min));
            min += width;
            graphics.DrawEllipse(pen, bounds.X + min, bounds.Y + min,
                bounds.Width - (2 * min), bounds.Height - (2 * min));
            }
        /// <summary>
        /// Extension method to Graphics used to draw a ellipse.
        /// </summary>
        /// <param name="graphics">The graphics device to draw the shape on.</param>
        /// <param name="pen">The pen with which to draw the shape.</param>
        /// <param name="bounds">The bounding rectangle.</param>
        /// <param name="rotation">The rotation in degrees of the shape.</param>
        public static void DrawEllipse(this Graphics graphics, Pen pen, Rectangle bounds, int rotation)
            {
            if (graphics == null)
                throw new ArgumentNullException("graphics");
            if (pen == null)
                throw new ArgumentNullException("pen");

            using (Matrix myMatrix = new Matrix())
                {
                // Rotating about the centre turns the ellipse in place.
                myMatrix.RotateAt(rotation, new PointF(bounds.Left + (bounds.Width / 2),
                                                        bounds.Top + (bounds.Height / 2)));
                graphics.Transform = myMatrix;

                graphics.DrawEllipse(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);

                graphics.ResetTransform();
                }
            }
        /// <summary>
        /// Extension method to Graphics to draw a line either way within a rectangle. In which case
        /// the actual rectangle is disregarded.
        /// </summary>
        /// <param name="graphics">The graphics device to draw the shape on.</param>
        /// <param name="pen">The pen with which to draw the shape.</param>
        /// <param name="bounds">The bounding rectangle.</param>
        /// <param name="bottomToTop">A flag to indicate that the line is from bottom (left) to top (right).</param>
        /// <param name="xoffset">For near horixontal lines, the x offset required to leave space for 
        /// concorrent lines.</param>
        /// <param name="yoffset">For near vertical lines, the y offset required to leave space for 
        /// concorrent lines.</param>
        /// <param name="straight_line_aspect">Control value to ensure the line is drawn 'nice'. Typically 8
        /// meaning the dominant dimension is eight times the subdominant dimension.</param>
        public static void DrawLine(this Graphics graphics, Pen pen, Rectangle bounds, 
            bool bottomToTop, int xoffset, int yoffset, int straight_line_aspect)
            {
            int x = bounds.X;
            int y = bounds.Y;
            // Width and Height are read as the coordinates of the far end, not as sizes. Bounds
            // therefore carries two points: (X, Y) and (Width, Height).
            int x1 = bounds.Width;
            int y1 = bounds.Height;

            // Only the y values are swapped: the line starts at y = Height and ends at y = Y.
            if ( bottomToTop )
                {
                y = bounds.Height;
                y1 = bounds.Y;
                }

            // Only a positive y offset and only a negative x offset are applied. Subtracting a
            // negative xoffset moves both ends right, so -4 adds 4 to x and to x1.
            if (yoffset > 0)
                {
                y += yoffset;
                y1 += yoffset;
                }
            if (xoffset < 0)
                {
                x -= xoffset;
                x1 -= xoffset;
                }

            // ensure that the line is straight if appearing straight enough
            float dh = y1 - y;
            float dw = x1 - x;
            // Float division by a zero dw gives infinity instead of throwing, so an exactly
            // vertical line passes this test. From (10,0) to (12,40) the ratio is 20, which is at
            // least a typical aspect of 8, so both x values become 10.
            if (Math.Abs(dh / dw) >= straight_line_aspect)
                x1 = x = Math.Min(x, x1);  // typically 8
            // dh and dw are not recomputed after the first snap, so this test sees the original
            // slope. With an aspect above 1, at most one of the two snaps happens.
            if (Math.Abs(dw / dh) >= straight_line_aspect)
                y1 = y = Math.Min(y, y1);

            graphics.DrawLine(pen, x, y, x1, y1);
            }
        /// <summary>
        /// Static method to determin if the given point is on a tagged path.
        /// </summary>
        /// <param name="tag">Tag applied to a drawn line.</param>
        /// <param name="x">The X screen position for the test.</param>
        /// <param name="y">The Y screen position for the test.</param>
        /// <returns>True if the test point is on the path.</returns>
        public static bool IsPointOnPath(string tag, int x, int y)
            {
            TaggedLine outline;
            // A point counts as on the path when it falls within the stroke of the stored pen, so
            // a wider pen gives a wider hit band. An unknown tag returns false. A null tag is
            // rejected by the dictionary with ArgumentNullException.
            if (tlines.TryGetValue(tag, out outline))
                {
                if (outline.path.IsOutlineVisible(x, y, outline.pen))
                    return true;
                }
            return false;
            }
        /// <summary>
        /// Support function to draw a 'user' line and cache the information against the given tag.
        /// </summary>
        /// <param name="form">The form - acting as a graphics device - to draw the line on.</param>
        /// <param name="color">Color to draw the line by virtue of a pen.</param>
        /// <param name="width">Width of the line in pixels.</param>
        /// <param name="x1">X dimension of the start point.</param>
        /// <param name="y1">Y dimension of the start point.</param>
        /// <param name="x2">X dimension of the end point.</param>
        /// <param name="y2">Y dimension of the end point.</param>
        /// <param name="tag">The line tag - used for 'special' line drawing.</param>
        public static void DrawLine(Form form, Color color, int width, int x1, int y1, int x2, int y2, string tag)
            {
            if (form == null)
                return;

            // Drawing done through CreateGraphics is not kept by the form, so the line is lost at
            // the next repaint unless drawn again. Only the cached path remains for hit testing.
            Graphics g = form.CreateGraphics();
            g.SmoothingMode = SmoothingMode.HighQuality;
            
            Pen userPen = new Pen(color, width);
            g.DrawLine(userPen, x1, y1, x2, y2);

            // A null tag draws the line without caching it. The cache is static, so tags are
            // shared across every form.
            if (tag != null)
                {
                // Add throws on a duplicate key, so any earlier entry under this tag is removed
                // first and the latest drawing wins.
                if (tlines.ContainsKey(tag))
                    tlines.Remove(tag);
                GraphicsPath lp = new GraphicsPath();
                lp.AddLine(x1, y1, x2, y2);
                // The pen is stored with the path because its width sets the hit band in
                // IsPointOnPath.
                tlines.Add(tag, new TaggedLine(tag, userPen, lp));
                }

            g.Dispose();
            }
        /// <summary>
        /// Support function to draw a 'user' line and cache the information against the given tag.
        /// </summary>
        /// <param name="form">The form - acting as a graphics device - to draw the line on.</param>
        /// <param name="color">Color to draw the line by virtue of a pen.</param>
        /// <param name="width">Width of the line in pixels.</param>
        /// <param name="p1">Start point of the line.</param>
        /// <param name="p2">End point of the line.</param>
        /// <param name="tag">The line tag - used for 'special' line drawing.</param>
        public static void DrawLine(Form form, Color color, int width, Point p1, Point p2, string tag)
            {
            if (form == null)
                return;

            Graphics g = form.CreateGraphics();
            g.SmoothingMode = SmoothingMode.HighQuality;

            Pen userPen = new Pen(color, width);
            g.DrawLine(userPen, p1, p2);

            // The caching rules are the same as in the coordinate overload above.
            if (tag != null)
                {
                if (tlines.ContainsKey(tag))
                    tlines.Remove(tag);
                GraphicsPath lp = new GraphicsPath();
                lp.AddLine(p1, p2);
                tlines.Add(tag, new TaggedLine(tag, userPen, lp));
                }

            g.Dispose();
            }
        /// <summary>
        /// Support function to draw a 'user' arc and cache the information against the given tag.
        /// </summary>
        /// <param name="form">The form - acting as a graphics device - to draw the line on.</param>
        /// <param name="color">Color to draw the line by virtue of a pen.</param>
        /// <param name="width">Width of the line in pixels.</param>
        /// <param name="rect">Rectangle that has at least one 'eighth of the circumference.</param>
        /// <param name="startAngle">Start angle of the arc.</param>
        /// <param name="sweepAngle">Sweep angle (<= 90 degs) for the limited arc.</param>
        /// <param name="tag">The line tag - used for 'special' line drawing.</param>
        public static void DrawArc(Form form, Color color, int width, Rectangle rect, 
                               float startAngle, float sweepAngle, string tag)
            {
            if (form == null)
                return;

            Graphics g = form.CreateGraphics();
            g.SmoothingMode = SmoothingMode.HighQuality;

            Pen userPen = new Pen(color, width);
            g.DrawArc(userPen, rect, startAngle, sweepAngle);

            // The cached path is only the open arc, so hits are tested along the curve and not
            // across its chord.
            if (tag != null)
                {
                if (tlines.ContainsKey(tag))
                    tlines.Remove(tag);
                GraphicsPath lp = new GraphicsPath();
                lp.AddArc(rect, startAngle, sweepAngle);
                tlines.Add(tag, new TaggedLine(tag, userPen, lp));
                }
            g.Dispose();
            }
        /// <summary>
        /// Shape function to draw an arc; optionally closed.
        /// </summary>
        /// <param name="graphics">Graphics device to draw the shape on.</param>
        /// <param name="pen">Pen to user for the drawing operation.</param>
        /// <param name="bounds">Bounding box for the shape.</param>
        /// <param name="startAngle">Clockwise angle (from W) in degrees to start drawing the arc.</param>
        /// <param name="sweepAngle">Clockwise angle in degrees to draw the arc.</param>
        public static void DrawArc(this Graphics graphics, Pen pen, Rectangle bounds, 
                                    float startAngle, float sweepAngle)
            {
            DrawArc(graphics, pen, bounds, startAngle, sweepAngle, false);
            }
        /// <summary>
        /// Shape function to draw an arc; optionally closed.
        /// </summary>
        /// <param name="graphics">Graphics device to draw the shape on.</param>
        /// <param name="pen">Pen to user for the drawing operation.</param>
        /// <param name="bounds">Bounding box for the shape.</param>
        /// <param name="startAngle">Clockwise angle (from W) in degrees to start drawing the arc.</param>
        /// <param name="sweepAngle">Clockwise angle in degrees to draw the arc.</param>
        /// <param name="close">If set to true draws a chord wedge shape.</param>
        public static void DrawArc(this Graphics graphics, Pen pen, Rectangle bounds,
                                    float startAngle, float sweepAngle, bool close )
            {
            // need to reduce start angle to be tween 0 <= startAngle < 360
            while (startAngle < 0)
                startAngle += 360;

            // simple methods cannot cope with angular sweep of greater than 90 degrees
            // so we have to project beyond the drawing bounds to get a co-ordinate for 
            // slopes (which as stated cannot be more than 90 degrees).

            // identify the 'slope' area
            bool sec1a = startAngle > 0 && startAngle <= 90 && sweepAngle <= 90;
            // For sweeps of 90 or less, each case doubles the ellipse and centres it on one corner
            // of bounds. The quarter of the ellipse that holds the start angle then fills bounds
            // exactly. Angles run clockwise from three o'clock, as in GDI+.
            bool sec1b = startAngle > 90 && startAngle <= 180 && sweepAngle <= 90;
            bool sec1c = startAngle > 180 && startAngle <= 270 && sweepAngle <= 90;
            bool sec1d = startAngle > 270 && startAngle <= 360 && sweepAngle <= 90;
            // For sweeps over 90, only one dimension doubles. The ellipse is centred on the middle
            // of one side of bounds, so the half the arc passes through fills bounds.
            bool isslope1 = startAngle > 180 && startAngle <= 270 && sweepAngle > 90;
            bool isslope2 = startAngle >= 0 && startAngle <= 90 && sweepAngle > 90;
            bool isslope3 = startAngle >= 270 && startAngle <= 360 && sweepAngle > 90;
            bool isslope4 = startAngle >= 90 && startAngle <= 180 && sweepAngle > 90;

            
            // Where ranges share a boundary, the first matching test wins: a start of 90 with a
            // long sweep takes isslope2, and a start of 270 takes isslope1. Some inputs match
            // nothing and draw the arc on bounds unchanged: a start of exactly 0 with a sweep of
            // 90 or less, or any start above 360 after the loop above.
            int x = bounds.X;
            int y = bounds.Y;
            int width = bounds.Width;
            int height = bounds.Height;
            // sec1a covers starts in (0, 90]. The ellipse centres on the top-left corner and the
            // arc lies in its lower right quarter. For bounds (10,10,40,30) the ellipse is
            // (-30,-20,80,60), centred on (10,10).
            if( sec1a )
                {
                x -= bounds.Width;
                y -= bounds.Height;
                width *= 2;
                height *= 2;
                }
            else if( sec1b )
                {
                // Centred on the top-right corner; the arc lies in the lower left quarter.
                y -= bounds.Height;
                width *= 2;
                height *= 2;
                }
            else if( sec1c )
                {
                // Centred on the bottom-right corner; the arc lies in the upper left quarter.
                width *= 2;
                height *= 2;
                }
            else if( sec1d )
                {
                // Centred on the bottom-left corner; the arc lies in the upper right quarter.
                x -= bounds.Width;
                width *= 2;
                height *= 2;
                }
            else if( isslope1 )
                {
                // Centred on the middle of the bottom edge; the arc sweeps the upper half.
                height *= 2;
                }
            else if( isslope2 )
                {
                // Centred on the middle of the top edge; the arc sweeps the lower half.
                y -= bounds.Height;
                height *= 2;
                }
            else if( isslope4 )
                {
                // Centred on the middle of the right edge; the arc sweeps the left half. This test
                // runs before isslope3.
                width *= 2;
                }
            else if( isslope3 )
                {
                // Centred on the middle of the left edge; the arc sweeps the right half.
                x -= bounds.Width;
                width *= 2;
                }

            Rectangle projectedBounds = new Rectangle(x, y, width, height);

            GraphicsPath path = new GraphicsPath();
            path.AddArc(projectedBounds, startAngle, sweepAngle);
            // Closing the figure adds a straight chord between the two ends of the arc.
            if (close)
                path.CloseFigure();
            
            graphics.DrawPath(pen, path);
            }
        /// <summary>
        /// Helper method to return a quadrilateral path.
        /// </summary>
        /// <param name="graphics">Graphics device to draw the shape on.</param>
        /// <param name="bounds">Bounding box for the shape.</param>
        /// <param name="top">Spread of the top of a quadrilateral.</param>
        /// <param name="bot">Spread of the bottom of a quadrilateral.</param>
        /// <param name="type">The 'flat' side.</param>
        /// <param name="radius">Corner radius in pixels.</param>
        /// <returns>The geometric path for the quadrilateral.</returns>
        private static GraphicsPath GetQuadrilateralPath(this Graphics graphics, Rectangle bounds, 
                            int top, int bot, int type, int radius)
            {
            GraphicsPath path = new GraphicsPath();
            Point[] p = new Point[4];

            int x = bounds.X;
            int y = bounds.Y;
            int width = bounds.Width;
            int height = bounds.Height;

            int t = top;
            int b = bot;

            // Both spreads are held between 10 and the width. When the width is under 10 the upper
            // limit wins, so a width of 8 gives 8.
            if (t < 10)
                t = 10;
            if (t > width)
                t = width;
            if (b < 10)
                b = 10;
            if (b > width)
                b = width;


            // Type 1 centres both edges. A width of 100 with top 40 and bottom 80 puts the top
            // from x + 30 to x + 70 and the bottom from x + 10 to x + 90.
            if (type == 1)
                {
                int tinset = (width - t) / 2;
                int binset = (width - b) / 2;

                p[0] = new Point(x + tinset, y);
                p[1] = new Point(x + tinset + t, y);
                p[2] = new Point(x + binset + b, y + height);
                p[3] = new Point(x + binset, y + height);
                }
            else if (type == 6)
                {
                // Type 6 lies on its side. The spreads are taken afresh from the arguments and
                // held against the height instead of the width. The left edge is bot long and the
                // right edge top long, both centred vertically.
                t = top;
                b = bot;
                if (t < 10)
                    t = 10;
                if (t > height)
                    t = height;

                if (b < 10)
                    b = 10;
                if (b > height)
                    b = height;

                int tinset = (height - t) / 2;
                int binset = (height - b) / 2;

                p[0] = new Point(x, y + binset);
                p[1] = new Point(x + width, y + tinset);
                p[2] = new Point(x + width, y + tinset + t);
                p[3] = new Point(x, y + binset + b);
                }
            else if (type == 2)
                {
                // Type 2 keeps a vertical left side.
                p[0] = new Point(x, y);
                p[1] = new Point(x + t, y);
                p[2] = new Point(x + b, y + height);
                p[3] = new Point(x, y + height);
                }
            else if (type == 3)
                {
                // Type 3 keeps a vertical right side.
                p[0] = new Point(x + (width - t), y);
                p[1] = new Point(x + width, y);
                p[2] = new Point(x + width, y + height);
                p[3] = new Point(x + (width - b), y + height);
                }
            else if (type == 4)
                {
                // Type 4 starts the top at the left and ends the bottom at the right.
                p[0] = new Point(x, y);
                p[1] = new Point(x + t, y);
                p[2] = new Point(x + width, y + height);
                p[3] = new Point(x + (width - b), y + height);
                }
            else if (type == 5)
                {
                // Type 5 is the mirror of type 4.
                p[0] = new Point(x + (width - t), y);
                p[1] = new Point(x + width, y);
                p[2] = new Point(x + b, y + height);
                p[3] = new Point(x, y + height);
                }
            else
                {
                // trapezoid 
                if (t < b)
                    t = b;
                else if (b < t)
                    b = t;

                // Any other type is a rectangle from the left edge, as wide as the larger spread.
                p[0] = new Point(x, y);
                p[1] = new Point(x + t, y);
                p[2] = new Point(x + t, y + height);
                p[3] = new Point(x, y + height);
                }
            

            if (radius == 0)
                path.AddPolygon(p);
            else
                {
                List<Line> lines = new List<Line>();
                int i;
                // Five trimmed edges serve four sides: the fifth repeats the first, so the last
                // corner can be rounded back into the start. Here the radius is used as given.
                for (i = 0; i < 5; ++i)
                    {
                    lines.Add(shortenLine(new Line(p[i % 4], p[(i + 1) % 4]), radius));
                    }
                for (i = 0; i < lines.Count - 1; ++i)
                    {
                    path.AddLine(lines[i].P1, lines[i].P2);
                    path.AddCurve(new Point[] { lines[i].P2, supPoint(lines[i].P2, p[(i + 1) % 4], lines[i + 1].P1), lines[i + 1].P1 });
                    }
                }

            return path;
            }
         /// <summary>
        /// Shape function to draw a trapezoidal shaped quadrilateral.
        /// </summary>
        /// <param name="graphics">Graphics device to draw the shape on.</param>
        /// <param name="pen">Pen to user for the drawing operation.</param>
        /// <param name="bounds">Bounding box for the shape.</param>
        /// <param name="top">Sss.</param>
        /// <param name="bot">Sss.</param>
        /// <param name="type">Sss.</param>
        /// <param name="radius">Corner radius in pixels.</param>
        /// <param name="rotation">Rotation of the shape.</param>
        public static void DrawQuadrilateral(this Graphics graphics, Pen pen, Rectangle bounds, 
                            int top, int bot, int type, int radius, int rotation)
            {
            // The path is built unrotated; the transform set below turns it about the centre of
            // bounds when it is drawn.
            GraphicsPath path = GetQuadrilateralPath(graphics, bounds, top, bot, type, radius);

            using (Matrix myMatrix = new Matrix())
                {
                myMatrix.RotateAt(rotation, new PointF(bounds.Left + (bounds.Width / 2),
                                                        bounds.Top + (bounds.Height / 2)));
                graphics.Transform = myMatrix;

                graphics.DrawPath(pen, path);

                graphics.ResetTransform();
                }
            }
        /// <summary>
        /// Shape function to draw a trapezoidal shaped quadrilateral.
        /// </summary>
        /// <param name="graphics">Graphics device to draw the shape on.</param>
        /// <param name="brush">Brush for the shape.</param>
        /// <param name="bounds">Bounding box for the shape.</param>
        /// <param name="top">Sss.</param>
        /// <param name="bot">Sss.</param>
        /// <param name="type">Sss.</param>
        /// <param name="radius">Corner radius in pixels.</param>
        /// <param name="gradientStyle">A two byte integer defining the fill brush gradient mode and angle.</param>
        /// <param name="gradient">An integer value equating to a shade or tint value. Range -100 to 100.</param>
        /// <param name="rotation">Rotation of the shape.</param>
        public static void FillQuadrilateral(this Graphics graphics, Brush brush, Rectangle bounds,
                        int top, int bot, int type, int radius, int gradientStyle, int gradient, 
                        int rotation)
            {
            GraphicsPath path = GetQuadrilateralPath(graphics, bounds, top, bot, type, radius);

            using (Matrix myMatrix = new Matrix())
                {
                myMatrix.RotateAt(rotation, new PointF(bounds.Left + (bounds.Width / 2),
                                                        bounds.Top + (bounds.Height / 2)));
                graphics.Transform = myMatrix;

                // As with the other fills, the brush must be a SolidBrush, and gradient 0 selects
                // the lighter pair.
                Color c = (brush as SolidBrush ).Color;
                Color o = gradient == 0 ? ControlPaint.Light(c, 50)
                    : ControlPaint.Dark(c, 50);
                switch (gradientStyle)
                    {
                    case 0:
                        graphics.FillPath(brush, path);
                        break;
                    case 5: // special one!
                        GraphicsPath gpaux = new GraphicsPath();
                        gpaux.AddRectangle(bounds);
                        pathGradientBrush = new PathGradientBrush(gpaux);
                        pathGradientBrush.CenterPoint = new PointF((float)(bounds.X + bounds.Width / 2),
                                                (float)(bounds.Y + bounds.Height / 2));
                        pathGradientBrush.CenterColor = c;
                        pathGradientBrush.SurroundColors = new Color[] { o };
                        graphics.FillPath(pathGradientBrush, path);
                        break;
                    default:
                        linearGradientBrush =
                            new LinearGradientBrush(bounds, c, o, gradientAngles[gradientStyle]);
                        graphics.FillPath(linearGradientBrush, path);
                        break;
                    }

                graphics.ResetTransform();
                }
            }
        /// <summary>
        /// Helper method to provide the geometric path for a clapper jaw shape.
        /// </summary>
        /// <param name="graphics">Graphics device to draw the shape on.</param>
        /// <param name="bounds">bounding rectangle.</param>
        /// <param name="orientation">orientation of the clapper jaw.</param>
        /// <param name="gap">distance in pixels between clapper jaws.</param>
        /// <param name="width">width of the clapper jaw.</param>
        /// <returns></returns>
        private static GraphicsPath GetJawPath(this Graphics graphics, Rectangle bounds, int orientation,
            int gap, int width)
            {
            GraphicsPath path = new GraphicsPath();
            int W = bounds.Width;
            int H = bounds.Height;
            int minx = bounds.X;
            int miny = bounds.Y;
            int x = 0;
            int dx = 0;
            int y = 0;
            int dy = 0;

            // Orientations 0 and 1 read gap as a percentage of the height, and 2 and 3 as a
            // percentage of the width. The result is held between 0 and that side, so a height of
            // 80 with gap 25 gives 20 pixels.
            if (orientation < 2)
                {
                gap = gap * H / maxAspect;
                if (gap > H)                      // cannot be more than the bounds
                    gap = H;
                else if (gap < 0)
                    gap = 0;

                // For orientations 0 and 1, a stem of the given width is centred across the shape.
                // The bar is width / 2 thick and ends gap pixels above the bottom.
                x = (W - width) / 2;
                dx = width;
                y = H - gap - width / 2;
                dy = H - gap;
                }
            else
                {
                gap = gap * W / maxAspect;
                if (gap > W)                      // cannot be more than the bounds
                    gap = W;
                else if (gap < 0)
                    gap = 0;

                // For orientations 2 and 3, the stem is centred vertically between y and dy, and
                // the bar is width / 2 thick.
                x = W - gap - width / 2;
                dx = W - gap;
                y = (H - width) / 2;
                dy = (H + width) / 2;
                }

            // An orientation outside 0 to 3 leaves the path empty.
            switch (orientation)
                {
                // With bounds 60 by 80, width 20 and gap 25, the stem spans x 20 to 40 from the
                // top down to y 50. The bar spans y 50 to 60 across the full width, and y 60 to 80
                // stays empty.
                case 0:
                    // When the jaw width is within one pixel of the full width there is no stem to
                    // show, so a plain rectangle down to dy is used.
                    if (Math.Abs(W - width) < 2)
                        path.AddRectangle(new Rectangle(minx, miny, W, dy));
                    else
                        {
                        Point[] points = new Point[8];
                        points[0] = new Point(minx, miny + y );
                        points[1] = new Point(minx + x, miny + y);
                        points[2] = new Point(minx + x, miny);
                        points[3] = new Point(minx + (x + dx), miny);
                        points[4] = new Point(minx + (x + dx), miny + y);
                        points[5] = new Point(minx + W, miny + y);
                        points[6] = new Point(minx + W, miny + dy);
                        points[7] = new Point(minx, miny + dy);
                        path.AddPolygon(points);
                        path.CloseFigure();
                        }
                    break;
                case 1:         // upside down
                    if (Math.Abs(W - width) < 2)
                        path.AddRectangle(new Rectangle(minx, miny + gap, W, dy));
                    else
                        {
                        // In the upside-down case, dy is reused as the bar thickness. The bar
                        // starts gap pixels below the top and the stem runs down to the bottom
                        // edge.
                        dy = width / 2;
                        Point[] points = new Point[8];
                        points[0] = new Point(minx, miny + gap);
                        points[1] = new Point(minx + W, miny + gap);
                        points[2] = new Point(minx + W, miny + gap + dy);
                        points[3] = new Point(minx + (x + dx), miny + gap + dy);
                        points[4] = new Point(minx + (x + dx), miny + (H));
                        points[5] = new Point(minx + x, miny + (H));
                        points[6] = new Point(minx + x, miny + gap + dy);
                        points[7] = new Point(minx, miny + gap + dy);

                        path.AddPolygon(points);
                        path.CloseFigure();
                        }
                    break;
                // Pointing left, the bar runs full height from x to dx and leaves gap pixels clear
                // on the right. The stem reaches the left edge; y + dy is the height, give or take
                // a pixel of rounding.
                case 2: // point left
                    if (Math.Abs(H - width) < 2)
                        path.AddRectangle(new Rectangle(minx, miny, W - gap, H));
                    else
                        {
                        Point[] points = new Point[8];
                        points[0] = new Point(minx, miny + y );
                        points[1] = new Point(minx + x, miny + y);
                        points[2] = new Point(minx + x, miny);
                        points[3] = new Point(minx + dx, miny );
                        points[4] = new Point(minx + dx, miny + y + dy);
                        points[5] = new Point(minx + x, miny + y + dy);
                        points[6] = new Point(minx + x, miny + dy);
                        points[7] = new Point(minx, miny + dy);
                        path.AddPolygon(points);
                        path.CloseFigure();
                        }
                    break;
                case 3: // point right
                    if (Math.Abs(H - width) < 2)
                        path.AddRectangle(new Rectangle(minx + gap, miny, W - gap, H));
                    else
                        {
                        // Pointing right, x is reused as the bar thickness and the bar starts gap
                        // pixels from the left. The stem runs to the right edge, because gap + dx
                        // equals W.
                        x = width / 2;
                        Point[] points = new Point[8];
                        points[0] = new Point(minx + gap, miny);
                        points[1] = new Point(minx + gap + x, miny );
                        points[2] = new Point(minx + gap + x, miny + y);
                        points[3] = new Point(minx + gap + dx, miny + y );
                        points[4] = new Point(minx + gap + dx, miny + dy);
                        points[5] = new Point(minx + gap + x, miny + dy);
                        points[6] = new Point(minx + gap + x, miny + y + dy);
                        points[7] = new Point(minx + gap, miny + y + dy);
                        path.AddPolygon(points);
                        path.CloseFigure();
                        }
                    break;
                }

            return path;
            }
        /// <summary>
        /// Shape function to draw a clapper jaws shape.
        /// </summary>
        /// <param name="graphics">Graphics device to draw the shape on.</param>
        /// <param name="pen">Pen to user for the drawing operation.</param>
        /// <param name="bounds">Bounding box for the shape.</param>
        /// <param name="orientation">Orientation of the clapper jaws.</param>
        /// <param name="gap">Gap between the clapper jaws.</param>
        /// <param name="width">Width of the clapper jaws.</param>
        public static void DrawJaw(this Graphics graphics, Pen pen, Rectangle bounds, int orientation,
            int gap, int width)
            {
            GraphicsPath path = GetJawPath(graphics, bounds, orientation, gap, width);

            graphics.DrawPath(pen, path);
            }
        /// <summary>
        /// Shape function to fill a clapper jaws shape.
        /// </summary>
        /// <param name="graphics">Graphics device to draw the shape on.</param>
        /// <param name="brush">Brush for the shape.</param>
        /// <param name="bounds">Bounding box for the shape.</param>
        /// <param name="orientation">Orientation of the clapper jaws.</param>
        /// <param name="gap">Gap between the clapper jaws.</param>
        /// <param name="width">Width of the clapper jaws.</param>
        /// <param name="gradientStyle">A two byte integer defining the fill brush gradient mode and angle.</param>
        /// <param name="gradient">An integer value equating to a shade or tint value. Range -100 to 100.</param>
        public static void FillJaw(this Graphics graphics, Brush brush, Rectangle bounds, int orientation,
            int gap, int width, int gradientStyle, int gradient)
            {
            GraphicsPath path = GetJawPath(graphics, bounds, orientation, gap, width);

            // The brush must be a SolidBrush. No rotation is applied to jaws.
            Color c = (brush as SolidBrush).Color;
            Color o = gradient == 0 ? ControlPaint.Light(c, 50)
                : ControlPaint.Dark(c, 50);
            switch (gradientStyle)
                {
                case 0:
                    graphics.FillPath(brush, path);
                    break;
                case 5: // special one!
                    GraphicsPath gpaux = new GraphicsPath();
                    gpaux.AddRectangle(bounds);
                    pathGradientBrush = new PathGradientBrush(gpaux);
                    pathGradientBrush.CenterPoint = new PointF((float)(bounds.X + bounds.Width / 2),
                                            (float)(bounds.Y + bounds.Height / 2));
                    pathGradientBrush.CenterColor = c;
                    pathGradientBrush.SurroundColors = new Color[] { o };
                    graphics.FillPath(pathGradientBrush, path);
                    break;
                default:
                    linearGradientBrush =
                        new LinearGradientBrush(bounds, c, o, gradientAngles[gradientStyle]);
                    graphics.FillPath(linearGradientBrush, path);
                    break;
                }
            }
        /// <summary>
        /// Helper method to return a geometric shape defining a cavity, being two rectangles with rounded
        /// tops.
        /// </summary>
        /// <param name="graphics">Graphics device to draw the shape on.</param>
        /// <param name="bounds">Bounding box for the shape.</param>
        /// <param name="ncells">Number of cavities required.</param>
        /// <param name="gap">Gap in pixels between cells.</param>
        /// <returns>A geometric path.</returns>
        private static GraphicsPath GetCavityPath(this Graphics graphics, Rectangle bounds, 
                            int ncells, int gap)
            {
            int x = bounds.X;
            int y = bounds.Y;
            int width = bounds.Width;
            int height = bounds.Height;
            // Cell width after the gaps, by integer division: a width of 100 with 3 cells and gap
            // 10 gives 26. ncells must be at least 1.
            int CW = (width - gap * (ncells - 1)) / ncells;
            // Each arc is a quarter of the height tall, so the arcs fill the top and bottom
            // quarters.
            int h = height / 4;

            // The gap shrinks one pixel at a time until a cell is at least as wide as the gap. A
            // width of 30 with 3 cells and gap 10 ends at gap 6 and cell width 6.
            while(CW < gap)
                {
                gap--;
                CW = (width - gap * (ncells - 1)) / ncells;
                }

            GraphicsPath path = new GraphicsPath();

            Rectangle rct;

            // draw the top rectangle
            for (int i = 0; i < ncells; ++i)
                {
                // outside arcs
                rct = new Rectangle(x + i * (CW + gap), y, CW, h);
                // This is the upper half of each cell's ellipse, drawn left to right.
                path.AddArc(rct, -180, 180);
                // Between cells the outline drops to y + h, so neighbouring cells stay joined only
                // across the middle of the height.
                if( i < ncells - 1 )
                    path.AddLine(x + (i + 1) * CW + i * gap, y + h, x + (i + 1) * (CW + gap), y + h);
                }

            int bot = y + 3 * h;
            // The bottom arcs run right to left in reverse cell order, so the outline continues
            // from the last top arc without crossing itself. The valleys here sit at y + 3h.
            for (int i = ncells - 1; i >= 0; --i)
                {
                // outside arcs
                rct = new Rectangle(x + i * (CW + gap), bot, CW, h);
                path.AddArc(rct, 0, 180);
                if(i > 0)
                    path.AddLine(x + i * (CW + gap), bot, x + (i) * CW + (i - 1) * gap, bot);
                }

            // Closing the figure joins the end of the first cell's bottom arc to the start of its
            // top arc, which forms the left wall. The other walls are the straight joins
            // GraphicsPath adds between consecutive segments.
            path.CloseFigure();

            return path;
            }
        /// <summary>
        /// Shape function to draw a cavity.
        /// </summary>
        /// <param name="graphics">Graphics device to draw the shape on.</param>
        /// <param name="pen">Pen to user for the drawing operation.</param>
        /// <param name="bounds">Bounding box for the shape.</param>
        /// <param name="ncells">Number of cavities required.</param>
        /// <param name="gap">Gap in pixels between cells.</param>
        /// <param name="rotation">Rotation angle of the shape.</param>
        public static void DrawCavity(this Graphics graphics, Pen pen, Rectangle bounds,
                                   int ncells, int gap, int rotation)
            {
            GraphicsPath path = GetCavityPath(graphics, bounds, ncells, gap);

            using (Matrix myMatrix = new Matrix())
                {
                myMatrix.RotateAt(rotation, new PointF(bounds.Left + (bounds.Width / 2),
                                                        bounds.Top + (bounds.Height / 2)));
                graphics.Transform = myMatrix;

                graphics.DrawPath(pen, path);

                graphics.ResetTransform();
                }
            }
        /// <summary>
        /// Shape function to fill a cavity.
        /// </summary>
        /// <param name="graphics">Graphics device to draw the shape on.</param>
        /// <param name="brush">Brush for the shape.</param>
        /// <param name="bounds">Bounding box for the shape.</param>
        /// <param name="ncells">Number of cavities required.</param>
        /// <param name="gap">Gap in pixels between cells.</param>
        /// <param name="gradientStyle">A two byte integer defining the fill brush gradient mode and angle.</param>
        /// <param name="gradient">An integer value equating to a shade or tint value. Range -100 to 100.</param>
        /// <param name="rotation">Rotation angle of the shape.</param>
        /// <param name="rgn">Create a region on the path.</param>
        public static void FillCavity(this Graphics graphics, Brush brush, Rectangle bounds,
                                   int ncells, int gap,
                                    int gradientStyle, int gradient, int rotation, ref Region rgn)
            {
            GraphicsPath path = GetCavityPath(graphics, bounds, ncells, gap);
            using (Matrix myMatrix = new Matrix())
                {
                myMatrix.RotateAt(rotation, new PointF(bounds.Left + (bounds.Width / 2),
                                                        bounds.Top + (bounds.Height / 2)));
                graphics.Transform = myMatrix;

                Color c = (brush as SolidBrush).Color;
                Color o = gradient == 0 ? ControlPaint.Light(c, 50)
                    : ControlPaint.Dark(c, 50);
                switch (gradientStyle)
                    {
                    case 0:
                        graphics.FillPath(brush, path);
                        break;
                    case 5: // special one!
                        GraphicsPath gpaux = new GraphicsPath();
                        gpaux.AddRectangle(bounds);
                        pathGradientBrush = new PathGradientBrush(gpaux);
                        pathGradientBrush.CenterPoint = new PointF((float)(bounds.X + bounds.Width / 2),
                                                (float)(bounds.Y + bounds.Height / 2));
                        pathGradientBrush.CenterColor = c;
                        pathGradientBrush.SurroundColors = new Color[] { o };
                        graphics.FillPath(pathGradientBrush, path);
                        break;
                    default:
                        linearGradientBrush =
                            new LinearGradientBrush(bounds, c, o, gradientAngles[gradientStyle]);
                        graphics.FillPath(linearGradientBrush, path);
                        break;
                    }
                // The region is built from the untransformed path and replaces the Region the
                // caller passed in.
                rgn = new Region(path);

                graphics.ResetTransform();
                }
            }
        /// <summary>
        /// Shape function to fill a pie shaped arc.
        /// </summary>
        /// <param name="graphics">Graphics device to draw the shape on.</param>
        /// <param name="brush">Brush for the shape.</param>
        /// <param name="bounds">Bounding box for the shape.</param>
        /// <param name="startAngle">Clockwise angle in degrees to start the arc.</param>
        /// <param name="sweepAngle">Clockwise angle in degrees of the arc.</param>
        /// <param name="gradientStyle">A two byte integer defining the fill brush gradient mode and angle.</param>
        /// <param name="gradient">An integer value equating to a shade or tint value. Range -100 to 100.</param>
        /// <param name="rotation">Rotation angle of the shape.</param>
        public static void FillArc(this Graphics graphics, Brush brush, Rectangle bounds,
                                    float startAngle, float sweepAngle,
                                    int gradientStyle, int gradient, int rotation)
            {
            Color c = (brush as SolidBrush).Color;
            Color o = gradient == 0 ? ControlPaint.Light(c, 50)
                : ControlPaint.Dark(c, 50);

            using (Matrix myMatrix = new Matrix())
                {
                myMatrix.RotateAt(rotation, new PointF(bounds.Left + (bounds.Width / 2),
                                                        bounds.Top + (bounds.Height / 2)));
                graphics.Transform = myMatrix;

                switch (gradientStyle)
                    {
                    case 0:
                        // No region is produced for this shape.
                        graphics.FillPie(brush, bounds, startAngle, sweepAngle);
                        break;
                    case 5: // special one!
                        GraphicsPath gpaux = new GraphicsPath();
                        gpaux.AddRectangle(bounds);
                        pathGradientBrush = new PathGradientBrush(gpaux);
                        pathGradientBrush.CenterPoint = new PointF((float)(bounds.X + bounds.Width / 2),
                                                (float)(bounds.Y + bounds.Height / 2));
                        pathGradientBrush.CenterColor = c;
                        pathGradientBrush.SurroundColors = new Color[] { o };
                        graphics.FillPie(pathGradientBrush, bounds, startAngle, sweepAngle);
                        break;
                    default:
                        linearGradientBrush =
                            new LinearGradientBrush(bounds, c, o, gradientAngles[gradientStyle]);
                        graphics.FillPie(linearGradientBrush, bounds, startAngle, sweepAngle);
                        break;
                    }

                graphics.ResetTransform();
                }
            }
        /// <summary>
        /// Support function to draw a 'user' line between the centers of two controls and cache 
        /// the information against the given tag.
        /// </summary>
        /// <param name="form">The form - acting as a graphics device - to draw the line on.</param>
        /// <param name="color">Color to draw the line by virtue of a pen.</param>
        /// <param name="width">Width of the line in pixels.</param>
        /// <param name="control1">Control at the start of the line.</param>
        /// <param name="control2">Control at the end of the line.</param>
        /// <param name="tag">The line tag - used for 'special' line drawing.</param>
        public static void DrawLine(Form form, Color color, int width, Control control1, Control control2, string tag)
            {
            if (form == null)
                return;

            Graphics g = form.CreateGraphics();
            g.SmoothingMode = SmoothingMode.HighQuality;

            Pen userPen = new Pen(color, width);
            // Location is relative to each control's parent, so these centres match the form's
            // surface only for controls placed directly on the form. A 40 by 20 control at
            // (100,50) gives the point (120,60).
            int x1 = control1.Location.X + control1.Size.Width / 2;
            int y1 = control1.Location.Y + control1.Size.Height / 2;
            int x2 = control2.Location.X + control2.Size.Width / 2;
            int y2 = control2.Location.Y + control2.Size.Height / 2;
            g.DrawLine(userPen, x1, y1, x2, y2);

            if (tag != null)
                {
                if (tlines.ContainsKey(tag))
                    tlines.Remove(tag);
                GraphicsPath lp = new GraphicsPath();
                lp.AddLine(x1, y1, x2, y2);
                tlines.Add(tag, new TaggedLine(tag, userPen, lp));
                }

            g.Dispose();
            }
        /// <summary>
        /// Support function to draw a 'user' polygon and cache the information against the given tag.
        /// </summary>
        /// <param name="form">The form - acting as a graphics device - to draw the polygon on.</param>
        /// <param name="color">Color to draw the polygon by virtue of a pen.</param>
        /// <param name="width">Width of the outline in pixels.</param>
        /// <param name="points">Corner points of the polygon, at least three.</param>
        /// <param name="tag">The line tag - used for 'special' line drawing.</param>
        public static void DrawPolygon(Form form, Color color, int width, Point[] points, string tag)
            {
            if (form == null)
                return;
            // With too few points nothing is drawn, and any earlier entry under the same tag stays
            // cached.
            if (points == null || points.Length < 3)
                return;

            Graphics g = form.CreateGraphics();
            g.SmoothingMode = SmoothingMode.HighQuality;

            Pen userPen = new Pen(color, width);
            g.DrawPolygon(userPen, points);

            if (tag != null)
                {
                if (tlines.ContainsKey(tag))
                    tlines.Remove(tag);
                GraphicsPath lp = new GraphicsPath();
                // The cached polygon is closed, so its last-to-first side is hit-tested as well.
                lp.AddPolygon(points);
                tlines.Add(tag, new TaggedLine(tag, userPen, lp));
                }

            g.Dispose();
            }
        #endregion

        #region Complex shapes
        /// <summary>
        /// Support class to hold section information for a ring to facilitate easy drawing.
        /// </summary>
        internal class RingSection
            {
            public Brush brush;
            internal FensavanRing.RingOctant octant;
            internal Region rgn;

            /// <summary>
            /// Utility method to safely set the region value; releasing any unamaged resources.
            /// </summary>
            /// <param name="value"></param>
            public void SetRegion(Region value)
                {
                // The held region is disposed only when the new value is null; a non-null value
                // simply replaces the reference.
                if (value == null && rgn != null)
                    {
                    rgn.Dispose();
                    }
                rgn = value;
                }
            /// <summary>
            /// Constructor setting the range of the octant.
            /// </summary>
            /// <param name="octant">The octant to to render.</param>
            public RingSection(FensavanRing.RingOctant octant)
                {
                // Each section creates its own brush from the octant colour.
                brush = new SolidBrush(octant.color);
                this.octant = octant;
                rgn = null;
                }
            }

        /// <summary>
        /// Utility method to set an FensavanShapes hotspot.
        /// </summary>
        /// <param name="shape">Fensavan shape object to service.</param>
        /// <param name="point">Location of the spot.</param>
        /// <param name="spotColor">Colour of the spot center.</param>
        /// <param name="hotColor">Outer color of the spot.</param>
        /// <param name="radius">Radius of the spot in pixels.</param>
        public static void SetHotSpot(FensavanShape shape, Point point, Color spotColor, Color hotColor, int radius )
            {
            // The Spot is created once and updated in place after that. Refresh asks the shape to
            // repaint with the new values.
            if (shape.hotSpot == null)
                shape.hotSpot = new Spot(point, radius, spotColor, hotColor);
            else
                {
                shape.hotSpot.SetPoint(point);
                shape.hotSpot.SetRadius(radius);
                shape.hotSpot.SetHotColor(hotColor);
                shape.hotSpot.SetSpotColor(spotColor);
                }
            shape.Refresh();
            }
        /// <summary>
        /// Utility method to draw a hotspot circle.
        /// </summary>
        /// <param name="g">Graphics device to draw on.</param>
        /// <param name="bounds">The bounding box, ignored.</param>
        /// <param name="hotspot">The hotspot object being a descriptor.</param>
        public static void DrawHotSpot(this Graphics g, Rectangle bounds, Spot hotspot)
            {
            int x = hotspot.spot.X;
            int y = hotspot.spot.Y;
            int w = hotspot.radius;
            // spot is the top-left corner, and radius is used as the full width and height. Spot
            // (20,30) with radius 10 fills a circle in that 10 by 10 square and centres the
            // gradient at (25,35).
            Rectangle r1 = new Rectangle(x, y, w, w);
            
            // When the two colours match no gradient is needed, so a plain fill is used.
            if (hotspot.spotColor == hotspot.hotColor)
                {
                Brush b = new SolidBrush(hotspot.spotColor);
                g.FillEllipse(b, r1);
                return;
                }
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(r1);
            PathGradientBrush pthGrBrush = new PathGradientBrush(path);

            pthGrBrush.CenterPoint = new PointF(x + w / 2, y + w / 2);

            pthGrBrush.CenterColor = hotspot.spotColor;
            
            Color[] colors = { hotspot.hotColor };
            pthGrBrush.SurroundColors = colors;

            g.FillEllipse(pthGrBrush, r1);
            }
        /// <summary>
        /// An extended function to draw a single ring section.
        /// </summary>
        /// <param name="graphics">Graphics device to draw on.</param>
        /// <param name="brush">Brush to draw the section.</param>
        /// <param name="pen">Pen to draw the border.</param>
        /// <param name="bounds">Bounding box of the ring.</param>
        /// <param name="width">Width of the ring cross section.</param>
        /// <param name="extension">The shrinking range of the arc.</param>
        /// <param name="startAngle">Clockwise angle of the arc start.</param>
        /// <param name="sweepAngle">Clockwise angle of the arc sweep.</param>
        /// <param name="rgn">The region of the drawn ring sector.</param>
        public static void FillRingSection(this Graphics graphics,  Brush brush, Pen pen, Rectangle bounds,
                    int width, int extension, float startAngle, float sweepAngle, 
                    FensavanRing.RingBorderStyle border, ref Region rgn)
            {
            GraphicsPath gp1 = new GraphicsPath();
            GraphicsPath gp2 = new GraphicsPath();
            GraphicsPath gp3 = new GraphicsPath();
            GraphicsPath gp4 = new GraphicsPath();

            Pen p1 = new Pen(Color.Black, 3);

            // The caller's Graphics keeps this smoothing mode after the method returns.
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            

            int x = bounds.X;
            int y = bounds.Y;
            int W = bounds.Width;
            int H = bounds.Height;

            int min = extension;

            // This is the outer arc, inset by extension on every side. Its last point, ssP, is
            // where the sweep ends.
            gp3.AddArc(x + min, y + min, W - (2 * min), H - (2 * min), startAngle, sweepAngle);
                PointF ssP = gp3.GetLastPoint();

            // With the arc border, the filled area starts as a pie on the outer ellipse; otherwise
            // gp1 is built further down.
            bool isarc = border == FensavanRing.RingBorderStyle.arc;
            if(isarc)
                gp1.AddPie(x + min, y + min, W - (2 * min), H - (2 * min), startAngle, sweepAngle);
            
            min += width;

            // This is the inner arc, inset by a further width pixels; dsP is its end point.
            gp4.AddArc(x + min, y + min, W - (2 * min), H - (2 * min), startAngle, sweepAngle);
                PointF dsP = gp4.GetLastPoint();
            
            // gp2 is the hole in the middle
            gp2.AddPie(x + min, y + min, W - (2 * min), H - (2 * min), startAngle, sweepAngle);

            // this the missing part of the circle
            if (!isarc)
                {
                // Without the arc border, the outer edge is squared off. The outline runs from the
                // point (x + extension + W/2, y + extension + H/2) to the start of the outer arc,
                // then across horizontally to the x of ssP, then to ssP, then back.
                PointF[] lp = { new PointF(x + extension + W/2, y + extension + H/2), 
                              gp3.PathPoints[0], new PointF(ssP.X, gp3.PathPoints[0].Y), ssP, 
                              new PointF(x + extension + W/2, y + extension + H/2) };
                gp1.AddLines(lp);
                // These two black strokes outline the squared-off corner.
                graphics.DrawLine(p1, gp3.PathPoints[0].X, gp3.PathPoints[0].Y, ssP.X, gp3.PathPoints[0].Y);
                graphics.DrawLine(p1, ssP.X, gp3.PathPoints[0].Y, ssP.X, ssP.Y);
                }
            
            // fill the ring segment as the arc with the hole removed
            if (rgn != null)
                rgn.Dispose();
            // The previous region was disposed just above, so callers must not keep using the
            // Region they passed in. Subtracting the inner pie leaves only the band between the
            // two arcs.
            rgn = new Region(gp1);
            rgn.Exclude(gp2);

            // Black 3-pixel strokes close both ends of the band: one from the start of the outer
            // arc to the start of the inner arc, and one from ssP to dsP. They use p1, not the pen
            // argument.
            graphics.DrawLine(p1, gp3.PathPoints[0].X, gp3.PathPoints[0].Y, gp4.PathPoints[0].X, gp4.PathPoints[0].Y);
            graphics.DrawLine(p1, ssP.X, ssP.Y, dsP.X, dsP.Y);

            if( isarc )
                graphics.DrawPath(pen, gp3);
            graphics.DrawPath(pen, gp4);
            // The fill runs last, so the region paints over the inner half of each stroke drawn
            // above it.
            graphics.FillRegion(brush, rgn);

            gp1.Dispose();
            gp2.Dispose();
            gp3.Dispose();
            gp4.Dispose();
            }
        /// <summary>
        /// A simple method to fill a complete ring.
        /// </summary>
        /// <param name="graphics">Graphics device to draw on.</param>
        /// <param name="brush">Brush to define the ring colour.</param>
        /// <param name="bounds">Bounding box of the ring.</param>
        /// <param name="width">Indicates the 'thickness' of the ring. In pixels center to center.</param>
        /// <param name="extenion">Indicates the shrinkage around the outside of the ring. In pixels.</param>
        /// <param name="rgn">The region of the ring that has been filled.</param>
        public static void FillRing(this Graphics graphics, Brush brush, Rectangle bounds, 
            int width, int extenion, ref Region rgn)
            {
            int min = extenion;
            GraphicsPath gp1 = new GraphicsPath();
            GraphicsPath gp2 = new GraphicsPath();
            
            // The outer ellipse is inset by extension and the inner one by extension + width, so
            // width is the thickness of the band. Bounds 100 by 100 with extension 5 and width 10
            // give diameters of 90 and 70.
            gp1.AddEllipse(bounds.X + min, bounds.Y + min, bounds.Width - 2 * min, bounds.Height - 2 * min);
            min += width;
            gp2.AddEllipse(bounds.X + min, bounds.Y + min, bounds.Width - 2 * min, bounds.Height - 2 * min);
            
            // The old region is disposed before it is replaced.
            if( rgn != null )
                rgn.Dispose();
            rgn = new Region(gp1);
            rgn.Exclude(gp2);

            graphics.FillRegion(brush, rgn);

            gp1.Dispose();
            gp2.Dispose();
            }
        /// <summary>
        /// Shape function to fill an ellipse indicatng a circle.
        /// </summary>
        /// <param name="graphics">Graphics device to draw on.</param>
        /// <param name="brush">Brush to define the shape colour.</param>
        /// <param name="bounds">Bounding box of the shape.</param>
        /// <param name="gradientStyle">A two byte integer defining the fill brush 
        ///             gradient mode and angle.</param>
        /// <param name="gradient">An integer value equating to a shade or tint value. 
        ///             Range -100 to 100.</param>
        /// <param name="rotation">Shape rotation in degrees.</param>
        /// <param name="rgn">Shape viewable region.</param>
        public static void FillEllipse(this Graphics graphics, Brush brush, Rectangle bounds,
            int gradientStyle, int gradient, int rotation, ref Region rgn)
            {
            Color c = (brush as SolidBrush).Color;
            Color o = gradient == 0 ? ControlPaint.Light(c, 50) : ControlPaint.Dark(c, 50);

            using (Matrix myMatrix = new Matrix())
                {
                myMatrix.RotateAt(rotation, new PointF(bounds.Left + (bounds.Width / 2),
                                                        bounds.Top + (bounds.Height / 2)));
                graphics.Transform = myMatrix;
                
                GraphicsPath path = new GraphicsPath();
                path.AddEllipse(bounds);

                switch (gradientStyle)
                    {
                    case 0:
                        graphics.FillEllipse(brush, bounds);
                        break;
                    case 5: // special one!
                        // Style 5 here uses the ellipse itself as the gradient outline, so o lands
                        // on the rim instead of at the rectangle corners.
                        pathGradientBrush = new PathGradientBrush(path);
                        pathGradientBrush.CenterPoint = new PointF((float)(bounds.X + bounds.Width / 2),
                                                (float)(bounds.Y + bounds.Height / 2));
                        pathGradientBrush.CenterColor = c;
                        pathGradientBrush.SurroundColors = new Color[] { o };
                        graphics.FillEllipse(pathGradientBrush, bounds);
                        break;
                    default:
                        linearGradientBrush =
                            new LinearGradientBrush(bounds, c, o, gradientAngles[gradientStyle]);
                        graphics.FillEllipse(linearGradientBrush, bounds);
                        break;
                    }

                // The region is built from the untransformed ellipse, so it holds the shape before
                // rotation.
                rgn = new Region(path);
                graphics.ResetTransform();
                }
            }
        /// <summary>
        /// Extension method to Graphics used to Draw a rounded rentangle of which
        /// the full width can be scaled.
        /// </summary>
        /// <param name="graphics">Graphics device to draw on.</param>
        /// <param name="brush">Brush to define the shape colour.</param>
        /// <param name="bounds">Bounding box of the shape.</param>
        /// <param name="cornerRadius">The radius of the corner(s) in pixels.</param>
        /// <param name="gradientStyle">A two byte integer defining the fill brush 
        ///             gradient mode and angle.</param>
        /// <param name="gradient">An integer value equating to a shade or tint value. 
        ///             Range -100 to 100.</param>
        /// <param name="rotation">Shape rotation in degrees.</param>
        /// <param name="fractionFilled">A value (0 to 1) indicating the vertical fraction to be detailed.</param>
        /// <param name="rgn">Shape viewable region.</param>
        public static void FillRoundedRectangle(this Graphics graphics, Brush brush, Rectangle bounds,
            int cornerRadius, int gradientStyle, int gradient, int rotation, float fractionFilled, ref Region rgn)
            {
            if (graphics == null)
                throw new ArgumentNullException("graphics");
            if (brush == null)
                throw new ArgumentNullException("brush");


            using (Matrix myMatrix = new Matrix())
                {
                myMatrix.RotateAt(rotation, new PointF(bounds.Left + (bounds.Width / 2),
                                                        bounds.Top + (bounds.Height / 2)));
                graphics.Transform = myMatrix;

                using (GraphicsPath path = RoundedRect(bounds, cornerRadius, fractionFilled))
                    {
                    Color c = (brush as SolidBrush).Color;
                    // These calls use ControlPaint's default amounts instead of 50.
                    Color o = gradient == 0 ? ControlPaint.Light(c) : ControlPaint.Dark(c);

                    switch (gradientStyle)
                        {
                        case 0:
                            graphics.FillPath(brush, path);
                            break;
                        case 5: // special one!
                            GraphicsPath gpaux = new GraphicsPath();
                            gpaux.AddRectangle(bounds);
                            pathGradientBrush = new PathGradientBrush(gpaux);
                            pathGradientBrush.CenterPoint = new PointF((float)(bounds.X + bounds.Width / 2),
                                                    (float)(bounds.Y + bounds.Height / 2));
                            pathGradientBrush.CenterColor = c;
                            pathGradientBrush.SurroundColors = new Color[] { o };
                            graphics.FillPath(pathGradientBrush, path);
                            break;
                        default:
                            linearGradientBrush =
                                new LinearGradientBrush(bounds, c, o, gradientAngles[gradientStyle]);
                            graphics.FillPath(linearGradientBrush, path);
                            break;
                        }
                    // With a partial fill, the region still covers the whole rounded rectangle, so
                    // hit tests see the full shape, not just the filled part.
                    if (fractionFilled < 1)
                        rgn = new Region(RoundedRect(bounds, cornerRadius, 1));
                    else
                        rgn = new Region(path);
                    }

                graphics.ResetTransform();
                }
            }
        #endregion

        #region Utility Helpers
        /// <summary>
        /// Represents a line that is created by two points.
        /// </summary>
        private struct Line
            {
            public Point P1;       // Start point.
            public Point P2;       // End point.
            /// <summary>
            /// Initializes a new instance of the Line class using specified points.
            /// </summary>
            /// <param name="p1">Start point.</param>
            /// <param name="p2">End point.</param>
            public Line(Point p1, Point p2)
                {
                P1 = p1;
                P2 = p2;
                }
            }
        /// <summary>
        /// Method that takes two points, and gets the coordinates of the intersection. Then,
        /// based on the desired distance, determine new points.
        /// </summary>
        /// <param name="line"></param>
        /// <param name="byPixels"></param>
        /// <returns></returns>
        static private Line shortenLine(Line line, int byPixels)
            {
            // Trims byPixels off each end of the line and keeps its direction. For P1 (0,0), P2
            // (100,0) and 10 pixels, H is 100 and proportion 0.9, so the result runs from (10,0)
            // to (90,0).
            float H = (float)(Math.Sqrt(
                            (Math.Pow(line.P1.X - line.P2.X, 2) + Math.Pow(line.P1.Y - line.P2.Y, 2))));
            float proportion = (H - byPixels) / H;
            Point aux = pointBetween(line.P1, line.P2, proportion);
            // The new start sits at 1 - proportion along the line and the new end at proportion,
            // so both ends move inward by the same distance.
            return new Line(pointBetween(line.P1, line.P2, 1 - proportion), aux );
            }
        /// <summary>
        /// Method to determine the point between two other points that is an exact quotient
        /// of between them.
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="prop"></param>
        /// <returns></returns>
        static private Point pointBetween(Point p1, Point p2, float prop)
            {
            // This is linear interpolation: prop 0 gives p1 and prop 1 gives p2. The int casts
            // truncate toward zero, so (0,0) to (10,5) at 0.5 gives (5,2).
            return new Point((int)(p1.X + (p2.X - p1.X) * prop), (int)(p1.Y + (p2.Y - p1.Y) * prop));
            }
        /// <summary>
        /// Method to get the bisect point between two other points.
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p0"></param>
        /// <returns></returns>
        static private Point supPoint(Point p1, Point p2, Point p0)
            {
            // Together these three steps give the midpoint of a quadratic Bezier curve with p2 as
            // its control point. The rounded corner therefore bulges toward the original vertex
            // but does not reach it. For p1 (10,0), corner p2 (0,0) and p0 (0,10), the midpoints
            // are (5,0) and (0,5), and the result truncates to (2,2).
            Point p1p1p2 = pointBetween(p1, p2, 0.5f);
            Point p1p2p0 = pointBetween(p2, p0, 0.5f);
            return pointBetween(p1p1p2, p1p2p0, 0.5f);
            }
        #endregion

        #region Common variables
        /// <summary>
        /// Every gradient fill method shares these fields, and each gradient fill replaces the
        /// brush the previous one left.
        /// </summary>
        private static LinearGradientBrush linearGradientBrush = null;
        private static PathGradientBrush pathGradientBrush = null;
        #endregion

        #region Safe gradient '-1' not used
        /// <summary>
        /// Indexed by gradientStyle; styles 1 to 4 read 0, 90, 45 and 135 degrees.
        /// </summary>
        private static int[] gradientAngles = { -1, 0, 90, 45, 135, 1000 };
        #endregion
        }
    }
