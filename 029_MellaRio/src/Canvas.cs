/// <summary>
/// Declares the drawing surface that rendering code draws on, so one set of calls can reach any
/// implementation. The drawing, filling, measuring, clipping and transform calls take the same
/// arguments as the System.Drawing.Graphics methods of the same names. Their inputs are
/// System.Drawing pens, brushes, fonts, images, regions and matrices. Save returns a GraphicsState
/// that is meant to be handed back to Restore, so state changed in between can be rolled back.
/// </summary>
interface Canvas
{
    // The values as getter methods (with Set... setters), the form GraphicsWrapper, EmfGraphicsBase and the callers use.
    IGraphicsContext Context();
    void Prepare();
    System.Drawing.Bitmap CreateBitmap();
    void Flush();
    void Paint();
    void DrawLines(System.Drawing.Pen pen, System.Drawing.Point[] points);
    void DrawLines(System.Drawing.Pen pen, System.Drawing.PointF[] points);
    void DrawCurve(System.Drawing.Pen pen, System.Drawing.Point[] points);
    void DrawCurve(System.Drawing.Pen pen, System.Drawing.PointF[] points);
    /// <summary>
    /// The tension follows Graphics.DrawCurve: 0 draws straight segments between the points, and
    /// larger values bend the curve more.
    /// </summary>
    void DrawCurve(System.Drawing.Pen pen, System.Drawing.PointF[] points, float tension);
    /// <summary>
    /// The offset is the index of the first point to start from, and numberOfSegments counts the
    /// spans drawn after it. For example, offset 1 with 2 segments draws the curve from points[1]
    /// to points[3].
    /// </summary>
    void DrawCurve(System.Drawing.Pen pen, System.Drawing.PointF[] points, int offset, int numberOfSegments, float tension);
    /// <summary>
    /// The source rectangle is measured in the given unit. For example, sourceX 10, sourceY 0,
    /// width 50 and height 20 in pixels take a 50 by 20 block starting at column 10 and scale it
    /// into the destination.
    /// </summary>
    void DrawImage(System.Drawing.Image image, System.Drawing.Rectangle destination, int sourceX, int sourceY, int sourceWidth, int sourceHeight, System.Drawing.GraphicsUnit unit);
    void DrawPolygon(System.Drawing.Pen pen, System.Drawing.Point[] points);
    void DrawRectangle(System.Drawing.Pen pen, System.Drawing.Rectangle rect);
    void DrawEllipse(System.Drawing.Pen pen, int x, int y, int width, int height);
    void FillRegion(System.Drawing.Brush brush, System.Drawing.Region region);
    /// <summary>
    /// This returns the colour closest to the given one that the surface can show.
    /// </summary>
    System.Drawing.Color GetNearestColor(System.Drawing.Color color);
    /// <summary>
    /// The new clip is the old clip intersected with the rectangle. For example, a clip of
    /// (0,0,100,100) intersected with (50,50,100,100) leaves (50,50,50,50).
    /// </summary>
    void IntersectClip(System.Drawing.Rectangle rect);
    void IntersectClip(System.Drawing.Region region);
    /// <summary>
    /// As in Graphics, the matrix multiplies the current transform rather than replacing it.
    /// SetTransform below is the call that replaces it.
    /// </summary>
    void MultiplyTransform(System.Drawing.Drawing2D.Matrix matrix);
    void ResetClip();
    void ResetTransform();
    /// <summary>
    /// The returned state is the only way back to the current clip and transform, through Restore.
    /// </summary>
    System.Drawing.Drawing2D.GraphicsState Save();
    void Translate2(int dx, int dy);
    System.Drawing.Region Clip();
    void SetClip(System.Drawing.Region value);
    /// <summary>
    /// These are the bounds of the clip itself. VisibleClipBounds also cuts them to the visible
    /// area of the surface.
    /// </summary>
    System.Drawing.RectangleF ClipBounds();
    /// <summary>
    /// This is the scale between world units and PageUnit.
    /// </summary>
    float PageScale();
    float DpiX();
    /// <summary>
    /// IsClipEmpty tests only the clip. IsVisibleClipEmpty tests the clip cut to the visible area.
    /// </summary>
    bool IsClipEmpty();
    bool IsVisibleClipEmpty();
    System.Drawing.GraphicsUnit PageUnit();
    float DpiY();
    System.Drawing.Point RenderOrigin();
    void SetRenderOrigin(System.Drawing.Point value);
    System.Drawing.Drawing2D.SmoothingMode SmoothingMode();
    System.Drawing.Text.TextRenderingHint TextRenderingHint();
    System.Drawing.Drawing2D.Matrix Transform();
    System.Drawing.RectangleF VisibleClipBounds();
    int ClipDepth();
    // The drawing calls the renderers make on a canvas (GraphicsWrapper and EmfGraphicsBase both have them).
    void FillPath(System.Drawing.Brush brush, System.Drawing.Drawing2D.GraphicsPath path);
    void DrawPath(System.Drawing.Pen pen, System.Drawing.Drawing2D.GraphicsPath path);
    void DrawLine(System.Drawing.Pen pen, System.Drawing.Point pt1, System.Drawing.Point pt2);
    void DrawLine(System.Drawing.Pen pen, System.Drawing.PointF pt1, System.Drawing.PointF pt2);
    void DrawLine(System.Drawing.Pen pen, int x1, int y1, int x2, int y2);
    void DrawLine(System.Drawing.Pen pen, float x1, float y1, float x2, float y2);
    void SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode mode);
    void FillRectangle(System.Drawing.Brush brush, System.Drawing.Rectangle rect);
    void FillRectangle(System.Drawing.Brush brush, System.Drawing.RectangleF rect);
    void FillRectangle(System.Drawing.Brush brush, int x, int y, int width, int height);
    void FillRectangle(System.Drawing.Brush brush, float x, float y, float width, float height);
    System.Drawing.SizeF MeasureString(string text, System.Drawing.Font font);
    System.Drawing.SizeF MeasureString(string text, System.Drawing.Font font, System.Drawing.SizeF layoutArea);
    /// <summary>
    /// The width is the wrapping width for the text.
    /// </summary>
    System.Drawing.SizeF MeasureString(string text, System.Drawing.Font font, int width);
    System.Drawing.SizeF MeasureString(string text, System.Drawing.Font font, System.Drawing.PointF origin, System.Drawing.StringFormat format);
    System.Drawing.SizeF MeasureString(string text, System.Drawing.Font font, System.Drawing.SizeF layoutArea, System.Drawing.StringFormat format);
    System.Drawing.SizeF MeasureString(string text, System.Drawing.Font font, int width, System.Drawing.StringFormat format);
    /// <summary>
    /// The out values report how many characters fit in the layout area and on how many lines.
    /// </summary>
    System.Drawing.SizeF MeasureString(string text, System.Drawing.Font font, System.Drawing.SizeF layoutArea, System.Drawing.StringFormat format, out int charactersFitted, out int linesFilled);
    void DrawString(string text, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.PointF point);
    void DrawString(string text, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.RectangleF layoutRect);
    void DrawString(string text, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.PointF point, System.Drawing.StringFormat format);
    void DrawString(string text, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.RectangleF layoutRect, System.Drawing.StringFormat format);
    void DrawString(string text, System.Drawing.Font font, System.Drawing.Brush brush, float x, float y);
    void DrawString(string text, System.Drawing.Font font, System.Drawing.Brush brush, float x, float y, System.Drawing.StringFormat format);
    void DrawString(string text, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.Rectangle rect);
    void DrawString(string text, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.Rectangle rect, System.Drawing.StringFormat format);
    void TranslateTransform(float dx, float dy);
    /// <summary>
    /// With MatrixOrder.Prepend the translation applies before the existing transform, and with
    /// Append it applies after it.
    /// </summary>
    void TranslateTransform(float dx, float dy, System.Drawing.Drawing2D.MatrixOrder order);
    /// <summary>
    /// The angles are in degrees, measured clockwise from the x axis. For example, a start of 0 and
    /// a sweep of 90 draws the quarter from the right-hand point down to the bottom point.
    /// </summary>
    void DrawArc(System.Drawing.Pen pen, System.Drawing.Rectangle rect, float startAngle, float sweepAngle);
    void DrawArc(System.Drawing.Pen pen, System.Drawing.RectangleF rect, float startAngle, float sweepAngle);
    void DrawArc(System.Drawing.Pen pen, int x, int y, int width, int height, int startAngle, int sweepAngle);
    void DrawArc(System.Drawing.Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle);
    void FillEllipse(System.Drawing.Brush brush, System.Drawing.Rectangle rect);
    void FillEllipse(System.Drawing.Brush brush, System.Drawing.RectangleF rect);
    void FillEllipse(System.Drawing.Brush brush, int x, int y, int width, int height);
    void FillEllipse(System.Drawing.Brush brush, float x, float y, float width, float height);
    void RotateTransform(float angle);
    void RotateTransform(float angle, System.Drawing.Drawing2D.MatrixOrder order);
    void FillPolygon(System.Drawing.Brush brush, System.Drawing.Point[] points);
    void FillPolygon(System.Drawing.Brush brush, System.Drawing.PointF[] points);
    /// <summary>
    /// FillMode.Alternate leaves self-overlapping areas unfilled in alternation, while Winding
    /// fills them.
    /// </summary>
    void FillPolygon(System.Drawing.Brush brush, System.Drawing.Point[] points, System.Drawing.Drawing2D.FillMode fillMode);
    void FillPolygon(System.Drawing.Brush brush, System.Drawing.PointF[] points, System.Drawing.Drawing2D.FillMode fillMode);
    void Restore(System.Drawing.Drawing2D.GraphicsState state);
    void SetTextRenderingHint(System.Drawing.Text.TextRenderingHint hint);
    void ScaleTransform(float sx, float sy);
    void ScaleTransform(float sx, float sy, System.Drawing.Drawing2D.MatrixOrder order);
    void FillPie(System.Drawing.Brush brush, System.Drawing.Rectangle rect, float startAngle, float sweepAngle);
    void FillPie(System.Drawing.Brush brush, int x, int y, int width, int height, int startAngle, int sweepAngle);
    void FillPie(System.Drawing.Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle);
    void SetTransform(System.Drawing.Drawing2D.Matrix matrix);
    // Further overloads of GraphicsWrapper and EmfGraphicsBase that the renderers call.
    void DrawRectangle(System.Drawing.Pen pen, float x, float y, float width, float height);
    void DrawPolygon(System.Drawing.Pen pen, System.Drawing.PointF[] points);
    void DrawEllipse(System.Drawing.Pen pen, System.Drawing.Rectangle rect);
    void DrawEllipse(System.Drawing.Pen pen, System.Drawing.RectangleF rect);
    void DrawEllipse(System.Drawing.Pen pen, float x, float y, float width, float height);
    /// <summary>
    /// Unlike IntersectClip, SetClip replaces the current clip.
    /// </summary>
    void SetClip(System.Drawing.Rectangle rect);
    void SetClip(System.Drawing.RectangleF rect);
    void SetClip(System.Drawing.Drawing2D.GraphicsPath path);
    void DrawImage(System.Drawing.Image image, System.Drawing.Point point);
    void DrawImage(System.Drawing.Image image, System.Drawing.PointF point);
    void DrawImage(System.Drawing.Image image, System.Drawing.Rectangle rect);
    void DrawImage(System.Drawing.Image image, System.Drawing.RectangleF rect);
    void DrawImage(System.Drawing.Image image, int x, int y);
    void DrawImage(System.Drawing.Image image, float x, float y);
    void DrawImage(System.Drawing.Image image, int x, int y, int width, int height);
    void DrawImage(System.Drawing.Image image, float x, float y, float width, float height);
    void DrawImage(System.Drawing.Image image, System.Drawing.Rectangle destRect, float srcX, float srcY, float srcWidth, float srcHeight, System.Drawing.GraphicsUnit srcUnit);
    void DrawImage(System.Drawing.Image image, System.Drawing.Rectangle destRect, System.Drawing.Rectangle srcRect, System.Drawing.GraphicsUnit srcUnit);
    void DrawImage(System.Drawing.Image image, System.Drawing.RectangleF destRect, System.Drawing.RectangleF srcRect, System.Drawing.GraphicsUnit srcUnit);
}
