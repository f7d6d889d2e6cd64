/// <summary>
/// Gathers what the exporter needs to write one cell-style object: the exporter and its book, a
/// resolution kind, an optional label, a class name and an exporter-assigned index. Kind comes from
/// the exporter's current sheet when one is set; otherwise it comes from the chart flag of the
/// exporter owner's source. The label comes from the exporter's link cache for pictures, or from a
/// matching export part's URL for charts.
/// </summary>
internal class CellContext2
{
    internal CellStyle9 Owner;
    internal ResolutionKind Kind;
    internal int Index;
    internal string Label;
    internal bool FromImagePath;
    internal string ClassName;
    internal Worksheet2 Formula;
    internal SheetPartWriter Source;
    internal Workbook4 Table;
    internal SheetExporter Exporter;
    internal bool IsLocked;

    internal CellContext2(SheetExporter exporter, CellStyle9 cell)
    {
        Exporter = exporter;
        Table = exporter.Book;
        Owner = cell;

        if (exporter.CurrentSheet != null)
        {
            Formula = exporter.CurrentSheet;
            Kind = ResolutionKind.Sheet;
        }
        else
        {
            Source = exporter.Owner;
            ChartFlag flag = exporter.Owner.Source.GetChartFlag();
            if (flag == ChartFlag.Primary)
            {
                Kind = ResolutionKind.Default;
                // Only an empty-string bounds name turns Primary into Special; null bounds or any
                // other name keep Default.
                if (cell.Bounds != null && cell.Bounds.Name == "")
                {
                    Kind = ResolutionKind.Special;
                }
            }
            else if (flag == ChartFlag.Secondary)
            {
                // For any other flag value, Kind is not assigned here, although Source is still
                // set.
                Kind = ResolutionKind.Chart;
            }
        }

        if (cell.Source() == RecordKind.Picture)
        {
            Picture2 picture = (Picture2)cell;
            // Non-printed pictures look up the cache by image index and printed ones by image
            // path, and FromImagePath records that the path key was used.
            if (!picture.IsPrinted())
            {
                int imageIndex = picture.ImageIndex();
                Label = (string)exporter.LinkCache[imageIndex];
            }
            else
            {
                Label = (string)exporter.LinkCache[picture.ImagePath()];
                FromImagePath = true;
            }
        }
        else if (cell.Source() == RecordKind.Chart)
        {
            // The loop does not stop at the first hit, so when several parts match, the last
            // matching part's URL becomes the label.
            for (int i = 0; i < exporter.Parts.Count; i++)
            {
                ExportPart part = (ExportPart)exporter.Parts[i];
                if (ReferenceEquals(part.Sheet.PageSetup(), cell))
                {
                    Label = part.PartUrl;
                }
            }
        }

        if (cell.GetNote() != null)
        {
            ClassName = (string)exporter.ClassNames[cell.GetNote()];
        }

        Index = exporter.GetOrAssignIndex(cell);
    }
}
