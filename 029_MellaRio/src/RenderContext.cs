/*
 * Holds a chart marker's appearance: a fill (TileStyle) and a border (ElementStyle) built from the
 * same ChartView, an image format, and a size derived from the view's DPI. Internal alias methods
 * expose the same state under style, size, fill and border names. IsSameAppearance compares two
 * instances, and Dispose releases the fill.
 */
using System;
using System.Drawing;

partial class RenderContext : IStreamReader
{
    TileStyle renderer;
    ElementStyle layout;
    int scale;
    ImageFormat2 imageFormat;
    object owner;
    bool disposed = false;
    Color backColor = Color.Empty;
    Color foreColor = Color.Empty;
    TextAlign mode = TextAlign.Left;

    internal RenderContext(ChartView wb, object owner)
    {
        this.owner = owner;      
        // Falls back to 96 DPI when the view has no render context.
        float dpiX = 1.0f * 96;
        if (wb.GetRenderContext() != null) dpiX = wb.GetRenderContext().DpiX();
        // Converts 5 points to pixels, rounded to nearest: at 96 DPI, 5 * 96 / 72 + 0.5 = 7.17,
        // which truncates to 7.
        this.scale = (int)(5 * dpiX / 72 + 0.5f);
        this.renderer = new TileStyle(wb);
        this.layout = new ElementStyle(wb);
    }

    #region Properties
    internal TileStyle GetRendererInternal()
    {
        return renderer;
    }

    public BrushHost Renderer
    {
        get { return renderer; }
    }

    internal ElementStyle GetLayoutInternal()
    {
        return layout;
    }

    public BorderWriter Layout
    {
        get { return layout; }
    }

    public int Scale
    {
        get { return scale; }
        set { scale = value; }
    }

    public ImageFormat2 ImageFormat
    {
        get
        {
            // When mode is None the stored format is ignored and None is reported, so IsActive
            // then returns false whatever was set.
            if (mode == TextAlign.None) return ImageFormat2.None;
            return imageFormat;
        }
        set { imageFormat = value; }
    }

    public bool IsActive()
    {
        if (ImageFormat == ImageFormat2.None) return false;
        return true;
    }
    #endregion

    // The names the chart layout calls the marker format's parts by: style, size, fill and border.
    internal ImageFormat2 GetStyle() { return ImageFormat; }
    internal void SetStyle(ImageFormat2 value) { ImageFormat = value; }
    internal void SetFormat(ImageFormat2 value) { ImageFormat = value; }
    internal int GetSize() { return Scale; }
    internal int Size() { return Scale; }
    internal void SetScale(int value) { Scale = value; }
    internal bool IsVisible() { return IsActive(); }
    internal TileStyle Fill() { return renderer; }
    internal ElementStyle Border() { return layout; }

    public bool IsSameAppearance(RenderContext cf)
    {
        if (IsActive() != cf.IsActive()) return false;
        // Two inactive contexts count as equal without comparing fill, border, format or size.
        if (!IsActive()) return true;
        if (ImageFormat != cf.ImageFormat) return false;
        if (!renderer.IsSameAppearance(cf.GetRendererInternal())) return false;
        if (!layout.IsSameAs(cf.GetLayoutInternal())) return false;
        if (ImageFormat != cf.ImageFormat) return false;
        if (Scale != cf.Scale) return false;
        return true;
    }

    ~RenderContext()
    {
        Dispose(false);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Makes repeated Dispose calls, or a finalizer run after Dispose, do nothing.
        if (disposed)
            return;

        // The fill is disposed only on the explicit Dispose path; from the finalizer the context
        // is just marked disposed.
        if (disposing && renderer != null) {
			renderer.Dispose();
		}
        disposed = true;
    }
}
