/// <summary>
/// Maps metafile coordinates onto a device of fixed size by adjusting the GDI window and viewport
/// extents. It starts in anisotropic mode with equal window and viewport extents and origins. Each
/// overridden map-mode hook either sets both extents to 1 or sets the window to the device size
/// with Y negated and the viewport to the device size divided by a per-mode factor. Every hook then
/// multiplies the window extent by the per-axis scales. Later calls apply only in part: viewport
/// extents pass through in isotropic and anisotropic modes, and window origins move the viewport
/// origin.
/// </summary>
internal class MapModeTransform : GdiDeviceContext
{
    /// <summary>
    /// Per-axis multipliers applied to the window extent at the end of each mode hook; the
    /// constructor does not apply them.
    /// </summary>
    private readonly float scaleX;
    private readonly float scaleY;
    /// <summary>
    /// Device size used as the window extent, and divided by the factor for the viewport, in
    /// ApplyScale.
    /// </summary>
    private System.Drawing.SizeF deviceSize;
    public MapModeTransform(System.Drawing.SizeF size, System.Drawing.PointF origin, System.Drawing.SizeF extent, float xScale, float yScale)
    {
        MapMode = LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode.Anisotropic;
        ViewportExtent = extent;
        WindowExtent = extent;
        ViewportOrigin = origin;
        WindowOrigin = origin;
        deviceSize = size;
        scaleX = xScale;
        scaleY = yScale;
    }

    protected override void __nef2d127de37b942baad06145()
    {
        {
            WindowExtent = new System.Drawing.SizeF(1f, 1f);
            ViewportExtent = new System.Drawing.SizeF(1f, 1f);
            ApplyAxisScale();
            return;
        }
    }

    protected override void ApplyLoMetric()
    {
        {
            // 0.28346458 is 72/254, the size in points of a LoMetric unit (0.1 mm). The HiMetric,
            // LoEnglish and HiEnglish hooks use the point sizes of 0.01 mm, 0.01 inch and 0.001
            // inch in the same way.
            ApplyScale(0.28346458f);
            return;
        }
    }

    protected override void ApplyHiMetric()
    {
        {
            ApplyScale(0.028346457f);
            return;
        }
    }

    protected override void ApplyLoEnglish()
    {
        {
            ApplyScale(0.71999997f);
            return;
        }
    }

    protected override void ApplyHiEnglish()
    {
        {
            ApplyScale(0.072000004f);
            return;
        }
    }

    protected override void __n4e07408562bedb8b60ce05c1()
    {
        {
            ApplyScale(0.05f);
            return;
        }
    }

    private void ApplyScale(float unitsPerPoint)
    {
        {
            // The negative height flips the Y axis. Example: device 200×100, factor 0.72, both
            // scales 1 gives window (200, −100) and viewport about (277.8, 138.9).
            WindowExtent = new System.Drawing.SizeF(deviceSize.Width, -deviceSize.Height);
            ViewportExtent = new System.Drawing.SizeF(deviceSize.Width / unitsPerPoint, deviceSize.Height / unitsPerPoint);
            ApplyAxisScale();
            return;
        }
    }

    private void ApplyAxisScale()
    {
        {
            // Multiplies whatever extent is current, so each hook sets the window extent first;
            // without that the scales would compound on repeated mode changes.
            WindowExtent = new System.Drawing.SizeF(WindowExtent.Width * scaleX, WindowExtent.Height * scaleY);
            return;
        }
    }

    public override void SetViewportExtent(System.Drawing.SizeF extent)
    {
        // The fixed-unit modes ignore extent requests, as in GDI, where extents take effect only
        // in isotropic and anisotropic modes.
        switch (MapMode)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode.Isotropic:
                {
                    AdjustIsotropicViewport(extent);
                    return;
                }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode.Anisotropic:
                {
                    ViewportExtent = extent;
                    return;
                }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode.Text:
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode.LoMetric:
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode.HiMetric:
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode.LoEnglish:
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode.HiEnglish:
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode.Twips:
                {
                    return;
                }
        }
    }

    private void AdjustIsotropicViewport(System.Drawing.SizeF extent)
    {
        {
            // Keeps one side of the requested extent and recomputes the other so that
            // |width/height| equals the window's ratio, with signs preserved. Example: window
            // (100, 50) has ratio 2, and a request of (300, 300) with ratio 1 becomes (600, 300).
            float requestedRatio = System.Math.Abs(extent.Width / extent.Height);
            float windowRatio = System.Math.Abs(WindowExtent.Width / WindowExtent.Height);
            ViewportExtent = windowRatio < requestedRatio ? new System.Drawing.SizeF(extent.Width, System.Math.Sign(extent.Height) * System.Math.Abs(extent.Width) / windowRatio) : new System.Drawing.SizeF(System.Math.Sign(extent.Width) * System.Math.Abs(extent.Height) * windowRatio, extent.Height);
        }
    }

    public override void SetWindowExtent(System.Drawing.SizeF extent)
    {
        {
            return;
        }
    }

    public override void SetWindowRect(IntRect rect)
    {
        switch (MapMode)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode.Isotropic:
                {
                    SetIsotropicWindowRect(rect);
                    return;
                }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode.Anisotropic:
                {
                    // The anisotropic window rect only rescales the current extent through
                    // rect.Scale, with no viewport correction.
                    WindowExtent = rect.Scale(WindowExtent);
                    return;
                }

            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode.Text:
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode.LoMetric:
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode.HiMetric:
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode.LoEnglish:
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode.HiEnglish:
            case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiMapMode.Twips:
                {
                    return;
                }
        }
    }

    private void SetIsotropicWindowRect(IntRect rect)
    {
        {
            WindowExtent = rect.Scale(WindowExtent);
            // Must run after the window extent changes so the viewport is refitted to the new
            // window ratio.
            AdjustIsotropicViewport(ViewportExtent);
            return;
        }
    }

    public override void SetWindowOrigin(System.Drawing.PointF origin)
    {
        {
            // Window origin requests are stored as the viewport origin. SetWindowExtent above and
            // SetViewportOrigin below do nothing.
            ViewportOrigin = origin;
            return;
        }
    }

    public override void SetViewportOrigin(System.Drawing.PointF origin)
    {
        {
            return;
        }
    }
}
