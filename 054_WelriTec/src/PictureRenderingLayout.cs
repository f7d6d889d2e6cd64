/*
 * Turns a document picture into a raster image ready to draw, with helpers for rescaling, cropping
 * and color effects. RenderPicture is the main path. Metafiles are rasterized through
 * ConvertMetafile and ScaleToBitmap. Images for which method_106 returns true are resized with the
 * size from ComputeScaledSize. After that a fixed chain runs: pixel-format conversion, crop,
 * chroma key, opacity, brightness/contrast, color mode, and an optional resolution limit. Most
 * stages draw into a new Bitmap, and an intermediate image is disposed unless it is the picture's
 * own Image. An OutOfMemoryException in a stage returns a copy of the current image and skips the
 * remaining stages.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class PictureRenderingLayout : ParagraphLayoutBase, IDisposable
{
	/// <summary>
	/// Picks a target dpi and rasterizes the image at that dpi. The dpi starts from the horizontal
	/// resolution, is raised when below 150, and is halved from int_0 while method_106 returns
	/// true. When method_7 returns true, a page built from imageBytes is rendered through
	/// GraphicsMeasurer; otherwise the image is drawn directly. In both branches the input image is
	/// disposed, so callers must use only the returned bitmap.
	/// </summary>
	private Bitmap ScaleToBitmap(Image image, byte[] imageBytes)
	{
		SizeF resolution = new SizeF(image.HorizontalResolution, image.VerticalResolution);
		Size size = new Size(image.Width, image.Height);
		if (method_7())
		{
			// When sprㇱ.smethod_2() is nonzero, the pixel size comes from the header parsed out of
			// imageBytes instead of from the image's Width and Height.
			if (sprㇱ.smethod_2() != 0)
			{
				spr䢠 header = spr䢡.__n956e6de7a9f35b6174829277(imageBytes);
				size = new Size(header.ᜅ(), header.ᜆ());
			}
			int dpi = (int)resolution.Width;
			// Both scales use the horizontal dpi, so both axes end at the same dpi. Example: a
			// 96x72 dpi image gives scaleX 1 and scaleY 96/72 ≈ 1.33, so the height grows by a
			// third.
			float scaleY = (float)dpi / resolution.Height;
			float scaleX = (float)dpi / resolution.Width;
			int width = (int)((float)size.Width * scaleX);
			int height = (int)((float)size.Height * scaleY);
			if (dpi < 150)
			{
				// The dpi is raised to an integer multiple of itself. At 96: 150/96 = 1, the
				// remainder 54 is nonzero and 1 is odd, so the factor becomes 2 and the dpi 192.
				// At 72: the factor 2 is even, so the dpi becomes 144, still under 150. At 50: the
				// remainder is 0, so the factor stays 3 and the dpi becomes 150.
				int factor = 150 / dpi;
				factor = ((150 % dpi != 0 && factor % 2 != 0) ? (factor + 1) : factor);
				dpi *= factor;
				scaleY = (float)dpi / resolution.Height;
				scaleX = (float)dpi / resolution.Width;
				width = (int)((float)size.Width * scaleX);
				height = (int)((float)size.Height * scaleY);
			}
			if (method_106(width, height))
			{
				// Each pass recomputes the size from the original pixel size rather than from the
				// previous pass. The halving is integer division, so 300 becomes 150, then 75,
				// then 37.
				for (dpi = int_0; ; dpi /= 2)
				{
					scaleY = (float)dpi / resolution.Height;
					scaleX = (float)dpi / resolution.Width;
					width = (int)((float)size.Width * scaleX);
					height = (int)((float)size.Height * scaleY);
					if (!method_106(width, height))
					{
						break;
					}
				}
			}
			// The page size is computed from the source pixel size and resolution, so it does not
			// depend on the dpi chosen above.
			float pageWidth = (float)sprザ.smethod_15(size.Width, resolution.Width);
			float pageHeight = (float)sprザ.smethod_15(size.Height, resolution.Height);
			spr䟎 page = new spr䟚(new PointF(0f, 0f), new SizeF(pageWidth, pageHeight), imageBytes).ᜁ(true);
			Bitmap bitmap = new Bitmap(width, height);
			BitmapUtil.smethod_5(bitmap, dpi, dpi);
			using (Graphics graphics = CreateGraphics(bitmap))
			{
				// Drawing coordinates are in points, and the same unit is passed on to method_1.
				graphics.PageUnit = GraphicsUnit.Point;
				graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				new GraphicsMeasurer().method_1(page, graphics, graphics.PageUnit);
			}
			image.Dispose();
			return bitmap;
		}
		// The same dpi selection as the method_7 branch, applied before drawing the image
		// directly.
		int targetDpi = (int)resolution.Width;
		float targetScaleY = (float)targetDpi / resolution.Height;
		float targetScaleX = (float)targetDpi / resolution.Width;
		int targetWidth = (int)((float)size.Width * targetScaleX);
		int targetHeight = (int)((float)size.Height * targetScaleY);
		if (targetDpi < 150)
		{
			int targetFactor = 150 / targetDpi;
			targetFactor = ((150 % targetDpi != 0 && targetFactor % 2 != 0) ? (targetFactor + 1) : targetFactor);
			targetDpi *= targetFactor;
			targetScaleY = (float)targetDpi / resolution.Height;
			targetScaleX = (float)targetDpi / resolution.Width;
			targetWidth = (int)((float)size.Width * targetScaleX);
			targetHeight = (int)((float)size.Height * targetScaleY);
		}
		if (method_106(targetWidth, targetHeight))
		{
			for (targetDpi = int_0; ; targetDpi /= 2)
			{
				targetScaleY = (float)targetDpi / resolution.Height;
				targetScaleX = (float)targetDpi / resolution.Width;
				targetWidth = (int)((float)size.Width * targetScaleX);
				targetHeight = (int)((float)size.Height * targetScaleY);
				if (!method_106(targetWidth, targetHeight))
				{
					break;
				}
			}
		}
		Bitmap result = new Bitmap(targetWidth, targetHeight);
		BitmapUtil.smethod_5(result, targetDpi, targetDpi);
		using (Graphics resultGraphics = CreateGraphics(result))
		{
			resultGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			// This DrawImage overload takes only a position, so the drawn size follows the
			// resolutions of the image and the target, not targetWidth and targetHeight.
			resultGraphics.DrawImage(image, 0, 0);
			image.Dispose();
		}
		return result;
	}

	/// <summary>
	/// Runs the same dpi selection as ScaleToBitmap without drawing anything. It returns the pixel
	/// size and reports the chosen dpi on both axes through resolution. Example: 2000x1000 at 96
	/// dpi becomes 4000x2000 at 192, provided method_106 returns false for that size.
	/// </summary>
	private SizeF ComputeScaledSize(Image image, out SizeF resolution)
	{
		resolution = new SizeF(image.HorizontalResolution, image.VerticalResolution);
		Size size = new Size(image.Width, image.Height);
		int dpi = (int)resolution.Width;
		float scaleY = (float)dpi / resolution.Height;
		float scaleX = (float)dpi / resolution.Width;
		int width = (int)((float)size.Width * scaleX);
		int height = (int)((float)size.Height * scaleY);
		if (dpi < 150)
		{
			int factor = 150 / dpi;
			factor = ((150 % dpi != 0 && factor % 2 != 0) ? (factor + 1) : factor);
			dpi *= factor;
			scaleY = (float)dpi / resolution.Height;
			scaleX = (float)dpi / resolution.Width;
			width = (int)((float)size.Width * scaleX);
			height = (int)((float)size.Height * scaleY);
		}
		if (method_106(width, height))
		{
			for (dpi = int_0; ; dpi /= 2)
			{
				scaleY = (float)dpi / resolution.Height;
				scaleX = (float)dpi / resolution.Width;
				width = (int)((float)size.Width * scaleX);
				height = (int)((float)size.Height * scaleY);
				if (!method_106(width, height))
				{
					break;
				}
			}
		}
		// Until this line, resolution holds the source resolution that the scale calculations
		// need; only here is it replaced with the square dpi.
		resolution = new SizeF(dpi, dpi);
		return new SizeF(width, height);
	}

	public Graphics CreateGraphics(Image image)
	{
		return Graphics.FromImage(image);
	}

	/// <summary>
	/// Returns null when either argument is null. Otherwise it returns the result of ScaleToBitmap,
	/// which disposes the input image.
	/// </summary>
	private Image ConvertMetafile(Image image, byte[] imageBytes)
	{
		if (image != null && imageBytes != null)
		{
			return ScaleToBitmap(image, imageBytes);
		}
		return null;
	}

	private Image CropImage(Image image, RectangleF bounds)
	{
		// The float bounds are truncated toward zero, so X 10.7 becomes 10 and Width 5.9 becomes
		// 5.
		return CropImageByPixels(image, (int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
	}

	/// <summary>
	/// Copies the width×height pixel block starting at (x, y) into the top-left corner of a new
	/// bitmap of exactly that size.
	/// </summary>
	private Image CropImageByPixels(Image image, int x, int y, int width, int height)
	{
		Bitmap bitmap = new Bitmap(width, height);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			Rectangle destRect = new Rectangle(new Point(0, 0), new Size(width, height));
			Rectangle srcRect = new Rectangle(new Point(x, y), new Size(width, height));
			graphics.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
		}
		return bitmap;
	}

	/// <summary>
	/// Returns null only for RectangleF.Empty. Otherwise the whole image is drawn scaled into a
	/// bitmap of the bounds' size; the bounds' position is not used.
	/// </summary>
	private Image CopyRegion(Image image, RectangleF bounds)
	{
		if (bounds == RectangleF.Empty)
		{
			return null;
		}
		Bitmap bitmap = new Bitmap((int)bounds.Width, (int)bounds.Height);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			graphics.DrawImage(image, new RectangleF(new PointF(0f, 0f), bounds.Size));
		}
		return bitmap;
	}

	/// <summary>
	/// Applies the picture's effects in a fixed order and returns the resulting image, which may be
	/// picture.Image itself.
	/// </summary>
	private Image RenderPicture(DocPicture picture, float maxWidth, float maxHeight)
	{
		Image image = picture.Image;
		// When method_7 returns true, a metafile with no effects is returned as is. Cropping alone
		// does not count as an effect here.
		if (method_7() && image is Metafile && !NeedsProcessing(picture))
		{
			return image;
		}
		// The format name and the resolution are read before the metafile conversion, so the later
		// "indexed" test and the resolution comparison refer to the original image.
		PixelFormat pixelFormat = image.PixelFormat;
		string formatName = pixelFormat.ToString().ToLowerInvariant();
		float horizontalResolution = image.HorizontalResolution;
		if (image is Metafile)
		{
			image = ConvertMetafile(image, picture.ImageBytes);
		}
		float scale = 1f;
		if (image != null && !formatName.Contains("indexed") && method_106(image.Width, image.Height))
		{
			SizeF scaledSize = ComputeScaledSize(image, out SizeF scaledResolution);
			// The scale is the smaller of the two shrink ratios. Example: 4000x2000 resized to
			// 1000x500 gives 0.25. The crop rectangle uses this scale later.
			scale = (float)System.Math.Min(scaledSize.Width / (float)image.Width, scaledSize.Height / (float)image.Height);
			image = method_525(image, scaledSize.Width, scaledSize.Height, scaledResolution);
		}
		// When no resize took place but the resolution changed, for example through metafile
		// conversion, the scale is the dpi ratio rounded to one decimal: 96 to 192 gives 2.0.
		if (scale == 1f && image != null && horizontalResolution != image.HorizontalResolution)
		{
			scale = (float)System.Math.Round((float)((float)image.HorizontalResolution / horizontalResolution), 1);
		}
		// Bitmaps whose integer pixel format is 8207 are redrawn through ToArgbBitmap, which
		// disposes its source.
		if (image != null && image is Bitmap && (int)image.PixelFormat == 8207)
		{
			Bitmap cmykBitmap = image as Bitmap;
			try
			{
				image = ToArgbBitmap(cmykBitmap);
			}
			catch (OutOfMemoryException)
			{
				return new Bitmap(image);
			}
		}
		// Cropping applies only to bitmaps. The crop rectangle is in original pixels, so it is
		// multiplied by the scale to fit the resized image. Example: (100, 50, 400, 300) at 0.25
		// becomes (25, 12, 100, 75).
		if (picture.IsCrop && picture.IsPositivelyCrop)
		{
			Bitmap source = null;
			if (image is Bitmap)
			{
				source = (image as Bitmap);
				RectangleF cropRect = picture.CropRectangle;
				if (scale > 0f && (double)scale != 1.0)
				{
					cropRect = new RectangleF((int)(cropRect.X * scale), (int)(cropRect.Y * scale), (int)(cropRect.Width * scale), (int)(cropRect.Height * scale));
				}
				// The rectangle is clamped to the bitmap. Example: with width 800, X 600 and Width
				// 300, Width becomes 200.
				if (cropRect.Width > (float)source.Width)
				{
					cropRect.Width = source.Width;
				}
				if (cropRect.X + cropRect.Width > (float)source.Width)
				{
					cropRect.Width = source.Width - cropRect.X;
				}
				if (cropRect.Height > (float)source.Height)
				{
					cropRect.Height = source.Height;
				}
				if (cropRect.Y + cropRect.Height > (float)source.Height)
				{
					cropRect.Height = source.Height - cropRect.Y;
				}
				try
				{
					// A result in 8bpp indexed format is redrawn unscaled into 24bpp RGB, keeping
					// its resolution.
					image = CloneRegion(cropRect, image);
					if (image != null && image is Bitmap && image.PixelFormat == PixelFormat.Format8bppIndexed)
					{
						try
						{
							Bitmap rgbBitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb);
							BitmapUtil.smethod_5(rgbBitmap, image.HorizontalResolution, image.VerticalResolution);
							using (Graphics graphics = Graphics.FromImage(rgbBitmap))
							{
								graphics.DrawImageUnscaled(image, 0, 0);
							}
							image = rgbBitmap;
						}
						catch (OutOfMemoryException)
						{
							return new Bitmap(image);
						}
					}
				}
				catch (OutOfMemoryException)
				{
					return new Bitmap(image);
				}
			}
		}
		// Colors within ±24 of the key on every channel, clamped to 0..255, become transparent.
		// Example: the key (10, 200, 250) gives the range (0, 176, 226) to (34, 224, 255).
		if (!picture.ChromaKey.IsEmpty)
		{
			try
			{
				Bitmap keyedBitmap = new Bitmap(image.Width, image.Height);
				BitmapUtil.smethod_5(keyedBitmap, image.HorizontalResolution, image.VerticalResolution);
				using (Graphics keyedGraphics = Graphics.FromImage(keyedBitmap))
				{
					int tolerance = 24;
					ImageAttributes keyAttributes = new ImageAttributes();
					Color lowColor = Color.FromArgb(0, (picture.ChromaKey.R - tolerance >= 0) ? (picture.ChromaKey.R - tolerance) : 0, (picture.ChromaKey.G - tolerance >= 0) ? (picture.ChromaKey.G - tolerance) : 0, (picture.ChromaKey.B - tolerance >= 0) ? (picture.ChromaKey.B - tolerance) : 0);
					Color highColor = Color.FromArgb(0, (picture.ChromaKey.R + tolerance <= 255) ? (picture.ChromaKey.R + tolerance) : 255, (picture.ChromaKey.G + tolerance <= 255) ? (picture.ChromaKey.G + tolerance) : 255, (picture.ChromaKey.B + tolerance <= 255) ? (picture.ChromaKey.B + tolerance) : 255);
					keyAttributes.SetColorKey(lowColor, highColor);
					keyedGraphics.DrawImage(image, new Rectangle(0, 0, keyedBitmap.Width, keyedBitmap.Height), 0, 0, keyedBitmap.Width, keyedBitmap.Height, GraphicsUnit.Pixel, keyAttributes);
					keyAttributes.Dispose();
				}
				// The picture's own Image is never disposed here; only intermediate images are.
				if (image != picture.Image)
				{
					image.Dispose();
				}
				image = keyedBitmap;
			}
			catch (OutOfMemoryException)
			{
				return new Bitmap(image);
			}
		}
		// Only values in [0, 100) apply. Matrix33 multiplies alpha, so an AlphaModFix of 40 keeps
		// 40% of each pixel's alpha.
		if (picture.AlphaModFix >= 0f && (double)picture.AlphaModFix < 100.0)
		{
			try
			{
				float opacity = picture.AlphaModFix / 100f;
				ImageAttributes alphaAttributes = new ImageAttributes();
				alphaAttributes.ClearColorMatrix();
				ColorMatrix colorMatrix = new ColorMatrix();
				colorMatrix.Matrix33 = opacity;
				alphaAttributes.SetColorMatrix(colorMatrix);
				Bitmap alphaBitmap = new Bitmap(image.Width, image.Height);
				BitmapUtil.smethod_5(alphaBitmap, image.HorizontalResolution, image.VerticalResolution);
				using (Graphics alphaGraphics = Graphics.FromImage(alphaBitmap))
				{
					alphaGraphics.DrawImage(image, new Rectangle(0, 0, alphaBitmap.Width, alphaBitmap.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, alphaAttributes);
				}
				alphaAttributes.Dispose();
				if (image != picture.Image)
				{
					image.Dispose();
				}
				image = alphaBitmap;
			}
			catch (OutOfMemoryException)
			{
				return new Bitmap(image);
			}
		}
		if (picture.Brightness != 0f || picture.Contrast != 0f)
		{
			try
			{
				// The color matrix multiplies each channel by contrast and then adds brightness,
				// with channels in 0..1. Example: Brightness 20 and Contrast 50 turn a channel of
				// 0.4 into 0.4×1.5+0.2 = 0.8.
				float brightness = picture.Brightness / 100f;
				float contrast = (picture.Contrast == 0f) ? 1f : (1f + picture.Contrast / 100f);
				float[][] brightnessMatrix = new float[5][]
				{
					new float[5]
					{
						1f,
						0f,
						0f,
						0f,
						0f
					},
					new float[5]
					{
						0f,
						1f,
						0f,
						0f,
						0f
					},
					new float[5]
					{
						0f,
						0f,
						1f,
						0f,
						0f
					},
					new float[5]
					{
						0f,
						0f,
						0f,
						1f,
						0f
					},
					new float[5]
					{
						brightness,
						brightness,
						brightness,
						0f,
						1f
					}
				};
				float[][] contrastMatrix = new float[5][]
				{
					new float[5]
					{
						contrast,
						0f,
						0f,
						0f,
						0f
					},
					new float[5]
					{
						0f,
						contrast,
						0f,
						0f,
						0f
					},
					new float[5]
					{
						0f,
						0f,
						contrast,
						0f,
						0f
					},
					new float[5]
					{
						0f,
						0f,
						0f,
						1f,
						0f
					},
					new float[5]
					{
						0f,
						0f,
						0f,
						0f,
						1f
					}
				};
				float[][] combinedMatrix = new float[5][]
				{
					new float[5]
					{
						contrast,
						0f,
						0f,
						0f,
						0f
					},
					new float[5]
					{
						0f,
						contrast,
						0f,
						0f,
						0f
					},
					new float[5]
					{
						0f,
						0f,
						contrast,
						0f,
						0f
					},
					new float[5]
					{
						0f,
						0f,
						0f,
						1f,
						0f
					},
					new float[5]
					{
						brightness,
						brightness,
						brightness,
						0f,
						1f
					}
				};
				// Both values nonzero selects the combined matrix, only Contrast nonzero selects
				// contrastMatrix, and only Brightness nonzero selects brightnessMatrix.
				float[][] newColorMatrix = (picture.Brightness != 0f && picture.Contrast != 0f) ? combinedMatrix : ((picture.Brightness == 0f) ? contrastMatrix : brightnessMatrix);
				ImageAttributes adjustAttributes = new ImageAttributes();
				adjustAttributes.ClearColorMatrix();
				adjustAttributes.SetColorMatrix(new ColorMatrix(newColorMatrix));
				Bitmap adjustedBitmap = new Bitmap(image.Width, image.Height);
				BitmapUtil.smethod_5(adjustedBitmap, image.HorizontalResolution, image.VerticalResolution);
				using (Graphics adjustGraphics = Graphics.FromImage(adjustedBitmap))
				{
					// Clearing to white makes transparent areas come out white after the
					// adjustment.
					adjustGraphics.Clear(Color.White);
					adjustGraphics.DrawImage(image, new Rectangle(0, 0, adjustedBitmap.Width, adjustedBitmap.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, adjustAttributes);
				}
				adjustAttributes.Dispose();
				if (image != picture.Image)
				{
					image.Dispose();
				}
				image = adjustedBitmap;
			}
			catch (OutOfMemoryException)
			{
				return new Bitmap(image);
			}
		}
		if (picture.Color != 0)
		{
			try
			{
				// Color values outside these three cases leave the image unchanged.
				switch (picture.Color)
				{
				case PictureColor.Grayscale:
					image = ToGrayscale(image);
					break;
				case PictureColor.BlackAndWhite:
					image = ToBlackAndWhite(image);
					break;
				case PictureColor.Washout:
					image = ToWashout(image);
					break;
				}
			}
			catch (OutOfMemoryException)
			{
				return new Bitmap(image);
			}
		}
		// LimitResolution may dispose the image passed to it and return a new one.
		if (method_161())
		{
			return LimitResolution(image, maxWidth, maxHeight);
		}
		return image;
	}

	/// <summary>
	/// Returns null for a null image and a full copy for an empty region. When method_7 returns
	/// true, the region is drawn into a new bitmap at the image's resolution, and running out of
	/// memory yields a full copy instead. Otherwise Bitmap.Clone keeps the pixel format.
	/// </summary>
	private Bitmap CloneRegion(RectangleF region, Image image)
	{
		if (image == null)
		{
			return null;
		}
		if (region.IsEmpty)
		{
			return new Bitmap(image);
		}
		if (method_7())
		{
			RectangleF destRect;
			Bitmap bitmap;
			Bitmap result;
			try
			{
				destRect = new RectangleF(new PointF(0f, 0f), region.Size);
				bitmap = new Bitmap((int)destRect.Width, (int)destRect.Height);
				BitmapUtil.smethod_5(bitmap, image.HorizontalResolution, image.VerticalResolution);
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					graphics.DrawImage(image, destRect, region, GraphicsUnit.Pixel);
					graphics.Dispose();
				}
				result = bitmap;
			}
			catch (OutOfMemoryException)
			{
				result = new Bitmap(image);
			}
			return result;
		}
		return (image as Bitmap).Clone(region, image.PixelFormat);
	}

	private bool NeedsProcessing(DocPicture picture)
	{
		// Returns true when any stage after cropping in RenderPicture would change the image: a
		// chroma key, an opacity in [0, 100), a brightness or contrast, or a nonzero Color.
		if (picture.ChromaKey.IsEmpty && ((!(picture.AlphaModFix >= 0f) || !((double)picture.AlphaModFix < 100.0)) && picture.Brightness == 0f && picture.Contrast == 0f) && picture.Color == 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Redraws the source into a new 24bpp RGB bitmap with the same resolution and disposes the
	/// source.
	/// </summary>
	private Bitmap ToArgbBitmap(Bitmap source)
	{
		Bitmap bitmap = new Bitmap(source.Width, source.Height, PixelFormat.Format24bppRgb);
		BitmapUtil.smethod_5(bitmap, source.HorizontalResolution, source.VerticalResolution);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			graphics.CompositingQuality = CompositingQuality.HighQuality;
			graphics.SmoothingMode = SmoothingMode.HighQuality;
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			Rectangle srcRect = new Rectangle(0, 0, source.Width, source.Height);
			graphics.DrawImage(source, srcRect);
		}
		source.Dispose();
		return bitmap;
	}

	/// <summary>
	/// Works in two stages. First, bitmaps above 300 dpi on either axis are resampled to 300 dpi;
	/// for example, 3000x1500 at 600 dpi becomes 1500x750, and the source is disposed. Second, if
	/// the image exceeds maxWidth×6.25 or maxHeight×6.25 in pixels, it is redrawn to exactly those
	/// dimensions.
	/// </summary>
	internal Image LimitResolution(Image source, float maxWidth, float maxHeight)
	{
		Image image = source;
		if (source is Bitmap && (source.HorizontalResolution > 300f || source.VerticalResolution > 300f))
		{
			int width = (int)Math.Round((double)((float)source.Width * (300f / source.HorizontalResolution)));
			int height = (int)Math.Round((double)((float)source.Height * (300f / source.VerticalResolution)));
			Bitmap resampled = new Bitmap(width, height);
			resampled.SetResolution(300f, 300f);
			using (Graphics graphics = Graphics.FromImage(resampled))
			{
				graphics.DrawImage(source, new RectangleF(0f, 0f, (float)width, (float)height));
			}
			source.Dispose();
			source = null;
			image = resampled;
		}
		// The image is returned as is only when both its width and its height are within their
		// limits.
		if (!((double)maxWidth * 6.25 < (double)image.Width) && (double)maxHeight * 6.25 >= (double)image.Height)
		{
			return image;
		}
		// Both sides are set to their limits even when only one was exceeded, so the aspect ratio
		// is not kept. Example: the limits 625x500 turn 1500x750 into 625x500.
		int limitedWidth = (int)Math.Round((double)maxWidth * 6.25);
		int limitedHeight = (int)Math.Round((double)maxHeight * 6.25);
		Bitmap limited = new Bitmap(limitedWidth, limitedHeight);
		BitmapUtil.smethod_5(limited, image.HorizontalResolution, image.VerticalResolution);
		using (Graphics limitedGraphics = Graphics.FromImage(limited))
		{
			limitedGraphics.DrawImage(image, new RectangleF(0f, 0f, (float)limitedWidth, (float)limitedHeight));
		}
		image.Dispose();
		image = null;
		return limited;
	}

	private Image ToBlackAndWhite(Image image)
	{
		// Weights the channels into luminance, then SetThreshold(0.5) pushes each channel to full
		// or to zero over a white background. Example: pure red gives 0.299, which is below 0.5,
		// so the pixel turns black. The input image is not disposed.
		Bitmap bitmap = new Bitmap(image.Width, image.Height);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			graphics.Clear(Color.White);
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			ColorMatrix newColorMatrix = new ColorMatrix(new float[5][]
			{
				new float[5]
				{
					0.299f,
					0.299f,
					0.299f,
					0f,
					0f
				},
				new float[5]
				{
					0.587f,
					0.587f,
					0.587f,
					0f,
					0f
				},
				new float[5]
				{
					0.114f,
					0.114f,
					0.114f,
					0f,
					0f
				},
				new float[5]
				{
					0f,
					0f,
					0f,
					1f,
					0f
				},
				new float[5]
				{
					0f,
					0f,
					0f,
					0f,
					1f
				}
			});
			ImageAttributes imageAttributes = new ImageAttributes();
			imageAttributes.ClearColorMatrix();
			imageAttributes.SetColorMatrix(newColorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
			imageAttributes.SetThreshold(0.5f, ColorAdjustType.Bitmap);
			graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
			graphics.Dispose();
			imageAttributes.Dispose();
		}
		return bitmap;
	}

	private Image ToGrayscale(Image image)
	{
		// Applies the same luminance weights with no threshold, so pure red becomes a gray of
		// about 76 out of 255. The input image is not disposed.
		Bitmap bitmap = new Bitmap(image.Width, image.Height);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			graphics.Clear(Color.White);
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			ColorMatrix newColorMatrix = new ColorMatrix(new float[5][]
			{
				new float[5]
				{
					0.299f,
					0.299f,
					0.299f,
					0f,
					0f
				},
				new float[5]
				{
					0.587f,
					0.587f,
					0.587f,
					0f,
					0f
				},
				new float[5]
				{
					0.114f,
					0.114f,
					0.114f,
					0f,
					0f
				},
				new float[5]
				{
					0f,
					0f,
					0f,
					1f,
					0f
				},
				new float[5]
				{
					0f,
					0f,
					0f,
					0f,
					1f
				}
			});
			ImageAttributes imageAttributes = new ImageAttributes();
			imageAttributes.ClearColorMatrix();
			imageAttributes.SetColorMatrix(newColorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
			graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
			graphics.Dispose();
			imageAttributes.Dispose();
		}
		return bitmap;
	}

	private Image ToWashout(Image image)
	{
		// Halving alpha over a white background moves each color halfway toward white; black
		// becomes a gray of about 128. The input image is not disposed.
		Bitmap bitmap = new Bitmap(image.Width, image.Height);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			graphics.Clear(Color.White);
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			ColorMatrix colorMatrix = new ColorMatrix();
			colorMatrix.Matrix33 = 0.5f;
			ImageAttributes imageAttributes = new ImageAttributes();
			imageAttributes.ClearColorMatrix();
			imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
			graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
			graphics.Dispose();
			imageAttributes.Dispose();
		}
		return bitmap;
	}

	/// <summary>
	/// Below 0.5 the contrast maps to a scale of 2×contrast (0.25 gives 0.5). From 0.5 to 0.99 the
	/// scale is 1+1.1·tan(π(c−0.5)), capped at 500 (0.75 gives 2.1). Above 0.99 the scale is 500.
	/// The offset is scale×(brightness−1)+brightness, so brightness 0.5 with scale 2.1 gives −0.55.
	/// </summary>
	internal ColorMatrix BuildAdjustmentMatrix(float contrast, float brightness)
	{
		float scale = (!(contrast < 0.5f)) ? ((!(contrast > 0.99f)) ? Math.Min((float)(1.1f * (float)Math.Tan(Math.PI * (float)(contrast - 0.5f))) + 1f, 500f) : 500f) : (2f * contrast);
		float offset = (float)(scale * (float)(brightness - 1f)) + brightness;
		return new ColorMatrix(new float[5][]
		{
			new float[5]
			{
				scale,
				0f,
				0f,
				0f,
				0f
			},
			new float[5]
			{
				0f,
				scale,
				0f,
				0f,
				0f
			},
			new float[5]
			{
				0f,
				0f,
				scale,
				0f,
				0f
			},
			new float[5]
			{
				0f,
				0f,
				0f,
				1f,
				0f
			},
			new float[5]
			{
				offset,
				offset,
				offset,
				0f,
				1f
			}
		});
	}

	/// <summary>
	/// Computes result[row][j] = Σ right[row][m]·left[m][j], which is right×left in standard
	/// notation. Applied to a row-vector color, this runs right's transform first and then left's.
	/// </summary>
	private float[][] MultiplyMatrices(float[][] left, float[][] right)
	{
		float[][] result = new float[5][];
		for (int i = 0; i < 5; i++)
		{
			result[i] = new float[5];
		}
		int size = 5;
		float[] column = new float[5];
		for (int j = 0; j < 5; j++)
		{
			for (int k = 0; k < 5; k++)
			{
				column[k] = left[k][j];
			}
			for (int row = 0; row < 5; row++)
			{
				float[] rowValues = right[row];
				float sum = 0f;
				for (int m = 0; m < size; m++)
				{
					sum += rowValues[m] * column[m];
				}
				result[row][j] = sum;
			}
		}
		return result;
	}

	/// <summary>
	/// Passes everything on to method_287 along with the options from DefaultOptions.smethod_0().
	/// </summary>
	internal void DrawTextRun(string text, CharacterFormat characterFormat, ParagraphFormat paragraphFormat, RectangleF bounds, float offset, sprㄶ context)
	{
		method_287(text, characterFormat, paragraphFormat, bounds, offset, context, DefaultOptions.smethod_0());
	}
}
