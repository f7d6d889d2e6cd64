/*
 * Adds one text run to a document: the style's text is appended to the document text buffer, and a
 * list of character-property sprms is built for it. Symbol text gets a fixed font index 2, size 14
 * half-points and the style's colour. Other text uses a font index from the document formatting,
 * the font size, bold, italic, strike and underline flags and a colour blended toward white. The
 * list is registered as a character run that ends at the buffer position reached after the append.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class RunPropertiesBuilder
{
	public void AppendCharacterProperties(AnnotationStyle style, ContentContainer container)
	{
		short item = default(short);
		Color color = default(Color);
		container.GetDocument().GetTextBuffer().Append(style.GetText());
		EntryList properties = new EntryList();
		ArrayList entries = properties.Entries();
		if (style.IsSymbol())
		{
			entries.Add(Sprm.Create(SprmEnum.sprmCRsidProp, new byte[4] { 32, 75, 221, 0 }));
			entries.Add(Sprm.Create(SprmEnum.sprmCRsidText, new byte[4] { 32, 75, 221, 0 }));
			entries.Add(Sprm.Create(SprmEnum.sprmCFSpec, new byte[1] { 1 }));
			entries.Add(Sprm.Create(SprmEnum.sprmCFNoProof, new byte[1] { 1 }));
			entries.Add(Sprm.Create(SprmEnum.sprmCRgFtc0, 2));
			entries.Add(Sprm.Create(SprmEnum.sprmCRgFtc1, 2));
			entries.Add(Sprm.Create(SprmEnum.sprmCRgFtc2, 2));
			entries.Add(Sprm.Create(SprmEnum.sprmCHps, (short)14));
			entries.Add(Sprm.Create(SprmEnum.sprmCHpsBi, (short)14));
			Color symbolColor = style.GetColor();
			entries.Add(Sprm.Create(SprmEnum.sprmCCv, new byte[4] { symbolColor.R, symbolColor.G, symbolColor.B, 0 }));
		}
		else
		{
			if (style.GetFont() == null)
			{
				// Without a Font object, the index is looked up by font name together with the
				// text, which the formatting may use to choose a fitting font.
				item = container.GetDocument().GetFormatting().GetFontIndex(style.GetFontInfo().GetName(), style.GetText());
			}
			else
			{
				item = container.GetDocument().GetFormatting().GetFontIndex(style.GetFont());
			}
			entries.Add(Sprm.Create(SprmEnum.sprmCRgFtc0, item));
			entries.Add(Sprm.Create(SprmEnum.sprmCRgFtc1, item));
			entries.Add(Sprm.Create(SprmEnum.sprmCRgFtc2, item));
			entries.Add(Sprm.Create(SprmEnum.sprmCRsidProp, new byte[4] { 32, 75, 221, 0 }));
			entries.Add(Sprm.Create(SprmEnum.sprmCRsidText, new byte[4] { 32, 75, 221, 0 }));
			if (style.IsRightToLeft())
			{
				// Right-to-left runs also get the bidi flag and the same font index for the
				// complex-script slots.
				entries.Add(Sprm.Create(SprmEnum.sprmCFBiDi, new byte[1] { 1 }));
				entries.Add(Sprm.Create(SprmEnum.sprmCRgFtc2, item));
				entries.Add(Sprm.Create(SprmEnum.sprmCFtcBi, item));
			}
			// Sizes are stored in half-points, so a 12-point font gives 24.
			float halfPoints = (style.GetFont() != null) ? (style.GetFont().GetSize() * 2f) : (style.GetFontInfo().GetSize() * 2f);
			entries.Add(Sprm.Create(SprmEnum.sprmCHps, (short)halfPoints));
			entries.Add(Sprm.Create(SprmEnum.sprmCHpsBi, (short)halfPoints));
			if (style.GetFont() == null)
			{
				if (style.GetFontInfo().IsBold())
				{
					// 129 is the value written to turn the bold and italic toggles on.
					entries.Add(Sprm.Create(SprmEnum.sprmCFBold, new byte[1] { 129 }));
				}
				if (style.GetFontInfo().IsItalic())
				{
					entries.Add(Sprm.Create(SprmEnum.sprmCFItalic, new byte[1] { 129 }));
				}
			}
			else
			{
				FontStyle fontStyle = style.GetFont().GetStyle();
				if ((fontStyle & FontStyle.Bold) != 0)
				{
					entries.Add(Sprm.Create(SprmEnum.sprmCFBold, new byte[1] { 129 }));
				}
				if ((fontStyle & FontStyle.Italic) != 0)
				{
					entries.Add(Sprm.Create(SprmEnum.sprmCFItalic, new byte[1] { 129 }));
				}
				if ((fontStyle & FontStyle.Strikeout) != 0)
				{
					entries.Add(Sprm.Create(SprmEnum.sprmCFStrike, new byte[1] { 129 }));
				}
				if ((fontStyle & FontStyle.Underline) != 0)
				{
					entries.Add(Sprm.Create(SprmEnum.sprmCKul, new byte[1] { 1 }));
				}
			}
			entries.Add(Sprm.Create(SprmEnum.sprmCIco, new byte[1] { 6 }));
			color = style.GetColor();
			// Partly transparent colours are blended over white because the stored colour has no
			// alpha; with A = 128 the alpha is about 0.502, so a red channel of 0 becomes about
			// 127.
			if (color.A != 255)
			{
				float alpha = color.A / 255f;
				byte red = (byte)((1f - alpha) * 255f + alpha * color.R);
				byte green = (byte)((1f - alpha) * 255f + alpha * color.G);
				byte blue = (byte)((1f - alpha) * 255f + alpha * color.B);
				entries.Add(Sprm.Create(SprmEnum.sprmCCv, new byte[4] { red, green, blue, 0 }));
			}
			else
			{
				entries.Add(Sprm.Create(SprmEnum.sprmCCv, new byte[4] { color.R, color.G, color.B, 0 }));
			}
		}
		// Length is recalculated after all sprms are added so the serialized property list matches
		// its contents.
		properties.RecalculateLength();
		container.GetDocument().GetFormatting().AddCharacterRun(properties, container.GetDocument().GetTextBuffer().GetPosition());
	}
}
