/*
 * Builds the character property list for one run and hands it to the writer. It first passes
 * run.zrs() to writer.acyj().aczf().acxy, then fills a Sprm2. When run.zrp() is true it adds only
 * four fixed properties; otherwise it adds font indexes, size, style flags and color, each read
 * from run.zru() when that is not null and from run.zrt() otherwise. Finally it calls
 * properties.zrh() and passes the set to aczc().aibe.
 */
using System.Drawing;
using LanvoDex.General.Paper.Word.Doc.Structures;

/// <summary>
/// Writes the character properties of a run.
/// </summary>
internal class CharacterFormatter
{
    /// <summary>
    /// Applies the character formatting of the run to the writer.
    /// </summary>
    /// <param name="run">The run.</param>
    /// <param name="writer">The writer.</param>
    public void ApplyCharacterFormatting(CharacterRun run, DocumentWriter writer)
    {
        writer.acyj().aczf().acxy(run.zrs());
        Sprm2 properties = new Sprm2();

        // When run.zrp() is true, no font, size, style or color properties are written: only the
        // two four-byte values and the sprmCFSpec and sprmCFNoProof flags.
        if (run.zrp())
        {
            properties.zri().Add(Sprm.Create(SprmEnum.sprmCRsidProp, new byte[] { 32, 75, 221, 0 }));
            properties.zri().Add(Sprm.Create(SprmEnum.sprmCRsidText, new byte[] { 32, 75, 221, 0 }));
            properties.zri().Add(Sprm.Create(SprmEnum.sprmCFSpec, new byte[] { 1 }));
            properties.zri().Add(Sprm.Create(SprmEnum.sprmCFNoProof, new byte[] { 1 }));
        }
        else
        {
            short fontIndex;
            if (run.zru() != null)
            {
                // The font index is looked up with aibe, from run.zru() when it is present and
                // otherwise from run.zrt().agin() together with run.zrs().
                fontIndex = writer.acyj().aczc().aibe(run.zru());
            }
            else
            {
                fontIndex = writer.acyj().aczc().aibe(run.zrt().agin(), run.zrs());
            }

            // The same index is written to all three sprmCRgFtc slots.
            properties.zri().Add(Sprm.CreateFromShort(SprmEnum.sprmCRgFtc0, fontIndex));
            properties.zri().Add(Sprm.CreateFromShort(SprmEnum.sprmCRgFtc1, fontIndex));
            properties.zri().Add(Sprm.CreateFromShort(SprmEnum.sprmCRgFtc2, fontIndex));
            properties.zri().Add(Sprm.Create(SprmEnum.sprmCRsidProp, new byte[] { 32, 75, 221, 0 }));
            properties.zri().Add(Sprm.Create(SprmEnum.sprmCRsidText, new byte[] { 32, 75, 221, 0 }));

            // When run.zrr() is true, sprmCFBiDi is set and sprmCFtcBi reuses the same font index.
            if (run.zrr())
            {
                properties.zri().Add(Sprm.Create(SprmEnum.sprmCFBiDi, new byte[] { 1 }));
                properties.zri().Add(Sprm.CreateFromShort(SprmEnum.sprmCRgFtc2, fontIndex));
                properties.zri().Add(Sprm.CreateFromShort(SprmEnum.sprmCFtcBi, fontIndex));
            }

            // The size is stored doubled and truncated by the short cast, so 10.5 gives 21, and
            // 10.25 gives 20.5, which becomes 20.
            float halfPoints;
            if (run.zru() != null)
            {
                halfPoints = run.zru().wcu() * 2f;
            }
            else
            {
                halfPoints = run.zrt().agip() * 2f;
            }
            properties.zri().Add(Sprm.CreateFromShort(SprmEnum.sprmCHps, (short)halfPoints));

            if (run.zru() != null)
            {
                if ((run.zru().wco() & FontStyle.Bold) != 0)
                {
                    properties.zri().Add(Sprm.Create(SprmEnum.sprmCFBold, new byte[] { 129 }));
                }
                if ((run.zru().wco() & FontStyle.Italic) != 0)
                {
                    properties.zri().Add(Sprm.Create(SprmEnum.sprmCFItalic, new byte[] { 129 }));
                }
                if ((run.zru().wco() & FontStyle.Strikeout) != 0)
                {
                    properties.zri().Add(Sprm.Create(SprmEnum.sprmCFStrike, new byte[] { 129 }));
                }
                if ((run.zru().wco() & FontStyle.Underline) != 0)
                {
                    properties.zri().Add(Sprm.Create(SprmEnum.sprmCKul, new byte[] { 1 }));
                }
            }
            else
            {
                // Without run.zru(), only bold and italic come from run.zrt(), and strikeout and
                // underline are never written.
                if (run.zrt().agiq())
                {
                    properties.zri().Add(Sprm.Create(SprmEnum.sprmCFBold, new byte[] { 129 }));
                }
                if (run.zrt().agio())
                {
                    properties.zri().Add(Sprm.Create(SprmEnum.sprmCFItalic, new byte[] { 129 }));
                }
            }

            properties.zri().Add(Sprm.Create(SprmEnum.sprmCIco, new byte[] { 6 }));
            // The fourth byte of the color operand stays 0, and the first three take R, G and B of
            // run.zrq().
            byte[] color = new byte[4];
            color[0] = run.zrq().R;
            color[1] = run.zrq().G;
            color[2] = run.zrq().B;
            properties.zri().Add(Sprm.Create(SprmEnum.sprmCCv, color));
        }

        properties.zrh();
        writer.acyj().aczc().aibe(properties, writer.acyj().aczf().acxw());
    }
}
