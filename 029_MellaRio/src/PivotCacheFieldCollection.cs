/*
 * Keeps an ordered list of pivot cache fields in which each field's Index is set to its position
 * when it is added through AddField. ReadRecords builds exactly count fields from a record reader
 * and throws if the next record is not a pivot field record, while SerializeRecords writes the
 * fields back in list order. CreateField and AddFormulaField both end in AddField.
 */
using System;
using MellaRio.Core.Expression;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core;

internal class PivotCacheFieldCollection:CollectionBase<MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCacheField>
{
    #region Indexers
    /// <summary>
    /// Linear scan returning the first field whose name equals the key under string ==, which is
    /// ordinal and case-sensitive, or null when none matches.
    /// </summary>
    public XlsPivotCacheField this[string name]
    {
        get
        {
            foreach (XlsPivotCacheField item in InnerList)
                if ((item.Name == name))
                    return item;

            return null;
        }
    }
    #endregion

    [CLSCompliant(false)]
    public void ReadRecords(RecordStreamReader reader, int count)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        var index = 0;
        while (index < count)
        {
            // The record type is checked before a field is constructed from the reader.
            var code = reader.PeekTypedRecord();
            if ((code != TBIFFRecord.PivotField))
                throw new SpireException();

            var pivotField = new XlsPivotCacheField(reader);
            AddField(pivotField);
            index++;
        }
    }
   [CLSCompliant(false)]	
		public void SerializeRecords(RecordArrayList records)
    {
        if (records == null)
            throw new ArgumentNullException("records");

        var i = 0;
        var count = Count;
        while (i < count)
        {
            XlsPivotCacheField field = this[i];
            field.SerializeDataToList(records);
            i++;
        }
    }
    public int AddField(XlsPivotCacheField item)
    {
        if (item == null)
            throw new ArgumentNullException("item");

        base.Add(item);
        // The new item is last, so its index is Count - 1; for example the third field added gets
        // 2.
        var index = (Count - 1);
        item.Index = index;
        return index;
    }
    public XlsPivotCacheField CreateField(string name)
    {
        if(name==null)
            throw new ArgumentNullException(Strings.CollectionCannotBeEmpty);

        if(name.Length==0)
            throw new ArgumentException(Strings.NameCannotBeStringEmpty);
        XlsPivotCacheField pivotField = new XlsPivotCacheField();
        pivotField.Name=name;
        AddField(pivotField);
        return pivotField;
    }
	
    public XlsPivotCacheField AddFormulaField(string name, string formula)
    {
        if (name == null)
            throw new ArgumentNullException(Strings.CollectionCannotBeEmpty);

        if (name.Length == 0)
            throw new ArgumentException(Strings.NameCannotBeStringEmpty);
        XlsPivotCacheField pivotField = new XlsPivotCacheField();
        pivotField.Name = name;
        // The formula is stored as given; only the name is checked.
        pivotField.Formula = formula;
        AddField(pivotField);
        return pivotField;
    }
    /// <summary>
    /// Counts fields that are not formula fields and are either ungrouped or grouped by something
    /// other than a date; for fields plain, date-grouped and formula the result is 1.
    /// </summary>
    public int CountGroupedFields()
    {
        int n = 0;
        XlsPivotCacheField cacheField = null;
        foreach (XlsPivotCacheField item in InnerList)
        {
            cacheField = item;
            bool isCounted = true;
            if (cacheField.IsFieldGroup)
                isCounted = !cacheField.FieldGroup.IsDate();
            if (!cacheField.IsFormulaField && isCounted)
                ++n;
        }

        return n;
    }
}
