/*
 * Measures text and images and draws check boxes for page layout. Text measurement goes through
 * MeasureText or MeasureTextLayout, and both replace a height that matches the font's own value
 * with a line spacing read from a font metrics cache. The cache is filled on demand through
 * GetRunAscent or GetFontMetrics. The scaled variants then widen or narrow the measured width and
 * add character spacing. Picture sizes combine percentage scales, page-relative percentages and a
 * 1584 cap.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Drawing;
using System.Drawing.Imaging;

internal partial class FontResolver : DocumentPaginator, IDisposable
{
	/// <summary>
	/// Builds a copy of the image with a color matrix that multiplies each RGB channel by 0.85 and
	/// adds about 0.85, leaving alpha unchanged. A black channel (0) becomes 0.85, and any channel
	/// above about 0.18 reaches full intensity (0.18 × 0.85 + 0.85 ≈ 1.0). The result is a
	/// washed-out version of the image. The caller owns and must dispose the returned bitmap.
	/// </summary>
	private Bitmap CreateFadedBitmap(Bitmap image, float opacity, RectangleF bounds)
	{
		float offset = 0.84999996f;
		float scale = 0.85f;
		float[][] matrix = new float[][]
		{
			new float[] { scale, 0f, 0f, 0f, 0f },
			new float[] { 0f, scale, 0f, 0f, 0f },
			new float[] { 0f, 0f, scale, 0f, 0f },
			new float[] { 0f, 0f, 0f, 1f, 0f },
			new float[] { offset, offset, offset, 0f, 1f }
		};
		ColorMatrix colorMatrix = new ColorMatrix(matrix);
		ImageAttributes imageAttributes = new ImageAttributes();
		imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
		Bitmap result = new Bitmap(image.Width, image.Height);
		using (Graphics graphics = Graphics.FromImage(result))
		{
			graphics.DrawImage(image, new Rectangle(0, 0, image.Width + 1, image.Height + 1), 0, 0, image.Width + 1, image.Height + 1, GraphicsUnit.Pixel, imageAttributes);
		}
		imageAttributes.Dispose();
		return result;
	}

	/// <summary>
	/// Insets the box by the pen width on every side, so that a 10×10 node at (0,0) with a 0.6 pen
	/// gives a box at (0.6, 0.6) sized 8.8×8.8. A checked box adds both diagonals, forming an X.
	/// </summary>
	internal void DrawCheckBox(CheckBoxFormField checkBox, LayoutBlock node)
	{
		Pen pen = new Pen(this.ResolveTextColor(checkBox.CharacterFormat));
		pen.Width = 0.6f;
		RectangleF nodeBounds = node.Bounds();
		float x = nodeBounds.X + pen.Width;
		nodeBounds = node.Bounds();
		float y = nodeBounds.Y + pen.Width;
		nodeBounds = node.Bounds();
		float width = nodeBounds.Width - 2f * pen.Width;
		nodeBounds = node.Bounds();
		RectangleF box = new RectangleF(x, y, width, nodeBounds.Height - 2f * pen.Width);
		PointF start;
		PointF end;
		// Without PostScript conversion, the eml() target draws the outline as one rectangle.
		// Otherwise the outline is drawn as four separate edges through the PostScript renderer.
		if (!this.GetUsePsConversion())
		{
			this.eml().DrawRectangle(pen, box.X, box.Y, box.Width, box.Height);
			if (checkBox.Checked)
			{
				start = new PointF(box.X, box.Y);
				end = new PointF(box.Right, box.Bottom);
				this.eml().DrawLine(pen, start, end);
				start = new PointF(box.Right, box.Top);
				end = new PointF(box.Left, box.Bottom);
				this.eml().DrawLine(pen, start, end);
			}
			// The pen is disposed on both paths, so this early return must keep this call.
			pen.Dispose();
			return;
		}
		start = new PointF(box.X, box.Y);
		end = new PointF(box.Right, box.Y);
		this.GetPsRenderer().DrawLine(pen, start, end);
		start = new PointF(box.Right, box.Y);
		end = new PointF(box.Right, box.Bottom);
		this.GetPsRenderer().DrawLine(pen, start, end);
		start = new PointF(box.Right, box.Bottom);
		end = new PointF(box.X, box.Bottom);
		this.GetPsRenderer().DrawLine(pen, start, end);
		start = new PointF(box.X, box.Bottom);
		end = new PointF(box.X, box.Y);
		this.GetPsRenderer().DrawLine(pen, start, end);
		if (checkBox.Checked)
		{
			start = new PointF(box.X, box.Y);
			end = new PointF(box.Right, box.Bottom);
			this.GetPsRenderer().DrawLine(pen, start, end);
			start = new PointF(box.Right, box.Top);
			end = new PointF(box.Left, box.Bottom);
			this.GetPsRenderer().DrawLine(pen, start, end);
		}
		pen.Dispose();
	}

	/// <summary>
	/// Computes the displayed size in the order: percentage scale, aspect correction, page-relative
	/// percentages, then a cap of 1584 on each side.
	/// </summary>
	internal SizeF GetPictureSize(DocPicture picture)
	{
		SizeF size = picture.Size;
		float width = size.Width * picture.WidthScale / 100f;
		size = picture.Size;
		float height = size.Height * picture.HeightScale / 100f;
		// With the aspect ratio locked and unequal scales, an oversized result is rescaled with
		// the smaller percentage on both axes. For example, a 1000×500 picture at 200% × 100%
		// gives 2000×500, which exceeds 1584 and so becomes 1000×500.
		if (picture.LockAspectRatio && picture.WidthScale != picture.HeightScale && (width > 1584f || height > 1584f))
		{
			float scale = Math.Min(picture.WidthScale, picture.HeightScale);
			size = picture.Size;
			width = size.Width * scale / 100f;
			size = picture.Size;
			height = size.Height * scale / 100f;
		}
		if (picture.WidthPercent > 0f || picture.HeightPercent > 0f)
		{
			Section section = picture.aow();
			if (section != null)
			{
				SizeF pageSize = section.PageSetup.PageSize;
				float pageWidth = pageSize.Width;
				pageSize = section.PageSetup.PageSize;
				float pageHeight = pageSize.Height;
				float clientWidth = section.PageSetup.ClientWidth;
				float clientHeight = section.PageSetup.ClientHeight;
				// Only Margin and Page relations produce a value. Any other relation leaves the
				// value at 0, which keeps the scaled width. The same holds for height below.
				if (picture.WidthPercent > 0f)
				{
					float percentWidth = 0f;
					switch (picture.RelationWidth)
					{
					case HorizontalOrigin.Margin:
						percentWidth = clientWidth * picture.WidthPercent / 100f;
						break;
					case HorizontalOrigin.Page:
						percentWidth = pageWidth * picture.WidthPercent / 100f;
						break;
					}
					if (percentWidth != 0f && percentWidth != width)
					{
						width = percentWidth;
					}
				}
				if (picture.HeightPercent > 0f)
				{
					float percentHeight = 0f;
					switch (picture.RelationHeight)
					{
					case VerticalOrigin.Margin:
						percentHeight = clientHeight * picture.HeightPercent / 100f;
						break;
					case VerticalOrigin.Page:
						percentHeight = pageHeight * picture.HeightPercent / 100f;
						break;
					}
					if (percentHeight != 0f && percentHeight != height)
					{
						height = percentHeight;
					}
				}
			}
		}
		// The cap applies last, so percentage-based sizes are clipped too.
		if (width > 1584f)
		{
			width = 1584f;
		}
		if (height > 1584f)
		{
			height = 1584f;
		}
		return new SizeF(width, height);
	}

	/// <summary>
	/// Returns true only when the previous sibling is a FieldMark and the sibling before that is a
	/// DocOleObject.
	/// </summary>
	private bool HasPrecedingOleOrFieldMark(IDocumentObject item)
	{
		if (item.PreviousSibling == null || !(item.PreviousSibling is FieldMark))
		{
			return false;
		}
		if (item.PreviousSibling.PreviousSibling == null)
		{
			return false;
		}
		return item.PreviousSibling.PreviousSibling is DocOleObject;
	}

	/// <summary>
	/// Ensures the metrics cache holds this font by calling GetRunAscent before the lookup, because
	/// the indexer below reads the entry directly.
	/// </summary>
	private double GetLineSpacing(ResolvedFont font)
	{
		if (!this.GetResolvedFontMetricsCache().ContainsKey(font))
		{
			this.GetRunAscent(font);
		}
		FontMetrics metrics = this.GetResolvedFontMetricsCache()[font];
		return metrics.ere();
	}

	/// <summary>
	/// Null or empty text yields SizeF.Empty before any font work is done.
	/// </summary>
	internal SizeF MeasureText(string text, ResolvedFont font, StringFormat format)
	{
		if (text == null || text.Length == 0)
		{
			return SizeF.Empty;
		}
		int key = 18;
		// Control characters are stripped first. The separator and soft hyphen are then swapped
		// for the same replacement string, so they are measured as that string.
		text = this.StripControlChars(text);
		char separator = '\u001e';
		text = text.Replace(separator.ToString(), BookmarkStart.b("蘟躡追׾᫅ᖇᦉ⣋䢍㰏㎑", key));
		char softHyphen = '\u00ad';
		text = text.Replace(softHyphen.ToString(), BookmarkStart.b("蘟躡追׾᫅ᖇᦉ⣋䢍㰏㎑", key));
		SizeF size = font.__n6f4b6612125fb3a0daecd279(text);
		// When FloatComparer.cnf with tolerance 0.005 returns 0 for the measured height against
		// the font's value, the height is replaced by the cached line spacing.
		if (FloatComparer.cnf((double)size.Height, (double)font.__n7a61b53701befdae0eeeffae(), 0.005) == 0)
		{
			size.Height = (float)this.GetLineSpacing(font);
		}
		return size;
	}

	internal SizeF MeasureTextLayout(string text, ResolvedFont font, StringFormat format, bool smallCaps)
	{
		if (text == null || text.Length == 0)
		{
			return SizeF.Empty;
		}
		SizeF size = default(SizeF);
		char separator = '\u001e';
		if (text.Contains(separator.ToString()))
		{
			text = text.Replace(separator.ToString(), BookmarkStart.b("蘟躡追׾᫅ᖇᦉ⣋䢍㰏㎑", 0));
		}
		if (!smallCaps)
		{
			size = font.__n6f4b6612125fb3a0daecd279(text);
			if (FloatComparer.cnf((double)size.Height, (double)font.__n7a61b53701befdae0eeeffae(), 0.005) == 0)
			{
				size.Height = (float)this.GetLineSpacing(font);
			}
			return size;
		}
		// For small caps, each character is measured separately. Lowercase letters, spaces and
		// no-break spaces are uppercased and measured with the font from ScaleFontDescriptor.
		// Widths are summed and the tallest height is kept. For example, "Ab" gives the width of
		// "A" in the font plus the width of "B" in the scaled font.
		char[] characters = text.ToCharArray();
		SizeF emptySize = this.MeasureText(BookmarkStart.b("蘟躡追׾᫅ᖇᦉ⣋䢍㰏㎑", 0), font, format);
		// Starts the height from the replacement string's measured height, so the result is never
		// shorter than that line.
		size = new SizeF(0f, emptySize.Height);
		for (int i = 0; i < characters.Length; i++)
		{
			char character = characters[i];
			string part = character.ToString();
			ResolvedFont partFont = font;
			if (char.IsLower(character) || character == ' ' || character == '\u00a0')
			{
				part = part.ToUpper();
				partFont = this.ScaleFontDescriptor(font);
			}
			SizeF partSize = partFont.__n6f4b6612125fb3a0daecd279(part);
			if (FloatComparer.cnf((double)partSize.Height, (double)partFont.__n7a61b53701befdae0eeeffae(), 0.005) == 0)
			{
				partSize.Height = (float)this.GetLineSpacing(partFont);
			}
			float totalWidth = size.Width + partSize.Width;
			float lineHeight = partSize.Height > size.Height ? partSize.Height : size.Height;
			size = new SizeF(totalWidth, lineHeight);
		}
		return size;
	}

	/// <summary>
	/// Passes zero character spacing, so only the width scale applies.
	/// </summary>
	internal SizeF MeasureTextWithWidth(string text, ResolvedFont font, StringFormat format, float widthScale)
	{
		return this.MeasureTextScaled(text, font, format, 0f, widthScale);
	}

	internal SizeF MeasureTextScaled(string text, ResolvedFont font, StringFormat format, float characterSpacing, float widthScale)
	{
		SizeF size = this.MeasureText(text, font, format);
		// A scale of 1, zero or below leaves the width unchanged. A width of 40 at scale 0.5
		// becomes 20.
		if (widthScale != 1f && widthScale > 0f)
		{
			size = new SizeF(size.Width * widthScale, size.Height);
		}
		// Spacing is applied after scaling, so the spacing amount is not scaled. OffsetWidth
		// receives the character count of the text as passed in, before MeasureText replaces any
		// characters.
		if (!string.IsNullOrEmpty(text) && characterSpacing != 0f)
		{
			size = this.OffsetWidth(size, text.Length, characterSpacing);
		}
		return size;
	}

	internal SizeF MeasureTextWithScale(string text, ResolvedFont font, StringFormat format, bool smallCaps, float characterSpacing)
	{
		SizeF size = this.MeasureTextLayout(text, font, format, smallCaps);
		if (!string.IsNullOrEmpty(text) && characterSpacing != 0f)
		{
			size = this.OffsetWidth(size, text.Length, characterSpacing);
		}
		return size;
	}

	/// <summary>
	/// Same order as MeasureTextScaled, but the base size comes from MeasureTextLayout, so small
	/// caps are taken into account before scaling and spacing.
	/// </summary>
	internal SizeF MeasureTextWithScaleAndWidth(string text, ResolvedFont font, StringFormat format, bool smallCaps, float characterSpacing, float widthScale)
	{
		SizeF size = this.MeasureTextLayout(text, font, format, smallCaps);
		if (widthScale != 1f && widthScale > 0f)
		{
			size = new SizeF(size.Width * widthScale, size.Height);
		}
		if (!string.IsNullOrEmpty(text) && characterSpacing != 0f)
		{
			size = this.OffsetWidth(size, text.Length, characterSpacing);
		}
		return size;
	}

	/// <summary>
	/// Same cache-then-read pattern as GetLineSpacing, keyed by a System.Drawing.Font and filled
	/// through GetFontMetrics.
	/// </summary>
	private double GetFontLineSpacing(Font font)
	{
		if (!this.GetFontMetricsCache().ContainsKey(font))
		{
			this.GetFontMetrics(font);
		}
		FontMetrics metrics = this.GetFontMetricsCache()[font];
		return metrics.ere();
	}

	/// <summary>
	/// Null or empty text returns SizeF.Empty. Any other text is measured by MeasureString7 with
	/// the given format.
	/// </summary>
	internal SizeF MeasureFormattedText(string text, Font font, StringFormat format)
	{
		if (text != null && text.Length != 0)
		{
			return this.MeasureString7(text, font, format);
		}
		return SizeF.Empty;
	}
}
