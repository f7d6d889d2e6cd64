/*
 * Renders merge fields, shapes and pictures for a paginated layout, and builds a processed bitmap
 * from a shape's image data. A merge field is drawn as one text run, or item by item when its text
 * items carry distinct formats, with the drawing bounds moving right by each measured width.
 * Shapes and pictures wrapped behind or in front of text are not drawn by these calls; the others
 * go to RenderShape2 or RenderPicture. CreateShapeImage returns an image only when the shape has
 * non-zero crop margins. Its steps run in order: downscale or rescale, RGB conversion, crop,
 * chroma key, then brightness and contrast.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Fields.Shapes.Charts;
using WelriTec.Fields.Shapes.SmartArt;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Utilities;

using System;
using System.Drawing;
using System.Drawing.Imaging;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
	/// <summary>
	/// Builds the display text first. Converted text is used when the merge-field event converted
	/// it; otherwise Value or Text is used, wrapped in TextBefore and TextAfter and passed through
	/// FormatText.
	/// </summary>
	internal void RenderMergeField(MergeField mergeField, LayoutBlock node)
	{
		string text;

		if (mergeField.IsToTextOfMergeFieldEvent && mergeField.ConvertedToText && !string.IsNullOrEmpty(mergeField.Text))
		{
			text = string.Concat(mergeField.TextBefore, mergeField.Text, mergeField.TextAfter);
		}
		else
		{
			// An empty Value, or a node owned by a TextSegment, falls back to the field's Text.
			if (mergeField.Value == string.Empty || node.Owner() is TextSegment)
			{
				text = mergeField.Text;
			}
			else
			{
				text = mergeField.Value;
			}

			text = string.Concat(mergeField.TextBefore, text, mergeField.TextAfter);
			text = mergeField.FormatText(text);
		}

		CharacterFormat characterFormat = mergeField.CharacterFormat;
		ParagraphFormat paragraphFormat = mergeField.OwnerParagraph.Format;
		SelectedRange = mergeField;
		RectangleF bounds = node.Bounds();
		// Starts as null, and the first += treats null as an empty string. The joined item texts
		// plus TextBefore and TextAfter are later compared with the display text.
		string itemsText = null;
		int itemCount = mergeField.TextItems.Count;

		for (int i = 0; i < itemCount; i++)
		{
			if (i == 0)
			{
				itemsText += mergeField.TextBefore;
			}

			itemsText += (mergeField.TextItems[i] as TextRange).Text;
			if (i == itemCount - 1)
			{
				itemsText += mergeField.TextAfter;
			}
		}

		// The field is drawn as one run when it has at most one item, when the first two items
		// share the same CharacterFormat instance, or when the joined items differ from the
		// display text. Only the first two items' formats are compared.
		if (mergeField.TextItems.Count <= 1
			|| object.ReferenceEquals((mergeField.TextItems[0] as TextRange).CharacterFormat, (mergeField.TextItems[1] as TextRange).CharacterFormat)
			|| itemsText != text)
		{
			RenderTextRange(mergeField, node, text);
			return;
		}

		int count = mergeField.TextItems.Count;
		// Each item is drawn at the current bounds, and drawing stops once the remaining width or
		// height reaches zero.
		for (int i = 0; i < count; i++)
		{
			if (bounds.Width <= 0f || bounds.Height <= 0f)
			{
				return;
			}

			SelectedRange = mergeField.TextItems[i] as TextRange;
			string itemText;
			// Uses the same Value-or-Text choice as above, but per item. TextBefore is prepended
			// only to the first item and TextAfter is appended only to the last.
			if (mergeField.Value == string.Empty || node.Owner() is TextSegment)
			{
				itemText = SelectedRange.Text;
			}
			else
			{
				itemText = mergeField.Value;
			}

			characterFormat = SelectedRange.CharacterFormat;
			if (i == 0)
			{
				itemText = string.Concat(mergeField.TextBefore, itemText);
			}

			if (i == count - 1)
			{
				itemText += mergeField.TextAfter;
			}

			SizeF size;
			// The measuring route depends on GetUsePsConversion: the resolved default font or the
			// range's own font.
			if (GetUsePsConversion())
			{
				size = MeasureText(itemText, ResolveDefaultFont(SelectedRange.CharacterFormat), CreateStringFormat(SelectedRange.CharacterFormat));
			}
			else
			{
				size = MeasureFormattedText(itemText, SelectedRange.CharacterFormat.Font, CreateStringFormat(SelectedRange.CharacterFormat));
			}

			DrawText(itemText, characterFormat, paragraphFormat, bounds, node.Bounds().Width, new RenderState
			{
				erw = WelriTec.Rendering.DrawingTextDirection.Horizontal
			});
			// Moves the bounds past the drawn item. For example, with width 100 and an item
			// measuring 40, the next item starts 40 to the right with width 60.
			bounds.X += size.Width;
			bounds.Width -= size.Width;
		}
	}

	internal void RenderShape(ShapeObject shape, LayoutBlock node)
	{
		if (shape == null)
		{
			return;
		}

		// Only wrapping styles other than Behind and InFrontOfText reach RenderShape2.
		if (shape.TextWrappingStyle != TextWrappingStyle.Behind)
		{
			if (shape.TextWrappingStyle != TextWrappingStyle.InFrontOfText)
			{
				RenderShape2(shape, node);
			}
		}
	}

	internal void RenderPicture2(DocPicture picture, LayoutBlock node, bool flag)
	{
		if (picture != null)
		{
			if (picture.TextWrappingStyleEx != TextWrappingStyle.Behind)
			{
				if (picture.TextWrappingStyleEx != TextWrappingStyle.InFrontOfText)
				{
					RenderPicture(picture, node, flag);
				}
			}
		}
	}

	/// <summary>
	/// Size comes straight from the shape's Width and Height, with no scaling applied.
	/// </summary>
	internal SizeF MeasureShape(ShapeObject shape)
	{
		float width = (float)shape.Width;
		float height = (float)shape.Height;
		return new SizeF(width, height);
	}

	private System.Drawing.Image CreateShapeImage(ShapeObject shape)
	{
		// Compared below against the image's pixel format; a matching bitmap is cloned to 24-bit
		// RGB.
		const PixelFormat Cmyk32bppPixelFormat = (PixelFormat)8207;

		// All processing requires non-zero crop margins; otherwise the method returns null.
		if (!RectInsets.IsNullOrZero(shape.ImageData.GetCropMargins()))
		{
			System.Drawing.Image image = shape.ImageData.Image;
			// Captured before metafile preparation. Any format whose lowercase name contains "1",
			// such as 1bpp or 16bpp formats, is never downscaled.
			string pixelFormatName = image.PixelFormat.ToString().ToLowerInvariant();
			float resolution = image.HorizontalResolution;
			if (image is Metafile)
			{
				image = PrepareImage(image);
			}

			float scale = 1f;
			if (image != null && (image.Width > 5000 || image.Height > 5000) && !pixelFormatName.Contains("1"))
			{
				// Keeps the aspect ratio within 5000 pixels. For example, a 10000x4000 image gives
				// scale min(0.5, 1.25) = 0.5 and becomes 5000x2000.
				scale = (float)Math.Min(5000f / image.Width, 5000f / image.Height);
				image = ScaleImage(image, image.Width * scale, image.Height * scale);
			}
			else if (resolution != image.HorizontalResolution)
			{
				// When preparation changed the resolution, the ratio is rounded to one decimal;
				// for example, 96 to 192 dpi gives 2.0.
				scale = (float)Math.Round((double)(image.HorizontalResolution / resolution), 1);
			}

			if (image is Bitmap && image.PixelFormat == Cmyk32bppPixelFormat)
			{
				Bitmap cmykBitmap = image as Bitmap;
				System.Drawing.RectangleF fullBounds = new System.Drawing.RectangleF(PointF.Empty, image.Size);
				try
				{
					image = cmykBitmap.Clone(fullBounds, PixelFormat.Format24bppRgb);
				}
				catch (OutOfMemoryException)
				{
					return null;
				}
			}

			// Crop margins are applied to the full pixel bounds and then multiplied by the same
			// scale, so they map onto a resized image. Coordinates are truncated to integers; for
			// example, X 101 at scale 0.5 becomes 50.
			if (!RectInsets.IsNullOrZero(shape.ImageData.GetCropMargins()) && image is Bitmap)
			{
				Bitmap original = image as Bitmap;
				GraphicsUnit unit = GraphicsUnit.Pixel;
				System.Drawing.RectangleF cropBounds = image.GetBounds(ref unit);
				cropBounds = shape.ImageData.GetCropMargins().ApplyTo(cropBounds);
				if (scale > 0f && scale != 1f)
				{
					cropBounds = new System.Drawing.RectangleF((int)(cropBounds.X * scale), (int)(cropBounds.Y * scale), (int)(cropBounds.Width * scale), (int)(cropBounds.Height * scale));
				}

				try
				{
					image = original.Clone(cropBounds, image.PixelFormat);

					// An 8bpp indexed crop is redrawn onto a 24bpp RGB bitmap with the same
					// resolution.
					if (image != null && image.PixelFormat == PixelFormat.Format8bppIndexed && (image is Bitmap))
					{
						try
						{
							Bitmap converted = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb);
							converted.SetResolution(image.HorizontalResolution, image.VerticalResolution);
							using (Graphics graphics = Graphics.FromImage(converted))
							{
								graphics.DrawImageUnscaled(image, 0, 0);
							}

							image = converted;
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

			Color chromaKey = shape.ImageData.ChromaKey;
			if (!chromaKey.IsEmpty)
			{
				try
				{
					Bitmap keyedBitmap = new Bitmap(image.Width, image.Height);
					using (Graphics graphics2 = Graphics.FromImage(keyedBitmap))
					{
						// The key covers each channel ±24, clamped to 0..255. For example, R=10
						// gives 0..34 and R=240 gives 216..255; pixels in range are drawn
						// transparent.
						int tolerance = 24;
						ImageAttributes imageAttributes = new ImageAttributes();
						int lowRed = ((chromaKey.R - tolerance >= 0) ? (chromaKey.R - tolerance) : 0);
						int lowGreen = ((chromaKey.G - tolerance >= 0) ? (chromaKey.G - tolerance) : 0);
						int lowBlue = ((chromaKey.B - tolerance >= 0) ? (chromaKey.B - tolerance) : 0);
						Color low = Color.FromArgb(0, lowRed, lowGreen, lowBlue);
						int highRed = ((chromaKey.R + tolerance <= 255) ? (chromaKey.R + tolerance) : 255);
						int highGreen = ((chromaKey.G + tolerance <= 255) ? (chromaKey.G + tolerance) : 255);
						int highBlue = ((chromaKey.B + tolerance <= 255) ? (chromaKey.B + tolerance) : 255);
						Color high = Color.FromArgb(0, highRed, highGreen, highBlue);
						imageAttributes.SetColorKey(low, high);
						graphics2.DrawImage(image, new Rectangle(0, 0, keyedBitmap.Width, keyedBitmap.Height), 0, 0, keyedBitmap.Width, keyedBitmap.Height, GraphicsUnit.Pixel, imageAttributes);
						imageAttributes.Dispose();
					}

					// An intermediate image is disposed, but the shape's own ImageData.Image is
					// left intact.
					if (image != shape.ImageData.Image)
					{
						image.Dispose();
					}
					image = keyedBitmap;
				}
				catch (OutOfMemoryException)
				{
					return null;
				}
			}

			if (shape.ImageData.Brightness != 0f || shape.ImageData.Contrast != 0f)
			{
				try
				{
					// Percentages become matrix terms. Brightness 50 adds 0.5 to each RGB channel
					// through the translation row, and contrast 20 multiplies channels by 1.2.
					// Zero contrast keeps the multiplier at 1.
					float brightness = shape.ImageData.Brightness / 100f;
					float contrast = ((shape.ImageData.Contrast != 0f) ? (1f + shape.ImageData.Contrast / 100f) : 1f);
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
					// Zero brightness selects the contrast-only matrix; a non-zero value for both
					// selects the combined matrix; otherwise the brightness-only matrix is used.
					float[][] matrix = ((shape.ImageData.Brightness == 0f) ? contrastMatrix : ((shape.ImageData.Contrast != 0f) ? combinedMatrix : brightnessMatrix));
					ImageAttributes imageAttributes2 = new ImageAttributes();
					imageAttributes2.ClearColorMatrix();
					imageAttributes2.SetColorMatrix(new ColorMatrix(matrix));
					Bitmap adjustedBitmap = new Bitmap(image.Width, image.Height);
					using (Graphics graphics3 = Graphics.FromImage(adjustedBitmap))
					{
						// The white fill shows through transparent pixels, so keyed areas end up
						// white after adjustment.
						graphics3.Clear(Color.White);
						graphics3.DrawImage(image, new Rectangle(0, 0, adjustedBitmap.Width, adjustedBitmap.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes2);
					}

					imageAttributes2.Dispose();
					if (image != shape.ImageData.Image)
					{
						image.Dispose();
					}
					image = adjustedBitmap;
				}
				catch (OutOfMemoryException)
				{
					// On memory failure here, a copy of the unadjusted image is returned instead
					// of null.
					return new Bitmap(image);
				}
			}

			return image;
		}

		return null;
	}
}
