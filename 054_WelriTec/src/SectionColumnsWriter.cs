/// <summary>
/// Turns a section's column settings into nested output elements, using the writer supplied by the
/// DocumentWriter. WriteSection reads the section's attributes into a column-state object, then
/// reads the revision's attributes when a revision is present. If any properties were counted, it
/// writes an outer element with the style name and calls WriteColumns. WriteColumns writes the
/// count, spacing and separator, and for unequal widths emits one element per column through
/// WriteColumn.
/// </summary>
internal class SectionColumnsWriter {
    /// <summary>
    /// Replaced by every ReadColumnState call, so both write methods rely on state left by the last
    /// read.
    /// </summary>
    private BackgroundShapeInfo columnInfo;
    private readonly DocumentWriter context;
    internal SectionColumnsWriter(DocumentWriter writerContext) {
        context = writerContext;
    }
    internal void WriteSection(WelriTec.Section section) {
        int key = 15;
        ElementWriter writer = context.GetWriter();
        ReadColumnState(section, (WelriTec.Formatting.WordAttrCollection)section.SectPr);
        if (columnInfo.Revision != null) {
            // ReadColumnState creates a new state object, so nothing read from the section's own
            // attributes survives this second read.
            ReadColumnState(section, columnInfo.Revision.GetAttributes());
        }
        if (columnInfo.PropertyCount > 0) {
            writer.WriteStartElement(WelriTec.BookmarkStart.GetString(string.Empty, key));
            writer.WriteAttribute(WelriTec.BookmarkStart.GetString(string.Empty, key), columnInfo.StyleName);
            WriteColumns();
            writer.WriteEndElement(WelriTec.BookmarkStart.GetString(string.Empty, key));
        }
    }
    internal void WriteColumns() {
        int key = 15;
        ElementWriter writer = context.GetWriter();
        writer.WriteStartElement(WelriTec.BookmarkStart.GetString(string.Empty, key));
        string countName = WelriTec.BookmarkStart.GetString(string.Empty, key);
        int count = columnInfo.Columns.Count;
        writer.WriteAttribute(countName, count.ToString());
        // Shared spacing only applies to equal widths; unequal columns express spacing through the
        // per-column gaps in WriteColumn.
        if (columnInfo.EqualWidth) {
            writer.WriteAttribute(WelriTec.BookmarkStart.GetString(string.Empty, key), columnInfo.Spacing);
        }
        if (columnInfo.LineBetween) {
            writer.WriteEmptyElement(WelriTec.BookmarkStart.GetString(string.Empty, key));
        }
        if (columnInfo.Columns != null && !columnInfo.EqualWidth) {
            for (int index = 0; index < columnInfo.Columns.Count; index++) {
                WriteColumn(columnInfo.Columns[index], index);
            }
        }
        writer.WriteEndElement(WelriTec.BookmarkStart.GetString(string.Empty, key));
    }
    /// <summary>
    /// Each column's Space is split in half between neighbours: a column after the first gets half
    /// the previous Space before it, and any column but the last gets half its own Space after it.
    /// With 36 pt Space on all three columns, the middle one gets 18 pt on each side, so its 100 pt
    /// width is written as 136 pt, or 2720 twips at 20 twips per point.
    /// </summary>
    internal void WriteColumn(WelriTec.Column column, int index) {
        int key = 9;
        float startGap = 0f;
        float endGap = 0f;
        if (index > 0) {
            startGap = columnInfo.Columns[index - 1].Space / 2f;
        }
        if (index < columnInfo.Columns.Count - 1) {
            endGap = column.Space / 2f;
        }
        ElementWriter writer = context.GetWriter();
        string elementName = WelriTec.BookmarkStart.GetString(string.Empty, key);
        // Entries alternate name and value: indices 0, 2 and 4 hold names, 1, 3 and 5 their
        // values.
        object[] attributes = new object[6];
        attributes[0] = WelriTec.BookmarkStart.GetString(string.Empty, key);
        attributes[1] = string.Format(WelriTec.BookmarkStart.GetString(string.Empty, key), DocumentFormatHelper.ConvertPointsToTwipsRounded(column.Width + startGap + endGap));
        attributes[2] = WelriTec.BookmarkStart.GetString(string.Empty, key);
        // A zero gap, as at the first column's start or the last column's end, is written as a
        // fixed string instead of a formatted number.
        attributes[3] = startGap != 0f
            ? DocumentFormatHelper.FormatTwipsAsPoints(startGap)
            : WelriTec.BookmarkStart.GetString(string.Empty, key);
        attributes[4] = WelriTec.BookmarkStart.GetString(string.Empty, key);
        attributes[5] = endGap != 0f
            ? DocumentFormatHelper.FormatTwipsAsPoints(endGap)
            : WelriTec.BookmarkStart.GetString(string.Empty, key);
        writer.WriteElementWithAttributes(elementName, attributes);
    }
    internal BackgroundShapeInfo ReadColumnState(WelriTec.Section section, WelriTec.Formatting.WordAttrCollection attributes) {
        int key = 16;
        columnInfo = new BackgroundShapeInfo();
        // Without key 2360 the widths count as unequal, which sends WriteColumns down the
        // per-column path.
        columnInfo.EqualWidth = false;
        for (int index = 0; index < attributes.Count; index++) {
            int attributeKey = attributes.GetKey(index);
            object value = attributes.GetValue(index);
            if (value == null) {
                continue;
            }
            // Null values are skipped uncounted; unknown keys are counted here and then uncounted
            // in the default branch, leaving the count unchanged.
            columnInfo.PropertyCount++;
            switch (attributeKey) {
            case 2060:
                columnInfo.LineBetween = (bool)value;
                break;
            case 2350:
                columnInfo.ColumnCount = (int)value;
                break;
            case 2360:
                columnInfo.EqualWidth = (bool)value;
                break;
            case 2370:
                // The stored value is in twips; dividing by 20 gives points, so 720 becomes 36.
                columnInfo.Spacing = DocumentFormatHelper.FormatTwipsAsPoints((int)value / 20f);
                break;
            case 2380:
                columnInfo.Columns = (WelriTec.Collections.ColumnCollection)value;
                break;
            case 10010:
                columnInfo.Revision = (RevisionInfo)value;
                break;
            default:
                columnInfo.PropertyCount--;
                break;
            }
        }
        string styleName;
        // The style name depends on whether the document's compatibility options are enabled, and
        // it adds one more to PropertyCount below.
        if (context.GetDocument().Settings.GetCompatibilityOptions().IsEnabled()) {
            styleName = WelriTec.BookmarkStart.GetString(string.Empty, key);
        } else {
            styleName = WelriTec.BookmarkStart.GetString(string.Empty, key);
        }
        columnInfo.StyleName = styleName;
        columnInfo.PropertyCount++;
        return columnInfo;
    }
}
