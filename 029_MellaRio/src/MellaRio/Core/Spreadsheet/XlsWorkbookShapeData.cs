// Class held by no folder: the workbook's drawing group (the MSODRAWINGGROUP data shared by the sheets'
// drawings: the shape-id clusters and the picture store), or the header/footer pictures' group. Written from its
// callers: XlsWorkbook makes one for the sheet shapes and one for the header/footer pictures, clears them,
// reads the group records of a loaded file (Parse), asks for a shape storage when the save numbers new shapes
// (CreateShapeStorage), and the .xls writer calls SerializeRecordData; the picture readers take Pictures.
// A group read from a file is written back record for record unless the save numbered new shapes; then the
// group is written from the save's id clusters (SerializationContext) and the pictures.
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;

namespace MellaRio.Core.Spreadsheet
{
    public class XlsWorkbookShapeData : XlsObject, ICloneParent
    {
        // Largest record body; the rest of a longer group goes into CONTINUE records.
        private const int MaxRecordData = 8224;
        private const ushort DggContainerType = 0xF000;
        private const ushort BStoreContainerType = 0xF001;
        private const ushort DggType = 0xF006;

        private readonly XlsWorkbook.SaveOperation operation;
        private List<BlipStoreEntry> pictures = new List<BlipStoreEntry>();
        private List<byte[]> records = new List<byte[]>();
        private bool hasShapeStorage;

        internal XlsWorkbookShapeData(IApplicationContext application, object parent, XlsWorkbook.SaveOperation operation)
            : base(application, parent)
        {
            this.operation = operation;
        }

        // The shape collections of the sheets this group covers.
        internal XlsWorkbook.SaveOperation Operation
        {
            get { return operation; }
        }

        internal List<BlipStoreEntry> Pictures
        {
            get { return pictures; }
        }

        public void Clear()
        {
            pictures.Clear();
            records.Clear();
            hasShapeStorage = false;
        }

        // The save numbered shapes that had no ids: the group is written again from the id clusters.
        public void CreateShapeStorage()
        {
            hasShapeStorage = true;
        }

        // Keeps the data of a group record read from the file.
        internal void Parse(BiffRecordRaw record)
        {
            if (record != null && record.Data != null)
            {
                records.Add((byte[])record.Data.Clone());
            }
        }

        internal void SerializeRecordData(RecordArrayList list, TBIFFRecord code, SerializationContext context)
        {
            if (hasShapeStorage && context != null && context.DrawingsSaved > 0)
            {
                AddRecords(list, code, BuildDrawingGroup(context));
                return;
            }
            foreach (byte[] data in records)
            {
                AddRecord(list, (int)code, data);
            }
        }

        // The drawing group container: the FDGG block (largest id, clusters + 1, shapes and drawings saved, then
        // each cluster's drawing and ids used) and, when there are pictures, the picture store.
        private byte[] BuildDrawingGroup(SerializationContext context)
        {
            MemoryStream body = new MemoryStream();
            int lastCluster = 0;
            Dictionary<int, int> owners = new Dictionary<int, int>();
            foreach (KeyValuePair<int, int> cluster in context.Clusters)
            {
                owners[cluster.Key] = cluster.Value;
                lastCluster = Math.Max(lastCluster, cluster.Key);
            }
            WriteHeader(body, 0x0000, DggType, 16 + 8 * lastCluster);
            WriteInt(body, context.MaxShapeId + 1);
            WriteInt(body, lastCluster + 1);
            WriteInt(body, context.ShapesSaved);
            WriteInt(body, context.DrawingsSaved);
            for (int cluster = 1; cluster <= lastCluster; cluster++)
            {
                int owner;
                bool used = owners.TryGetValue(cluster, out owner);
                WriteInt(body, used ? owner + 1 : 0);
                WriteInt(body, used ? context.GetClusterUsage(cluster) : 0);
            }
            if (pictures.Count > 0)
            {
                MemoryStream store = new MemoryStream();
                foreach (BlipStoreEntry picture in pictures)
                {
                    picture.WriteWithHeader(store);
                }
                WriteHeader(body, (ushort)((pictures.Count << 4) | 0xF), BStoreContainerType, (int)store.Length);
                store.WriteTo(body);
            }
            MemoryStream group = new MemoryStream();
            WriteHeader(group, 0x000F, DggContainerType, (int)body.Length);
            body.WriteTo(group);
            return group.ToArray();
        }

        private static void WriteHeader(Stream stream, ushort versionAndInstance, ushort type, int length)
        {
            stream.Write(BitConverter.GetBytes(versionAndInstance), 0, 2);
            stream.Write(BitConverter.GetBytes(type), 0, 2);
            WriteInt(stream, length);
        }

        private static void WriteInt(Stream stream, int value)
        {
            stream.Write(BitConverter.GetBytes(value), 0, 4);
        }

        // The data in records of the code, the part past the first 8224 bytes in CONTINUE records.
        private static void AddRecords(RecordArrayList list, TBIFFRecord code, byte[] data)
        {
            int offset = 0;
            int recordCode = (int)code;
            do
            {
                int length = Math.Min(MaxRecordData, data.Length - offset);
                byte[] part = new byte[length];
                Buffer.BlockCopy(data, offset, part, 0, length);
                AddRecord(list, recordCode, part);
                offset += length;
                recordCode = (int)TBIFFRecord.Continue;
            }
            while (offset < data.Length);
        }

        private static void AddRecord(RecordArrayList list, int code, byte[] data)
        {
            RawBiffRecord record = new RawBiffRecord();
            record.WriteCode(code);
            record.Data = data;
            record.Length = data.Length;
            list.AddRecord(record);
        }

        public object Clone(object parent)
        {
            XlsWorkbookShapeData clone = (XlsWorkbookShapeData)MemberwiseClone();
            clone.SetParent(parent);
            clone.pictures = new List<BlipStoreEntry>();
            foreach (BlipStoreEntry picture in pictures)
            {
                clone.pictures.Add((BlipStoreEntry)picture.Clone());
            }
            clone.records = new List<byte[]>(records);
            return clone;
        }
    }
}
