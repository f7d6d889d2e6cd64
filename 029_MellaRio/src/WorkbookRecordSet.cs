/// <summary>
/// Keeps one worksheet's record state: assorted lists, a ValueMap cache and CellMap, whose non-null
/// ParsedEntry values carry range addresses as text. ShiftCells and ShiftColumns parse each such
/// address, pass it with both arguments to RangeUtilities row or column adjustment, and write the
/// reformatted address back in place. RebuildRecords empties CellMap and collects the Records items
/// whose Share matches a string from RecordTableEnumerator.b before removing them, so the indexed
/// loop never sees a shrinking list. It then refreshes the document. DetachEntry reads trailing
/// integers from a drawing offset's Name and SheetTitle, each defaulting to −1, and removes only
/// the last ReferenceEntry whose Key equals either one.
/// </summary>
internal class WorkbookRecordSet
{
    internal ValueMap ValueCache = new ValueMap();
    internal System.Collections.ArrayList Attributes = new System.Collections.ArrayList();
    internal Worksheet2 Workbook;
    internal string Title;
    internal string DrawingTarget;
    internal string VmlDrawingTarget;
    internal string CodeName;
    internal string RawXml;
    internal System.Collections.ArrayList Pending = new System.Collections.ArrayList();
    internal System.Collections.ArrayList References = new System.Collections.ArrayList();
    internal System.Collections.ArrayList Options = new System.Collections.ArrayList();
    internal System.Collections.ArrayList Records = new System.Collections.ArrayList();
    internal System.Collections.ArrayList RawSegments = new System.Collections.ArrayList(1);
    internal System.Collections.ArrayList Queue = new System.Collections.ArrayList();
    internal System.Collections.ArrayList Batch = new System.Collections.ArrayList();
    internal System.Collections.ArrayList Backlog = new System.Collections.ArrayList();
    internal System.Collections.ArrayList Outgoing = new System.Collections.ArrayList();
    internal System.Collections.ArrayList Extras = new System.Collections.ArrayList();
    internal System.Collections.Hashtable CellMap = new System.Collections.Hashtable();
    internal bool IsLoaded;
    internal System.Collections.Hashtable Properties = new System.Collections.Hashtable();
    internal string Label;

    internal WorkbookRecordSet(Worksheet2 A_0)
    {
        this.Workbook = A_0;
    }

    internal bool HasBatch
    {
        get
        {
            return this.Batch.Count > 0;
        }
    }

    internal void ShiftCells(int A_0, int A_1)
    {
        System.Collections.IDictionaryEnumerator dictionaryEnumerator = this.CellMap.GetEnumerator();
        while (dictionaryEnumerator.MoveNext())
        {
            ParsedEntry parsedEntry = (ParsedEntry)dictionaryEnumerator.Value;
            if (parsedEntry == null)
            {
                continue;
            }
            RangeBounds range = EnumTextConverter2.ParseRange(parsedEntry.Value);
            bool result = false;
            range = RangeUtilities.AdjustRowSpan(range, A_0, A_1, ref result);
            parsedEntry.Value = EnumTextConverter2.FormatRangeAddress(range);
        }
    }

    internal void ShiftColumns(int A_0, int A_1)
    {
        System.Collections.IDictionaryEnumerator dictionaryEnumerator = this.CellMap.GetEnumerator();
        while (dictionaryEnumerator.MoveNext())
        {
            ParsedEntry parsedEntry = (ParsedEntry)dictionaryEnumerator.Value;
            if (parsedEntry != null)
            {
                RangeBounds range = EnumTextConverter2.ParseRange(parsedEntry.Value);
                bool result = false;
                range = RangeUtilities.AdjustColumnSpan(range, A_0, A_1, ref result);
                parsedEntry.Value = EnumTextConverter2.FormatRangeAddress(range);
            }
        }
    }

    internal void RebuildRecords()
    {
        System.Collections.IDictionaryEnumerator dictionaryEnumerator = this.CellMap.GetEnumerator();
        int num = 0;
        int num2 = 12;
        while (dictionaryEnumerator.MoveNext())
        {
            ParsedEntry parsedEntry = (ParsedEntry)dictionaryEnumerator.Value;
            if (parsedEntry == null)
            {
                continue;
            }
            num = EnumTextConverter2.ParseRange(parsedEntry.Value).FirstX;
            if (parsedEntry.Text != null)
            {
                num -= EnumTextConverter2.ParseInt(parsedEntry.Text) + 1;
            }
        }
        this.CellMap.Clear();
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        int count = this.Records.Count;
        for (int i = 0; i < count; i++)
        {
            FilePathInfo fileInfo = (FilePathInfo)this.Records[i];
            if (fileInfo.Share == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2))
            {
                arrayList.Add(fileInfo);
            }
        }
        count = arrayList.Count;
        for (int i = 0; i < count; i++)
        {
            object value = arrayList[i];
            this.Records.Remove(value);
        }
        this.Workbook.Document().adae.Refresh();
    }

    internal void DetachEntry(DrawingObject A_0)
    {
        if (A_0.Offset == null)
        {
            return;
        }
        int num = -1;
        int num2 = -1;
        if (A_0.Offset.Name != null)
        {
            num = EnumTextConverter2.ParseTrailingInteger(A_0.Offset.Name);
        }
        if (A_0.Offset.SheetTitle != null)
        {
            num2 = EnumTextConverter2.ParseTrailingInteger(A_0.Offset.SheetTitle);
        }
        if (num == -1 && num2 == -1)
        {
            return;
        }
        ReferenceEntry found = null;
        foreach (ReferenceEntry referenceEntry in this.References)
        {
            if (referenceEntry.Key == EnumTextConverter2.ToInvariantString(num) || referenceEntry.Key == EnumTextConverter2.ToInvariantString(num2))
            {
                found = referenceEntry;
            }
        }
        if (found != null)
        {
            this.References.Remove(found);
        }
    }
}
