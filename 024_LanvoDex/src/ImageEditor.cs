/*
 * Holds one bitmap and edits it in place. Colour adjustments collect in RenderState and are
 * applied only by Flush, which every drawing operation calls first. DrawImage, AddBorder and
 * ApplyFade each build a new bitmap, copy the current one into it and swap it in, marking the new
 * bitmap as owned. The ownsImage flag decides whether ReleaseImage and Dispose dispose the bitmap.
 * ToPngBytes encodes the bitmap as it stands, so callers should Flush before exporting.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

internal class ImageEditor : IDisposable
{
	/// <summary>
	/// The current bitmap, replaced by each editing operation; it becomes null only when an owned
	/// bitmap is released, and Flush checks for that state.
	/// </summary>
	private BitmapImage image;

	/// <summary>
	/// Pending adjustment, created on first read of RenderState and cleared by Flush once it has
	/// been applied.
	/// </summary>
	private ImageAdjustment renderState;

	/// <summary>
	/// Stays false when the caller supplies the BitmapImage, so the caller keeps responsibility for
	/// disposing it; the other constructors and every editing operation set it to true.
	/// </summary>
	private bool ownsImage;

	/// <summary>
	/// The getter creates an empty adjustment on demand so callers can merge into it directly;
	/// assigning null discards any pending adjustment.
	/// </summary>
	public ImageAdjustment RenderState
	{
		get
		{
			if (this.renderState == null)
			{
				this.renderState = new ImageAdjustment();
			}
			return this.renderState;
		}
		set
		{
			this.renderState = value;
		}
	}

	public ImageEditor(PsTextureBrush source) : this(new BitmapImage(source))
	{
		this.ownsImage = true;
	}

	public ImageEditor(byte[] data) : this(new BitmapImage(data))
	{
		this.ownsImage = true;
	}

	public ImageEditor(BitmapImage image)
	{
		if (image == null)
		{
			throw new ArgumentNullException("0x80034204");
		}
		this.image = image;
	}

	public void Dispose()
	{
		this.ReleaseImage();
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Applies the pending adjustment once and then drops it, so calling Flush again does not apply
	/// the same adjustment twice.
	/// </summary>
	public void Flush()
	{
		if (this.image == null)
		{
			throw new ObjectDisposedException("0x8003a173");
		}
		if (this.renderState != null)
		{
			this.image.ApplyAdjustment(this.renderState);
			this.renderState = null;
		}
	}

	/// <summary>
	/// Fills a same-size canvas with the colour and draws the current image over it, so the colour
	/// shows through transparent pixels; the canvas then becomes the image.
	/// </summary>
	public void DrawImage(ArgbColor color)
	{
		if (color == null)
		{
			throw new ArgumentNullException("0x800301aa");
		}
		this.Flush();
		Rectangle rectangle = new Rectangle(0, 0, this.image.GetWidth(), this.image.GetHeight());
		BitmapImage background = new BitmapImage(rectangle.Width, rectangle.Height);
		GraphicsScope scope = new GraphicsScope(background);
		try
		{
			scope.FillRectangle(color, 0f, 0f, (float)rectangle.Width, (float)rectangle.Height);
		}
		finally
		{
			if (scope != null)
			{
				scope.Dispose();
			}
		}
		this.image.DrawRegionInto(rectangle, background, rectangle);
		this.image.Dispose();
		this.image = background;
		this.ownsImage = true;
	}

	public void AddBorder(int size, bool flag, bool cropToOriginal)
	{
		// The default border colour is white with an alpha of 1.
		this.AddBorder(size, flag, cropToOriginal, new ArgbColor(1, 255, 255, 255));
	}

	/// <summary>
	/// Sizes of 1 or less return with no change. Example: a 100x50 image with size 10 gets a 120x70
	/// canvas with the original at (10,10); when cropToOriginal is set, the 100x50 region at
	/// (10,10) is cut back out after smoothing.
	/// </summary>
	public void AddBorder(int size, bool flag, bool cropToOriginal, ArgbColor color)
	{
		if (size <= 1)
		{
			return;
		}
		this.Flush();
		int width = this.image.GetWidth();
		int height = this.image.GetHeight();
		Rectangle rectangle = new Rectangle(0, 0, this.image.GetWidth(), this.image.GetHeight());
		Rectangle rectangle2 = new Rectangle(size, size, rectangle.Width, rectangle.Height);
		BitmapImage bordered = new BitmapImage(this.image.GetWidth() + 2 * size, this.image.GetHeight() + 2 * size);
		GraphicsScope scope = new GraphicsScope(bordered);
		try
		{
			scope.FillRectangle(color, 0f, 0f, (float)bordered.GetWidth(), (float)bordered.GetHeight());
		}
		finally
		{
			if (scope != null)
			{
				scope.Dispose();
			}
		}
		try
		{
			this.image.DrawRegionInto(rectangle, bordered, rectangle2);
		}
		finally
		{
			this.image.ReleaseBitmap();
		}
		this.image = bordered;
		// Runs after the swap and before any crop, so the smoothing also processes the border
		// pixels.
		new SmoothingKernel(size).Compute(this.image);
		if (cropToOriginal)
		{
			Rectangle srcRect = new Rectangle(size, size, width, height);
			BitmapImage cropped = this.image.CropRegion(srcRect);
			this.image.Dispose();
			this.image = cropped;
		}
		this.ownsImage = true;
	}

	/// <summary>
	/// Splits the fade axis into bands of rising or falling opacity. Example: height 250,
	/// startAlpha 0, endAlpha 100 gives steps 100, alphaStep 1 and a stepSize of 2 (Math.Round
	/// rounds 2.5 to even). Band i starts at offset 2i with alpha i, and the remaining 50 rows get
	/// alpha 100.
	/// </summary>
	public void ApplyFade(int endAlpha, int startAlpha, ImageFadeDirection direction)
	{
		this.Flush();
		int length = (direction == ImageFadeDirection.Vertical) ? this.image.GetHeight() : this.image.GetWidth();
		Rectangle srcRect = new Rectangle(0, 0, this.image.GetWidth(), this.image.GetHeight());
		BitmapImage faded = new BitmapImage(this.image.GetWidth(), this.image.GetHeight());
		int difference = endAlpha - startAlpha;
		// Capping the step count at the length keeps each band at least about one pixel thick.
		int steps = Math.Min(Math.Abs(difference), length);
		float alphaStep = (steps == 0) ? 0f : (float)difference / (float)steps;
		int stepSize = (int)Math.Round((double)length / (double)steps);
		try
		{
			int offset = 0;
			int step = 0;
			while (step < steps)
			{
				Rectangle rectangle = (direction == ImageFadeDirection.Vertical) ? new Rectangle(0, offset, this.image.GetWidth(), stepSize) : new Rectangle(offset, 0, stepSize, this.image.GetHeight());
				offset += stepSize;
				// The alpha is truncated toward zero, so a fractional alphaStep gives uneven
				// increments.
				this.FadeRegion(rectangle, srcRect, startAlpha + (int)(alphaStep * (float)step), faded);
				step++;
			}
			// Covers the rows or columns past the last full band with the end alpha.
			if (direction == ImageFadeDirection.Vertical)
			{
				if (offset < this.image.GetHeight())
				{
					Rectangle rect = new Rectangle(0, offset, this.image.GetWidth(), this.image.GetHeight() - offset);
					this.FadeRegion(rect, srcRect, startAlpha + (int)(alphaStep * (float)steps), faded);
				}
			}
			else if (direction == ImageFadeDirection.Horizontal && offset < this.image.GetWidth())
			{
				Rectangle rect2 = new Rectangle(offset, 0, this.image.GetWidth() - offset, this.image.GetHeight());
				this.FadeRegion(rect2, srcRect, startAlpha + (int)(alphaStep * (float)steps), faded);
			}
		}
		finally
		{
			// Runs whether or not the band loop finishes, so the old bitmap's resources are
			// released before the faded one takes over.
			this.image.ReleaseBitmap();
		}
		this.image = faded;
		this.ownsImage = true;
	}

	/// <summary>
	/// Copies the whole image into a full-size layer, sets the opacity of all of it, then transfers
	/// only the given region into the target; each band therefore costs a full-image copy.
	/// </summary>
	private void FadeRegion(Rectangle region, Rectangle source, int alpha, BitmapImage target)
	{
		BitmapImage layer = new BitmapImage(this.image.GetWidth(), this.image.GetHeight());
		try
		{
			this.image.DrawRegionInto(source, layer, source);
			ImageAdjustment adjustment = new ImageAdjustment();
			adjustment.MergeTarget(ColorMatrixFactory.CreateOpacityMatrix(alpha));
			layer.ApplyAdjustment(adjustment);
			layer.DrawRegionInto(region, target, region);
		}
		finally
		{
			if (layer != null)
			{
				((IDisposable)layer).Dispose();
			}
		}
	}

	public byte[] ToPngBytes()
	{
		byte[] result;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			// Pending RenderState changes are not applied here.
			this.image.SaveToStream(memoryStream, FileFormat.Png);
			result = GeneralUtils.ReadStreamToBytes(memoryStream);
		}
		return result;
	}

	/// <summary>
	/// Only an owned bitmap is disposed and set to null; a caller-supplied bitmap stays referenced,
	/// and Flush keeps working on it.
	/// </summary>
	public void ReleaseImage()
	{
		if (this.image != null)
		{
			if (this.ownsImage)
			{
				this.image.Dispose();
				this.image = null;
			}
		}
	}
}
