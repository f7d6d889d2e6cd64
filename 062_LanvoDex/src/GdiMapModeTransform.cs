/*
 * Holds the map-mode state for GDI playback: a mode plus two extents and two origins kept in base
 * fields. The constructor starts in Text mode with unit extents. The fixed-unit handlers derive
 * both extents from the device size and resolution. The extent setters act only in Isotropic or
 * Anisotropic mode, and Isotropic keeps the aspect ratio of the fag extent.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class GdiMapModeTransform : sprᜟ
{
	private readonly SizeF deviceSize;

	private readonly float horizontalResolution;

	private readonly float verticalResolution;

	public GdiMapModeTransform(SizeF deviceSize, float horizontalResolution, float verticalResolution)
	{
		this.deviceSize = deviceSize;
		this.horizontalResolution = horizontalResolution;
		this.verticalResolution = verticalResolution;
		fad = GdiMapMode.Text;
		ᜄ();
	}

	protected override void ᜄ()
	{
		fae = new SizeF(1f, 1f);
		fag = new SizeF(1f, 1f);
	}

	protected override void ᜁ()
	{
		ApplyUnitSize(0.003937008f);
	}

	protected override void ᜅ()
	{
		ApplyUnitSize(0.0003937008f);
	}

	protected override void ᜃ()
	{
		ApplyUnitSize(0.01f);
	}

	protected override void ᜀ()
	{
		ApplyUnitSize(0.001f);
	}

	protected override void ᜂ()
	{
		ApplyUnitSize(0.00069444446f);
	}

	/// <summary>
	/// The first extent is the device size with its height negated, which flips the y axis. The
	/// second is the device size in the given unit: 800 wide at 96 per inch with 0.01 gives 800 /
	/// 96 / 0.01 ≈ 833.3.
	/// </summary>
	private void ApplyUnitSize(float unitInInches)
	{
		fae = new SizeF(deviceSize.Width, 0f - deviceSize.Height);
		fag = new SizeF(deviceSize.Width / horizontalResolution / unitInInches, deviceSize.Height / verticalResolution / unitInInches);
	}

	public override void ᜁ(SizeF extent)
	{
		// Any mode other than Isotropic or Anisotropic leaves the extents untouched.
		switch (fad)
		{
		case GdiMapMode.Isotropic:
			SetIsotropicExtent(extent);
			break;
		case GdiMapMode.Anisotropic:
			fag = extent;
			break;
		}
	}

	public override void ᜀ(SizeF extent)
	{
		switch (fad)
		{
		case GdiMapMode.Isotropic:
			AdjustIsotropicExtent(extent);
			break;
		case GdiMapMode.Anisotropic:
			fae = extent;
			break;
		}
	}

	/// <summary>
	/// Replacing the reference extent forces the current fae to be refit to the new ratio.
	/// </summary>
	private void SetIsotropicExtent(SizeF extent)
	{
		fag = extent;
		AdjustIsotropicExtent(fae);
	}

	/// <summary>
	/// Shrinks one side of the extent so its width-to-height ratio matches that of fag, keeping
	/// signs. For example, fag 100×50 gives ratio 2, so an extent of 300×300 (ratio 1) becomes
	/// 300×150. Zero heights produce float infinity or NaN rather than an exception.
	/// </summary>
	private void AdjustIsotropicExtent(SizeF extent)
	{
		float referenceRatio = System.Math.Abs(fag.Width / fag.Height);
		float extentRatio = System.Math.Abs(extent.Width / extent.Height);
		SizeF adjusted;
		if (extentRatio < referenceRatio)
		{
			adjusted = new SizeF(extent.Width, (float)System.Math.Sign(extent.Height) * System.Math.Abs(extent.Width) / referenceRatio);
		}
		else
		{
			adjusted = new SizeF((float)System.Math.Sign(extent.Width) * System.Math.Abs(extent.Height) * referenceRatio, extent.Height);
		}
		fae = adjusted;
	}

	public override void ᜀ(PointF origin)
	{
		fah = origin;
	}

	public override void ᜁ(PointF origin)
	{
		faf = origin;
	}
}
