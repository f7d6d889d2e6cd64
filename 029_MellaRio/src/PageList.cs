/*
 * Keeps an ordered list of CellFormat7 formats that belong to one WorkbookContext, read by
 * position or by text. Entries come in through AddNewEntry, Add and Append, or as copies through
 * CopyFrom. CreateWithMetrics and CreateFrom only build formats and never store them. The indexes
 * handed back on adding are list positions, so Clear makes them stale.
 */
using System.Collections;

internal class PageList
{
    private WorkbookContext workbook;
    private ArrayList items;

    internal PageList(WorkbookContext workbook)
    {
        this.items = new ArrayList();
        this.workbook = workbook;
    }

    /// <summary>
    /// Builds a solid-fill format that stores resultKind as an int in the fill colour and value in
    /// the fill properties. The result is not added to the list.
    /// </summary>
    public CellFormat7 CreateWithMetrics(ResultKind resultKind, double value)
    {
        CellFormat7 format = new CellFormat7(this.workbook);
        format.Rules().viv(this.workbook.rid().vja(), this.workbook.rid().vjw());
        format.Rules().vjc(this.workbook.rid().vjp());
        format.Rules().vig.fqf(this.workbook.rid().vig);
        format.amij(RecordKind4.FillPattern);
        format.PatternKind(FillPattern3.Solid);
        // Two properties are marked, as the record copier marks them: the fill pattern before the
        // solid pattern is set, then the fill colour before the fill properties are stored.
        format.amij(RecordKind4.FillColor);
        format.FillProps.SetColor(FormulaErrorKind.Name, (int) resultKind);
        format.FillProps.fqf(value);
        return format;
    }

    public CellFormat7 CreateFrom(MellaRio.BuiltInStyles kind)
    {
        return StyleBuilders.BuildCellStyle(kind, this.workbook);
    }

    public int AddNewEntry()
    {
        int count = this.items.Count;
        CellFormat7 format = new CellFormat7(this.workbook);
        format.AttachTo(this.workbook, 15);
        this.items.Add(format);
        count++;
        // Returns the new item's position: with three items stored, count becomes 4 and 3 is
        // returned.
        return count - 1;
    }

    internal int Add(CellFormat7 format)
    {
        this.items.Add(format);
        return this.items.Count - 1;
    }

    public CellFormat7 this[int index]
    {
        get
        {
            return (CellFormat7) this.items[index];
        }
    }

    public CellFormat7 this[string name]
    {
        get
        {
            // Linear search where the first matching format wins among duplicates, and null means
            // no match.
            for (int i = 0; i < this.Count; i++)
            {
                CellFormat7 format = this[i];
                if (format.Text() == name)
                {
                    return format;
                }
            }
            return null;
        }
    }

    public int Count
    {
        get
        {
            return this.items.Count;
        }
    }

    internal void Append(CellFormat7 format)
    {
        this.items.Add(format);
    }

    internal void Clear()
    {
        this.items.Clear();
    }

    internal void CopyFrom(PageList other)
    {
        // Appends copies bound to this list's workbook after any existing items. Text is carried
        // over only when the source has some.
        for (int i = 0; i < other.items.Count; i++)
        {
            CellFormat7 source = (CellFormat7) other.items[i];
            CellFormat7 copy = new CellFormat7(this.workbook);
            copy.CopyFrom(source);
            if (source.Text() != null)
            {
                copy.SetText(source.Text());
            }
            this.items.Add(copy);
        }
    }
}
