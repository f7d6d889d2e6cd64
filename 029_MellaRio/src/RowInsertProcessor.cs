/// <summary>
/// Template token that inserts one blank row or column beside the current cell, then shifts stored
/// position values so they still point at the same cells. Create is called with a regex match from
/// Pattern(), records from capture group 1 whether formatting is skipped, and returns a clone
/// carrying that flag. Apply then inserts next to the current row or column, based on the marker's
/// direction.
/// </summary>
[ProcessorAttribute]
internal class RowInsertProcessor : FormulaToken3
{
    private const int DefaultPriority = 1;

    private const string KeyWord = "add";

    private const int FlagGroupIndex = 1;

    private static readonly System.Text.RegularExpressions.Regex PatternRegex;

    /// <summary>
    /// Set by Create; when true, insertion uses the default options instead of FormatAsAfter.
    /// </summary>
    private bool skipFormatting;

    public RowInsertProcessor()
    {
    }

    protected override FormulaToken3 Create(System.Text.RegularExpressions.Match match)
    {
        if (match == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }

        // Group 1 is non-empty exactly when the flag text was present. The field is set on this
        // instance before cloning, so the instance Create is called on keeps the flag too.
        this.skipFormatting = match.Groups[1].Value.Length > 0;
        return (FormulaToken3)this.Clone();
    }

    public override void Apply(MellaRio.Core.IWorksheet worksheet, System.Drawing.Point position, ref int row, ref int column, System.Collections.Generic.IList<long> values, DataMarker marker)
    {
        // FormatAsAfter unless the match asked to skip formatting.
        MellaRio.InsertOptionsType options = this.skipFormatting ? default(MellaRio.InsertOptionsType) : MellaRio.InsertOptionsType.FormatAsAfter;
        // Every direction except Horizontal inserts a row.
        if (marker.Direction != MellaRio.Core.Spreadsheet.TemplateMarkers.DataMarkerDirection.Horizontal)
        {
            // The new row goes directly below the current row.
            int num = row + 1;
            ((MellaRio.Core.Spreadsheet.XlsWorksheet)worksheet).InsertRow(num, 1, options);
            // Stored values from marker.Index on are shifted to account for the row inserted at
            // num.
            FormulaToken3.OffsetRows(values, marker.Index, num);
        } else
        {
            // For horizontal markers the new column goes directly right of the current column.
            int insertColumn = column + 1;
            ((MellaRio.Core.Spreadsheet.XlsWorksheet)worksheet).InsertColumnInternal(insertColumn, 1, options);
            FormulaToken3.OffsetColumns(values, marker.Index, insertColumn);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int Priority()
    {
        return 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsFunction()
    {
        return true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override System.Text.RegularExpressions.Regex Pattern()
    {
        return PatternRegex;
    }

    static RowInsertProcessor()
    {
        // Built once, with RegexOptions.Compiled, and shared by all instances through Pattern().
        PatternRegex = new System.Text.RegularExpressions.Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), System.Text.RegularExpressions.RegexOptions.Compiled);
    }
}
