/*
 * Turns one ImageElement into a paragraph property record. The writer first visits each of the
 * element's runs, and then a new style may be registered. Next, a ResourceItem is filled with
 * sprms for indents, spacing, line spacing, a revision id and justification, with lengths
 * converted to twips through UnitConverter. The item is finally stored in the paragraph table
 * under the stylesheet's current index.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ParagraphPropertiesBuilder
{
    public void BuildParagraphProperties(ImageElement element, DocumentElementWriter writer)
    {
        byte justification = 0;

        for (int index = 0; index < element.Runs().Count; index++)
        {
            ((TextRun2)element.Runs()[index]).Accept(writer);
        }
        if (element.StartsNewStyle)
        {
            writer.Source().StyleSheet().Register(writer.ActionName());
            writer.Source().ParagraphStyles().Append(writer.Source().StyleSheet().CurrentIndex());
        }

        var properties = new ResourceItem();
        properties.Update(0);
        properties.Sprms().Add(SprmDescriptor.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDxaLeft180, element.FirstLineIndent() != 0 ? (short)UnitConverter.ToTwips(element.FirstLineIndent()) : (short)0));
        properties.Sprms().Add(SprmDescriptor.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDxaRight, element.RightIndent() != 0 ? (short)UnitConverter.ToTwips(element.RightIndent()) : (short)0));
        // Unlike the other measures, a left indent must exceed 1 to be written; values of 1 or
        // less become 0.
        properties.Sprms().Add(SprmDescriptor.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDxaLeft, element.LeftIndent() > 1 ? (short)UnitConverter.ToTwips(element.LeftIndent()) : (short)0));
        properties.Sprms().Add(SprmDescriptor.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaBefore, element.SpaceBefore() > 0 ? (short)UnitConverter.ToTwips(element.SpaceBefore()) : (short)0));
        int lineSpacing;
        // Spacing above 1 is stored as 65536 minus its twips, so a value of 240 twips is written
        // as 65296; smaller values keep their twips as they are.
        if (element.LineSpacing() > 1)
        {
            lineSpacing = 65536 - (short)UnitConverter.ToTwips(element.LineSpacing());
        }
        else
        {
            lineSpacing = (short)UnitConverter.ToTwips(element.LineSpacing());
        }
        properties.Sprms().Add(SprmDescriptor.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaLine, element.LineSpacing() != 0 ? lineSpacing : 0));
        properties.Sprms().Add(SprmDescriptor.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPDyaAfter, element.SpaceAfter() != 0 ? (short)(UnitConverter.ToTwips(element.SpaceAfter())) : (short)0));
        properties.Sprms().Add(SprmDescriptor.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPRsid, new byte[] { 0x20, 0x4B, 0xDD, 0x00 }));
        justification = 0;
        // Any alignment other than Center or Right, justify included, falls through and keeps
        // justification 0.
        switch (element.Alignment())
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
		properties.Sprms().Add(SprmDescriptor.Create(LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPJc, new byte[] { justification }));
		// Update runs only after every sprm has been added, so the item is complete when it goes
		// into the table.
		properties.Update();
		writer.Source().ParagraphTable().Add(properties, writer.Source().StyleSheet().CurrentIndex());
	}

}
