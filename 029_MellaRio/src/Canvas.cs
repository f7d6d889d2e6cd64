/// <summary>
/// A drawing surface that wraps GDI+ operations so rendering code can target different outputs
/// through one set of calls.
/// </summary>
interface Canvas
{
    IGraphicsContext Context { get; }
    void Prepare();
    System.Drawing.Bitmap CreateBitmap();
    void Flush();
    void Paint();
    void DrawLines(System.Drawing.Pen pen, System.Drawing.Point[] points);
    void DrawLines(System.Drawing.Pen pen, System.Drawing.PointF[] points);
    void DrawCurve(System.Drawing.Pen pen, System.Drawing.Point[] points);
    void DrawCurve(System.Drawing.Pen pen, System.Drawing.PointF[] points);
    void DrawImage(System.Drawing.Image image, System.Drawing.Rectangle destination, int sourceX, int sourceY, int sourceWidth, int sourceHeight, System.Drawing.GraphicsUnit unit);
    void DrawPolygon(System.Drawing.Pen pen, System.Drawing.Point[] points);
    void DrawRectangle(System.Drawing.Pen pen, System.Drawing.Rectangle rect);
    void DrawEllipse(System.Drawing.Pen pen, int x, int y, int width, int height);
    void FillRegion(System.Drawing.Brush brush, System.Drawing.Region region);
    System.Drawing.Color GetNearestColor(System.Drawing.Color color);
    /// <summary>
    /// Intersecting narrows the current clip; only ResetClip widens it again.
    /// </summary>
    void IntersectClip(System.Drawing.Rectangle rect);
    void IntersectClip(System.Drawing.Region region);
    void MultiplyTransform(System.Drawing.Drawing2D.Matrix matrix);
    void ResetClip();
    void ResetTransform();
    /// <summary>
    /// The returned state can be passed back to restore clip and transform after nested drawing.
    /// </summary>
    System.Drawing.Drawing2D.GraphicsState Save();
    void Translate2(int dx, int dy);
    System.Drawing.Region Clip { get; set; }
    System.Drawing.RectangleF ClipBounds { get; }
    float PageScale { get; }
    float DpiX { get; }
    bool IsClipEmpty { get; }
    bool IsVisibleClipEmpty { get; }
    System.Drawing.GraphicsUnit PageUnit { get; }
    float DpiY { get; }
    System.Drawing.Point RenderOrigin { get; set; }
    System.Drawing.Drawing2D.SmoothingMode SmoothingMode { get; }
    System.Drawing.Text.TextRenderingHint TextRenderingHint { get; }
    System.Drawing.Drawing2D.Matrix Transform { get; }
    System.Drawing.RectangleF VisibleClipBounds { get; }
    int ClipDepth { get; }
}
