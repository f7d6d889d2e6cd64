/// <summary>
/// Emits a section's column layout as nested elements through the context's element writer.
/// WriteSection parses the section's attributes into the columnInfo field through ParseAttributes.
/// It then opens an outer element that carries the separator value and calls WriteColumns.
/// WriteColumns writes the count, spacing and flag values, then one element per column through
/// WriteColumn. WriteColumns and WriteColumn both read columnInfo, so ParseAttributes must run
/// before either of them.
/// </summary>
internal class ColumnLayoutWriter
{
    /// <summary>
    /// Replaced on each ParseAttributes call and read by every writing method, so it stays null
    /// until the first parse.
    /// </summary>
    private BackgroundInfo columnInfo;
    private readonly DocumentContext context;

    internal ColumnLayoutWriter(DocumentContext context)
    {
        this.context = context;
    }

    internal void WriteSection(WelriTec.Section section)
    {
        ElementWriter3 writer = context.afbs();
        ParseAttributes(section, (WelriTec.Formatting.WordAttrCollection)section.SectPr);
        // When key 10010 held a nested value, the attributes from its egv() result are parsed, and
        // that new record replaces the one just built.
        if (columnInfo.rhg != null)
            ParseAttributes(section, columnInfo.rhg.egv());
        if (columnInfo.rgz > 0)
        {
            writer.omd(WelriTec.Collections.ColumnCollection.b("C510", 4));
            writer.omx(WelriTec.Collections.ColumnCollection.b("C510", 4), columnInfo.rhf);
            WriteColumns();
            writer.omf(WelriTec.Collections.ColumnCollection.b("C510", 4));
        }
    }

    internal void WriteColumns()
    {
        ElementWriter3 writer = context.afbs();
        writer.omd(WelriTec.Collections.ColumnCollection.b("C510", 9));
        writer.omx(WelriTec.Collections.ColumnCollection.b("C510", 9), columnInfo.rha.ToString());
        // The shared spacing value is written only when there is no per-column list, when the list
        // is empty, or when rhe is set.
        if (columnInfo.rhb == null || columnInfo.rhb.Count == 0 || columnInfo.rhe)
            writer.omx(WelriTec.Collections.ColumnCollection.b("C510", 9), columnInfo.rhc);
        if (columnInfo.rhd)
            writer.omj(WelriTec.Collections.ColumnCollection.b("C510", 9));
        if (columnInfo.rhb != null)
        {
            for (int i = 0; i < columnInfo.rhb.Count; i++)
                WriteColumn(columnInfo.rhb[i], i);
        }
        writer.omf(WelriTec.Collections.ColumnCollection.b("C510", 9));
    }

    internal void WriteColumn(WelriTec.Column column, int index)
    {
        int leftSpace = 0;
        int rightSpace = 0;
        // Each gap is split in integer halves between its two neighbours. With widths of 100 and
        // spaces of 20 and 30 over three columns, the written widths are 100+10=110, 10+100+15=125
        // and 15+100=115. The first column gets no left half and the last column gets no right
        // half.
        if (index > 0)
            leftSpace = (int)columnInfo.rhb[index - 1].Space / 2;
        if (index < columnInfo.rhb.Count - 1)
            rightSpace = (int)column.Space / 2;

        ElementWriter3 writer = context.afbs();
        string name = WelriTec.Collections.ColumnCollection.b("C510", 8);
        object[] attributes = new object[] {
            WelriTec.Collections.ColumnCollection.b("C510", 8),
            string.Format(WelriTec.Collections.ColumnCollection.b("C510", 8), column.Width + leftSpace + rightSpace),
            WelriTec.Collections.ColumnCollection.b("C510", 8),
            leftSpace != 0 ? ValueConverter3.aear(leftSpace) : null,
            WelriTec.Collections.ColumnCollection.b("C510", 8),
            rightSpace != 0 ? ValueConverter3.aear(rightSpace) : null
        };
        writer.omt(name, attributes);
    }

    internal BackgroundInfo ParseAttributes(WelriTec.Section section, WelriTec.Formatting.WordAttrCollection attributes)
    {
        // Each call starts from a new record, so no values carry over from an earlier parse.
        columnInfo = new BackgroundInfo();
        columnInfo.rhe = false;
        for (int i = 0; i < attributes.Count; i++)
        {
            int key = attributes.uzb(i);
            object value = attributes.uzc(i);
            // Null values are skipped without being counted. The count goes up for every entry and
            // is taken back in the default branch, so it ends as the number of non-null entries
            // with a recognised key.
            if (value == null)
                continue;
            columnInfo.rgz++;
            // A value whose type does not match the cast for its key throws InvalidCastException.
            switch (key)
            {
                case 2060:
                    columnInfo.rhd = (bool)value;
                    break;
                case 2350:
                    columnInfo.rha = (int)value;
                    break;
                case 2360:
                    columnInfo.rhe = (bool)value;
                    break;
                case 2370:
                    columnInfo.rhc = ValueConverter3.aear(value);
                    break;
                case 2380:
                    columnInfo.rhb = (WelriTec.Collections.ColumnCollection)value;
                    break;
                case 10010:
                    columnInfo.rhg = (CellAttributes)value;
                    break;
                default:
                    columnInfo.rgz--;
                    break;
            }
        }

        // If no non-null 2370 entry was found, the value from ebg(2370) is converted and counted
        // instead.
        if (columnInfo.rhc == null)
        {
            columnInfo.rhc = ValueConverter3.aear(attributes.ebg(2370));
            columnInfo.rgz++;
        }

        string separator;
        if (context.afbq().Settings.drl().dus())
            separator = WelriTec.Collections.ColumnCollection.b("C510", 5);
        else
            separator = WelriTec.Collections.ColumnCollection.b("C510", 5);
        columnInfo.rhf = separator;
        // The separator is counted on every call, so the returned count is always at least one.
        columnInfo.rgz++;
        return columnInfo;
    }
}
