// Written from its callers: a workbook's pivot cache (the .xls pivot cache stream kept as its records; the .xlsx
// pivot cache definition attributes, source, fields and preserved parts read by PivotCacheXmlReader and written by PivotCacheWriter).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Security;
using MellaRio.Core.Spreadsheet.XmlSerialization;

namespace MellaRio.Core
{
    public interface IPivotCache
    {
    }
}

namespace MellaRio.Core.Spreadsheet.PivotTables
{
    public class XlsPivotCache : XlsObject, IPivotCache, ICloneParent
    {
        private List<BiffRecordRaw> m_records = new List<BiffRecordRaw>();
        private global::PivotCacheFieldCollection m_cacheFields = new global::PivotCacheFieldCollection();
        private Dictionary<string, Stream> m_preservedElements = new Dictionary<string, Stream>();

        internal XlsPivotCache(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        // Loads one stream of the pivot cache storage: its name is the stream id in hexadecimal (MS-XLS 2.1.7.20.4).
        internal XlsPivotCache(IApplicationContext application, object parent, BiffRecordReader2 reader, IDecryptor decryptor, string name)
            : this(application, parent)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            ushort id;
            if (name != null && ushort.TryParse(name, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out id))
                StreamId = id;
            while (!reader.IsAtEnd)
            {
                BiffRecordRaw record = decryptor != null ? reader.ReadDecryptedRecord(decryptor) : reader.ReadRecord();
                if (record == null)
                    break;
                m_records.Add(record);
            }
        }

        // Writes the cache's records back to its stream of the pivot cache storage (the .xls serializer names the
        // stream by StreamId), encrypted when the workbook is.
        internal void SaveCacheStream(Stream stream, IEncryptor encryptor)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            using (BiffStreamWriter writer = new BiffStreamWriter(stream, false))
            {
                writer.WriteCollection(m_records, encryptor);
            }
        }

        public int Index { get; set; }

        public ushort StreamId { get; set; }

        internal RecordSequence Info { get; set; }

        internal global::PivotCacheFieldCollection CacheFields
        {
            get { return m_cacheFields; }
        }

        public string RelationId { get; set; }

        public DateTime RefreshDate { get; set; }

        public string RefreshedBy { get; set; }

        public int CreatedVersion { get; set; }

        public int RefreshedVersion { get; set; }

        public int MinRefreshableVersion { get; set; }

        public int RecordCount { get; set; }

        public bool IsBackgroundQuery { get; set; }

        public bool EnableRefresh { get; set; }

        public bool IsInvalidData { get; set; }

        public bool IsOptimizedCache { get; set; }

        public bool IsRefreshOnLoad { get; set; }

        public bool IsSaveData { get; set; }

        public bool SupportAdvancedDrill { get; set; }

        public bool IsSupportSubQuery { get; set; }

        public bool IsUpgradeOnRefresh { get; set; }

        public DataSourceType SourceType { get; set; }

        public IXLSRange SourceRange { get; set; }

        public string RangeName { get; set; }

        public bool HasNamedRange
        {
            get { return !string.IsNullOrEmpty(RangeName); }
        }

        internal Stream ExtStream { get; set; }

        internal Dictionary<string, Stream> PreservedElements
        {
            get { return m_preservedElements; }
        }

        internal NamedFlag PreservedExtenalRelation { get; set; }

        // Index of a value among the shared items of a cache field (the cache records store these indexes).
        internal byte GetItemIndex(int fieldIndex, object value)
        {
            IList<object> items = CacheFields[fieldIndex].Items;
            int index = items.IndexOf(value);
            if (index < 0)
            {
                items.Add(value);
                index = items.Count - 1;
            }
            return (byte)index;
        }

        // Caches without a source range are the same when they hold the same preserved parts.
        internal bool ComparePreservedData(XlsPivotCache cache)
        {
            if (cache == null || cache.SourceType != SourceType || cache.RangeName != RangeName
                || cache.PreservedElements.Count != PreservedElements.Count)
                return false;
            foreach (KeyValuePair<string, Stream> pair in PreservedElements)
            {
                Stream other;
                if (!cache.PreservedElements.TryGetValue(pair.Key, out other) || !SameBytes(pair.Value, other))
                    return false;
            }
            return true;
        }

        private static bool SameBytes(Stream left, Stream right)
        {
            if (left == null || right == null)
                return left == right;
            if (left.Length != right.Length)
                return false;
            long leftPosition = left.Position;
            long rightPosition = right.Position;
            left.Position = 0;
            right.Position = 0;
            bool same = true;
            for (long i = 0; i < left.Length && same; i++)
                same = left.ReadByte() == right.ReadByte();
            left.Position = leftPosition;
            right.Position = rightPosition;
            return same;
        }

        internal void SerializeDataToList(RecordArrayList records)
        {
            if (records == null)
                throw new ArgumentNullException("records");
            foreach (BiffRecordRaw record in m_records)
                records.AddRecord(record);
        }

        public object Clone(object parent)
        {
            XlsPivotCache result = (XlsPivotCache)MemberwiseClone();
            result.SetParent(parent);
            result.m_records = new List<BiffRecordRaw>(m_records.Count);
            foreach (BiffRecordRaw record in m_records)
                result.m_records.Add((BiffRecordRaw)record.Clone());
            result.m_preservedElements = new Dictionary<string, Stream>(m_preservedElements);
            return result;
        }
    }
}
