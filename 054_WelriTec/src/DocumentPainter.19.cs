/*
 * Measures pictures and text for layout on the painter's drawing surface. GetScaledPictureSize
 * applies a picture's percentage scales and caps each side at 1584. The text methods measure a
 * string as one character range in an effectively unbounded layout rectangle. They create and
 * dispose a default StringFormat when none is passed. A caller's own format is not disposed, but
 * its measurable character ranges are overwritten. The scaled variants wrap the base measurement
 * and then adjust the width or pass the size to rqy.
 */
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using Spire.Layouting;
using System;
using System.Drawing;

internal partial class DocumentPainter : DocumentLayouter, System.IDisposable
{
	internal System.Drawing.SizeF GetScaledPictureSize(WelriTec.Fields.DocPicture picture)
	{
		System.Drawing.SizeF size = picture.Size;
		// Scales are percentages, so a WidthScale of 150 turns a width of 200 into 300.
		float width = size.Width * picture.WidthScale / 100f;
		System.Drawing.SizeF size2 = picture.Size;
		float height = size2.Height * picture.HeightScale / 100f;
		// With the aspect ratio locked and unequal scales, an oversized result is recomputed with
		// the smaller scale on both axes. For example, a 1000x500 picture at 200/100 would be 2000
		// wide, so it becomes 1000x500 instead of being capped to 1584x500.
		if (picture.LockAspectRatio && picture.WidthScale != picture.HeightScale && (width > 1584f || height > 1584f))
		{
			float scale = System.Math.Min(picture.WidthScale, picture.HeightScale);
			System.Drawing.SizeF size3 = picture.Size;
			width = size3.Width * scale / 100f;
			System.Drawing.SizeF size4 = picture.Size;
			height = size4.Height * scale / 100f;
		}
		// Any side still above 1584 is clamped on its own, which can distort the proportions.
		if (width > 1584f)
		{
			width = 1584f;
		}
		if (height > 1584f)
		{
			height = 1584f;
		}
		return new System.Drawing.SizeF(width, height);
	}

	/// <summary>
	/// Returns true only when the previous sibling is a FieldMark and the sibling before that is a
	/// DocOleObject. Every other arrangement, including a missing sibling, returns false.
	/// </summary>
	private bool HasPrecedingObjectOrField(WelriTec.Interface.IDocumentObject obj)
	{
		bool result = false;
		if (obj.PreviousSibling != null && obj.PreviousSibling is WelriTec.Fields.FieldMark && obj.PreviousSibling.PreviousSibling != null && obj.PreviousSibling.PreviousSibling is WelriTec.Fields.DocOleObject)
		{
			result = true;
		}
		return result;
	}

	internal System.Drawing.SizeF MeasureText(string text, System.Drawing.Font font, System.Drawing.StringFormat format)
	{
		System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;
		bool ownsFormat = false;
		if (text != null)
		{
			if (text.Length == 0)
			{
				return System.Drawing.SizeF.Empty;
			}
			// These two characters are removed before measuring, so they add no width.
			text = text.Replace("\u001e", "");
			text = text.Replace("\u00ad", "");
			// The range covers the whole cleaned string, so regions[0] holds the bounds of all the
			// text.
			System.Drawing.CharacterRange[] ranges = new System.Drawing.CharacterRange[1]
			{
				new System.Drawing.CharacterRange(0, text.Length)
			};
			if (format == null)
			{
				format = CreateDefaultStringFormat();
				ownsFormat = true;
			}
			format.SetMeasurableCharacterRanges(ranges);
			// The layout rectangle is roughly int.MaxValue on each side, so the text is measured
			// without wrapping or clipping.
			System.Drawing.Region[] regions = Canvas.MeasureCharacterRanges(text, font, new System.Drawing.RectangleF(0f, 0f, 2.14748365E+09f, 2.14748365E+09f), format);
			bounds = regions[0].GetBounds(Canvas);
			// The left offset is added once more for the right side. An X of 1.5 and a width of 40
			// give 43. Only the width is padded here.
			bounds.Width += 2f * bounds.X;
			if (regions != null)
			{
				regions[0].Dispose();
				regions = null;
			}
			if (ownsFormat)
			{
				format.Dispose();
				format = null;
			}
		}
		return bounds.Size;
	}

	/// <summary>
	/// The scale multiplies only the width. A scale of 1, zero or a negative value leaves the
	/// measurement unchanged.
	/// </summary>
	internal System.Drawing.SizeF MeasureTextScaled(string text, System.Drawing.Font font, System.Drawing.StringFormat format, float scale)
	{
		System.Drawing.SizeF result = this.MeasureText(text, font, format);
		if (scale != 1f && scale > 0f)
		{
			result = new System.Drawing.SizeF(result.Width * scale, result.Height);
		}
		return result;
	}

	/// <summary>
	/// Measures on a 1x1 bitmap whose Graphics copies the canvas DPI, page unit, clip and
	/// compositing quality, so results match the canvas without using it. Unlike MeasureText, this
	/// pads both the width and the height by twice the offset.
	/// </summary>
	internal System.Drawing.SizeF MeasureTextOnBitmap(string text, System.Drawing.Font font, System.Drawing.StringFormat format)
	{
		bool ownsFormat = false;
		System.Drawing.RectangleF bounds = default(System.Drawing.RectangleF);
		if (text != null)
		{
			if (text.Length == 0)
			{
				return System.Drawing.SizeF.Empty;
			}
			text = text.Replace("\u001e", "");
			text = text.Replace("\u00ad", "");
			System.Drawing.CharacterRange[] ranges = new System.Drawing.CharacterRange[1]
			{
				new System.Drawing.CharacterRange(0, text.Length)
			};
			if (format == null)
			{
				format = CreateDefaultStringFormat();
				ownsFormat = true;
			}
			format.SetMeasurableCharacterRanges(ranges);
			UnitConverter3.iqx().iqy(this.blockSize.Width, Spire.Layouting.PrintUnits.Point);
			UnitConverter3.iqx().iqy(this.blockSize.Height, Spire.Layouting.PrintUnits.Point);
			using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1))
			{
				bitmap.SetResolution(this.canvas.DpiX, this.canvas.DpiY);
				using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
				{
					graphics.PageUnit = this.canvas.PageUnit;
					graphics.SetClip(this.canvas.ClipBounds);
					graphics.CompositingQuality = this.canvas.CompositingQuality;
					System.Drawing.Region[] regions = graphics.MeasureCharacterRanges(text, font, new System.Drawing.RectangleF(0f, 0f, 2.14748365E+09f, 2.14748365E+09f), format);
					bounds = regions[0].GetBounds(graphics);
					if (regions != null)
					{
						regions[0].Dispose();
						regions = null;
					}
				}
			}
			// The padding is applied after the bitmap and Graphics are disposed, because only the
			// copied RectangleF is used.
			bounds.Width += 2f * bounds.X;
			bounds.Height += 2f * bounds.Y;
			if (ownsFormat)
			{
				format.Dispose();
				format = null;
			}
			return bounds.Size;
		}
		return System.Drawing.SizeF.Empty;
	}

	/// <summary>
	/// Only U+001E is stripped here, so a soft hyphen still counts toward the width.
	/// </summary>
	internal System.Drawing.SizeF MeasureStyledText(string text, System.Drawing.Font font, System.Drawing.StringFormat format, bool smallCaps)
	{
		System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;
		bool ownsFormat = false;
		if (text != null)
		{
			if (text.Length == 0)
			{
				return System.Drawing.SizeF.Empty;
			}
			char separator = '\u001e';
			if (text.Contains(separator.ToString()))
			{
				text = text.Replace(separator.ToString(), "");
			}
			if (format == null)
			{
				format = CreateDefaultStringFormat();
				ownsFormat = true;
			}
			// Without small caps, the whole string is measured as one range, the same way
			// MeasureText does it.
			if (!smallCaps)
			{
				System.Drawing.CharacterRange[] ranges = new System.Drawing.CharacterRange[1]
				{
					new System.Drawing.CharacterRange(0, text.Length)
				};
				format.SetMeasurableCharacterRanges(ranges);
				System.Drawing.Region[] regions = Canvas.MeasureCharacterRanges(text, font, new System.Drawing.RectangleF(0f, 0f, 2.14748365E+09f, 2.14748365E+09f), format);
				bounds = regions[0].GetBounds(Canvas);
				bounds.Width += 2f * bounds.X;
				if (regions != null)
				{
					regions[0].Dispose();
					regions = null;
				}
			}
			else
			{
				// In small caps mode, each character is measured alone. A lowercase letter is
				// measured as its uppercase form with the font from CreateNonUnderlinedFont.
				char[] chars = text.ToCharArray();
				for (int i = 0; i < chars.Length; i++)
				{
					char c = chars[i];
					string charText = c.ToString();
					System.Drawing.Font charFont = font;
					if (char.IsLower(c))
					{
						charText = charText.ToUpper();
						charFont = this.CreateNonUnderlinedFont(font);
					}
					System.Drawing.CharacterRange[] charRanges = new System.Drawing.CharacterRange[1]
					{
						new System.Drawing.CharacterRange(0, charText.Length)
					};
					format.SetMeasurableCharacterRanges(charRanges);
					System.Drawing.Region[] charRegions = Canvas.MeasureCharacterRanges(charText, charFont, new System.Drawing.RectangleF(0f, 0f, 2.14748365E+09f, 2.14748365E+09f), format);
					System.Drawing.RectangleF charBounds = charRegions[0].GetBounds(Canvas);
					// The widths add up and the height keeps the tallest character. Each character
					// also adds twice its own X offset. For example, two characters 8 and 10 wide
					// with X of 1 give 8+2+10+2 = 22.
					float width = bounds.Width + charBounds.Width;
					float height = (charBounds.Height > bounds.Height) ? charBounds.Height : bounds.Height;
					bounds = new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(width, height));
					bounds.Width += 2f * charBounds.X;
					if (charRegions != null)
					{
						charRegions[0].Dispose();
						charRegions = null;
					}
				}
			}
			if (ownsFormat && format != null)
			{
				format.Dispose();
				format = null;
			}
		}
		return bounds.Size;
	}

	internal System.Drawing.SizeF MeasureStyledTextScaled(string text, System.Drawing.Font font, System.Drawing.StringFormat format, bool smallCaps, float characterSpacing)
	{
		System.Drawing.SizeF size = this.MeasureStyledText(text, font, format, smallCaps);
		// rqy gets the text length and the spacing only for non-empty text with non-zero spacing.
		// Otherwise the plain measurement is returned.
		if (!string.IsNullOrEmpty(text) && characterSpacing != 0f)
		{
			size = this.rqy(size, text.Length, characterSpacing);
		}
		return size;
	}

	internal System.Drawing.SizeF MeasureStyledTextScaledWidth(string text, System.Drawing.Font font, System.Drawing.StringFormat format, bool smallCaps, float characterSpacing, float widthScale)
	{
		System.Drawing.SizeF size = this.MeasureStyledText(text, font, format, smallCaps);
		// The width scale is applied before rqy, so the spacing adjustment works on the already
		// scaled size.
		if (widthScale != 1f && widthScale > 0f)
		{
			size = new System.Drawing.SizeF(size.Width * widthScale, size.Height);
		}
		if (!string.IsNullOrEmpty(text) && characterSpacing != 0f)
		{
			size = this.rqy(size, text.Length, characterSpacing);
		}
		return size;
	}
}
