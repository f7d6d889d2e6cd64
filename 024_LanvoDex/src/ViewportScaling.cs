/// <summary>
/// Holds the window and viewport extents and origins for playing a metafile onto a surface of fixed
/// size and resolution. Construction starts in Text map mode with unit extents. The physical map
/// modes derive both extents from the size and resolution, Isotropic mode fits the window extent to
/// the viewport's aspect ratio, and Anisotropic mode stores extents as given. Origins are stored
/// unchanged in every mode.
/// </summary>
internal class ViewportScaling : MetafilePlayer
{
    private readonly System.Drawing.SizeF size;

    private readonly float horizontalResolution;

    private readonly float verticalResolution;

    public ViewportScaling(System.Drawing.SizeF size, float horizontalResolution, float verticalResolution)
    {
        this.size = size;
        this.horizontalResolution = horizontalResolution;
        this.verticalResolution = verticalResolution;
        mapMode = LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode.Text;
        ApplyTextMode();
    }

    protected override void ApplyTextMode()
    {
        windowExtent = new System.Drawing.SizeF(1f, 1f);
        viewportExtent = new System.Drawing.SizeF(1f, 1f);
    }

    protected override void ApplyLoMetricMode()
    {
        // 0.003937008 is 0.1 mm in inches (0.1 / 25.4); HiMetric below uses a tenth of that.
        ApplyPhysicalMode(0.003937008f);
    }

    protected override void ApplyHiMetricMode()
    {
        ApplyPhysicalMode(0.0003937008f);
    }

    protected override void ApplyLoEnglishMode()
    {
        ApplyPhysicalMode(0.01f);
    }

    protected override void ApplyHiEnglishMode()
    {
        ApplyPhysicalMode(0.001f);
    }

    protected override void ApplyTwipsMode()
    {
        ApplyPhysicalMode(1f / 1440f);
    }

    private void ApplyPhysicalMode(float unitInInches)
    {
        // The negated height makes the window and viewport y axes run in opposite directions.
        // Example: size 96×48, resolution 96, LoEnglish 0.01 gives viewport 100 by 50 and window
        // 96 by -48.
        windowExtent = new System.Drawing.SizeF(size.Width, - size.Height);
        viewportExtent = new System.Drawing.SizeF(size.Width / horizontalResolution / unitInInches, size.Height / verticalResolution / unitInInches);
    }

    public override void SetWindowExtent(System.Drawing.SizeF extent)
    {
        // Extents passed in any map mode other than Isotropic or Anisotropic are ignored, so the
        // physical or Text extents stay in force.
        switch (mapMode)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode.Isotropic:
                SetIsotropicViewportExtent(extent);
                break;
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode.Anisotropic:
                viewportExtent = extent;
                break;
        }
    }

    public override void SetViewportExtent(System.Drawing.SizeF extent)
    {
        switch (mapMode)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode.Isotropic:
                SetIsotropicWindowExtent(extent);
                break;
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode.Anisotropic:
                windowExtent = extent;
                break;
        }
    }

    private void SetIsotropicViewportExtent(System.Drawing.SizeF extent)
    {
        viewportExtent = extent;
        // The current window extent is refitted after the viewport changes, keeping it at the new
        // viewport's aspect ratio.
        SetIsotropicWindowExtent(windowExtent);
    }

    private void SetIsotropicWindowExtent(System.Drawing.SizeF extent)
    {
        // Example: viewport 200×100 gives ratio 2; extent 100×100 becomes 100×50 and 400×100
        // becomes 200×100, each keeping the signs of the given extent.
        float viewportRatio = System.Math.Abs(viewportExtent.Width / viewportExtent.Height);
        float extentRatio = System.Math.Abs(extent.Width / extent.Height);
        if (extentRatio < viewportRatio)
        {
            windowExtent = new System.Drawing.SizeF(extent.Width, (float)System.Math.Sign(extent.Height) * System.Math.Abs(extent.Width) / viewportRatio);
        }
        else
        {
            windowExtent = new System.Drawing.SizeF((float)System.Math.Sign(extent.Width) * System.Math.Abs(extent.Height) * viewportRatio, extent.Height);
        }
    }

    public override void SetViewportOrigin(System.Drawing.PointF origin)
    {
        viewportOrigin = origin;
    }

    public override void SetWindowOrigin(System.Drawing.PointF origin)
    {
        windowOrigin = origin;
    }
}
