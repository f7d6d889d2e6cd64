// Written from its callers: one field of a pivot cache (the .xlsx cacheField attributes, shared items and calculated
// items read by PivotCacheXmlReader and written by PivotCacheWriter; the .xls field kept as its records).
using System;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet.PivotTables
{
    /// <summary>
    /// Kinds of values a cache field holds (the sharedItems contains* flags, ECMA-376 Part 1, 18.10.1.90).
    /// </summary>
    /// <remarks>Long | LongText = 24: the two cache writers' "semi-mixed" masks ((PivotDataType)(-25) and
    /// ~(Long | LongText)) agree only so; which of the two is 8 is own choice. The other flags are own bits from 1024,
    /// in memory only.</remarks>
    [Flags]
    public enum PivotDataType
    {
        Long = 8,
        LongText = 16,
        Blank = 1024,
        Number = 2048,
        Date = 4096,
        String = 8192,
        Integer = 16384,
        Float = 32768
    }

    public class XlsPivotCacheField
    {
        private List<BiffRecordRaw> m_records = new List<BiffRecordRaw>();
        private List<object> m_items = new List<object>();
        private RecordList9 m_calculatedItems = new RecordList9();

        public XlsPivotCacheField()
        {
            Hierarchy = -1;
            ParentFeildGroupIndex = -1;
        }

        // Keeps the field's .xls records: the field record and the records that follow it up to the next field.
        internal XlsPivotCacheField(BiffRecordReader2 reader)
            : this()
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            m_records.Add(reader.ReadRecord());
            while (!reader.IsAtEnd && IsFieldPart(reader.PeekRecordType()))
                m_records.Add(reader.ReadRecord());
        }

        private static bool IsFieldPart(TBIFFRecord type)
        {
            switch (type)
            {
                case TBIFFRecord.PivotFieldDataType:
                case TBIFFRecord.PivotDouble:
                case TBIFFRecord.PivotBoolean:
                case TBIFFRecord.PivotError:
                case TBIFFRecord.PivotString:
                case TBIFFRecord.PivotDateTime:
                case TBIFFRecord.PivotEmpty:
                    return true;
            }
            return false;
        }

        public int Index { get; set; }

        public string Name { get; set; }

        public string Caption { get; set; }

        public string Formula { get; set; }

        public bool IsFormulaField
        {
            get { return !string.IsNullOrEmpty(Formula); }
        }

        public bool IsDataBaseField { get; set; }

        public int NumFormatIndex { get; set; }

        public int Hierarchy { get; set; }

        public int Level { get; set; }

        public PivotDataType DataType { get; set; }

        // True once the shared items are read from the file.
        public bool? IsParsed { get; set; }

        public int ParentFeildGroupIndex { get; set; }

        internal FieldGroupInfo FieldGroup { get; set; }

        public bool IsFieldGroup
        {
            get { return FieldGroup != null; }
        }

        public IList<object> Items
        {
            get { return m_items; }
        }

        internal RecordList9 CalculatedItems
        {
            get { return m_calculatedItems; }
        }

        public int ItemCount
        {
            get { return m_items.Count; }
        }

        public object GetValue(int index)
        {
            return m_items[index];
        }

        public void AddSharedItem(object value)
        {
            m_items.Add(value);
        }

        internal void SerializeDataToList(RecordArrayList records)
        {
            if (records == null)
                throw new ArgumentNullException("records");
            foreach (BiffRecordRaw record in m_records)
                records.AddRecord(record);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
