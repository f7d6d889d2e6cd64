/*
 * Writes a paragraph by first letting each child element write itself, then packing the
 * paragraph's indents, spacing and justification into a PapxEntry. The entry is handed to
 * writer.acyj().aczd() together with writer.acyj().aczf().acxw(). Because the children go first,
 * their content is written before the paragraph's properties.
 */
using LanvoDex.General.Paper.Word.Doc.Structures;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

/// <summary>
/// Writes the paragraph properties of a paragraph run.
/// </summary>
internal class ParagraphFormatter
{
    /// <summary>
    /// Writes the children of the paragraph and then its paragraph formatting.
    /// </summary>
    /// <param name="paragraph">The paragraph.</param>
    /// <param name="writer">The writer.</param>
    public void ApplyParagraphFormatting(ParagraphRun paragraph, DocumentWriter writer)
    {
        for (int i = 0; i < paragraph.annv().Count; i++)
        {
            BaseElement element = (BaseElement)paragraph.annv()[i];
            element.__n5feceb66ffc86f38d952786c(writer);
        }

        if (paragraph.annn)
        {
            writer.acyj().aczf().acxy(writer.acyl());
            writer.acyj().aczc().aibe(writer.acyj().aczf().acxw());
        }

        PapxEntry papx = new PapxEntry();
        papx.aias(0);

        // Each indent or spacing value is converted with UnitConverter.ahog and cast to short, or
        // written as 0 when unset. The left indent stays 0 unless annq() exceeds 1, and space
        // before stays 0 for any value that is not positive.
        papx.aiaq().Add(Sprm.CreateFromShort(SprmEnum.sprmPDxaLeft180, paragraph.annt() != 0f ? (short)UnitConverter.ahog((double)paragraph.annt()) : (short)0));
        papx.aiaq().Add(Sprm.CreateFromShort(SprmEnum.sprmPDxaRight, paragraph.anns() != 0f ? (short)UnitConverter.ahog((double)paragraph.anns()) : (short)0));
        papx.aiaq().Add(Sprm.CreateFromShort(SprmEnum.sprmPDxaLeft, paragraph.annq() > 1f ? (short)UnitConverter.ahog((double)paragraph.annq()) : (short)0));
        papx.aiaq().Add(Sprm.CreateFromShort(SprmEnum.sprmPDyaBefore, paragraph.annu() > 0f ? (short)UnitConverter.ahog((double)paragraph.annu()) : (short)0));

        int lineSpacing;
        // Values above 1 are stored as 65536 minus the converted value, so a converted 240 gives
        // 65296. Values up to 1 are stored as converted, and exactly 0 writes 0.
        if (paragraph.annr() > 1f)
        {
            lineSpacing = 65536 - (short)UnitConverter.ahog((double)paragraph.annr());
        }
        else
        {
            lineSpacing = (short)UnitConverter.ahog((double)paragraph.annr());
        }
        papx.aiaq().Add(Sprm.CreateFromInt(SprmEnum.sprmPDyaLine, paragraph.annr() != 0f ? lineSpacing : 0));

        papx.aiaq().Add(Sprm.CreateFromShort(SprmEnum.sprmPDyaAfter, paragraph.annw() != 0f ? (short)UnitConverter.ahog((double)paragraph.annw()) : (short)0));
        papx.aiaq().Add(Sprm.Create(SprmEnum.sprmPRsid, new byte[] { 32, 75, 221, 0 }));

        // Left maps to 0, Center to 1 and Right to 2, and any other alignment keeps the default 0.
        byte justification = 0;
        switch (paragraph.annx())
        {
            case HorizontalAlignmentEnum.Left:
                justification = 0;
                break;
            case HorizontalAlignmentEnum.Center:
                justification = 1;
                break;
            case HorizontalAlignmentEnum.Right:
                justification = 2;
                break;
        }
        papx.aiaq().Add(Sprm.Create(SprmEnum.sprmPJc, new byte[] { justification }));

        papx.aias();
        writer.acyj().aczd().__n5feceb66ffc86f38d952786c(papx, writer.acyj().aczf().acxw());
    }
}
