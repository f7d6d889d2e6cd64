// Written from its caller XlsAutoFilterCondition (ReadFromRecord / WriteToRecord): one auto filter condition as
// stored in an AUTOFILTER record, MS-XLS 2.5.69 DOPER: vt (1 byte), grbitSign (1 byte), vtValue (8 bytes: an RK, an
// IEEE double, DOPERStr with cch at byte 6, or DOPERBoolErr bBoolErr/fError); a string's text follows the two
// DOPERs in the record and is kept here as Text.
using System;

namespace spr6177
{
    internal class DoperRecord
    {
        internal enum DOPERDataType : byte
        {
            FilterNotUsed = 0x00,
            RKNumber = 0x02,
            Number = 0x04,
            String = 0x06,
            BoolOrError = 0x08,
            MatchBlanks = 0x0C,
            MatchNonBlanks = 0x0E
        }

        internal enum DOPERComparisonSign : byte
        {
            Less = 1,
            Equal = 2,
            LessOrEqual = 3,
            Greater = 4,
            NotEqual = 5,
            GreaterOrEqual = 6
        }

        internal const int Size = 10;

        private readonly byte[] m_data = new byte[Size];

        internal DoperRecord()
        {
        }

        internal DoperRecord(byte[] data, int offset, string text)
        {
            Array.Copy(data, offset, m_data, 0, Size);
            Text = text;
        }

        internal byte[] Data
        {
            get { return m_data; }
        }

        internal string Text { get; private set; }

        internal DOPERDataType ReadDataType()
        {
            return (DOPERDataType)m_data[0];
        }

        internal DOPERComparisonSign ReadComparisonSign()
        {
            return (DOPERComparisonSign)m_data[1];
        }

        internal string ReadDOPECellText()
        {
            return Text;
        }

        internal double ReadDouble()
        {
            return BitConverter.ToDouble(m_data, 2);
        }

        internal int ReadInt32()
        {
            return BitConverter.ToInt32(m_data, 2);
        }

        internal bool IsErrorData()
        {
            return m_data[3] != 0;
        }

        internal bool ReadBoolean()
        {
            return m_data[2] != 0;
        }

        internal byte ReadByte()
        {
            return m_data[2];
        }

        internal void Write(DOPERDataType dataType)
        {
            m_data[0] = (byte)dataType;
        }

        internal void Write(DOPERComparisonSign sign)
        {
            m_data[1] = (byte)sign;
        }

        internal void Write(double value)
        {
            BitConverter.GetBytes(value).CopyTo(m_data, 2);
        }

        internal void Write(string text)
        {
            Text = text;
            m_data[6] = (byte)(text == null ? 0 : text.Length);
        }

        internal void Write(bool value)
        {
            m_data[2] = (byte)(value ? 1 : 0);
            m_data[3] = 0;
        }

        internal void WriteByte(byte errorCode)
        {
            m_data[2] = errorCode;
            m_data[3] = 1;
        }
    }
}
