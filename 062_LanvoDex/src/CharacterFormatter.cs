/*
 * Turns a text style into Word character properties. It appends the style's name to the loader's
 * text buffer and gathers sprm records for font, size, emphasis and color. It then commits them
 * and registers them in the character table. A locked style gets only revision and flag records,
 * with no font, size or color. Font data comes from Owner() when set, otherwise from Border() plus
 * the style name.
 */
using System.Drawing;

class CharacterFormatter
{

    public void Apply(TextStyle A_0, ContentVisitor A_1)
    {
        // Stays 0 on the locked path; otherwise holds the one font index reused for every font
        // slot below.
        short ftc = default(short);

        // The name is appended first, so the position passed to AddProperties at the end lies
        // after this text.
        A_1.Loader().TextBuffer().Append(A_0.Name());
        CharacterProperties chp = new CharacterProperties();

        if (A_0.IsLocked())
        {
            //These are changed to prevent Word 2013/2010 from having errors
            chp.Sprms().Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCRsidProp, new byte[] { 0x20, 0x4b, 0xdd, 0x00 }));
            chp.Sprms().Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCRsidText, new byte[] { 0x20, 0x4b, 0xdd, 0x00 }));
            chp.Sprms().Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCFSpec, new byte[] { 0x01 }));
            chp.Sprms().Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCFNoProof, new byte[] { 0x01 }));
        }
        else
        {
            //font
            if (A_0.Owner() != null)
            {
                // With an Owner() value the index is looked up from that object; otherwise from
                // the border's font name together with the style name.
                ftc = A_1.Loader().CharacterTable().FontIndex(A_0.Owner());
            }
            else
            {
                ftc = A_1.Loader().CharacterTable().FontIndex(A_0.Border().FontName(), A_0.Name());
            }

            chp.Sprms().Add(SprmRecord.CreateFromInt16(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCRgFtc0, ftc));

            //These are changed to prevent Word 2013/2010 from having errors
            chp.Sprms().Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCRsidProp, new byte[] { 0x20, 0x4b, 0xdd, 0x00 }));
            chp.Sprms().Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCRsidText, new byte[] { 0x20, 0x4b, 0xdd, 0x00 }));

            // When IsVisible() is true the bidi flag is set, and the same font index is also
            // written to the other two font slots.
            if (A_0.IsVisible())
            {
                chp.Sprms().Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCFBiDi, new byte[] { 0x01 }));
                chp.Sprms().Add(SprmRecord.CreateFromInt16(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCRgFtc2, ftc));
                chp.Sprms().Add(SprmRecord.CreateFromInt16(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCFtcBi, ftc));
            }

            //size
            chp.Sprms().Add(SprmRecord.CreateFromInt16(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCHps, (short)(A_0.Owner() != null ? A_0.Owner().Size * 2f : A_0.Border().Size() * 2f)));

            // The size record above doubles the point size and truncates to short, so 10.5 gives
            // 21 and 10.25 gives 20. Owner() can add strike and underline too; the Border() path
            // sets only bold and italic.
            if (A_0.Owner() != null)
            {
                //bold / italic
                if ((A_0.Owner().Style & System.Drawing.FontStyle.Bold) != 0)
                {
                    // Each flag is tested with a bitwise AND, so several can apply together.
                    chp.Sprms().Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCFBold, new byte[] { 0x81 }));
                }
                if ((A_0.Owner().Style & System.Drawing.FontStyle.Italic) != 0)
                {
                    chp.Sprms().Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCFItalic, new byte[] { 0x81 }));
                }

                //strike
                if ((A_0.Owner().Style & System.Drawing.FontStyle.Strikeout) != 0)
                {
                    chp.Sprms().Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCFStrike, new byte[] { 0x81 }));
                }

                //underline
                if ((A_0.Owner().Style & System.Drawing.FontStyle.Underline) != 0)
                {
                    chp.Sprms().Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCKul, new byte[] { 0x01 }));
                }
            }
            else
            {
                //bold / italic
                if (A_0.Border().IsBold())
                {
                    chp.Sprms().Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCFBold, new byte[] { 0x81 }));
                }
                if (A_0.Border().IsItalic())
                {
                    chp.Sprms().Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCFItalic, new byte[] { 0x81 }));
                }
            }

            //color
            chp.Sprms().Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCIco, new byte[] { 0x06 }));
            // Red, green and blue bytes of the fill color, in that order, then a zero byte.
            chp.Sprms().Add(SprmRecord.CreateFromBytes(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmCCv, new byte[] { A_0.FillColor().R, A_0.FillColor().G, A_0.FillColor().B, 0x00 }));
        }

        chp.Commit();
        // Commit runs before the properties are handed to the table with the buffer's current
        // position.
        A_1.Loader().CharacterTable().AddProperties(chp, A_1.Loader().TextBuffer().Position());
    }

  
}
