/*
 * Metafile player whose map modes reset the window and viewport extents and then multiply only the
 * window extent by fixed X and Y scale factors. It starts anisotropic with matching extents and
 * origins, and it ignores window extent and viewport origin requests.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class ScaleMapper : MetafilePlayerBase
{
	public ScaleMapper(SizeF pageSize, PointF origin, SizeF extent, float scaleX, float scaleY)
	{
		this.MapMode = GdiMapMode.Anisotropic;
		this.ViewportExtent = extent;
		this.WindowExtent = extent;
		this.WindowOrigin = origin;
		this.ViewportOrigin = origin;
		this.pageSize = pageSize;
		this.scaleX = scaleX;
		this.scaleY = scaleY;
	}

	/// <summary>
	/// Both extents become 1 by 1 before scaling, so the window ends up scaleX by scaleY.
	/// </summary>
	protected override void SetTextMode()
	{
		this.WindowExtent = new SizeF(1f, 1f);
		this.ViewportExtent = new SizeF(1f, 1f);
		this.ApplyScale();
	}

	protected override void SetLoMetricMode()
	{
		this.SetMetricScale(0.28346458f);
	}

	protected override void SetHiMetricMode()
	{
		this.SetMetricScale(0.028346457f);
	}

	protected override void SetLoEnglishMode()
	{
		this.SetMetricScale(0.71999997f);
	}

	protected override void SetHiEnglishMode()
	{
		this.SetMetricScale(0.072000004f);
	}

	protected override void SetTwipsMode()
	{
		this.SetMetricScale(0.05f);
	}

	/// <summary>
	/// The window takes the page size with its height negated, which flips the y axis, and the
	/// viewport divides the page size by the factor: a page 100 wide at 0.05 gives a viewport 2000
	/// wide.
	/// </summary>
	private void SetMetricScale(float unitsPerPoint)
	{
		this.WindowExtent = new SizeF(this.pageSize.Width, -this.pageSize.Height);
		this.ViewportExtent = new SizeF(this.pageSize.Width / unitsPerPoint, this.pageSize.Height / unitsPerPoint);
		this.ApplyScale();
	}

	/// <summary>
	/// Each call compounds on the current window extent; every caller resets the extents just
	/// before calling it.
	/// </summary>
	private void ApplyScale()
	{
		this.WindowExtent = new SizeF(this.WindowExtent.Width * this.scaleX, this.WindowExtent.Height * this.scaleY);
	}

	public override void SetViewportExtent(SizeF extent)
	{
		switch (this.MapMode)
		{
		case GdiMapMode.Isotropic:
			this.AdjustIsotropicViewport(extent);
			break;
		case GdiMapMode.Anisotropic:
			this.ViewportExtent = extent;
			break;
		}
	}

	/// <summary>
	/// Fits the viewport to the window's aspect ratio and keeps the requested signs: an extent of
	/// 200x100 with a 3:1 window gives 300x100, and with a 1:1 window gives 200x200.
	/// </summary>
	private void AdjustIsotropicViewport(SizeF extent)
	{
		float num2 = Math.Abs(extent.Width / extent.Height);
		float num3 = Math.Abs(this.WindowExtent.Width / this.WindowExtent.Height);
		this.ViewportExtent = ((num3 >= num2) ? new SizeF(Math.Sign(extent.Width) * Math.Abs(extent.Height) * num3, extent.Height) : new SizeF(extent.Width, Math.Sign(extent.Height) * Math.Abs(extent.Width) / num3));
	}

	/// <summary>
	/// Window extent requests are ignored, so the extent set by the mode methods stays.
	/// </summary>
	public override void SetWindowExtent(SizeF extent)
	{
	}

	/// <summary>
	/// Only the window extent changes here: it is scaled, and in isotropic mode the viewport is
	/// then fitted to the new ratio.
	/// </summary>
	public override void SetWindowOriginFromRect(SizeScaler scaler)
	{
		switch (this.MapMode)
		{
		case GdiMapMode.Isotropic:
			this.ScaleIsotropicWindow(scaler);
			break;
		case GdiMapMode.Anisotropic:
			this.WindowExtent = scaler.Scale(this.WindowExtent);
			break;
		}
	}

	private void ScaleIsotropicWindow(SizeScaler scaler)
	{
		this.WindowExtent = scaler.Scale(this.WindowExtent);
		this.AdjustIsotropicViewport(this.ViewportExtent);
	}

	public override void SetWindowOrigin(PointF origin)
	{
		this.WindowOrigin = origin;
	}

	public override void SetViewportOrigin(PointF origin)
	{
	}

	private readonly float scaleX;

	private readonly float scaleY;

	private SizeF pageSize;
}
