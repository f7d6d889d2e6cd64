/*
 * Converts a paragraph node into Word paragraph output. Each child is visited through the builder
 * first. Then a list of paragraph property modifiers (sprms) is built: indents, spacing before and
 * after, line spacing, a fixed byte operand and justification. The list is handed to the builder
 * together with a position value read from it once the children have been written.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class ParagraphWriter
{
    public void WriteParagraph(IFolder paragraph, DocumentBuilder builder)
    {
        byte justification;

        // Children are visited before any property is built, so their content is emitted ahead of
        // the paragraph's own properties.
        for (int i = 0; i < paragraph.ᜀ().Count; i++)
        {
            IVisitorTarget child = (IVisitorTarget)paragraph.ᜀ()[i];
            child.Accept(builder);
        }

        if (paragraph.vnz)
        {
            builder.ᜀ().ᜆ().ᜀ(builder.ᜁ());
            builder.ᜀ().ᜂ().ᜀ(builder.ᜀ().ᜆ().ᜂ());
        }

        ItemList2 properties = new ItemList2();
        // The count starts at zero before the sprms are added; Recalculate runs only once all of
        // them are in.
        properties.SetCount(0);

        // Each nonzero measurement is converted by UnitConverter.ᜋ and cast to short, while zero
        // writes a zero operand.
        properties.GetItems().Add(SprmBuilder.ᜀ(SprmEnum.sprmPDxaLeft180,
           paragraph.ᜃ() != 0 ? (short)UnitConverter.ᜋ(paragraph.ᜃ()) : (short)0));

        properties.GetItems().Add(SprmBuilder.ᜀ(SprmEnum.sprmPDxaRight,
            paragraph.ᜇ() != 0 ? (short)UnitConverter.ᜋ(paragraph.ᜇ()) : (short)0));

        // Unlike the other indents, this value is converted only when it exceeds 1; values of 1 or
        // less write 0.
        properties.GetItems().Add(SprmBuilder.ᜀ(SprmEnum.sprmPDxaLeft,
            paragraph.ᜈ() > 1 ? (short)UnitConverter.ᜋ(paragraph.ᜈ()) : (short)0));

        properties.GetItems().Add(SprmBuilder.ᜀ(SprmEnum.sprmPDyaBefore,
              paragraph.ᜂ() > 0 ? (short)UnitConverter.ᜋ(paragraph.ᜂ()) : (short)0));

        int lineSpacing;
        // Values above 1 are stored as 65536 minus the converted short, so a converted 240 gives
        // 65296; other values use the converted short directly.
        if (paragraph.ᜄ() > 1)
        {
            lineSpacing = 65536 - (short)UnitConverter.ᜋ(paragraph.ᜄ());
        }
        else
        {
            lineSpacing = (short)UnitConverter.ᜋ(paragraph.ᜄ());
        }

        // A zero source value writes 0 whatever lineSpacing holds.
        properties.GetItems().Add(SprmBuilder.ᜀ(SprmEnum.sprmPDyaLine, paragraph.ᜄ() != 0 ? lineSpacing : 0));
        properties.GetItems().Add(SprmBuilder.ᜀ(SprmEnum.sprmPDyaAfter, paragraph.ᜆ() != 0 ? (short)UnitConverter.ᜋ(paragraph.ᜆ()) : (short)0));
        properties.GetItems().Add(SprmBuilder.ᜀ(SprmEnum.sprmPRsid, new byte[] { 0x20, 0x4b, 0xdd, 0 }));
        justification = 0;
        // Left maps to 0, Center to 1 and Right to 2; any other alignment keeps the initial 0.
        switch (paragraph.ᜁ())
        {
            case HorizontalAlignmentEnum.Left:
                {
                    justification = 0;
                    break;
                }
            case HorizontalAlignmentEnum.Center:
                {
                    justification = 1;
                    break;
                }
            case HorizontalAlignmentEnum.Right:
                {
                    justification = 2;
                    break;
                }
            default:
                break;
        }

        properties.GetItems().Add(SprmBuilder.ᜀ(SprmEnum.sprmPJc, new byte[] { justification }));
        properties.Recalculate();
        // The position value is read only here, after the children and the vnz block have run.
        builder.ᜀ().ᜃ().ᜀ(properties, builder.ᜀ().ᜆ().ᜂ());
    }
}
