// Class held by no folder: the base of the BIFF record classes, written from what they override and call
// (record code and length, ParseStructure / InfillInternalData / GetStoreSize, and the bit-field helpers).
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core.Parser.Biff_Records
{
    internal abstract class BiffRecordRaw : ICloneable, IRecordStorage, IRecordStreamWriter
    {
        protected int m_iCode;
        protected int m_iLength;
        protected byte[] m_data = new byte[0];

        private static readonly System.Collections.Hashtable s_codes = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable());

        // The record number is the one the class's RecordType attribute names.
        protected BiffRecordRaw()
        {
            m_iCode = CodeOf(GetType());
        }

        protected BiffRecordRaw(int length) : this()
        {
            m_iLength = length;
        }

        // Reads one record from the stream: type and size (two bytes each), then its data, which the record parses.
        protected BiffRecordRaw(Stream stream, out int itemSize) : this()
        {
            byte[] header = new byte[4];
            ReadFully(stream, header, 4);
            m_iCode = BitConverter.ToUInt16(header, 0);
            m_iLength = BitConverter.ToUInt16(header, 2);
            byte[] data = new byte[m_iLength];
            ReadFully(stream, data, m_iLength);
            itemSize = m_iLength + 4;
            using (DataProvider provider = new DataProvider(data))
            {
                ParseStructure(provider, 0, m_iLength, ExcelVersion.Version97to2003);
            }
        }

        // Reads the record at the reader's position (RecordFactory.ReadRecord, for every record of a .xls stream):
        // type and size, then its data, decrypted when a decryptor is given (BOF and FILEPASS are never
        // encrypted; the key stream runs on the data's position in the stream), parsed by ParseStructure.
        // Returns the number of bytes read.
        public virtual int FillRecord(BinaryReader reader, DataProvider provider, MellaRio.Core.Spreadsheet.Security.IDecryptor decryptor, byte[] buffer)
        {
            long start = reader.BaseStream.Position;
            m_iCode = reader.ReadUInt16();
            m_iLength = reader.ReadUInt16();
            byte[] data = new byte[m_iLength];
            ReadFully(reader.BaseStream, data, m_iLength);
            if (provider == null)
            {
                provider = new DataProvider();
            }
            provider.EnsureCapacity(m_iLength);
            provider.WriteBytes(0, data);
            if (decryptor != null && TypeCode != TBIFFRecord.BOF && TypeCode != TBIFFRecord.FilePass)
            {
                decryptor.Decrypt(provider, 0, m_iLength, start + 4);
            }
            ParseStructure(provider, 0, m_iLength, ExcelVersion.Version97to2003);
            return m_iLength + 4;
        }

        private static void ReadFully(Stream stream, byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    throw new EndOfStreamException();
                }
                read += n;
            }
        }

        private static int CodeOf(Type type)
        {
            object code = s_codes[type];
            if (code == null)
            {
                RecordTypeAttribute[] attributes = (RecordTypeAttribute[])type.GetCustomAttributes(typeof(RecordTypeAttribute), true);
                code = attributes.Length > 0 ? (int)attributes[0].RecordType : 0;
                s_codes[type] = code;
            }
            return (int)code;
        }

        public virtual int RecordCode => m_iCode;

        public TBIFFRecord TypeCode => (TBIFFRecord)m_iCode;

        public int Length
        {
            get => m_iLength;
            set => m_iLength = value;
        }

        public byte[] Data
        {
            get => m_data;
            set => m_data = value;
        }

        public bool NeedInfill { get; set; } = true;

        public virtual bool NeedDataArray => false;

        public virtual long StreamPos { get; set; } = -1;

        // The stream position as the cell-record interface (BiffRecord3) reads and sets it.
        public int StreamPosition
        {
            get => (int)StreamPos;
            set => StreamPos = value;
        }

        public virtual int MinimumRecordSize => 0;

        // The most data one BIFF8 record holds; longer data runs on in CONTINUE records.
        public const int DEF_RECORD_MAX_SIZE = 8224;

        // The same with the four header bytes (type and size).
        public const int DEF_RECORD_MAX_SIZE_WITH_HADER = DEF_RECORD_MAX_SIZE + 4;

        public virtual int MaximumRecordSize => DEF_RECORD_MAX_SIZE;

        // Where in the record's data the encryption of a protected file starts (the data encrypted from its start).
        public virtual int StartDecodingOffset => 0;

        // A record without its own layout keeps its bytes as they are.
        public virtual void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
        {
            m_data = new byte[length];
            provider.CopyTo(offset, m_data, 0, length);
            m_iLength = length;
        }

        public virtual void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
        {
            provider.WriteBytes(offset, m_data, 0, m_data.Length);
            m_iLength = m_data.Length;
        }

        public virtual int GetStoreSize(ExcelVersion version) => m_iLength;

        // The record's data as RawDataRecord keeps it (this base keeps the bytes it read in Data).
        public virtual byte[] GetRawData() => m_data;

        public virtual void SetRawData(byte[] value)
        {
            m_data = value;
        }

        // Whether the data array grows when a write runs past its end (RawDataRecord's writers).
        public virtual bool GetAutoGrowData() => false;

        public virtual void SetAutoGrowData(bool value)
        {
        }

        public bool AutoGrowData
        {
            get => GetAutoGrowData();
            set => SetAutoGrowData(value);
        }

        // Frees what the record holds once written (BiffStreamWriter, for records without a data array); the bytes
        // this base keeps are its only copy of the record, so it keeps them.
        public virtual void ClearData()
        {
        }

        public virtual bool IsEqual(BiffRecordRaw record)
        {
            return record != null && record.RecordCode == RecordCode && CompareArrays(m_data, record.m_data);
        }

        public virtual void CopyTo(BiffRecordRaw record)
        {
            record.m_data = (byte[])m_data?.Clone();
            record.m_iLength = m_iLength;
        }

        // The stream writers call FillStream; the records override it under either name.
        public virtual int FillStream(BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int offset)
        {
            return Serialize(writer, provider, encryptor, offset);
        }

        // Writes the record to the stream: code and size (two bytes each), then its data, encrypted when an encryptor
        // is given. Returns the number of bytes written.
        public virtual int Serialize(BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int offset)
        {
            const ExcelVersion version = ExcelVersion.Version97to2003;
            InfillInternalData(provider, 4, version);
            int size = GetStoreSize(version);
            provider.WriteUInt16(0, (ushort)RecordCode);
            provider.WriteUInt16(2, (ushort)size);
            if (encryptor != null)
            {
                encryptor.Encrypt(provider, 4, size, offset + 4);
            }
            byte[] bytes = new byte[size + 4];
            provider.CopyTo(0, bytes, 0, bytes.Length);
            writer.Write(bytes);
            return bytes.Length;
        }

        public virtual object Clone()
        {
            BiffRecordRaw record = (BiffRecordRaw)MemberwiseClone();
            record.m_data = (byte[])m_data?.Clone();
            return record;
        }

        public static ushort GetUInt16(byte[] data, int offset) => BitConverter.ToUInt16(data, offset);

        public static short GetInt16(byte[] data, int offset) => BitConverter.ToInt16(data, offset);

        public static int GetInt32(byte[] data, int offset) => BitConverter.ToInt32(data, offset);

        public static bool GetBit(byte[] data, int offset, int bit) => (data[offset] & (1 << bit)) != 0;

        // Compressed BIFF8 strings hold the low byte of each UTF-16 character, which is ISO-8859-1.
        public static readonly System.Text.Encoding LatinEncoding = System.Text.Encoding.GetEncoding("iso-8859-1");

        // The field layouts of the record classes (RawDataRecord.BuildFieldMap), cached by record code.
        internal static readonly System.Collections.Generic.Dictionary<int, System.Collections.Generic.SortedList<FieldLayoutAttribute, System.Reflection.FieldInfo>> dsf =
            new System.Collections.Generic.Dictionary<int, System.Collections.Generic.SortedList<FieldLayoutAttribute, System.Reflection.FieldInfo>>();

        public void SetRecordCode(int code)
        {
            m_iCode = code;
        }

        // The readers call it on the record they expect at a place in the stream.
        public void CheckTypeCode(TBIFFRecord typeCode)
        {
            if (TypeCode != typeCode)
            {
                throw new RecordFormatException("Record " + typeCode + " expected, " + TypeCode + " found.");
            }
        }

        // The index just past the END record that closes the BEGIN record at index (blocks nest).
        public static int SkipBeginEndBlock(System.Collections.Generic.IList<BiffRecordRaw> records, int index)
        {
            int depth = 0;
            int count = records.Count;
            for (; index < count; index++)
            {
                TBIFFRecord code = records[index].TypeCode;
                if (code == TBIFFRecord.Begin)
                {
                    depth++;
                }
                else if (code == TBIFFRecord.End)
                {
                    depth--;
                    if (depth == 0)
                    {
                        return index + 1;
                    }
                }
            }
            return index;
        }

        // The first CONTINUE break (an offset in the data) at or after position among the first breakCount breaks (the
        // shared string table passes its break count here); breakIndex moves to it. With no break left the string runs
        // to the end of the data.
        public static int FindNextBreak(System.Collections.Generic.IList<int> breaks, int breakCount, int position, ref int breakIndex)
        {
            int count = Math.Min(breakCount, breaks.Count);
            while (breakIndex < count)
            {
                int next = breaks[breakIndex];
                if (next >= position)
                {
                    return next;
                }
                breakIndex++;
            }
            return int.MaxValue;
        }

        // Length (two bytes), option flag (bit 0: UTF-16, else compressed) and the characters; offset moves past them.
        public static string GetString16BitUpdateOffset(byte[] data, ref int offset)
        {
            int length = BitConverter.ToUInt16(data, offset);
            bool isUnicode = (data[offset + 2] & 1) != 0;
            offset += 3;
            int byteCount = isUnicode ? length * 2 : length;
            string result = (isUnicode ? System.Text.Encoding.Unicode : LatinEncoding).GetString(data, offset, byteCount);
            offset += byteCount;
            return result;
        }

        public static bool GetBitFromVar(byte value, int bit) => (value & (1 << bit)) != 0;

        public static bool GetBitFromVar(ushort value, int bit) => (value & (1 << bit)) != 0;

        public static bool GetBitFromVar(uint value, int bit) => (value & (1u << bit)) != 0;

        public static bool GetBitFromVar(int value, int bit) => (value & (1 << bit)) != 0;

        public static void SetBitInVar(ref byte value, bool set, int bit)
        {
            value = set ? (byte)(value | (1 << bit)) : (byte)(value & ~(1 << bit));
        }

        public static void SetBitInVar(ref ushort value, bool set, int bit)
        {
            value = set ? (ushort)(value | (1 << bit)) : (ushort)(value & ~(1 << bit));
        }

        public static void SetBitInVar(ref uint value, bool set, int bit)
        {
            value = set ? value | (1u << bit) : value & ~(1u << bit);
        }

        public static void SetBitInVar(ref int value, bool set, int bit)
        {
            value = set ? value | (1 << bit) : value & ~(1 << bit);
        }

        public static byte GetBits(byte value, byte mask) => (byte)(value & mask);

        public static ushort GetBits(ushort value, ushort mask) => (ushort)(value & mask);

        public static uint GetBits(uint value, uint mask) => value & mask;

        public static void SetBits(ref byte value, byte mask, byte bits)
        {
            value = (byte)((value & ~mask) | (bits & mask));
        }

        public static void SetBits(ref ushort value, ushort mask, ushort bits)
        {
            value = (ushort)((value & ~mask) | (bits & mask));
        }

        public static void SetBits(ref uint value, uint mask, uint bits)
        {
            value = (value & ~mask) | (bits & mask);
        }

        public static ushort GetUInt16BitsByMask(ushort value, ushort mask) => GetBits(value, mask);

        public static void SetUInt16BitsByMask(ref ushort value, ushort mask, ushort bits)
        {
            SetBits(ref value, mask, bits);
        }

        public static void SetInt16Bit(ref ushort value, ushort mask, ushort bits)
        {
            SetBits(ref value, mask, bits);
        }

        // Length (two bytes), option flag 1 (UTF-16) and the characters; offset moves past them.
        public static void SetString16BitUpdateOffset(byte[] buffer, ref int offset, string value)
        {
            BitConverter.GetBytes((ushort)value.Length).CopyTo(buffer, offset);
            buffer[offset + 2] = 1;
            offset += 3;
            offset += System.Text.Encoding.Unicode.GetBytes(value, 0, value.Length, buffer, offset);
        }

        public static bool CompareArrays(byte[] first, byte[] second)
        {
            if (first == null || second == null) return first == second;
            return first.Length == second.Length && CompareArrays(first, 0, second, 0, first.Length);
        }

        public static bool CompareArrays(byte[] first, int firstOffset, byte[] second, int secondOffset, int length)
        {
            for (int i = 0; i < length; i++)
            {
                if (first[firstOffset + i] != second[secondOffset + i]) return false;
            }
            return true;
        }
    }
}
