/*
 * Draws a callout, a rounded rectangle with a triangular tail whose tip is set by two adjustment
 * values, and places the callout's text. The constructor may mirror the canvas according to
 * FlipMode. CreateBasePath builds the outline for the given bounds. DrawLabel repeats the same tip
 * and angle computation on the shape's own size to choose a text rectangle, then shrinks and
 * shifts that rectangle and passes it to CapRenderer.DrawRotatedText. The two methods share no
 * state, so a change to the tip math in one must be copied into the other.
 */
using System;

/// <summary>
/// Passes the canvas, position and style to ShapeRenderer7, then does its own drawing through the
/// two overrides below.
/// </summary>
internal class CalloutShape2 : ShapeRenderer7
{
   internal CalloutShape2(Canvas canvas, float x, float y, ShapeStyle5 shape)
      : base(canvas, x, y, shape)
   {
      // FlipMode 2, 3 and 4 each multiply the canvas transform by a mirror matrix built from the
      // bounds size. Any other value leaves the transform unchanged.
      switch (Shape.FlipMode)
      {
      case 2:
      {
         // Maps (x, y) to (x, H - y). With a height of 100, y = 0 becomes 100 and y = 100 becomes
         // 0, which mirrors top to bottom within the bounds height.
         System.Drawing.Drawing2D.Matrix Matrix = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, -1f, 0.0f, Shape.GetBounds().Height);
         this.Canvas.MultiplyTransform(Matrix);
         // The matrix is needed only for the multiply call, so it is disposed straight away to
         // release its native GDI+ resource.
         Matrix.Dispose();
         break;
      }
      case 3:
      {
         // Maps (x, y) to (W - x, H - y), mirroring both axes. This is the same as a half turn
         // about the centre of the W by H box.
         System.Drawing.Drawing2D.Matrix Matrix = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f, (float)Shape.GetBounds().Width, (float)Shape.GetBounds().Height);
         this.Canvas.MultiplyTransform(Matrix);
         Matrix.Dispose();
         break;
      }
      case 4:
      {
         // Maps (x, y) to (W - x, y), mirroring left to right only.
         System.Drawing.Drawing2D.Matrix Matrix = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, (float)Shape.GetBounds().Width, 0.0f);
         this.Canvas.MultiplyTransform(Matrix);
         Matrix.Dispose();
         break;
      }
      }
   }

   /// <summary>
   /// Returns a new GraphicsPath that holds four quarter arcs, one per corner. The two tail lines
   /// are spliced in between the arcs on the side the tip points to. GraphicsPath joins consecutive
   /// segments of a figure with straight lines, and those joins form the straight edges of the
   /// body.
   /// </summary>
   internal override System.Drawing.Drawing2D.GraphicsPath CreateBasePath(System.Drawing.RectangleF bounds)
   {
      System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
      float tipX = 0.0f;
      float tipY = 0.0f;
      float adjustX = 0.0f;
      float adjustY = 0.0f;
      System.Drawing.PointF[] points = new System.Drawing.PointF[7];
      // The arc square's side is 0.3 of the shorter side, so the corner radius is 0.15 of it.
      // Bounds of 200 by 100 give a 30-unit square and a 15-unit radius.
      float cornerSize = 2f * Math.Min(bounds.Width, bounds.Height) * 0.15f;
      bool hasAdjustments = Shape.Adjustments != null;
      // At least two values are needed; a non-null list with fewer falls back to the defaults.
      // Each adjustment is a signed offset from the centre in units of 1/100000 of the size, so
      // tipX = W/2 + W·|adjX|/100000, and 50000 puts the tip on the right edge. The sign is
      // dropped here and kept in adjustX and adjustY for the quadrant test.
      if (hasAdjustments && Shape.Adjustments.Values.Count > 1)
      {
         adjustX = System.Convert.ToSingle(Shape.Adjustments.Values[0]);
         adjustY = System.Convert.ToSingle(Shape.Adjustments.Values[1]);
         tipX = bounds.Width / 2f + bounds.Width * Math.Abs(System.Convert.ToSingle(Shape.Adjustments.Values[0]) / 100000f);
         tipY = bounds.Height / 2f + bounds.Height * Math.Abs(System.Convert.ToSingle(Shape.Adjustments.Values[1]) / 100000f);
      }
      else
      {
         // These defaults give tipX = 140.946 and tipY = 111.957 for 200 by 100 bounds, which puts
         // the tip below the bottom edge.
         adjustX = -20473f;
         adjustY = 61957f;
         tipX = bounds.Width / 2f + bounds.Width * Math.Abs(-0.20473f);
         tipY = bounds.Height / 2f + bounds.Height * Math.Abs(0.61957f);
      }
      // corner starts at the top-left, and each later step moves only its X or its Y. The arcs are
      // therefore added in the order top-left, top-right, bottom-right, bottom-left.
      System.Drawing.RectangleF corner = new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(cornerSize, cornerSize));
      // A tip inside the bounds gets no tail, only the rounded rectangle, and this branch also
      // requires a non-null Adjustments.
      if (hasAdjustments && tipX <= bounds.Width && tipY <= bounds.Height)
      {
         // Arc angles run clockwise from the positive x-axis in y-down space, so 180 to 270 traces
         // the top-left corner from its left side up to its top.
         path.AddArc(corner, 180f, 90f);
         corner.X = bounds.Right - cornerSize;
         path.AddArc(corner, 270f, 90f);
         corner.Y = bounds.Bottom - cornerSize;
         path.AddArc(corner, 0f, 90f);
         corner.X = bounds.Left;
         path.AddArc(corner, 90f, 90f);
         path.CloseFigure();
         return path;
      }
      // cornerAngle is atan(W/H) in degrees. For 200 by 100 it is 63.43, so the band limits below
      // fall at 26.57, 90, 153.43, 180, 206.57, 270 and 333.43. Each band decides which edge the
      // tail leaves from and at which end of that edge.
      float cornerAngle = (float)(Math.Atan((double)(bounds.Width / bounds.Height)) * 180.0 / 3.1415926535897931);
      float tipAngle;
      // The quadrant comes from the signs of the adjustments, not from tipX and tipY, which are
      // always positive. The atan of tipY over tipX therefore always falls between 0 and 90
      // degrees before it is reflected. A zero horizontal adjustment with a positive vertical one
      // counts as the first quadrant; any other zero adjustment falls through to the last branch.
      if (adjustX >= 0f && adjustY > 0f)
         tipAngle = (float)(Math.Atan((double)(tipY / tipX)) * 180.0 / 3.1415926535897931);
      else if (adjustX < 0f && adjustY > 0f)
         tipAngle = 180f - (float)(Math.Atan((double)(tipY / tipX)) * 180.0 / 3.1415926535897931);
      else if (adjustX < 0f && adjustY < 0f)
         tipAngle = 180f + (float)(Math.Atan((double)(tipY / tipX)) * 180.0 / 3.1415926535897931);
      else
         tipAngle = 360f - (float)(Math.Atan((double)(tipY / tipX)) * 180.0 / 3.1415926535897931);

      // Each band includes its upper bound where it meets a split angle. A tipAngle of exactly 0,
      // 90, 180 or 270 matches no branch, so the path is only the closed empty figure. The same
      // holds in DrawLabel, where textRect stays empty.
      if (tipAngle > 0f && tipAngle <= 90f - cornerAngle)
      {
         // This is a right-edge tail whose base runs from 0.58 to 0.83 of the height. Its lines
         // follow the top-right arc, so they replace part of the right edge.
         points[0] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.58f);
         points[1] = new System.Drawing.PointF(bounds.X + tipX, bounds.Y + tipY);
         points[2] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.83f);
         path.AddArc(corner, 180f, 90f);
         corner.X = bounds.Right - cornerSize;
         path.AddArc(corner, 270f, 90f);
         path.AddLine(points[0], points[1]);
         path.AddLine(points[1], points[2]);
         corner.Y = bounds.Bottom - cornerSize;
         path.AddArc(corner, 0f, 90f);
         corner.X = bounds.Left;
         path.AddArc(corner, 90f, 90f);
      }
      else if (tipAngle > 90f - cornerAngle && tipAngle < 90f)
      {
         // This is a bottom-edge tail near the right corner, running from 0.83 to 0.58 of the
         // width. It is added after the bottom-right arc, so it is drawn right to left along the
         // bottom edge.
         points[0] = new System.Drawing.PointF(bounds.X + bounds.Width * 0.83f, bounds.Y + bounds.Height);
         points[1] = new System.Drawing.PointF(bounds.X + tipX, bounds.Y + tipY);
         points[2] = new System.Drawing.PointF(bounds.X + bounds.Width * 0.58f, bounds.Y + bounds.Height);
         path.AddArc(corner, 180f, 90f);
         corner.X = bounds.Right - cornerSize;
         path.AddArc(corner, 270f, 90f);
         corner.Y = bounds.Bottom - cornerSize;
         path.AddArc(corner, 0f, 90f);
         path.AddLine(points[0], points[1]);
         path.AddLine(points[1], points[2]);
         corner.X = bounds.Left;
         path.AddArc(corner, 90f, 90f);
      }
      else if (tipAngle > 90f && tipAngle <= 90f + cornerAngle)
      {
         // In this band the real tip lies at W - tipX from the left, so a tipX past the width
         // means the tip is left of the bounds. The body then moves right by the overshoot
         // offsetX, and the tip is drawn at x = bounds.X.
         if (tipX > bounds.Width)
         {
            float offsetX = tipX - bounds.Width;
            points[0] = new System.Drawing.PointF(offsetX + 0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
            points[1] = new System.Drawing.PointF(bounds.X, tipY + bounds.Y);
            points[2] = new System.Drawing.PointF(offsetX + 0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
            corner.X += offsetX;
            path.AddArc(corner, 180f, 90f);
            corner.X = bounds.Right - cornerSize + offsetX;
            path.AddArc(corner, 270f, 90f);
            corner.Y = bounds.Bottom - cornerSize;
            path.AddArc(corner, 0f, 90f);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            corner.X = bounds.Left + offsetX;
            path.AddArc(corner, 90f, 90f);
         }
         else
         {
            // Tracing the defaults at 200 by 100: tipAngle is 141.54, inside 90 to 153.43, and
            // tipX = 140.946 is within the width. The base therefore runs from (84, 100) to (34,
            // 100), and the tip sits at (59.05, 111.96) relative to the bounds.
            points[0] = new System.Drawing.PointF(0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
            // W - tipX mirrors the tip across the width, because tipX is measured from the left
            // while the adjustment pointed left of centre.
            points[1] = new System.Drawing.PointF(bounds.X + bounds.Width - tipX, tipY + bounds.Y);
            points[2] = new System.Drawing.PointF(0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
            path.AddArc(corner, 180f, 90f);
            corner.X = bounds.Right - cornerSize;
            path.AddArc(corner, 270f, 90f);
            corner.Y = bounds.Bottom - cornerSize;
            path.AddArc(corner, 0f, 90f);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            corner.X = bounds.Left;
            path.AddArc(corner, 90f, 90f);
         }
      }
      else if (tipAngle > 90f + cornerAngle && tipAngle < 180f)
      {
         // This is a left-edge tail. The body shifts sideways by offsetX, and the base spans 0.83
         // to 0.58 of the height on the shifted left side.
         float offsetX = tipX - bounds.Width;
         points[0] = new System.Drawing.PointF(offsetX + bounds.X, bounds.Height * 0.83f + bounds.Y);
         points[1] = new System.Drawing.PointF(bounds.X, tipY + bounds.Y);
         points[2] = new System.Drawing.PointF(offsetX + bounds.X, bounds.Height * 0.58f + bounds.Y);
         corner.X += offsetX;
         path.AddArc(corner, 180f, 90f);
         corner.X = bounds.Right - cornerSize + offsetX;
         path.AddArc(corner, 270f, 90f);
         corner.Y = bounds.Bottom - cornerSize;
         path.AddArc(corner, 0f, 90f);
         corner.X = bounds.Left + offsetX;
         path.AddArc(corner, 90f, 90f);
         // These lines come after the last arc, so CloseFigure later adds the segment from the
         // tail back to the first arc, which finishes the left edge.
         path.AddLine(points[0], points[1]);
         path.AddLine(points[1], points[2]);
      }
      else if (tipAngle > 180f && tipAngle <= 180f + (90f - cornerAngle))
      {
         // This tail points up and left, with a left-edge base from 0.42 to 0.17 of the height.
         // When tipY passes the height, the real tip is above the bounds, so the body moves down
         // by tipY - H and sideways by offsetX, and the tip lands on the bounds' top-left corner.
         if (tipY > bounds.Height)
         {
            float offsetX = tipX - bounds.Width;
            float offsetY = tipY - bounds.Height;
            points[0] = new System.Drawing.PointF(offsetX + bounds.X, bounds.Height * 0.42f + offsetY + bounds.Y);
            points[1] = new System.Drawing.PointF(bounds.X, bounds.Y);
            points[2] = new System.Drawing.PointF(offsetX + bounds.X, bounds.Height * 0.17f + offsetY + bounds.Y);
            corner.X += offsetX;
            corner.Y += offsetY;
            path.AddArc(corner, 180f, 90f);
            corner.X = bounds.Right - cornerSize + offsetX;
            path.AddArc(corner, 270f, 90f);
            corner.Y = bounds.Bottom - cornerSize + offsetY;
            path.AddArc(corner, 0f, 90f);
            corner.X = bounds.Left + offsetX;
            path.AddArc(corner, 90f, 90f);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
         }
         else
         {
            float offsetX = tipX - bounds.Width;
            points[0] = new System.Drawing.PointF(offsetX + bounds.X, bounds.Height * 0.42f + bounds.Y);
            // When the tip is within the height, its y is mirrored as H - tipY, because the
            // adjustment pointed above centre.
            points[1] = new System.Drawing.PointF(bounds.X, bounds.Height - tipY + bounds.Y);
            points[2] = new System.Drawing.PointF(offsetX + bounds.X, bounds.Height * 0.17f + bounds.Y);
            corner.X += offsetX;
            path.AddArc(corner, 180f, 90f);
            corner.X = bounds.Right - cornerSize + offsetX;
            path.AddArc(corner, 270f, 90f);
            corner.Y = bounds.Bottom - cornerSize;
            path.AddArc(corner, 0f, 90f);
            corner.X = bounds.Left + offsetX;
            path.AddArc(corner, 90f, 90f);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
         }
      }
      else if (tipAngle > 180f + (90f - cornerAngle) && tipAngle < 270f)
      {
         // This is a top-edge tail from 0.17 to 0.42 of the width, spliced between the top-left
         // and top-right arcs. When tipX passes the width, the body shifts by both overshoots and
         // the tip lands on the bounds' top-left corner.
         if (tipX > bounds.Width)
         {
            float offsetX = tipX - bounds.Width;
            float offsetY = tipY - bounds.Height;
            points[0] = new System.Drawing.PointF(offsetX + 0.17f * bounds.Width + bounds.X, offsetY + bounds.Y);
            points[1] = new System.Drawing.PointF(bounds.X, bounds.Y);
            points[2] = new System.Drawing.PointF(offsetX + 0.42f * bounds.Width + bounds.X, offsetY + bounds.Y);
            corner.X += offsetX;
            corner.Y += offsetY;
            path.AddArc(corner, 180f, 90f);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            corner.X = bounds.Right - cornerSize + offsetX;
            path.AddArc(corner, 270f, 90f);
            corner.Y = bounds.Bottom - cornerSize + offsetY;
            path.AddArc(corner, 0f, 90f);
            corner.X = bounds.Left + offsetX;
            path.AddArc(corner, 90f, 90f);
         }
         else
         {
            // Only the vertical overshoot moves the body here. The tip's x is mirrored as W -
            // tipX, and the tip sits on the bounds' top edge.
            float offsetY = tipY - bounds.Height;
            points[0] = new System.Drawing.PointF(bounds.Width * 0.17f + bounds.X, offsetY + bounds.Y);
            points[1] = new System.Drawing.PointF(bounds.X + bounds.Width - tipX, bounds.Y);
            points[2] = new System.Drawing.PointF(0.42f * bounds.Width + bounds.X, offsetY + bounds.Y);
            corner.Y += offsetY;
            path.AddArc(corner, 180f, 90f);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            corner.X = bounds.Right - cornerSize;
            path.AddArc(corner, 270f, 90f);
            corner.Y = bounds.Bottom - cornerSize + offsetY;
            path.AddArc(corner, 0f, 90f);
            corner.X = bounds.Left;
            path.AddArc(corner, 90f, 90f);
         }
      }
      else if (tipAngle > 270f && tipAngle <= 270f + cornerAngle)
      {
         // This is a top-edge tail near the right, from 0.58 to 0.83 of the width. The body moves
         // down by tipY - H, and the tip sits on the bounds' top edge at tipX.
         float offsetY = tipY - bounds.Height;
         points[0] = new System.Drawing.PointF(0.58f * bounds.Width + bounds.X, offsetY + bounds.Y);
         points[1] = new System.Drawing.PointF(bounds.X + tipX, bounds.Y);
         points[2] = new System.Drawing.PointF(0.83f * bounds.Width + bounds.X, offsetY + bounds.Y);
         corner.Y += offsetY;
         path.AddArc(corner, 180f, 90f);
         path.AddLine(points[0], points[1]);
         path.AddLine(points[1], points[2]);
         corner.X = bounds.Right - cornerSize;
         path.AddArc(corner, 270f, 90f);
         corner.Y = bounds.Bottom - cornerSize + offsetY;
         path.AddArc(corner, 0f, 90f);
         corner.X = bounds.Left;
         path.AddArc(corner, 90f, 90f);
      }
      else if (tipAngle > 270f + cornerAngle && tipAngle < 360f)
      {
         // This is a right-edge tail from 0.17 to 0.42 of the height, spliced between the
         // top-right and bottom-right arcs. When tipY passes the height, the body moves down so
         // that the tip at tipX sits on the bounds' top edge.
         if (tipY > bounds.Height)
         {
            float offsetY = tipY - bounds.Height;
            points[0] = new System.Drawing.PointF(bounds.Width + bounds.X, offsetY + bounds.Height * 0.17f + bounds.Y);
            points[1] = new System.Drawing.PointF(bounds.X + tipX, bounds.Y);
            points[2] = new System.Drawing.PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + offsetY + bounds.Y);
            corner.Y += offsetY;
            path.AddArc(corner, 180f, 90f);
            corner.X = bounds.Right - cornerSize;
            path.AddArc(corner, 270f, 90f);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            corner.Y = bounds.Bottom - cornerSize + offsetY;
            path.AddArc(corner, 0f, 90f);
            corner.X = bounds.Left;
            path.AddArc(corner, 90f, 90f);
         }
         else
         {
            points[0] = new System.Drawing.PointF(bounds.Width + bounds.X, bounds.Height * 0.17f + bounds.Y);
            // When the tip is within the height, its y is mirrored as H - tipY, which places it
            // above centre.
            points[1] = new System.Drawing.PointF(bounds.X + tipX, bounds.Y + bounds.Height - tipY);
            points[2] = new System.Drawing.PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + bounds.Y);
            path.AddArc(corner, 180f, 90f);
            corner.X = bounds.Right - cornerSize;
            path.AddArc(corner, 270f, 90f);
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            corner.Y = bounds.Bottom - cornerSize;
            path.AddArc(corner, 0f, 90f);
            corner.X = bounds.Left;
            path.AddArc(corner, 90f, 90f);
         }
      }
      // Closing the figure joins the last point back to the start of the top-left arc.
      path.CloseFigure();
      return path;
   }

   /// <summary>
   /// Uses Shape.GetWidth and GetHeight in place of the bounds, and frame coordinates in place of
   /// the bounds origin. Wherever CreateBasePath shifts the body by offsetX or offsetY, textRect is
   /// the frame moved by the same amounts, so the text follows the body rather than the tail.
   /// </summary>
   internal override void DrawLabel()
   {
      float tipX = 0f;
      float tipY = 0f;
      float adjustX = 0f;
      float adjustY = 0f;
      if (Shape.Adjustments != null && Shape.Adjustments.Values.Count > 1)
      {
         adjustX = System.Convert.ToSingle(Shape.Adjustments.Values[0]);
         adjustY = System.Convert.ToSingle(Shape.Adjustments.Values[1]);
         // This is the same tip formula as in CreateBasePath, applied to the shape's own size.
         tipX = Shape.GetWidth() / 2f + Shape.GetWidth() * Math.Abs(System.Convert.ToSingle(Shape.Adjustments.Values[0]) / 100000f);
         tipY = Shape.GetHeight() / 2f + Shape.GetHeight() * Math.Abs(System.Convert.ToSingle(Shape.Adjustments.Values[1]) / 100000f);
      }
      else
      {
         adjustX = -20473f;
         adjustY = 61957f;
         tipX = Shape.GetWidth() / 2f + Shape.GetWidth() * Math.Abs(-0.20473f);
         tipY = Shape.GetHeight() / 2f + Shape.GetHeight() * Math.Abs(0.61957f);
      }
      // This repeats the band split from CreateBasePath. A change to the limits in one method has
      // to be made in the other as well, or the text and the outline will disagree.
      float cornerAngle = (float)(Math.Atan((double)(Shape.GetWidth() / Shape.GetHeight())) * 180.0 / 3.1415926535897931);
      float tipAngle;
      if (adjustX >= 0f && adjustY > 0f)
         tipAngle = (float)(Math.Atan((double)(tipY / tipX)) * 180.0 / 3.1415926535897931);
      else if (adjustX < 0f && adjustY > 0f)
         tipAngle = 180f - (float)(Math.Atan((double)(tipY / tipX)) * 180.0 / 3.1415926535897931);
      else if (adjustX < 0f && adjustY < 0f)
         tipAngle = 180f + (float)(Math.Atan((double)(tipY / tipX)) * 180.0 / 3.1415926535897931);
      else
         tipAngle = 360f - (float)(Math.Atan((double)(tipY / tipX)) * 180.0 / 3.1415926535897931);

      System.Drawing.RectangleF textRect = default(System.Drawing.RectangleF);
      // Unlike CreateBasePath, this test does not require a non-null Adjustments, so a tip inside
      // the shape keeps the frame whichever way the values were obtained.
      if (tipX <= Shape.GetWidth() && tipY <= Shape.GetHeight())
      {
         textRect = Shape.Frame;
      }
      else if (tipAngle > 0f && tipAngle <= 90f - cornerAngle)
      {
         textRect = Shape.Frame;
      }
      else if (tipAngle > 90f - cornerAngle && tipAngle < 90f)
      {
         textRect = Shape.Frame;
      }
      else if (tipAngle > 90f && tipAngle <= 90f + cornerAngle)
      {
         // The text moves right only when the tip overshoots the width, which matches the body
         // shift in the path.
         if (tipX > Shape.GetWidth())
         {
            float offsetX = tipX - Shape.GetWidth();
            textRect = new System.Drawing.RectangleF(Shape.GetLeft() + offsetX, Shape.GetTop(), Shape.Frame.Width, Shape.Frame.Height);
         }
         else
         {
            textRect = Shape.Frame;
         }
      }
      else if (tipAngle > 90f + cornerAngle && tipAngle < 180f)
      {
         float offsetX = tipX - Shape.GetWidth();
         // A negative offset is clamped to zero, so in this band the text never moves left of the
         // frame.
         if (offsetX < 0f)
            offsetX = 0f;
         textRect = new System.Drawing.RectangleF(Shape.GetLeft() + offsetX, Shape.GetTop(), Shape.Frame.Width, Shape.Frame.Height);
      }
      else if (tipAngle > 180f && tipAngle <= 180f + (90f - cornerAngle))
      {
         if (tipY > Shape.GetHeight())
         {
            float offsetX = tipX - Shape.GetWidth();
            float offsetY = tipY - Shape.GetHeight();
            textRect = new System.Drawing.RectangleF(Shape.GetLeft() + offsetX, Shape.GetTop() + offsetY, Shape.Frame.Width, Shape.Frame.Height);
         }
         else
         {
            float offsetX = tipX - Shape.GetWidth();
            textRect = new System.Drawing.RectangleF(Shape.GetLeft() + offsetX, Shape.GetTop(), Shape.Frame.Width, Shape.Frame.Height);
         }
      }
      else if (tipAngle > 180f + (90f - cornerAngle) && tipAngle < 270f)
      {
         if (tipX > Shape.GetWidth())
         {
            float offsetX = tipX - Shape.GetWidth();
            float offsetY = tipY - Shape.GetHeight();
            textRect = new System.Drawing.RectangleF(Shape.GetLeft() + offsetX, Shape.GetTop() + offsetY, Shape.Frame.Width, Shape.Frame.Height);
         }
         else
         {
            float offsetY = tipY - Shape.GetHeight();
            textRect = new System.Drawing.RectangleF(Shape.GetLeft(), Shape.GetTop() + offsetY, Shape.Frame.Width, Shape.Frame.Height);
         }
      }
      else if (tipAngle > 270f && tipAngle <= 270f + cornerAngle)
      {
         float offsetY = tipY - Shape.GetHeight();
         textRect = new System.Drawing.RectangleF(Shape.GetLeft(), Shape.GetTop() + offsetY, Shape.Frame.Width, Shape.Frame.Height);
      }
      else if (tipAngle > 270f + cornerAngle && tipAngle < 360f)
      {
         if (tipY > Shape.GetHeight())
         {
            float offsetY = tipY - Shape.GetHeight();
            textRect = new System.Drawing.RectangleF(Shape.GetLeft(), Shape.GetTop() + offsetY, Shape.Frame.Width, Shape.Frame.Height);
         }
         else
         {
            textRect = Shape.Frame;
         }
      }

      // RectangleF is a struct, so labelRect is a copy and the changes below leave textRect as it
      // is.
      System.Drawing.RectangleF labelRect = textRect;
      if (!Shape.GetLineFormat().IsEmpty())
      {
         // Inflating by negative amounts moves every side inward by half the line weight, which
         // keeps the text off the outline. A weight of 2 shrinks both the width and the height by
         // 2.
         labelRect.Inflate(-(Shape.GetLineFormat().GetWeight() / 2f), -(Shape.GetLineFormat().GetWeight() / 2f));
      }
      float padding = CapRenderer.MeasureFontPadding(Shape.GetFont());
      // Left and distributed alignment push the start right by the font padding. Alignment 0 and
      // right alignment trim the width instead, and any other alignment leaves the rectangle
      // unchanged.
      if (Shape.GetHorizontalAlignment() == ShapeStyleKind.Left || Shape.GetHorizontalAlignment() == ShapeStyleKind.Distributed)
      {
         labelRect.X += padding;
      }
      else if (Shape.GetHorizontalAlignment() == 0 || Shape.GetHorizontalAlignment() == ShapeStyleKind.Right)
      {
         labelRect.Width -= padding;
      }
      float insetX = 0f;
      float insetY = 0f;
      // The inset is only subtracted for a shape inside a group (its parent's kind is 0, Group); otherwise it stays zero.
      if (Shape.parent != null && Shape.parent.Kind == 0)
      {
         ShapeRenderer7.GetTextInset(Shape, out insetX, out insetY);
      }
      // Subtracting the insets moves the rectangle left and up. Without a group parent both insets
      // are zero, so these lines change nothing.
      labelRect.X -= insetX;
      labelRect.Y -= insetY;
      // The final rectangle, along with the shape's text, format, font, colour and both
      // alignments, goes to CapRenderer.DrawRotatedText, which does the drawing.
      CapRenderer.DrawRotatedText(this.Canvas, Shape, labelRect, Shape.GetText(), Shape.GetTextFormat(), Shape.GetFont(), Shape.GetFontColor(), Shape.GetHorizontalAlignment(), Shape.GetVerticalAlignment());
   }
}
