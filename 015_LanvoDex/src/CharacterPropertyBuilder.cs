/*
 * Turns one document text run into a Word binary character-property record. The run's text is
 * appended to the shared text stream, and a list of sprms for font, size, style and colour is
 * built. The finished set is then registered in the tables at the stream position reached after
 * the append. Special characters get only a small fixed set of flags, with no font, size or
 * colour.
 */
using System.Drawing;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class CharacterPropertyBuilder
{

    public CharacterPropertyBuilder()
    {
        
    }

    /// <summary>
    /// Each call advances the shared TextStream before it records a position, so calls must follow
    /// the order of the runs in the text.
    /// </summary>
    public void BuildProperties(Document document, StyleInfo styleInfo)
    {
        byte[] item;
        PropertyItem properties;
        short fontIndex = 0;
        float fontSize;

        styleInfo.Context.TextStream.Append(document.Text);
        properties = new PropertyItem();
        // Special characters skip font, size, style and colour and keep only the revision ids plus
        // the special and no-proof flags.
        if (document.IsSpecialCharacter)
        {
            properties.Sprms.Add(SprmFactory.Create(SprmEnum.sprmCRsidProp, new byte[] { 0x20, 0x4b, 0xdd, 0 }));
            properties.Sprms.Add(SprmFactory.Create(SprmEnum.sprmCRsidText, new byte[] { 0x20, 0x4b, 0xdd, 0 }));
            properties.Sprms.Add(SprmFactory.Create(SprmEnum.sprmCFSpec, new byte[] { 1 }));
            properties.Sprms.Add(SprmFactory.Create(SprmEnum.sprmCFNoProof, new byte[] { 1 }));
        }
        else
        {
            // With no explicit Font, the index is looked up from the format's font name, with the
            // run text passed along; otherwise the Font object alone decides the index.
            if (document.Font == null)
            {
                fontIndex = styleInfo.Context.Tables.GetFontIndex(document.Format.FontName, document.Text);
            }
            else
            {
                fontIndex = styleInfo.Context.Tables.GetFontIndex(document.Font);
            }

            // The same font index goes into all three font slots, so every script range of the run
            // uses one font.
            properties.Sprms.Add(SprmFactory.Create(SprmEnum.sprmCRgFtc0, fontIndex));
            properties.Sprms.Add(SprmFactory.Create(SprmEnum.sprmCRgFtc1, fontIndex));
            properties.Sprms.Add(SprmFactory.Create(SprmEnum.sprmCRgFtc2, fontIndex));
            properties.Sprms.Add(SprmFactory.Create(SprmEnum.sprmCRsidProp, new byte[] { 0x20, 0x4b, 0xdd, 0 }));
            properties.Sprms.Add(SprmFactory.Create(SprmEnum.sprmCRsidText, new byte[] { 0x20, 0x4b, 0xdd, 0 }));

            // Right-to-left runs also get the bidirectional flag and the same index as their bidi
            // font.
            if (document.IsRightToLeft)
            {
                properties.Sprms.Add(SprmFactory.Create(SprmEnum.sprmCFBiDi, new byte[] { 1 }));
                properties.Sprms.Add(SprmFactory.Create(SprmEnum.sprmCRgFtc2, fontIndex));
                properties.Sprms.Add(SprmFactory.Create(SprmEnum.sprmCFtcBi, fontIndex));
            }

            if (document.Font != null)
            {
                // The size is doubled because sprmCHps holds half-points, and the cast below
                // truncates: 10.25 pt gives 20.5, which is stored as 20.
                fontSize = document.Font.Size * 2f;
            }
            else
            {
                fontSize = document.Format.FontSize * 2f;
            }
            properties.Sprms.Add(SprmFactory.Create(SprmEnum.sprmCHps, (short)fontSize));

            // Bold and italic come from Format only when no Font is set, while strikeout and
            // underline can only come from a Font's style flags.
            if (document.Font == null)
            {
                if (document.Format.Bold)
                {
                    properties.Sprms.Add(SprmFactory.Create(SprmEnum.sprmCFBold, new byte[] { 0x81 }));
                }
                if (document.Format.Italic)
                {
                    properties.Sprms.Add(SprmFactory.Create(SprmEnum.sprmCFItalic, new byte[] { 0x81 }));
                }
            }
            else
            {
                if ((document.Font.Style & FontStyle.Bold) != 0)
                {
                    properties.Sprms.Add(SprmFactory.Create(SprmEnum.sprmCFBold, new byte[] { 0x81 }));
                }
                if ((document.Font.Style & FontStyle.Italic) != 0)
                {
                    properties.Sprms.Add(SprmFactory.Create(SprmEnum.sprmCFItalic, new byte[] { 0x81 }));
                }
                if ((document.Font.Style & FontStyle.Strikeout) != 0)
                {
                    properties.Sprms.Add(SprmFactory.Create(SprmEnum.sprmCFStrike, new byte[] { 0x81 }));
                }
                if ((document.Font.Style & FontStyle.Underline) != 0)
                {
                    properties.Sprms.Add(SprmFactory.Create(SprmEnum.sprmCKul, new byte[] { 1 }));
                }
            }

            properties.Sprms.Add(SprmFactory.Create(SprmEnum.sprmCIco, new byte[] { 6 }));
            // Foreground colour is written as red, green, blue and a trailing zero byte, and the
            // alpha of Color is dropped.
            item = new byte[] { document.Color.R, document.Color.G, document.Color.B, 0 };
            properties.Sprms.Add(SprmFactory.Create(SprmEnum.sprmCRgbFg, item));
        }

        properties.Finish();
        // Position is read after the append above, so the properties are tied to the offset at the
        // end of this run's text.
        styleInfo.Context.Tables.AddCharacterProperties(properties, styleInfo.Context.TextStream.Position);
    }
}
