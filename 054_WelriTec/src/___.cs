/*
 * Prepares a shape's picture for drawing and places a shape on the current output. The image
 * routine starts from the shape's stored image, converts a metafile, caps very large bitmaps,
 * crops with the crop rectangle scaled to the current resolution and adjusts the pixel format. It
 * then applies colour keying and brightness or contrast, each step drawing into a new bitmap. The
 * placement routine picks bounds from the layout object, then either loads processed child images
 * back into the children or draws the shape under a translated graphics state. Last, it registers
 * any hyperlink over the unrotated bounds.
 */
using System;
using System.Drawing;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Collections;
using System.Drawing.Drawing2D;
using WelriTec.Fields.DocPropertyTypes;
using WelriTec.Fields;
using WelriTec.Interface;
using System.Security.Cryptography.X509Certificates;
using System.Drawing.Imaging;

internal partial class spr᪼ : RendererBase, IDisposable
{
	/// <summary>
	/// Returns null when sprᨤ.ᜀ accepts the crop data or when most steps run out of memory. A
	/// brightness or contrast failure instead returns a copy of the image built so far.
	/// </summary>
	private Image ᜀ(ShapeObject A_0)
	{
		if (sprᨤ.ᜀ(A_0.ImageData.ᜑ()))
		{
			return null;
		}
		Image image = A_0.ImageData.Image;
		string text = image.PixelFormat.ToString().ToLowerInvariant();
		// The resolution is captured before metafile conversion so that a change made by ᜃ can be
		// detected below.
		float horizontalResolution = image.HorizontalResolution;
		if (image is Metafile)
		{
			image = ᜃ(image);
		}
		float num = 1f;
		// For a 10000x4000 image, num is min(0.5, 1.25) = 0.5, so ᜀ receives 5000x2000. Formats
		// whose name contains the string from BookmarkStart.b skip this step.
		if (image != null && (image.Width > 5000 || image.Height > 5000) && !text.Contains(BookmarkStart.b(""/*Format16bppRgb555*/, 17)))
		{
			num = (float)Math.Min(5000f / (float)image.Width, 5000f / (float)image.Height);
			image = ᜀ(image, (float)image.Width * num, (float)image.Height * num);
		}
		else if (horizontalResolution != image.HorizontalResolution)
		{
			// If the resolution went from 96 to 192, num is 2.0, rounded to one decimal, and is
			// used to scale the crop rectangle.
			num = (float)Math.Round((double)(image.HorizontalResolution / horizontalResolution), 1);
		}
		// Bitmaps of this pixel format value are cloned to 24bpp RGB before cropping.
		if (image is Bitmap && image.PixelFormat == (PixelFormat)8207)
		{
			Bitmap bitmap = image as Bitmap;
			RectangleF imageBounds = new RectangleF(PointF.Empty, image.Size);
			try
			{
				image = bitmap.Clone(imageBounds, PixelFormat.Format24bppRgb);
			}
			catch (OutOfMemoryException)
			{
				return null;
			}
		}
		if (!sprᨤ.ᜀ(A_0.ImageData.ᜑ()) && image is Bitmap)
		{
			Bitmap source = image as Bitmap;
			GraphicsUnit pageUnit = GraphicsUnit.Pixel;
			RectangleF srcRect = image.GetBounds(ref pageUnit);
			srcRect = A_0.ImageData.ᜑ().ᜀ(srcRect);
			if (num > 0f && num != 1f)
			{
				// The crop rectangle is multiplied by num and each part is truncated to an
				// integer, so a crop at X = 10.7 with num 2 starts at 21.
				srcRect = new RectangleF((float)(int)(srcRect.X * num), (float)(int)(srcRect.Y * num), (float)(int)(srcRect.Width * num), (float)(int)(srcRect.Height * num));
			}
			try
			{
				image = source.Clone(srcRect, image.PixelFormat);
				// An 8bpp indexed clone is redrawn onto a 24bpp bitmap with the same resolution.
				if (image is Bitmap && image.PixelFormat == PixelFormat.Format8bppIndexed)
				{
					try
					{
						Bitmap bitmap2 = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb);
						bitmap2.SetResolution(image.HorizontalResolution, image.VerticalResolution);
						using (Graphics graphics = Graphics.FromImage(bitmap2))
						{
							graphics.DrawImageUnscaled(image, 0, 0);
						}
						image = bitmap2;
					}
					catch (OutOfMemoryException)
					{
						return null;
					}
				}
			}
			catch (OutOfMemoryException)
			{
				return null;
			}
		}
		Color chromaKey = A_0.ImageData.ChromaKey;
		if (!chromaKey.IsEmpty)
		{
			try
			{
				Bitmap bitmap4 = new Bitmap(image.Width, image.Height);
				using (Graphics graphics3 = Graphics.FromImage(bitmap4))
				{
					int num5 = 24;
					ImageAttributes imageAttributes2 = new ImageAttributes();
					// Every channel gets a tolerance of 24, clamped to 0..255. A key with R = 10
					// keys red values from 0 to 34.
					Color lowColor = Color.FromArgb(0, (chromaKey.R - num5 >= 0) ? (chromaKey.R - num5) : 0, (chromaKey.G - num5 >= 0) ? (chromaKey.G - num5) : 0, (chromaKey.B - num5 >= 0) ? (chromaKey.B - num5) : 0);
					Color highColor = Color.FromArgb(0, (chromaKey.R + num5 <= 255) ? (chromaKey.R + num5) : 255, (chromaKey.G + num5 <= 255) ? (chromaKey.G + num5) : 255, (chromaKey.B + num5 <= 255) ? (chromaKey.B + num5) : 255);
					imageAttributes2.SetColorKey(lowColor, highColor);
					graphics3.DrawImage(image, new Rectangle(0, 0, bitmap4.Width, bitmap4.Height), 0, 0, bitmap4.Width, bitmap4.Height, GraphicsUnit.Pixel, imageAttributes2);
					imageAttributes2.Dispose();
				}
				image = bitmap4;
			}
			catch (OutOfMemoryException)
			{
				return null;
			}
		}
		if (A_0.ImageData.Brightness != 0 || A_0.ImageData.Contrast != 0)
		{
			try
			{
				// Brightness is divided by 100 and added in the matrix translation row. Contrast
				// becomes a scale of 1 + c/100, so -50 halves R, G and B.
				float num2 = (float)A_0.ImageData.Brightness / 100f;
				float num3 = 1f;
				if (A_0.ImageData.Contrast != 0)
				{
					num3 = 1f + (float)A_0.ImageData.Contrast / 100f;
				}
				float[][] array;
				if (A_0.ImageData.Brightness == 0)
				{
					array = new float[5][]
					{
						new float[5] { num3, 0f, 0f, 0f, 0f },
						new float[5] { 0f, num3, 0f, 0f, 0f },
						new float[5] { 0f, 0f, num3, 0f, 0f },
						new float[5] { 0f, 0f, 0f, 1f, 0f },
						new float[5] { 0f, 0f, 0f, 0f, 1f }
					};
				}
				else if (A_0.ImageData.Contrast == 0)
				{
					array = new float[5][]
					{
						new float[5] { 1f, 0f, 0f, 0f, 0f },
						new float[5] { 0f, 1f, 0f, 0f, 0f },
						new float[5] { 0f, 0f, 1f, 0f, 0f },
						new float[5] { 0f, 0f, 0f, 1f, 0f },
						new float[5] { num2, num2, num2, 0f, 1f }
					};
				}
				else
				{
					array = new float[5][]
					{
						new float[5] { num3, 0f, 0f, 0f, 0f },
						new float[5] { 0f, num3, 0f, 0f, 0f },
						new float[5] { 0f, 0f, num3, 0f, 0f },
						new float[5] { 0f, 0f, 0f, 1f, 0f },
						new float[5] { num2, num2, num2, 0f, 1f }
					};
				}
				ImageAttributes imageAttributes = new ImageAttributes();
				imageAttributes.ClearColorMatrix();
				imageAttributes.SetColorMatrix(new ColorMatrix(array));
				Bitmap bitmap3 = new Bitmap(image.Width, image.Height);
				using (Graphics graphics2 = Graphics.FromImage(bitmap3))
				{
					// The target is cleared to white first, so transparent source pixels come out
					// white.
					graphics2.Clear(Color.White);
					graphics2.DrawImage(image, new Rectangle(0, 0, bitmap3.Width, bitmap3.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
				}
				imageAttributes.Dispose();
				image = bitmap3;
			}
			catch (OutOfMemoryException)
			{
				return new Bitmap(image);
			}
		}
		return image;
	}

	internal void ᜀ(ShapeObject A_0, spr᪃ A_1)
	{
		// A zero-width or zero-height shape is skipped only when it has an image or is a group.
		if ((A_0.Width == 0.0 || A_0.Height == 0.0) && (A_0.HasImage || A_0 is ShapeGroup))
		{
			return;
		}
		RectangleF rectangleF = A_1.dpv();
		// Inline rotated shapes use dpw when it is non-empty; otherwise they keep dpv.
		if (A_0.TextWrappingStyle == TextWrappingStyle.Inline && A_0.Rotation != 0.0)
		{
			RectangleF rotatedBounds = A_1.dpw();
			if (!rotatedBounds.IsEmpty)
			{
				rectangleF = A_1.dpw();
			}
		}
		if (byr())
		{
			foreach (ShapeObject childShape in A_0.ChildObjects)
			{
				// Each child with an image is processed, and a non-null result is passed to
				// LoadImage before ᜍ().ᜀ is called.
				if (childShape.HasImage)
				{
					Image image = ᜀ(childShape);
					if (image != null)
					{
						childShape.ImageData.LoadImage(image);
					}
				}
			}
			ᜍ().ᜀ(rectangleF.Location, A_0.agj());
		}
		else
		{
			// The graphics state is saved and restored so the translation does not affect later
			// drawing.
			GraphicsState state = ᜐ().Save();
			ᜐ().TranslateTransform(rectangleF.X, rectangleF.Y);
			A_0.ᜀ(ᜐ(), cay());
			ᜐ().Restore(state);
		}
		// An owning hyperlink field takes precedence and returns early. Both link paths use dpv,
		// not the rotated bounds.
		if (A_0.OwnerHyperlinkField != null)
		{
			Hyperlink hyperlink = new Hyperlink(A_0.OwnerHyperlinkField);
			ᜀ(hyperlink, A_1.dpv());
			return;
		}
		if (A_0.HasHyperlink && !string.IsNullOrEmpty(A_0.HyperlinkAddress))
		{
			ᜀ(A_0.HyperlinkAddress, A_1.dpv());
		}
	}
}
