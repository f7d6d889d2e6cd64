/*
 * Produces effect-adjusted copies of a DocPicture's image with GDI+. ApplyPictureEffects moves the
 * image through a fixed chain: metafile resampling, downscaling of very large images, CMYK-to-RGB
 * conversion, cropping, chroma keying, fixed transparency, brightness and contrast, and finally
 * one color mode handled by ApplyGrayscale, ApplyBlackAndWhite or ApplyWashout. Each stage that
 * runs replaces the working image with its result, so later stages see earlier effects. If a stage
 * runs out of memory, a copy of the working image as it stood before that stage is returned and
 * the remaining stages are skipped. DrawScaled is a standalone helper that redraws an image to
 * fill a given size.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentPainter : DocumentLayouter, IDisposable
{
	private Image DrawScaled(Image source, RectangleF bounds)
	{
		// All-zero bounds yield null, so callers must handle a null result.
		if (bounds == RectangleF.Empty)
		{
			return null;
		}
		// Sizes are truncated, not rounded: bounds of 120.7 x 40.2 give a 120 x 40 bitmap.
		Image image = new Bitmap((int)bounds.Width, (int)bounds.Height);
		Graphics graphics = Graphics.FromImage(image);
		try
		{
			// Only the size of bounds is used: the whole source is stretched to fill the new
			// bitmap from its origin, and the bounds position is ignored.
			graphics.DrawImage(source, new RectangleF(new PointF(0f, 0f), bounds.Size));
		}
		finally
		{
			if (graphics != null)
			{
				((IDisposable)graphics).Dispose();
			}
		}
		return image;
	}

	private Image ApplyPictureEffects(DocPicture picture)
	{
		// Bitmaps whose pixel format equals this value are cloned to 24bpp RGB further down.
		const System.Drawing.Imaging.PixelFormat cmykFormat = (System.Drawing.Imaging.PixelFormat)0x200F;
		Image image = picture.Image;
		// The format name is taken before any resampling, so the check below tests the picture's
		// original format.
		string text = image.PixelFormat.ToString().ToLowerInvariant();
		// Kept so that a resolution change caused by resampling can be detected and turned into a
		// scale factor for the crop rectangle.
		float horizontalResolution = image.HorizontalResolution;
		if (image is Metafile)
		{
			image = this.ResampleToResolution(image);
		}
		float scale = 1f;
		// Either side over 5000 pixels shrinks the image to fit within 5000 while keeping its
		// aspect ratio, e.g. 10000 x 4000 gives min(0.5, 1.25) = 0.5 and a 5000 x 2000 result.
		if (image != null && (image.Width > 5000 || image.Height > 5000) && !text.Contains("dpblackandwhite"))
		{
			scale = (float)Math.Min(5000f / (float)image.Width, 5000f / (float)image.Height);
			image = this.ScaleImage(image, (float)image.Width * scale, (float)image.Height * scale);
		}
		else if (horizontalResolution != image.HorizontalResolution)
		{
			// The resolution ratio is rounded to one decimal, e.g. 96 dpi resampled to 300 dpi
			// gives 3.125, stored as 3.1.
			scale = (float)Math.Round((double)(image.HorizontalResolution / horizontalResolution), 1);
		}
		if (image != null && image is Bitmap && image.PixelFormat == cmykFormat)
		{
			Bitmap cmykBitmap = image as Bitmap;
			RectangleF fullBounds = new RectangleF(PointF.Empty, image.Size);
			try
			{
				image = cmykBitmap.Clone(fullBounds, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
			}
			catch (OutOfMemoryException)
			{
				// The CMYK stage failed, so a copy of the image before conversion is returned.
				return new Bitmap(image);
			}
		}
		if (picture.IsCrop && picture.IsPositivelyCrop && image is Bitmap)
		{
			Bitmap cropSource = image as Bitmap;
			// The crop rectangle is in the picture's original pixels, so it is scaled by the same
			// factor as the image.
			RectangleF cropRectangle = (RectangleF)picture.CropRectangle;
			if (scale > 0f && scale != 1f)
			{
				// Each value is truncated after scaling: with scale 0.5, (101, 50, 300, 201)
				// becomes (50, 25, 150, 100).
				cropRectangle = new RectangleF((float)((int)(cropRectangle.X * scale)), (float)((int)(cropRectangle.Y * scale)), (float)((int)(cropRectangle.Width * scale)), (float)((int)(cropRectangle.Height * scale)));
			}
			try
			{
				image = cropSource.Clone(cropRectangle, image.PixelFormat);
				// An 8bpp indexed crop result is redrawn unscaled into a new 24bpp RGB bitmap, so
				// no indexed image leaves this stage.
				if (image != null && image is Bitmap && image.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
				{
					Bitmap bitmap = new Bitmap(image.Width, image.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
					Graphics graphics = Graphics.FromImage(bitmap);
					try
					{
						graphics.DrawImageUnscaled(image, 0, 0);
						graphics.Dispose();
					}
					finally
					{
						if (graphics != null)
						{
							((IDisposable)graphics).Dispose();
						}
					}
					image = bitmap;
				}
			}
			catch (OutOfMemoryException)
			{
				return new Bitmap(image);
			}
		}
		if (!picture.Chromakey.IsEmpty)
		{
			// Each channel of the key color gets a range of plus or minus 24, clamped to 0..255.
			int tolerance = 24;
			try
			{
				Bitmap img = new Bitmap(image.Width, image.Height);
				Graphics graphics2 = Graphics.FromImage(img);
				try
				{
					ImageAttributes imageAttributes = new ImageAttributes();
					// For a key of (250, 10, 128), the low bound is (226, 0, 104) and the high
					// bound, built on the next line, is (255, 34, 152).
					Color color2 = Color.FromArgb(0, (picture.Chromakey.R - tolerance >= 0) ? (picture.Chromakey.R - tolerance) : 0, (picture.Chromakey.G - tolerance >= 0) ? (picture.Chromakey.G - tolerance) : 0, (picture.Chromakey.B - tolerance >= 0) ? (picture.Chromakey.B - tolerance) : 0);
					Color color3 = Color.FromArgb(0, (picture.Chromakey.R + tolerance <= 255) ? (picture.Chromakey.R + tolerance) : 255, (picture.Chromakey.G + tolerance <= 255) ? (picture.Chromakey.G + tolerance) : 255, (picture.Chromakey.B + tolerance <= 255) ? (picture.Chromakey.B + tolerance) : 255);
					imageAttributes.SetColorKey(color2, color3);
					// Pixels whose colors fall inside the key range are left out of the drawing,
					// so they stay transparent in the new bitmap.
					graphics2.DrawImage(image, new Rectangle(0, 0, img.Width, img.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, imageAttributes);
					graphics2.Dispose();
					imageAttributes.Dispose();
				}
				finally
				{
					if (graphics2 != null)
					{
						((IDisposable)graphics2).Dispose();
					}
				}
				image = img;
			}
			catch (OutOfMemoryException)
			{
				return new Bitmap(image);
			}
		}
		// A value from 0 up to, but not including, 100 is a percentage of opacity. Values of 100
		// or more, or below 0, skip this stage.
		if (picture.AlphaModFix >= 0f && picture.AlphaModFix < 100f)
		{
			try
			{
				float alpha = picture.AlphaModFix / 100f;
				ImageAttributes imageAttributes2 = new ImageAttributes();
				imageAttributes2.ClearColorMatrix();
				ColorMatrix colorMatrix = new ColorMatrix();
				// Matrix33 scales only the alpha channel, so 40 becomes 0.4 and every pixel keeps
				// 40 percent of its opacity.
				colorMatrix.Matrix33 = alpha;
				imageAttributes2.SetColorMatrix(colorMatrix);
				Bitmap bitmap2 = new Bitmap(image.Width, image.Height);
				Graphics graphics3 = Graphics.FromImage(bitmap2);
				try
				{
					graphics3.DrawImage(image, new Rectangle(0, 0, bitmap2.Width, bitmap2.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes2);
					graphics3.Dispose();
				}
				finally
				{
					if (graphics3 != null)
					{
						((IDisposable)graphics3).Dispose();
					}
				}
				imageAttributes2.Dispose();
				image = bitmap2;
			}
			catch (OutOfMemoryException)
			{
				return new Bitmap(image);
			}
		}
		if (picture.Contrast != 0f || picture.Brightness != 0f)
		{
			try
			{
				// Brightness is added to each RGB channel on a 0–1 scale, and contrast multiplies
				// each channel. For example, brightness 20 adds 0.2, and contrast 50 gives a
				// factor of 1.5.
				float brightness = picture.Brightness / 100f;
				float contrast = (picture.Contrast == 0f) ? 1f : (1f + picture.Contrast / 100f);
				float[][] brightnessMatrix = new float[][]
				{
					new float[]
					{
						1f,
						0f,
						0f,
						0f,
						0f
					},
					new float[]
					{
						0f,
						1f,
						0f,
						0f,
						0f
					},
					new float[]
					{
						0f,
						0f,
						1f,
						0f,
						0f
					},
					new float[]
					{
						0f,
						0f,
						0f,
						1f,
						0f
					},
					new float[]
					{
						brightness,
						brightness,
						brightness,
						0f,
						1f
					}
				};
				float[][] contrastMatrix = new float[][]
				{
					new float[]
					{
						contrast,
						0f,
						0f,
						0f,
						0f
					},
					new float[]
					{
						0f,
						contrast,
						0f,
						0f,
						0f
					},
					new float[]
					{
						0f,
						0f,
						contrast,
						0f,
						0f
					},
					new float[]
					{
						0f,
						0f,
						0f,
						1f,
						0f
					},
					new float[]
					{
						0f,
						0f,
						0f,
						0f,
						1f
					}
				};
				// Contrast and brightness together: channels are scaled first and then offset,
				// e.g. 0.4 * 1.5 + 0.2 = 0.8.
				float[][] combinedMatrix = new float[][]
				{
					new float[]
					{
						contrast,
						0f,
						0f,
						0f,
						0f
					},
					new float[]
					{
						0f,
						contrast,
						0f,
						0f,
						0f
					},
					new float[]
					{
						0f,
						0f,
						contrast,
						0f,
						0f
					},
					new float[]
					{
						0f,
						0f,
						0f,
						1f,
						0f
					},
					new float[]
					{
						brightness,
						brightness,
						brightness,
						0f,
						1f
					}
				};
				float[][] newColorMatrix;
				// Only contrast uses contrastMatrix, both settings use combinedMatrix, and only
				// brightness uses brightnessMatrix.
				if (picture.Brightness == 0f)
				{
					newColorMatrix = contrastMatrix;
				}
				else if (picture.Contrast != 0f)
				{
					newColorMatrix = combinedMatrix;
				}
				else
				{
					newColorMatrix = brightnessMatrix;
				}
				ImageAttributes imageAttributes4 = new ImageAttributes();
				imageAttributes4.ClearColorMatrix();
				imageAttributes4.SetColorMatrix(new ColorMatrix(newColorMatrix));
				Bitmap bitmap4 = new Bitmap(image.Width, image.Height);
				Graphics graphics5 = Graphics.FromImage(bitmap4);
				try
				{
					// The white fill flattens any transparency from earlier stages, so keyed or
					// faded pixels end up white or blended toward white.
					graphics5.Clear(Color.White);
					graphics5.DrawImage(image, new Rectangle(0, 0, bitmap4.Width, bitmap4.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes4);
					graphics5.Dispose();
				}
				finally
				{
					if (graphics5 != null)
					{
						((IDisposable)graphics5).Dispose();
					}
				}
				imageAttributes4.Dispose();
				image = bitmap4;
			}
			catch (OutOfMemoryException)
			{
				// On failure, the image as it was after the transparency stage is returned,
				// without brightness or contrast.
				return new Bitmap(image);
			}
		}
		try
		{
			PictureColor color = picture.Color;
			// Automatic and any value other than the three named modes leave the image unchanged.
			if (color != PictureColor.Automatic)
			{
				if (color != PictureColor.Grayscale)
				{
					if (color != PictureColor.BlackAndWhite)
					{
						if (color == PictureColor.Washout)
						{
							image = this.ApplyWashout(image);
						}
					}
					else
					{
						image = this.ApplyBlackAndWhite(image);
					}
				}
				else
				{
					image = this.ApplyGrayscale(image);
				}
			}
		}
		catch (OutOfMemoryException)
		{
			return new Bitmap(image);
		}
		return image;
	}

	private Image ApplyBlackAndWhite(Image source)
	{
		// Transparent source pixels end up white because the new bitmap is filled white before
		// drawing.
		Bitmap bitmap = new Bitmap(source.Width, source.Height);
		Graphics graphics = Graphics.FromImage(bitmap);
		try
		{
			graphics.Clear(Color.White);
			graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			// Each row is an input channel and each column an output channel, so every output
			// channel receives the same luminance 0.299 R + 0.587 G + 0.114 B.
			float[][] array = new float[][]
			{
				new float[]
				{
					0.299f,
					0.299f,
					0.299f,
					0f,
					0f
				},
				new float[]
				{
					0.587f,
					0.587f,
					0.587f,
					0f,
					0f
				},
				new float[]
				{
					0.114f,
					0.114f,
					0.114f,
					0f,
					0f
				},
				new float[]
				{
					0f,
					0f,
					0f,
					1f,
					0f
				},
				new float[]
				{
					0f,
					0f,
					0f,
					0f,
					1f
				}
			};
			float[][] newColorMatrix = array;
			ColorMatrix matrix = new ColorMatrix(newColorMatrix);
			ImageAttributes imageAttributes = new ImageAttributes();
			imageAttributes.ClearColorMatrix();
			imageAttributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
			// The threshold turns each channel into either 0 or full intensity: pure red has
			// luminance 0.299, which is below 0.5, so it becomes black, while pure green at 0.587
			// becomes white.
			imageAttributes.SetThreshold(0.5f, ColorAdjustType.Bitmap);
			graphics.DrawImage(source, new Rectangle(0, 0, source.Width, source.Height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, imageAttributes);
			graphics.Dispose();
			imageAttributes.Dispose();
		}
		finally
		{
			if (graphics != null)
			{
				((IDisposable)graphics).Dispose();
			}
		}
		return bitmap;
	}

	private Image ApplyGrayscale(Image source)
	{
		// Uses the same luminance matrix as ApplyBlackAndWhite but without a threshold, so shades
		// of gray are kept: pure green becomes a gray of about 0.587 intensity.
		Bitmap bitmap = new Bitmap(source.Width, source.Height);
		Graphics graphics = Graphics.FromImage(bitmap);
		try
		{
			graphics.Clear(Color.White);
			graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			float[][] array = new float[][]
			{
				new float[]
				{
					0.299f,
					0.299f,
					0.299f,
					0f,
					0f
				},
				new float[]
				{
					0.587f,
					0.587f,
					0.587f,
					0f,
					0f
				},
				new float[]
				{
					0.114f,
					0.114f,
					0.114f,
					0f,
					0f
				},
				new float[]
				{
					0f,
					0f,
					0f,
					1f,
					0f
				},
				new float[]
				{
					0f,
					0f,
					0f,
					0f,
					1f
				}
			};
			float[][] newColorMatrix = array;
			ColorMatrix matrix = new ColorMatrix(newColorMatrix);
			ImageAttributes imageAttributes = new ImageAttributes();
			imageAttributes.ClearColorMatrix();
			imageAttributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
			graphics.DrawImage(source, new Rectangle(0, 0, source.Width, source.Height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, imageAttributes);
			graphics.Dispose();
			imageAttributes.Dispose();
		}
		finally
		{
			if (graphics != null)
			{
				((IDisposable)graphics).Dispose();
			}
		}
		return bitmap;
	}

	private Image ApplyWashout(Image source)
	{
		// Washes out the image by halving every pixel's alpha over a white background, so each
		// color moves halfway toward white: black becomes a mid gray near 128.
		Bitmap bitmap = new Bitmap(source.Width, source.Height);
		Graphics graphics = Graphics.FromImage(bitmap);
		try
		{
			graphics.Clear(Color.White);
			graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			ColorMatrix colorMatrix = new ColorMatrix();
			colorMatrix.Matrix33 = 0.5f;
			ImageAttributes imageAttributes = new ImageAttributes();
			imageAttributes.ClearColorMatrix();
			imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
			graphics.DrawImage(source, new Rectangle(0, 0, source.Width, source.Height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, imageAttributes);
			graphics.Dispose();
			imageAttributes.Dispose();
		}
		finally
		{
			if (graphics != null)
			{
				((IDisposable)graphics).Dispose();
			}
		}
		return bitmap;
	}
}
