/// <summary>
/// Wraps a Graphics drawn onto an image. When built, it records the text rendering hint,
/// interpolation mode, transform and clip. Restore, which Dispose calls, puts those back and then
/// disposes the Graphics along with the recorded clip and transform. In between, callers raise
/// quality settings, scale drawing, fill rectangles or reach the Graphics through GetGraphics. The
/// ImageSource constructor casts whatever GetImage returns to Image and passes it on.
/// </summary>
internal class GraphicsScope : System.IDisposable {
    public static FontObject SharedFont;
    private readonly System.Drawing.Region savedClip;
    private readonly System.Drawing.Text.TextRenderingHint savedTextRenderingHint;
    private readonly System.Drawing.Drawing2D.InterpolationMode savedInterpolationMode;
    private readonly System.Drawing.Drawing2D.Matrix savedTransform;
    private System.Drawing.Graphics graphics;
    public GraphicsScope(ImageSource source) : this((System.Drawing.Image)source.GetImage()) {
    }
    public GraphicsScope(System.Drawing.Image image) {
        graphics = System.Drawing.Graphics.FromImage(image);
        savedTextRenderingHint = graphics.TextRenderingHint;
        savedInterpolationMode = graphics.InterpolationMode;
        savedTransform = graphics.Transform;
        savedClip = graphics.Clip;
    }
    public void Dispose() {
        Restore();
        System.GC.SuppressFinalize(this);
    }
    public void Restore() {
        // Restore sets graphics to null at its end. A second call, such as Dispose after an
        // explicit Restore, stops here instead of disposing the Graphics, clip and transform
        // twice.
        if (graphics == null) {
            return;
        }
        graphics.Clip = savedClip;
        graphics.Transform = savedTransform;
        graphics.InterpolationMode = savedInterpolationMode;
        graphics.TextRenderingHint = savedTextRenderingHint;
        graphics.Dispose();
        savedClip.Dispose();
        savedTransform.Dispose();
        graphics = null;
    }
    public void ApplyTextAntiAliasing() {
        SetTextAntiAliasing();
    }
    public void SetHighQualitySmoothing() {
        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
    }
    public void SetTextAntiAliasing() {
        graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
    }
    public void SetHighQualityInterpolation() {
        graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
    }
    public void ScaleDrawing(float scale) {
        graphics.ScaleTransform(scale, scale);
    }
    public void FillBackground(ArgbColor color, float x, float y, float width, float height) {
        using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(color.ToColor())) {
            graphics.FillRectangle(brush, x, y, width, height);
        }
    }
    public System.Drawing.Graphics GetGraphics() {
        return graphics;
    }
}
