/// <summary>
/// Wraps a Graphics drawn onto an image and records its clip, transform, interpolation mode and
/// text hint at creation, then offers a few quality setters, a uniform scale and a solid fill.
/// Restore writes the recorded values back and disposes the Graphics, and Dispose calls it.
/// Afterwards the graphics field is null, so later drawing calls throw NullReferenceException,
/// while repeated Restore calls return early.
/// </summary>
internal class GraphicsContext : System.IDisposable
{
    public static ScaledFont Defaults;

    public GraphicsContext(sprḿ image) :
        this(image.GetBitmap())
    {
    }

    public GraphicsContext(System.Drawing.Image image)
    {
        graphics = System.Drawing.Graphics.FromImage(image);

        savedTextRenderingHint = graphics.TextRenderingHint;
        savedInterpolationMode = graphics.InterpolationMode;
        // The Transform and Clip getters return new copies, which this class owns and disposes in
        // Restore.
        savedTransform = graphics.Transform;
        savedClip = graphics.Clip;
    }

    public void Dispose()
    {
        Restore();
        System.GC.SuppressFinalize(this);
    }

    public void Restore()
    {
        // Lets Restore run more than once, for example explicitly and then again from Dispose.
        if (graphics == null)
        {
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

    public void ApplyTextQuality()
    {
        EnableTextAntiAlias();
    }

    /// <summary>
    /// SmoothingMode is not among the recorded values, so Restore does not undo this setting.
    /// </summary>
    public void EnableHighQualitySmoothing()
    {
        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
    }

    public void EnableTextAntiAlias()
    {
        graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
    }

    public void EnableHighQualityInterpolation()
    {
        graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
    }

    public void ScaleUniform(float scale)
    {
        graphics.ScaleTransform(scale, scale);
    }

    public void FillRectangle(ArgbColor color, float x, float y, float width, float height)
    {
        using (var brush = new System.Drawing.SolidBrush(color.ToColor()))
        {
            graphics.FillRectangle(brush, x, y, width, height);
        }
    }

    public System.Drawing.Graphics GetGraphics()
    {
        return graphics;
    }

    private readonly System.Drawing.Region savedClip;
    private readonly System.Drawing.Text.TextRenderingHint savedTextRenderingHint;
    private readonly System.Drawing.Drawing2D.InterpolationMode savedInterpolationMode;
    private readonly System.Drawing.Drawing2D.Matrix savedTransform;

    private System.Drawing.Graphics graphics;
}
