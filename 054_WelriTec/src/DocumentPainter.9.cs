/*
 * Paints inline document elements onto the shared Canvas, each placed inside its LayoutBlock's
 * bounds: symbols, hyperlinks, merge fields, pictures and shapes. Text-bearing elements first pick
 * a CharacterFormat and then hand the text to DrawTextRun, and hyperlink and merge-field drawing
 * set CurrentRange before they draw. Pictures and shapes wrapped in front of or behind text are
 * skipped here. Helpers build strings that fill a block's width by repeating a measured unit, and
 * rescale or crop bitmaps.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.CompoundFile.Doc;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Rendering;
using WelriTec;

internal partial class DocumentPainter : DocumentLayouter, IDisposable
{
	/// <summary>
	/// Measures one unit string and keeps a running width, appending while the total fits the
	/// block. With a unit width of 10 and a block width of 35, the totals go 10, 20, 30 with an
	/// append at each, then reach 40 and stop, giving three units.
	/// </summary>
	private void WrapTextInto(TextRange range, LayoutBlock block, StringFormat format, ref string text)
	{
		text = string.Empty;
		SizeF sizeF = MeasureText(ClipboardData.b("楹潧咱夲㥶㬸䵺⡼派络罂㥄㭆", 3), GetRunFont(range), format);
		float num = sizeF.Width;
		float total = num;
		while (total <= block.Bounds().Width)
		{
			text += ClipboardData.b("橹潧咱夲㥶㬸䵺⡼派络罂㥄㭆", 3);
			total += num;
		}
	}

	/// <summary>
	/// Same fill loop as WrapTextInto, using a different unit string.
	/// </summary>
	private void WrapRange(TextRange range, LayoutBlock block, StringFormat format, ref string text)
	{
		text = string.Empty;
		SizeF sizeF = MeasureText(ClipboardData.b("楹潧咱夲㥶㬸䵺⡼派络罂㥄㭆", 1), GetRunFont(range), format);
		float num = sizeF.Width;
		float total = num;
		while (total <= block.Bounds().Width)
		{
			text += ClipboardData.b("榹潧咱夲㥶㬸䵺⡼派络罂㥄㭆", 1);
			total += num;
		}
	}

	/// <summary>
	/// Remeasures the whole accumulated text on every pass, so kerning and font effects count. The
	/// loop stops only after the text is wider than the block, which leaves the final text one unit
	/// past the block width.
	/// </summary>
	private void WrapRangeAt(TextRange range, LayoutBlock block, StringFormat format, ref string text)
	{
		text = string.Empty;
		RectangleF bounds = block.Bounds();
		while (true)
		{
			// ResolveFont takes the bounds by ref, so it may adjust them between passes.
			SizeF sizeF = MeasureText(text, ResolveFont(range, range.CharacterFormat, ref bounds), format);
			if (sizeF.Width > block.Bounds().Width)
			{
				break;
			}
			text += ClipboardData.b("楹潧咱夲㥶㬸䵺⡼派络罂㥄㭆", 11);
		}
	}

	internal void DrawSymbol(Symbol symbol, LayoutBlock block)
	{
		// A code point above the Basic Multilingual Plane becomes a two-char surrogate pair.
		string text = char.ConvertFromUtf32((int)symbol.CharacterCode);
		CharacterFormat characterFormat = new CharacterFormat(symbol.Document);
		// Builds a separate format only when the symbol names its own font and that font differs
		// from the run's font.
		if (!symbol.CharacterFormat.HasValue(0) && symbol.FontName != string.Empty && symbol.FontName != symbol.CharacterFormat.FontName)
		{
			characterFormat.ImportContainer(symbol.CharacterFormat);
			characterFormat.fs(symbol.CharacterFormat);
			characterFormat.ApplyBase(symbol.OwnerParagraph.BreakCharacterFormat.BaseFormat);
			characterFormat.FontName = symbol.FontName;
			SizeF sizeF = Canvas.MeasureString(text, symbol.CharacterFormat.Font);
			SizeF sizeF2 = Canvas.MeasureString(text, characterFormat.Font);
			// The absolute height difference between the two fonts pushes the glyph down. Heights
			// of 20 and 14 give a 6-unit offset.
			float num = Math.Abs(sizeF2.Height - sizeF.Height);
			Canvas.DrawString(text, characterFormat.Font, CreateBrush(ResolveForeColor(symbol.CharacterFormat)), new RectangleF(block.Bounds().X, block.Bounds().Y + num, sizeF2.Width, sizeF2.Height), null);
			return;
		}
		Canvas.DrawString(text, symbol.aey().Font, CreateBrush(ResolveForeColor(symbol.CharacterFormat)), block.Bounds(), null);
	}

	internal void DrawHyperlink(Hyperlink hyperlink, LayoutBlock block)
	{
		// Cleared so that a range left from earlier drawing does not apply to this hyperlink.
		CurrentRange = null;
		if (hyperlink.PictureToDisplay != null)
		{
			if (block.Bounds().Width > 0f && block.Bounds().Height > 0f)
			{
				DrawPicture(hyperlink.PictureToDisplay, block, true);
			}
		}
		else
		{
			string text = hyperlink.Field.Text;
			CharacterFormat characterFormat = hyperlink.Field.CharacterFormat;
			ParagraphFormat format = hyperlink.Field.OwnerParagraph.Format;
			// For bookmark links whose name starts with this prefix (case-insensitive), the
			// paragraph style's formatting is used instead of the field's.
			if (hyperlink.Type == HyperlinkType.Bookmark && hyperlink.BookmarkName.ToLower().StartsWith(ClipboardData.b("瘼蹾認迍帏縑䨓䫕䭗忙崛", 8).ToLower()))
			{
				characterFormat = hyperlink.Field.OwnerParagraph.ParaStyle.CharacterFormat;
			}
			else if (hyperlink.Field.NextSibling is FieldMark && hyperlink.Field.NextSibling.NextSibling != null && hyperlink.Field.NextSibling.NextSibling is TextRange)
			{
				characterFormat = (hyperlink.Field.NextSibling.NextSibling as TextRange).CharacterFormat;
			}
			else if (hyperlink.Field.NextSibling is FieldSeparatorNode && hyperlink.Field.NextSibling.NextSibling.NextSibling != null && hyperlink.Field.NextSibling.NextSibling.NextSibling is TextRange)
			{
				characterFormat = (hyperlink.Field.NextSibling.NextSibling.NextSibling as TextRange).CharacterFormat;
			}
			DrawTextRun(text, characterFormat, format, block.Bounds(), block.Bounds().Width, new CellLayoutInfo2
			{
				TextDirection = DrawingTextDirection.Horizontal
			});
		}
		// Registered even when a zero-sized picture was not drawn.
		RegisterHyperlink(hyperlink, block.Bounds());
	}

	internal void DrawMergeField(MergeField mergeField, LayoutBlock block)
	{
		string text2 = string.Empty;
		// Display text precedence: converted event text first, then Value outside text segments,
		// then the fallback from dfq.
		if (mergeField.IsToTextOfMergeFieldEvent && mergeField.ConvertedToText && !string.IsNullOrEmpty(mergeField.Text))
		{
			text2 = mergeField.Text;
		}
		else if (mergeField.Value != string.Empty && !(block.Owner() is TextSegment))
		{
			text2 = mergeField.Value;
		}
		else
		{
			text2 = mergeField.dfq();
		}
		CharacterFormat characterFormat = mergeField.CharacterFormat;
		ParagraphFormat paragraphFormat = mergeField.OwnerParagraph.Format;
		CurrentRange = mergeField;
		RectangleF bounds = block.Bounds();
		string text = null;
		for (int num = 0; num < mergeField.TextItems.Count; num++)
		{
			text += (mergeField.TextItems[num] as TextRange).Text;
		}
		// Runs with distinct format objects whose joined text equals the display text are drawn
		// one by one, keeping mixed formatting.
		if (mergeField.TextItems.Count > 1 && !object.ReferenceEquals((mergeField.TextItems[0] as TextRange).CharacterFormat, (mergeField.TextItems[1] as TextRange).CharacterFormat) && text == text2)
		{
			for (int num = 0; num < mergeField.TextItems.Count; num++)
			{
				// Stops once the advancing bounds are used up.
				if (bounds.Width <= 0f || bounds.Height <= 0f)
				{
					return;
				}
				CurrentRange = mergeField.TextItems[num] as TextRange;
				string text3;
				if (mergeField.Value == string.Empty || block.Owner() is TextSegment)
				{
					text3 = CurrentRange.Text;
				}
				else
				{
					text3 = mergeField.Value;
				}
				characterFormat = CurrentRange.CharacterFormat;
				SizeF sizeF = MeasureText(text3, CurrentRange.CharacterFormat.Font, CreateStringFormat(CurrentRange.CharacterFormat));
				DrawTextRun(text3, characterFormat, paragraphFormat, bounds, block.Bounds().Width, new CellLayoutInfo2
				{
					TextDirection = DrawingTextDirection.Horizontal
				});
				// Moves the next run right by the measured width. Widths 12 then 14 in bounds
				// X=100, W=50 put the second run at X=112, W=38.
				bounds.X += sizeF.Width;
				bounds.Width -= sizeF.Width;
			}
			return;
		}
		DrawTextRun(text2, characterFormat, paragraphFormat, bounds, block.Bounds().Width, new CellLayoutInfo2
		{
			TextDirection = DrawingTextDirection.Horizontal
		});
	}

	internal void DrawPicture(DocPicture picture, LayoutBlock block, bool drawUnscaled)
	{
		if (picture == null)
		{
			return;
		}
		// Floating pictures are not painted in the inline flow.
		if (picture.TextWrappingStyleEx == TextWrappingStyle.InFrontOfText || picture.TextWrappingStyleEx == TextWrappingStyle.Behind)
		{
			return;
		}
		RenderPicture(picture, block, drawUnscaled);
	}

	internal SizeF MeasureObject(ShapeItem shape)
	{
		return new SizeF((float)shape.erb(), (float)shape.erd());
	}

	internal void DrawObject(ShapeItem shape, LayoutBlock block)
	{
		if (shape == null)
		{
			return;
		}
		if (shape.ery() == TextWrappingStyle.InFrontOfText || shape.ery() == TextWrappingStyle.Behind)
		{
			return;
		}
		PaintObject(shape, block);
	}

	internal void PaintObject(ShapeItem shape, LayoutBlock block)
	{
		// Translating to the block origin lets the shape draw in its own coordinates, and Restore
		// undoes the translation.
		RectangleF dest = block.Bounds();
		GraphicsState state = Canvas.Save();
		Canvas.TranslateTransform(dest.X, dest.Y);
		shape.epv(Canvas);
		Canvas.Restore(state);
	}

	private Bitmap ScaleImage(Image image, SizeF resolution)
	{
		// The target DPI starts at 300 and halves until the pixel size passes ExceedsPixelLimit. A
		// 1000×800 image at 96 DPI scales by 3.125 to 3125×2500, then tries 1562×1250 at 150.
		int num = 300;
		int width;
		int height;
		while (true)
		{
			float num3 = num / resolution.Height;
			float num4 = num / resolution.Width;
			width = (int)(image.Size.Width * num4);
			height = (int)(image.Size.Height * num3);
			if (!ExceedsPixelLimit(width, height))
			{
				break;
			}
			num /= 2;
		}
		Bitmap bitmap = new Bitmap(width, height);
		// Setting this DPI makes DrawImage(image, 0, 0), which draws at physical size, fill the
		// enlarged bitmap.
		bitmap.SetResolution(num, num);
		using (Graphics graphics = GetGraphics(bitmap))
		{
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			graphics.DrawImage(image, 0, 0);
			// The source image is disposed here, so callers must not use it afterwards.
			image.Dispose();
		}
		return bitmap;
	}

	public Graphics GetGraphics(Image image)
	{
		return Graphics.FromImage(image);
	}

	private Bitmap ResampleToResolution(Image image)
	{
		if (image == null)
		{
			return null;
		}
		return ScaleImage(image, new SizeF(image.HorizontalResolution, image.VerticalResolution));
	}

	private Image CropImage(Image image, RectangleF region)
	{
		// Coordinates are truncated toward zero, not rounded.
		return CropImageRegion(image, (int)region.X, (int)region.Y, (int)region.Width, (int)region.Height);
	}

	private Image CropImageRegion(Image image, int x, int y, int width, int height)
	{
		// A zero or negative width or height makes the Bitmap constructor throw.
		Bitmap bitmap = new Bitmap(width, height);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			Rectangle destRect = new Rectangle(new Point(0, 0), new Size(width, height));
			Rectangle srcRect = new Rectangle(new Point(x, y), new Size(width, height));
			graphics.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
		}
		return bitmap;
	}
}
