/*
 * Derives GDI window and viewport extents for a device whose size is known both in pixels and in
 * millimetres. The constructor starts in text mode with 1-by-1 extents. Each fixed-unit mode hook
 * passes a unit size to ApplyUnitScale. Anisotropic and isotropic modes take their extents from
 * the setters, and isotropic mode keeps the window's aspect ratio. Origins are stored exactly as
 * given.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class MapModeViewport : MetafileState
{
    private readonly SizeF pixelSize;

    private readonly float widthMillimeters;

    private readonly float heightMillimeters;

    public MapModeViewport(SizeF viewportPixelSize, float coordinateSpaceWidthMillimeters, float coordinateSpaceHeightMillimeters)
    {
        pixelSize = viewportPixelSize;
        widthMillimeters = coordinateSpaceWidthMillimeters;
        heightMillimeters = coordinateSpaceHeightMillimeters;
        mapMode = GdiMapMode.Text;
        __nef2d127de37b942baad06145();
    }

    protected override void __nef2d127de37b942baad06145()
    {
        viewportExtent = new SizeF(1, 1);
        windowExtent = new SizeF(1, 1);
    }

    protected override void SetScaleMode()
    {
        ApplyUnitScale(0.003937008f);
    }

    protected override void SetHiMetricMode()
    {
        ApplyUnitScale(0.0003937008f);
    }

    protected override void SetLoEnglishMode()
    {
        ApplyUnitScale(0.01f);
    }

    protected override void SetHiEnglishMode()
    {
        ApplyUnitScale(0.001f);
    }

    protected override void __n4e07408562bedb8b60ce05c1()
    {
        ApplyUnitScale(0.00069444446f);
    }

    /// <summary>
    /// The viewport gets the pixel size with its height negated, so the Y axis is flipped relative
    /// to the window; the window gets how many units fit across the device. For 1000 px over 250 mm
    /// with unitSize 0.01, the window width is 1000 / 250 / 0.01 = 400.
    /// </summary>
    private void ApplyUnitScale(float unitSize)
    {
        viewportExtent = new SizeF(pixelSize.Width, 0f - pixelSize.Height);
        windowExtent = new SizeF(pixelSize.Width / widthMillimeters / unitSize, pixelSize.Height / heightMillimeters / unitSize);
    }

    public override void SetViewportExtent(SizeF extent)
    {
        switch (mapMode)
        {
                case GdiMapMode.Anisotropic:
                    windowExtent = extent;
                    break;
                case GdiMapMode.Isotropic:
                    SetIsotropicExtent(extent);
                    break;
        }
    }

    public override void SetWindowExtent(SizeF extent)
    {
        switch (mapMode)
        {
                case GdiMapMode.Anisotropic:
                    viewportExtent = extent;
                    break;
                case GdiMapMode.Isotropic:
                    AdjustIsotropicExtent(extent);
                    break;
        }
    }

    /// <summary>
    /// Sets the window first, then refits the current viewport to the new window's ratio.
    /// </summary>
    private void SetIsotropicExtent(SizeF extent)
    {
        windowExtent = extent;
        AdjustIsotropicExtent(viewportExtent);
    }

    /// <summary>
    /// Fits extent to the window's aspect ratio: it keeps the dimension that is relatively narrower
    /// and rescales the other, keeping that dimension's own sign. With window 200x100 (ratio 2) and
    /// extent 400x-400 (ratio 1), 1 &lt; 2, so the result is 400 x -200.
    /// </summary>
    private void AdjustIsotropicExtent(SizeF extent)
    {
        float num = Math.Abs(windowExtent.Width / windowExtent.Height);
        float num2 = Math.Abs(extent.Width / extent.Height);
        viewportExtent = ((num2 < num) ? new SizeF(extent.Width, (float)Math.Sign(extent.Height) * Math.Abs(extent.Width) / num) : new SizeF((float)Math.Sign(extent.Width) * Math.Abs(extent.Height) * num, extent.Height));
    }

    public override void SetWindowOrigin(PointF origin)
    {
        windowOrigin = origin;
    }

    public override void SetViewportOrigin(PointF origin)
    {
        viewportOrigin = origin;
    }
}
