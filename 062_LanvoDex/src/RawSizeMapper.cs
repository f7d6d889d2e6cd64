// Written from its caller and its copy: the metafile page mapping 062 RenderContext makes when the player keeps the raw
// size (new RawSizeMapper(frame size, raw width, raw height) beside ScaleMapper); 015 MetafileMappingContext is the same
// mapping on 015's device-context base (whose window/viewport origin fields carry each other's names), here on 062
// MetafilePlayerBase with 062 ScaleMapper's member names.
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class RawSizeMapper : MetafilePlayerBase
{
	private readonly SizeF size;

	private readonly float scaleX;

	private readonly float scaleY;

	public RawSizeMapper(SizeF frameSize, float horizontalScale, float verticalScale)
	{
		size = frameSize;
		scaleX = horizontalScale;
		scaleY = verticalScale;
		MapMode = GdiMapMode.Text;
		SetTextMode();
	}

	protected override void SetTextMode()
	{
		WindowExtent = new SizeF(1f, 1f);
		ViewportExtent = new SizeF(1f, 1f);
	}

	protected override void SetLoMetricMode()
	{
		ApplyUnit(0.003937008f);
	}

	protected override void SetHiMetricMode()
	{
		ApplyUnit(0.0003937008f);
	}

	protected override void SetLoEnglishMode()
	{
		ApplyUnit(0.01f);
	}

	protected override void SetHiEnglishMode()
	{
		ApplyUnit(0.001f);
	}

	protected override void SetTwipsMode()
	{
		ApplyUnit(0.00069444446f);
	}

	private void ApplyUnit(float unit)
	{
		WindowExtent = new SizeF(size.Width, -size.Height);
		ViewportExtent = new SizeF(size.Width / scaleX / unit, size.Height / scaleY / unit);
	}

	public override void SetViewportExtent(SizeF extent)
	{
		switch (MapMode)
		{
		case GdiMapMode.Isotropic:
			ViewportExtent = extent;
			SetIsotropicWindowExtent(WindowExtent);
			break;
		case GdiMapMode.Anisotropic:
			ViewportExtent = extent;
			break;
		}
	}

	public override void SetWindowExtent(SizeF extent)
	{
		switch (MapMode)
		{
		case GdiMapMode.Isotropic:
			SetIsotropicWindowExtent(extent);
			break;
		case GdiMapMode.Anisotropic:
			WindowExtent = extent;
			break;
		}
	}

	private void SetIsotropicWindowExtent(SizeF extent)
	{
		float viewportRatio = Math.Abs(ViewportExtent.Width / ViewportExtent.Height);
		float windowRatio = Math.Abs(extent.Width / extent.Height);
		WindowExtent = windowRatio < viewportRatio
			? new SizeF(extent.Width, Math.Sign(extent.Height) * Math.Abs(extent.Width) / viewportRatio)
			: new SizeF(Math.Sign(extent.Width) * Math.Abs(extent.Height) * viewportRatio, extent.Height);
	}

	public override void SetWindowOrigin(PointF origin)
	{
		WindowOrigin = origin;
	}

	public override void SetViewportOrigin(PointF origin)
	{
		ViewportOrigin = origin;
	}
}
