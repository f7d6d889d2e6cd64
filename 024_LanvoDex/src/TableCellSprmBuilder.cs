/*
 * For each folder in a project, it lets the folder write its content into the document builder and
 * then adds a paragraph-table entry that positions that content. Every entry takes its position
 * and width from the project's bounds, not the folder's.
 */
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class TableCellSprmBuilder
{
    public void AppendTableSprms(IProject project, DocumentBuilder builder)
    {
        foreach (IFolder folder in project.GetFolders())
        {
            folder.WriteTo(builder);
            ItemList2 entry;
            entry = builder.GetDocument().GetParagraphTable().CreateEntry();
            // The coordinates are converted to twips and cast to short.
            entry.GetItems().Add(SprmBuilder.Create(SprmEnum.sprmPDxaAbs, (short)UnitConverter.ToTwips((double)project.GetBounds().Left)));
            entry.GetItems().Add(SprmBuilder.Create(SprmEnum.sprmPDyaAbs, (short)UnitConverter.ToTwips((double)project.GetBounds().Top)));
            // The width is widened by ten percent before conversion: a width of 100 becomes 110,
            // then twips.
            entry.GetItems().Add(SprmBuilder.Create(SprmEnum.sprmPDxaWidth, (short)UnitConverter.ToTwips(project.GetBounds().Width * 1.1)));
            entry.GetItems().Add(SprmBuilder.Create(SprmEnum.sprmPPc, new byte[1] {   0x90 } ));
            // These four paragraph flags are all written as zero.
            entry.GetItems().Add(SprmBuilder.Create(SprmEnum.sprmPFWidowControl, new byte[1] { 0 }));
            entry.GetItems().Add(SprmBuilder.Create(SprmEnum.sprmPFAutoSpaceDE, new byte[1] { 0 }));
            entry.GetItems().Add(SprmBuilder.Create(SprmEnum.sprmPFAutoSpaceDN, new byte[1] { 0 }));
            entry.GetItems().Add(SprmBuilder.Create(SprmEnum.sprmPFAdjustRight, new byte[1] { 0 }));
            // Recalculate runs after the last item is added.
            entry.Recalculate();
        };
    }
}
