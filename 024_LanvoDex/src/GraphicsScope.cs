using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

/// <summary>
///  Graphics
/// </summary>
internal class GraphicsScope : IDisposable
{
    #region Fields

    /// <summary>
    /// The destination clip region.
    /// </summary>
    private readonly Region bound;

    /// <summary>
    /// The destination text rendering hint.
    /// </summary>
    private readonly TextRenderingHint textRendering;

    private readonly InterpolationMode mode;

    private readonly Matrix matrix;

    public static FontDescriptor2 SharedFont;

    /// <summary>
    /// The destination image.
    /// </summary>
    private System.Drawing.Graphics raster = null;
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="GraphicsScope"/> class.
    /// </summary>
    /// <param name="image">
    /// The image to draw upon.
    /// </param>
    public GraphicsScope(BitmapImage image) : this(image.GetBitmap())
    {
    }

    public GraphicsScope(Image image)
    {
        this.raster = System.Drawing.Graphics.FromImage(image);
        this.textRendering = this.raster.TextRenderingHint;
        this.mode = this.raster.InterpolationMode;
        this.matrix = this.raster.Transform;
        this.bound = this.raster.Clip;
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Restores and releases the graphics.
    /// </summary>
    public void Dispose()
    {
        this.Restore();

        GC.SuppressFinalize(this);
    }
    #endregion

    #region Methods

    /// <summary>
    /// Restores this instance.
    /// </summary>
    public void Restore()
    {
        if (this.raster != null)
        {
            // Restore the clip region.
            this.raster.Clip = this.bound;

            // Restore the transform matrix.
            this.raster.Transform = this.matrix;

            // Restore the interpolation mode.
            this.raster.InterpolationMode = this.mode;

            // Restore the text rendering mode.
            this.raster.TextRenderingHint = this.textRendering;

            // Free the raster.
            this.raster.Dispose();
            this.bound.Dispose();
            this.matrix.Dispose();
            this.raster = null;
        }
    }

    /// <summary>
    /// Resets the high qulity mode. 
    /// </summary>
    public void SetTextQuality()
    {
        this.SetGridFitTextRendering();
    }

    /// <summary>
    /// Sets the high quality smoothing mode.
    /// </summary>
    public void SetHighQualitySmoothing()
    {
        this.raster.SmoothingMode = SmoothingMode.HighQuality;
    }

    /// <summary>
    /// Resets the text rendering mode.
    /// </summary>
    public void SetGridFitTextRendering()
    {
        this.raster.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
    }

    /// <summary>
    /// Resets the intepolation mode.
    /// </summary>
    public void SetHighQualityInterpolation()
    {
        this.raster.InterpolationMode = InterpolationMode.HighQualityBicubic;
    }

    /// <summary>
    /// Scales the transformation by the specified ratio.
    /// </summary>
    /// <param name="ratio">zoom value</param>
    public void Scale(float ratio)
    {
        this.raster.ScaleTransform(ratio, ratio);
    }

    /// <summary>
    ///  Fill a rectangle with color.
    /// </summary>
    public void FillRectangle(ArgbColor color, float x, float y, float width, float height)
    {
        using (Brush brush = new SolidBrush(color.abhj()))
        {
            this.raster.FillRectangle(brush, x, y, width, height);
        }
    }

    /// <summary>
    /// gets teh Graphics
    /// </summary>
    /// <returns>teh system graphics</returns>
    public System.Drawing.Graphics GetGraphics()
    {
        return this.raster;
    }
    #endregion
}
