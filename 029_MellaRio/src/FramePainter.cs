/*
 * Paints a scroll-like shape inside the shape's bounding box by splitting its outline into five
 * GraphicsPath pieces. The shape of each piece depends on the shape's Flip value and on a curl
 * size taken from its first adjust value. DrawShape asks CreateScrollPath for pieces 0 to 4 over
 * the same rectangle. It fills them with one brush laid over the bounds, strokes them with one pen
 * and then draws the label through the base class. Each CreateScrollPath call returns a new path,
 * which DrawShape disposes itself.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Shape, Canvas and DrawLabel come from the base class; the constructor only forwards its
/// arguments to it.
/// </summary>
internal class FramePainter : ShapeRenderer7 {
   
   internal FramePainter(Canvas canvas, float offsetX, float offsetY, ShapeStyle5 style) : base(canvas, offsetX, offsetY, style) {
   }
   
   internal override void DrawShape() {
      float x = Shape.GetLeft();
      float y = Shape.GetTop();
      float width = Shape.GetWidth();
      float height = Shape.GetHeight();
      // The brush is built over the whole bounding rectangle, not over any one piece, so every
      // piece is filled against the same box.
      RectangleF bounds = new RectangleF(x, y, width, height);
      GraphicsPath boundsPath = new GraphicsPath();
      boundsPath.AddRectangle(bounds);
      Brush brush = CapRenderer.CreatePathBrush(Shape.GetFill(), boundsPath);
      Pen pen = CapRenderer.CreatePen(Shape.GetLine());
      // Part numbers select branches in CreateScrollPath; any part above 3 reaches its last
      // branch, so 4 gives the final piece.
      GraphicsPath body = CreateScrollPath(x, y, width, height, 0);
      GraphicsPath firstCurl = CreateScrollPath(x, y, width, height, 1);
      GraphicsPath firstCurlEnd = CreateScrollPath(x, y, width, height, 2);
      GraphicsPath secondCurl = CreateScrollPath(x, y, width, height, 3);
      GraphicsPath secondCurlEnd = CreateScrollPath(x, y, width, height, 4);
      // Filling runs before stroking so the outlines land on top of the filled areas. An empty
      // fill skips the fill pass and a line of none skips the stroke pass, each on its own.
      if (!Shape.GetFill().IsEmpty()) {
         Canvas.FillPath(brush, body);
         Canvas.FillPath(brush, firstCurl);
         Canvas.FillPath(brush, secondCurl);
         Canvas.FillPath(brush, firstCurlEnd);
         Canvas.FillPath(brush, secondCurlEnd);
      }
      if (!Shape.GetLine().IsNone()) {
         Canvas.DrawPath(pen, body);
         Canvas.DrawPath(pen, firstCurl);
         Canvas.DrawPath(pen, firstCurlEnd);
         Canvas.DrawPath(pen, secondCurl);
         Canvas.DrawPath(pen, secondCurlEnd);
      }
      // The paths are disposed only after both passes, because the fill and the stroke use the
      // same path objects.
      boundsPath.Dispose();
      pen.Dispose();
      body.Dispose();
      firstCurl.Dispose();
      firstCurlEnd.Dispose();
      secondCurl.Dispose();
      secondCurlEnd.Dispose();
      // The label is drawn last, so it sits above the filled and stroked pieces.
      base.DrawLabel();
   }
   
   /// <summary>
   /// Builds one piece as a new path owned by the caller. Every coordinate is an edge of the box
   /// shifted by multiples of c (c, c/2, 1.5c, 2c), so for a given box the five pieces line up with
   /// one another.
   /// </summary>
   private GraphicsPath CreateScrollPath(float left, float top, float width, float height, int part) {
      GraphicsPath path = new GraphicsPath();
      float size = 0;
      // Adjust values are in 1/100000 of the shorter side, with 13630 used when there is no
      // geometry or no adjust value. Example: a 200 by 100 box gives 13630 * 100 / 100000 = 13.63,
      // and an adjust value of 25000 gives 25.
      if (Shape.Geometry != null && Shape.Geometry.AdjustValues.Count > 0)
         size = System.Convert.ToSingle(Shape.Geometry.AdjustValues[0]) * (Shape.GetWidth() > Shape.GetHeight() ? Shape.GetHeight() : Shape.GetWidth()) / 100000f;
      else
         size = 13630f * (Shape.GetWidth() > Shape.GetHeight() ? Shape.GetHeight() : Shape.GetWidth()) / 100000f;
      float c = size;
      int orientation = Shape.Flip;
      // Flip picks one of four mirrored layouts. A value outside 1 to 4 matches no case and the
      // method returns an empty path, so nothing is filled or stroked.
      switch (orientation) {
         // Layout 1 puts the rolled corner at the top right and the second roll along the left
         // edge. The body lies between the band ending at top + c and the band starting at top +
         // height - c.
         case 1:
            if (part == 0) {
               // GDI+ measures arc angles clockwise from the positive x axis because y grows
               // downward. With left 0, top 0, width 200 and c 13.63, this arc sweeps 0 to 90
               // inside (186.37, 0, 13.63, 13.63). It ends at (193.185, 13.63), exactly where the
               // next line starts.
               path.AddArc(left + width - c, top, c, c, 0, 90);
               path.AddLine(left + width - c / 2, top + c, left + c / 2, top + c);
               // A negative sweep runs counterclockwise. Here it goes from the top point (270)
               // through the left side to the bottom (90), tracing the left half of the roll's
               // circle.
               path.AddArc(left, top + c, c, c, 270, -180);
               path.AddLine(left + c / 2, top + 2 * c, left + c / 2, top + 1.5f * c);
               path.AddArc(left + 0.5f * c, top + 1.25f * c, c / 2, c / 2, 180, 180);
               path.AddLine(left + c, top + height - c, left + width - c / 2, top + height - c);
               path.AddArc(left + width - c, top + height - 2 * c, c, c, 90, -90);
               path.AddLine(left + width, top + height - 1.5f * c, left + width, top + c / 2);
            } else if (part == 1) {
               path.AddArc(left + width - c, top + 0.25f * c, c / 2, c / 2, 180, -180);
               // StartFigure opens a new subpath, so the three lines below are not joined to the
               // small arc by a connecting segment.
               path.StartFigure();
               path.AddLine(left + width - c / 2, top + c / 2, left + width - c / 2, top + c);
               path.AddLine(left + width - c / 2, top + c, left + width - c, top + c);
               path.AddLine(left + width - c, top + c, left + width - c, top + c / 2);
            } else if (part == 2) {
               path.AddArc(left + width - c, top + 0.25f * c, c / 2, c / 2, 0, 180);
               // Starting at the circle's left point, a 270 degree sweep wraps three quarters of
               // the full curl, covering most of the rolled corner.
               path.AddArc(left + width - c, top, c, c, 180, 270);
               path.StartFigure();
               path.AddLine(left + width - c / 2, top + c, left + width - c / 2, top + c / 2);
            } else if (part == 3) {
               // The strip between x = left and left + c runs from top + 1.5c down and is capped
               // by a half circle at the bottom. The arc after StartFigure is a separate half
               // circle at top + c.
               path.AddLine(left + c, top + 1.5f * c, left + c, top + height - c / 2);
               path.AddArc(left, top + height - c, c, c, 0, 180);
               path.AddLine(left, top + height - c / 2, left, top + 1.5f * c);
               path.StartFigure();
               path.AddArc(left, top + c, c, c, 180, -180);
            } else {
               path.AddArc(left + 0.5f * c, top + 1.25f * c, c / 2, c / 2, 180, 180);
               path.AddArc(left, top + c, c, c, 0, 90);
               // CloseFigure adds a straight segment from the end of the quarter arc back to the
               // start of the small arc, making one closed region.
               path.CloseFigure();
            }
            break;
         // Layout 2 mirrors layout 1 top to bottom: the rolled corner moves to the bottom right
         // and the second roll stays along the left edge.
         case 2:
            if (part == 0) {
               path.AddArc(left + width - c, top + height - c, c, c, 0, -90);
               path.AddLine(left + width - c / 2, top + height - c, left + c / 2, top + height - c);
               path.AddArc(left, top + height - 2 * c, c, c, 90, 180);
               path.AddLine(left + c / 2, top + height - 2 * c, left + c / 2, top + height - 1.5f * c);
               path.AddArc(left + 0.5f * c, top + height - 1.75f * c, c / 2, c / 2, 180, -180);
               path.AddLine(left + c, top + c, left + width - c / 2, top + c);
               path.AddArc(left + width - c, top + c, c, c, 270, 90);
               path.AddLine(left + width, top + 1.5f * c, left + width, top + height - c / 2);
            } else if (part == 1) {
               path.AddArc(left + width - c, top + height - 0.75f * c, c / 2, c / 2, 180, 180);
               path.StartFigure();
               path.AddLine(left + width - c / 2, top + height - c / 2, left + width - c / 2, top + height - c);
               path.AddLine(left + width - c / 2, top + height - c, left + width - c, top + height - c);
               path.AddLine(left + width - c, top + height - c, left + width - c, top + height - c / 2);
            } else if (part == 2) {
               path.AddArc(left + width - c, top + height - 0.75f * c, c / 2, c / 2, 0, -180);
               // A negative 270 sweep wraps the same three quarters as in layout 1, but
               // counterclockwise, to match the vertical mirror.
               path.AddArc(left + width - c, top + height - c, c, c, 180, -270);
               path.AddLine(left + width - c / 2, top + height - c, left + width - c / 2, top + height - c / 2);
            } else if (part == 3) {
               path.AddLine(left, top + height - 1.5f * c, left, top + c / 2);
               path.AddArc(left, top, c, c, 180, 180);
               path.AddLine(left + c, top + c / 2, left + c, top + height - 1.5f * c);
               path.StartFigure();
               path.AddArc(left, top + height - 2 * c, c, c, 0, -180);
            } else {
               path.AddArc(left + 0.5f * c, top + height - 1.75f * c, c / 2, c / 2, 180, -180);
               path.AddArc(left, top + height - 2 * c, c, c, 0, -90);
               path.CloseFigure();
            }
            break;
         // Layout 3 mirrors layout 2 left to right: the rolled corner is at the bottom left and
         // the second roll runs along the right edge.
         case 3:
            if (part == 0) {
               path.AddArc(left, top + height - c, c, c, 180, 90);
               path.AddLine(left + c / 2, top + height - c, left + width - c / 2, top + height - c);
               path.AddArc(left + width - c, top + height - 2 * c, c, c, 90, -180);
               path.AddLine(left + width - c / 2, top + height - 2 * c, left + width - c / 2, top + height - 1.5f * c);
               path.AddArc(left + width - c, top + height - 1.75f * c, c / 2, c / 2, 0, 180);
               path.AddLine(left + width - c, top + c, left + c / 2, top + c);
               path.AddArc(left, top + c, c, c, 270, -90);
               path.AddLine(left, top + 1.5f * c, left, top + height - c / 2);
            } else if (part == 1) {
               path.AddArc(left + 0.5f * c, top + height - 0.75f * c, c / 2, c / 2, 180, 180);
               path.StartFigure();
               path.AddLine(left + c, top + height - c / 2, left + c, top + height - c);
               path.AddLine(left + c, top + height - c, left + c / 2, top + height - c);
               path.AddLine(left + c / 2, top + height - c, left + c / 2, top + height - c / 2);
            } else if (part == 2) {
               path.AddArc(left + c / 2, top + height - 0.75f * c, c / 2, c / 2, 180, 180);
               path.AddArc(left, top + height - c, c, c, 0, 270);
            } else if (part == 3) {
               path.AddLine(left + width, top + height - 1.5f * c, left + width, top + c / 2);
               path.AddArc(left + width - c, top, c, c, 0, -180);
               path.AddLine(left + width - c, top + c / 2, left + width - c, top + height - 1.5f * c);
               path.StartFigure();
               path.AddArc(left + width - c, top + height - 2 * c, c, c, 180, 180);
            } else {
               path.AddArc(left + width - c, top + height - 1.75f * c, c / 2, c / 2, 0, 180);
               path.AddArc(left + width - c, top + height - 2 * c, c, c, 180, 90);
               path.CloseFigure();
            }
            break;
         // Layout 4 mirrors layout 1 left to right: the rolled corner is at the top left and the
         // second roll runs along the right edge.
         case 4:
            if (part == 0) {
               path.AddArc(left, top, c, c, 180, -90);
               path.AddLine(left + c / 2, top + c, left + width - c / 2, top + c);
               path.AddArc(left + width - c, top + c, c, c, 270, 180);
               path.AddLine(left + width - c / 2, top + 2 * c, left + width - c / 2, top + 1.5f * c);
               path.AddArc(left + width - c, top + 1.25f * c, c / 2, c / 2, 0, -180);
               path.AddLine(left + width - c, top + height - c, left + c / 2, top + height - c);
               path.AddArc(left, top + height - 2 * c, c, c, 90, 90);
               path.AddLine(left, top + height - 1.5f * c, left, top + c / 2);
            } else if (part == 1) {
               path.AddArc(left + 0.5f * c, top + 0.25f * c, c / 2, c / 2, 180, -180);
               path.StartFigure();
               path.AddLine(left + c, top + c / 2, left + c, top + c);
               path.AddLine(left + c, top + c, left + c / 2, top + c);
               path.AddLine(left + c / 2, top + c, left + c / 2, top + c / 2);
            } else if (part == 2) {
               path.AddArc(left + c / 2, top + 0.25f * c, c / 2, c / 2, 180, -180);
               path.AddArc(left, top, c, c, 0, -270);
            } else if (part == 3) {
               path.AddLine(left + width, top + 1.5f * c, left + width, top + height - c / 2);
               path.AddArc(left + width - c, top + height - c, c, c, 0, 180);
               path.AddLine(left + width - c, top + height - c / 2, left + width - c, top + 1.5f * c);
               path.StartFigure();
               path.AddArc(left + width - c, top + c, c, c, 180, -180);
            } else {
               path.AddArc(left + width - c, top + 1.25f * c, c / 2, c / 2, 0, -180);
               path.AddArc(left + width - c, top + c, c, c, 180, -90);
               path.CloseFigure();
            }
            break;
      }
      // This is the path built for the chosen layout and part, or an empty path when Flip matched
      // no case.
      return path;
   }
}
