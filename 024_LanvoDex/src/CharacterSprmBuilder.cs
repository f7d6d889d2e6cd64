/*
 * Appends a text element's characters to the document's text stream and files a batch of
 * character-property records for that run in the character table. Ordinary text gets records for
 * font, size, bold and the like, right-to-left flags and an RGB colour taken from the element's
 * font or, without one, its style. Symbol elements get a fixed set of font, size and flag records
 * instead. The batch's total is recalculated before it is handed to the character table.
 */
using System.Drawing;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class CharacterSprmBuilder
{
    public void AppendCharacterSprms(TextElement element, DocumentBuilder builder)
    {
        short fontIndex;
        RecordBatch batch;
        // The text goes in first, so the stream position read at the end is the position after
        // this run.
        builder.GetDocument().GetTextStream().Append(element.GetText());
        batch = new RecordBatch();
        if (!element.IsSymbol())
        {
            // An explicit font takes priority; otherwise the index is looked up from the style's
            // font name together with the run's text.
            if (element.GetFont() != null)
                fontIndex = builder.GetDocument().GetCharacterTable().GetFontIndex(element.GetFont());
            else
                fontIndex = builder.GetDocument().GetCharacterTable().GetFontIndex(element.GetStyle().GetFontName(), element.GetText());
            // The same font index is written to all three font slots.
            batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCRgFtc0, fontIndex));
            batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCRgFtc1, fontIndex));
            batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCRgFtc2, fontIndex));
            batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCRsidProp, new byte[4] {   0x20,   0x4b,   0xdd,   0x00 } ));
            batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCRsidText, new byte[4] {   0x20,   0x4b,   0xdd,   0x00 } ));
            //	Bi-Directional Text Format
            if (element.IsRightToLeft())
            {
                batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCFBiDi, new byte[1] {   0x01 } ));
                batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCRgFtc2, fontIndex));
                batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCFtcBi, fontIndex));
            }
            //	FONT SIZE
            float fontSize;
            // Sizes are stored doubled and cast to short, which truncates: a 10.25 font gives 20.5
            // and is written as 20.
            if (element.GetFont() != null)
                fontSize = element.GetFont().GetSize() * 2f;
            else
                fontSize = element.GetStyle().GetFontSize() * 2f;
            batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCHps, (short)fontSize));
            float fontSizeBi;
            if (element.GetFont() != null)
                fontSizeBi = element.GetFont().GetSize() * 2f;
            else
                fontSizeBi = element.GetStyle().GetFontSize() * 2f;
            // The bidirectional size uses the same source and the same doubling as the size above.
            batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCHpsBi, (short)fontSizeBi));
            // When there is a font, all four of its style flags are checked; when there is only a
            // style, just bold and italic are.
            if (element.GetFont() != null)
            {
                //	BOLD FORMAT
                if ((element.GetFont().GetFontStyle() & FontStyle.Bold) != 0)
                {
                    batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCFBold, new byte[1] {   0x81 } ));
                }
                //	ITALICS FORMAT
                if ((element.GetFont().GetFontStyle() & FontStyle.Italic) != 0)
                {
                    batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCFItalic, new byte[1] {   0x81 } ));
                }
                //	STRIKETHROUGH FORMAT
                if ((element.GetFont().GetFontStyle() & FontStyle.Strikeout) != 0)
                {
                    batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCFStrike, new byte[1] {   0x81 } ));
                }
                //	UNDERLINE FORMAT
                if ((element.GetFont().GetFontStyle() & FontStyle.Underline) != 0)
                {
                    batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCKul, new byte[] {   0x01 } ));
                }
            }
            else
            {
                //	BOLD FORMAT
                if ((element.GetStyle().IsBold()))
                {
                    batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCFBold, new byte[1] {   0x81 } ));
                }
                //	ITALICS FORMAT
                if ((element.GetStyle().IsItalic()))
                {
                    batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCFItalic, new byte[1] {   0x81 } ));
                }
            }
            //	FONT COLOUR FORMAT
            batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCIco, new byte[1] {   0x06 } ));
            Color colour;
            colour = element.GetColor();
            // A colour that is not fully opaque is blended against white, because the record has
            // no alpha byte.
            if (colour.A != 255)
            {
                float alpha;
                alpha = element.GetColor().A / 255f;
                // Each channel is computed as (1 - a) * 255 + a * channel, where a = A / 255. For
                // A = 128 and R = 0 this gives about 0.498 * 255 ≈ 127, and for A = 0 it gives
                // 255, which is white.
                byte red = (byte)((1f - alpha) * 255f + alpha * element.GetColor().R);
                byte green = (byte)((1f - alpha) * 255f + alpha * element.GetColor().G);
                byte blue = (byte)((1f - alpha) * 255f + alpha * element.GetColor().B);
                batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCCv, new byte[4] { red, green, blue, 0 }));
            }
            else
            {
                batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCCv, new byte[4] { element.GetColor().R, element.GetColor().G, element.GetColor().B, 0 }));
            }
        }
        else
        {
            // Symbol runs ignore the element's font and style and use fixed font index and size
            // values. Their colour is written unblended, whatever its alpha.
            batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCRsidProp, new byte[4] {   0x20,   0x4b,   0xdd,   0x00 } ));
            batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCRsidText, new byte[4] {   0x20,   0x4b,   0xdd,   0x00 } ));
            batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCFSpec, new byte[1] {   0x01 } ));
            batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCFNoProof, new byte[1] {   0x01 } ));
            batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCRgFtc0, ((short)0x02)));
            batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCRgFtc1, ((short)0x02)));
            batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCRgFtc2, ((short)0x02)));
            batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCHps, ((short)0x0E)));
            batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCHpsBi, ((short)0x0E)));
            batch.Records.Add(SprmBuilder.Create(SprmEnum.sprmCCv, new byte[4] { element.GetColor().R, element.GetColor().G, element.GetColor().B, 0 }));
        }
        {
            // The total is refreshed after the last record is added and before the batch is stored
            // at the current text position.
            batch.RecalculateTotal();
            builder.GetDocument().GetCharacterTable().AddRecords(batch, builder.GetDocument().GetTextStream().GetPosition());
        };
    }
}
