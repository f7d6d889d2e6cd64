// Class held by no folder: the base of the BIFF record classes, written from what they override and call
// (record code and length, ParseStructure / InfillInternalData / GetStoreSize, and the bit-field helpers).
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core.Parser.Biff_Records
{
    internal abstract class BiffRecordRaw : ICloneable, IRecordStorage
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

        public long StreamPos { get; set; } = -1;

        // The stream position as the cell-record interface (BiffRecord3) reads and sets it.
        public int StreamPosition
        {
            get => (int)StreamPos;
            set => StreamPos = value;
        }

        public virtual int MinimumRecordSize => 0;

        public virtual int MaximumRecordSize => 8224;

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

        // Writes the record to the stream: code and size (two bytes each), then its data, encrypted when an encryptor
        // is given. Returns the number of bytes written.
        public virtual int FillStream(BinaryWriter writer, DataProvider provider, IEncryptor encryptor, int offset)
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
