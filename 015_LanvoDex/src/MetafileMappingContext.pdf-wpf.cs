/*
 * Maps metafile logical coordinates onto a frame of fixed size, using per-axis scale factors given
 * at construction. Text map mode keeps window and viewport extents at one to one. The metric and
 * English modes all go through ApplyUnit, which flips the window's vertical axis and sizes the
 * viewport from the frame, the scale and the unit. The extent setters act only in isotropic and
 * anisotropic modes. In isotropic mode the window is reshaped to the viewport's aspect ratio.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
internal class MetafileMappingContext : GdiDeviceContext
{
	private readonly SizeF size;
	private readonly float scaleX;
	private readonly float scaleY;
	public MetafileMappingContext(SizeF frameSize, float horizontalScale, float verticalScale)
	{
		size = frameSize;
		scaleX = horizontalScale;
		scaleY = verticalScale;
		MapMode = GdiMapMode.Text;
		ApplyText();
	}
	protected override void ApplyText()
	{
		base.WindowExtent = new SizeF(1f, 1f);
		base.ViewportExtent = new SizeF(1f, 1f);
	}
	protected override void ApplyLoMetric()
	{
		ApplyUnit(0.003937008f);
	}
	protected override void ApplyHiMetric()
	{
		ApplyUnit(0.0003937008f);
	}
	protected override void ApplyLoEnglish()
	{
		ApplyUnit(0.01f);
	}
	protected override void ApplyHiEnglish()
	{
		ApplyUnit(0.001f);
	}
	protected override void ApplyTwips()
	{
		ApplyUnit(0.00069444446f);
	}
	/// <summary>
	/// Example: a 100x50 frame with both scales 2 and unit 0.01 gives a window of (100, -50) and a
	/// viewport of (5000, 2500).
	/// </summary>
	private void ApplyUnit(float unit)
	{
		base.WindowExtent = new SizeF(size.Width, 0f - size.Height);
		base.ViewportExtent = new SizeF(size.Width / scaleX / unit, size.Height / scaleY / unit);
	}
	public override void SetViewportExtent(SizeF extent)
	{
		switch (MapMode)
		{
		case GdiMapMode.Isotropic:
			SetIsotropicViewportExtent(extent);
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
			base.WindowExtent = extent;
			break;
		}
	}
	private void SetIsotropicViewportExtent(SizeF extent)
	{
		base.ViewportExtent = extent;
		SetIsotropicWindowExtent(base.WindowExtent);
	}
	/// <summary>
	/// Example: a 200x100 viewport (ratio 2) and a 100x100 window (ratio 1) shrink the window
	/// height to 50. A 400x100 window (ratio 4) narrows to 200x100. The signs of the requested
	/// extent are kept.
	/// </summary>
	private void SetIsotropicWindowExtent(SizeF extent)
	{
		float viewportRatio = Math.Abs(ViewportExtent.Width / ViewportExtent.Height);
		float windowRatio = Math.Abs(extent.Width / extent.Height);
		base.WindowExtent = ((!(windowRatio < viewportRatio)) ? new SizeF(Math.Sign(extent.Width) * Math.Abs(extent.Height) * viewportRatio, extent.Height) : new SizeF(extent.Width, (float)Math.Sign(extent.Height) * Math.Abs(extent.Width) / viewportRatio));
	}
	public override void SetWindowOrigin(PointF origin)
	{
		ViewportOrigin = origin;
	}
	public override void SetViewportOrigin(PointF origin)
	{
		WindowOrigin = origin;
	}
}
