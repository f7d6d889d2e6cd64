/*
 * Prepares a shape's picture for drawing and draws a shape at its layout block's position, then
 * registers a hyperlink region for it. PrepareShapeImage applies its steps in a fixed order:
 * metafile resolution normalisation, downscaling past 5000 pixels, CMYK to RGB conversion,
 * cropping, indexed to RGB conversion, colour keying, and brightness and contrast. Each step
 * replaces the working image with its result. DrawShape either loads prepared images into the
 * shape's child objects before handing the shape on, or draws the shape directly on the current
 * Graphics moved to the block's origin.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
	private const PixelFormat Format32bppCmyk = (PixelFormat)8207;

	/// <summary>
	/// Returns the processed image, or null if a clone or colour-key step throws
	/// OutOfMemoryException; if only the final brightness and contrast pass runs out of memory, a
	/// plain bitmap copy of the unadjusted image is returned instead.
	/// </summary>
	private Image PrepareShapeImage(ShapeObject shape)
	{
		if (ImageCheck.ᜀ(shape.ImageData.ᜑ()))
		{
			return null;
		}
		Image image = shape.ImageData.Image;
		string text = image.PixelFormat.ToString().ToLowerInvariant();
		float resolution = image.HorizontalResolution;
		if (image is Metafile)
		{
			image = NormalizeResolution(image);
		}
		float scale = 1f;
		// Scaling maps the larger overshoot to 5000 pixels: a 10000x4000 image gives min(0.5,
		// 1.25) = 0.5 and becomes 5000x2000.
		if (image != null && (image.Width > 5000 || image.Height > 5000) && !text.Contains("w:bgcolor"))
		{
			scale = Math.Min(5000f / image.Width, 5000f / image.Height);
			image = ResizeImage(image, image.Width * scale, image.Height * scale);
		}
		else if (resolution != image.HorizontalResolution)
		{
			// The resolution was read before metafile normalisation, so a change from 96 to 192
			// dpi records a scale of 2.0, rounded to one decimal.
			scale = (float)Math.Round(image.HorizontalResolution / resolution, 1);
		}
		if (image is Bitmap && image.PixelFormat == Format32bppCmyk)
		{
			Bitmap cmykBitmap = image as Bitmap;
			RectangleF fullBounds = new RectangleF(PointF.Empty, image.Size);
			try
			{
				image = cmykBitmap.Clone(fullBounds, PixelFormat.Format24bppRgb);
			}
			catch (OutOfMemoryException)
			{
				return null;
			}
		}
		if (!ImageCheck.ᜀ(shape.ImageData.ᜑ()) && image is Bitmap)
		{
			Bitmap source = image as Bitmap;
			GraphicsUnit unit = GraphicsUnit.Pixel;
			RectangleF cropBounds = image.GetBounds(ref unit);
			cropBounds = shape.ImageData.ᜑ().ᜀ(cropBounds);
			// The crop rectangle is computed in unscaled pixels, so it is scaled by the same
			// factor as the image and truncated to whole pixels; at 0.5, an X of 301 becomes 150.
			if (scale > 0f && scale != 1f)
			{
				cropBounds = new RectangleF((int)(cropBounds.X * scale), (int)(cropBounds.Y * scale), (int)(cropBounds.Width * scale), (int)(cropBounds.Height * scale));
			}
			try
			{
				image = source.Clone(cropBounds, image.PixelFormat);
				if (image is Bitmap && image.PixelFormat == PixelFormat.Format8bppIndexed)
				{
					Bitmap converted = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb);
					// The converted copy keeps the source dpi so its physical size does not
					// change.
					converted.SetResolution(image.HorizontalResolution, image.VerticalResolution);
					using (Graphics graphics = Graphics.FromImage(converted))
					{
						graphics.DrawImageUnscaled(image, 0, 0);
					}
					image = converted;
				}
			}
			catch (OutOfMemoryException)
			{
				return null;
			}
		}
		Color chromaKey = shape.ImageData.ChromaKey;
		if (!chromaKey.IsEmpty)
		{
			try
			{
				Bitmap keyed = new Bitmap(image.Width, image.Height);
				using (Graphics graphics = Graphics.FromImage(keyed))
				{
					// The key range is the key colour plus or minus 24 per channel, clamped to 0
					// to 255; a key of (250, 10, 128) gives (226, 0, 104) to (255, 34, 152), and
					// pixels inside that range are drawn transparent.
					int tolerance = 24;
					ImageAttributes attributes = new ImageAttributes();
					Color low = Color.FromArgb(0, Math.Max(chromaKey.R - tolerance, 0), Math.Max(chromaKey.G - tolerance, 0), Math.Max(chromaKey.B - tolerance, 0));
					Color high = Color.FromArgb(0, Math.Min(chromaKey.R + tolerance, 255), Math.Min(chromaKey.G + tolerance, 255), Math.Min(chromaKey.B + tolerance, 255));
					attributes.SetColorKey(low, high);
					graphics.DrawImage(image, new Rectangle(0, 0, keyed.Width, keyed.Height), 0, 0, keyed.Width, keyed.Height, GraphicsUnit.Pixel, attributes);
					attributes.Dispose();
				}
				image = keyed;
			}
			catch (OutOfMemoryException)
			{
				return null;
			}
		}
		if (shape.ImageData.Brightness == 0f && shape.ImageData.Contrast == 0f)
		{
			return image;
		}
		try
		{
			float brightness = shape.ImageData.Brightness / 100f;
			// Brightness becomes an offset added to each colour channel and contrast becomes a
			// multiplier; brightness 20 adds 0.2 and contrast 50 multiplies by 1.5, while alpha is
			// left unchanged.
			float contrast = shape.ImageData.Contrast == 0f ? 1f : 1f + shape.ImageData.Contrast / 100f;
			float[][] matrix = new float[][]
			{
				new float[] { contrast, 0f, 0f, 0f, 0f },
				new float[] { 0f, contrast, 0f, 0f, 0f },
				new float[] { 0f, 0f, contrast, 0f, 0f },
				new float[] { 0f, 0f, 0f, 1f, 0f },
				new float[] { brightness, brightness, brightness, 0f, 1f }
			};
			ImageAttributes attributes = new ImageAttributes();
			attributes.ClearColorMatrix();
			attributes.SetColorMatrix(new ColorMatrix(matrix));
			Bitmap adjusted = new Bitmap(image.Width, image.Height);
			using (Graphics graphics = Graphics.FromImage(adjusted))
			{
				// Filling with white first means transparent pixels, including colour-keyed ones,
				// come out white in the adjusted image.
				graphics.Clear(Color.White);
				graphics.DrawImage(image, new Rectangle(0, 0, adjusted.Width, adjusted.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
			}
			attributes.Dispose();
			image = adjusted;
			return image;
		}
		catch (OutOfMemoryException)
		{
			return new Bitmap(image);
		}
	}

	internal void DrawShape(ShapeObject shape, LayoutBlock block)
	{
		// Zero-size shapes that carry an image, and zero-size groups, draw nothing and register no
		// hyperlink.
		if ((shape.Width == 0d || shape.Height == 0d) && (shape.HasImage || shape is ShapeGroup))
		{
			return;
		}
		RectangleF bounds = block.Bounds();
		// Rotated inline shapes are placed by their layout bounds when these are non-empty.
		if (shape.TextWrappingStyle == TextWrappingStyle.Inline && shape.Rotation != 0d && !block.LayoutBounds().IsEmpty)
		{
			bounds = block.LayoutBounds();
		}
		if (byx())
		{
			foreach (ShapeObject child in shape.ChildObjects)
			{
				if (child.HasImage)
				{
					Image image = PrepareShapeImage(child);
					if (image != null)
					{
						child.ImageData.LoadImage(image);
					}
				}
			}
			ᜍ().ᜀ(bounds.Location, shape.agp());
		}
		else
		{
			// Saving and restoring the state keeps the translation to the block origin from
			// affecting later drawing.
			GraphicsState state = ᜐ().Save();
			ᜐ().TranslateTransform(bounds.X, bounds.Y);
			shape.ᜀ(ᜐ(), IsSuspended());
			ᜐ().Restore(state);
		}
		// An owning hyperlink field takes precedence over the shape's own address; both register
		// the unrotated block bounds.
		if (shape.OwnerHyperlinkField != null)
		{
			Hyperlink hyperlink = new Hyperlink(shape.OwnerHyperlinkField);
			AddHyperlinkEntry(hyperlink, block.Bounds());
		}
		else if (shape.HasHyperlink && !string.IsNullOrEmpty(shape.HyperlinkAddress))
		{
			AddBoundsGroup(shape.HyperlinkAddress, block.Bounds());
		}
	}
}
