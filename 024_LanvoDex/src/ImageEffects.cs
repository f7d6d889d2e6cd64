/*
 * Wraps one bpv image and replaces it with effect results: a solid background fill, a padded blur
 * and a sliced alpha fade, followed by PNG export. Pending cdv attributes collect in Attributes,
 * and the effects apply them through ApplyPendingAttributes before they work. Each effect builds a
 * new bpv, drops the old one and marks the result as owned, so ReleaseImage or Dispose frees it.
 */
using System;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

internal class ImageEffects : IDisposable
{
	private bpv image;

	private cdv attributes;

	/// <summary>
	/// False only when the caller passed its own bpv, so ReleaseImage leaves that image alone until
	/// an effect swaps in a new one.
	/// </summary>
	private bool ownsImage;

	public cdv Attributes
	{
		get
		{
			// Created lazily, so reading Attributes yields a set that the next effect will apply.
			if (attributes == null)
			{
				attributes = new cdv();
			}
			return attributes;
		}
		set
		{
			attributes = value;
		}
	}

	public ImageEffects(xo A_0)
		: this(new bpv(A_0))
	{
		ownsImage = true;
	}

	public ImageEffects(byte[] A_0)
		: this(new bpv(A_0))
	{
		ownsImage = true;
	}

	public ImageEffects(bpv A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("乴冶亸血兠偢俤亦", 18));
		}
		image = A_0;
	}

	public void Dispose()
	{
		ReleaseImage();
		GC.SuppressFinalize(this);
	}

	public void ApplyPendingAttributes()
	{
		if (image == null)
		{
			throw new ObjectDisposedException(PdfNamedAction.b("乴冶亸血兠偢俤亦", 0));
		}
		if (attributes == null)
		{
			return;
		}
		image.ᜁ(attributes);
		// Cleared after handing over, so the same attributes are not applied twice.
		attributes = null;
	}

	public void FillBackground(atv A_0)
	{
		if (atv.ᜁ(A_0, null))
		{
			throw new ArgumentNullException(PdfNamedAction.b("亩个一\0\0", 3));
		}
		ApplyPendingAttributes();
		Rectangle rectangle = new Rectangle(0, 0, image.ᜃ(), image.ᜍ());
		bpv bpv = new bpv(rectangle.Width, rectangle.Height);
		using (axz axz = new axz(bpv))
		{
			axz.ᜀ(A_0, 0f, 0f, rectangle.Width, rectangle.Height);
		}
		// Draws the current image on top of the filled canvas of the same size.
		image.ᜀ(rectangle, bpv, rectangle);
		image.Dispose();
		image = bpv;
		ownsImage = true;
	}

	public void Blur(int A_0, bool A_1, bool A_2)
	{
		Blur(A_0, A_1, A_2, new atv(1, 255, 255, 255));
	}

	public void Blur(int A_0, bool A_1, bool A_2, atv A_3)
	{
		// A value of 0 or 1 leaves both the image and any pending attributes untouched.
		if (A_0 <= 1)
		{
			return;
		}
		ApplyPendingAttributes();
		int num = image.ᜃ();
		int num2 = image.ᜍ();
		Rectangle rectangle = new Rectangle(0, 0, image.ᜃ(), image.ᜍ());
		// Pads by A_0 on every side: a 100×50 image with A_0 = 5 gets a 110×60 canvas, with the
		// original placed at (5,5).
		Rectangle dstRect = new Rectangle(A_0, A_0, rectangle.Width, rectangle.Height);
		bpv bpv = new bpv(image.ᜃ() + 2 * A_0, image.ᜍ() + 2 * A_0);
		using (axz axz = new axz(bpv))
		{
			axz.ᜀ(A_3, 0f, 0f, bpv.ᜃ(), bpv.ᜍ());
		}
		try
		{
			image.ᜀ(rectangle, bpv, dstRect);
		}
		finally
		{
			image.ᜆ();
		}
		image = bpv;
		sprួ sprួ = new sprួ(A_0);
		sprួ.ᜀ(image);
		// Crops the padded result back to the original size at offset (A_0, A_0).
		if (A_2)
		{
			Rectangle rectangle2 = new Rectangle(A_0, A_0, num, num2);
			bpv bpv2 = image.ᜀ(rectangle2);
			image.Dispose();
			image = bpv2;
		}
		ownsImage = true;
	}

	public void Fade(int A_0, int A_1, ImageFadeDirection A_2)
	{
		ApplyPendingAttributes();
		Rectangle rectangle = new Rectangle(0, 0, image.ᜃ(), image.ᜍ());
		bpv bpv = new bpv(image.ᜃ(), image.ᜍ());
		int length = (A_2 == ImageFadeDirection.Vertical) ? image.ᜍ() : image.ᜃ();
		int delta = A_0 - A_1;
		// Uses at most one slice per alpha unit and per pixel line. With A_0 = 200 and A_1 = 100
		// over 400 lines, this gives 100 slices of 4 lines, with alpha rising by 1 from 100.
		int steps = Math.Min(Math.Abs(delta), length);
		float alphaStep = (steps == 0) ? 0f : ((float)delta / (float)steps);
		int sliceSize = (int)Math.Round((double)length / (double)steps);
		try
		{
			int offset = 0;
			for (int i = 0; i < steps; i++)
			{
				Rectangle slice = (A_2 == ImageFadeDirection.Vertical)
					? new Rectangle(0, offset, image.ᜃ(), sliceSize)
					: new Rectangle(offset, 0, sliceSize, image.ᜍ());
				offset += sliceSize;
				DrawWithAlpha(slice, rectangle, A_1 + (int)(alphaStep * i), bpv);
			}
			// Rounding the slice size can leave lines uncovered; these get alpha A_1 + delta,
			// which equals A_0.
			bool hasRest = (A_2 == ImageFadeDirection.Vertical)
				? offset < image.ᜍ()
				: (A_2 == ImageFadeDirection.Horizontal && offset < image.ᜃ());
			if (hasRest)
			{
				Rectangle rest = (A_2 == ImageFadeDirection.Vertical)
					? new Rectangle(0, offset, image.ᜃ(), image.ᜍ() - offset)
					: new Rectangle(offset, 0, image.ᜃ() - offset, image.ᜍ());
				DrawWithAlpha(rest, rectangle, A_1 + (int)(alphaStep * steps), bpv);
			}
		}
		finally
		{
			image.ᜆ();
		}
		image = bpv;
		ownsImage = true;
	}

	/// <summary>
	/// Copies the whole image into a scratch bpv, applies an attribute set built from A_2 to it,
	/// then copies only slice A_0 into target A_3.
	/// </summary>
	private void DrawWithAlpha(Rectangle A_0, Rectangle A_1, int A_2, bpv A_3)
	{
		using (bpv bpv = new bpv(image.ᜃ(), image.ᜍ()))
		{
			image.ᜀ(A_1, bpv, A_1);
			cdv cdv = new cdv();
			cdv.ᜀ(sprᯢ.ᜁ(A_2));
			bpv.ᜁ(cdv);
			bpv.ᜀ(A_0, A_3, A_0);
		}
	}

	public byte[] ToPngBytes()
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			image.ᜀ(memoryStream, FileFormat.Png);
			return sprḬ.ᜀ(memoryStream);
		}
	}

	public void ReleaseImage()
	{
		// Leaves a caller-supplied image undisposed. After a release, ApplyPendingAttributes
		// throws ObjectDisposedException.
		if (image != null && ownsImage)
		{
			image.Dispose();
			image = null;
		}
	}
}
