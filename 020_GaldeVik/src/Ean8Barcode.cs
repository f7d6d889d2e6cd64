/*
 * Builds the pattern string for an EAN-8 style barcode and draws its caption as two digit groups.
 * Decode makes the input exactly seven digits, encodes the first four and the last three with
 * different tables around a guard pattern, and appends a check digit pattern when the theme allows
 * one. DrawCaption reads the display text that Decode set, so it needs at least seven characters
 * there.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class Ean8Barcode : EncoderBase
{
	internal Ean8Barcode(BarcodeControl control)
		: base(control)
	{
	}

	internal override string Decode(string value)
	{
		string text = "";
		string digits = EncodingTables.StripAndPad(value, EncodingTables.StartPattern, 7);
		// The display text is set before the input is truncated or padded, so it shows the
		// stripped value as received.
		SetDisplayText(digits);
		// The input is forced to seven digits, for example "1234" becomes "1234000", and
		// "123456789" becomes "1234567".
		if (digits.Length > 7)
		{
			digits = digits.Substring(0, 7);
		}
		else
		{
			while (digits.Length < 7)
			{
				digits += '0';
			}
		}
		text += EncodingTables.EndPattern;
		for (int i = 0; i < 4; i++)
		{
			// digits[i] - 48 turns '0' to '9' into 0 to 9; a non-digit character gives an index
			// outside the table.
			text += EncodingTables.OddDigitPatterns[digits[i] - 48];
		}
		text += EncodingTables.GuardPattern;
		for (int i = 4; i < 7; i++)
		{
			text += EncodingTables.ThirdDigitPatterns[digits[i] - 48];
		}
		// With the theme disabled, a symbology whose check digit is mandatory is rejected by
		// throwing.
		if (Theme == TokenKind.Disabled && CheckDigitCalculator.IsMandatory(Source.Symbology))
		{
			throw new BarcodeEncodingException(string.Format(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 10), Source.Symbology));
		}
		if (Theme == TokenKind.Default || Theme == TokenKind.Enabled)
		{
			// The check digit is computed on the padded seven digits, and its first character is
			// encoded with the same table as digits four to six.
			EncodedSegment segment = new CheckDigitCalculator().Calculate(Source.Symbology, digits);
			if (segment != null)
			{
				string checkDigit = segment.Digits();
				if (checkDigit != null)
				{
					SetCheckDigit(checkDigit);
					text += EncodingTables.ThirdDigitPatterns[checkDigit[0] - 48];
				}
			}
		}
		text += EncodingTables.EndPattern;
		return text;
	}

	internal override float DrawCaption(Graphics graphics, PointF location, SizeF size, int baseline, Brush textBrush, Brush backBrush, DerivedFieldDescriptor descriptor, StringFormat format)
	{
		float offset = 0f;
		// Substring needs DisplayValue to hold at least seven characters, or it throws
		// ArgumentOutOfRangeException.
		string text = DisplayValue.Substring(0, 4);
		string text2 = DisplayValue.Substring(4, 3) + Suffix;
		SizeF sizeF = graphics.MeasureString(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 18), Source.Font);
		float height = 0f;
		height = sizeF.Height;
		// Centres each group within 28 modules; for example, with a module width of 2 and a
		// measured width of 40, the offset is (56 - 40) / 2 = 8.
		if (descriptor.ModuleWidth() * 28 > sizeF.Width)
		{
			offset = (descriptor.ModuleWidth() * 28 - sizeF.Width) / 2f;
		}
		int overlap = 0;
		// With anti-aliasing, the fills are widened by one pixel to cover edge blending.
		if (graphics.SmoothingMode == SmoothingMode.AntiAlias || graphics.SmoothingMode == SmoothingMode.HighQuality)
		{
			overlap = 1;
		}
		// The first background box starts at module 3 and the second at module 36, each 28 modules
		// wide, clearing space under the bars for the text.
		RectangleF rect = new RectangleF(descriptor.ModuleWidth() * 3, baseline - sizeF.Height + 2f, descriptor.ModuleWidth() * 28 + overlap, sizeF.Height - 2f);
		graphics.FillRectangle(backBrush, rect);
		RectangleF rect2 = new RectangleF(descriptor.ModuleWidth() * 36 - overlap, baseline - sizeF.Height + 2f, descriptor.ModuleWidth() * 28, sizeF.Height - 2f);
		graphics.FillRectangle(backBrush, rect2);
		// This strip covers the lower half of the text height across all 67 modules.
		RectangleF rect3 = new RectangleF(0f - overlap, baseline - sizeF.Height / 2f, descriptor.ModuleWidth() * 67 + 2 * overlap, sizeF.Height / 2f + overlap);
		graphics.FillRectangle(backBrush, rect3);
		graphics.DrawString(text, Source.Font, textBrush, descriptor.ModuleWidth() * 3 + offset, baseline - sizeF.Height + 2f);
		graphics.DrawString(text2, Source.Font, textBrush, descriptor.ModuleWidth() * 36 + offset, baseline - sizeF.Height + 2f);
		// Returns the measured text height so the caller can reserve room for the caption.
		return height;
	}
}
