/*
 * Reads and overwrites the text stored in a record's data bytes, using the length from
 * GetTextLength and the compression flag from GetCompression. The getter reads from offset 5, and
 * WriteText writes at sizeof(RecordHeader). Writing never changes the length, so new text is cut
 * or zero-padded to the existing size.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

partial class UnicodeStringRecord : DataRecord
{
    #region Constructors

    public UnicodeStringRecord(ExportSessionBase workbook, ushort rowIndex, ushort columnIndex, byte[] data)
        : base(workbook, rowIndex, columnIndex, data)
    {

    }
    #endregion

    #region Properties
    public string Text
    {
        get
        {
            int length = GetTextLength();

            // A zero or negative length gives an empty string without reading the data.
            if (length <= 0)
                return string.Empty;

            int compressed = GetCompression();

            // Flag plus one gives the bytes per character. For example, 5 characters with flag 1
            // copy 10 bytes.
            compressed++;

            byte[] bytes = new byte[length * compressed];
            Array.Copy(Data(), 5, bytes, 0, bytes.Length);

            return Encoding.Unicode.GetString(bytes);
        }
    }

    public unsafe void WriteText(string value)
    {
        byte[] bt;
        int length = GetTextLength();

        if (length <= 0)
            return;

        bt = null;
        // A flag other than 0 or 1 leaves the data unchanged.
        int compressed = GetCompression();

        if (compressed == 0)
        {
            bt = BiffUtility.StringToBytes(value);

            // Exactly length bytes are written, so longer text is cut: 8 bytes into a length of 5
            // keep the first 5.
            if (bt.Length >= length)
            {
                Array.Copy(bt, 0, Data(), sizeof(RecordHeader), length);
                return;
            }
            // Shorter text goes into a zeroed buffer of full length, which clears the unused tail.
            byte[] data = new byte[length];

            Array.Copy(bt, data, bt.Length);

            Array.Copy(data, 0, Data(), sizeof(RecordHeader), data.Length);
            return;
        }

        if (compressed == 1)
        {
            bt = Encoding.Unicode.GetBytes(value);

            // With flag 1 each character takes two bytes, so the limit is length * 2.
            if (bt.Length >= length * 2)
            {
                Array.Copy(bt, 0, Data(), sizeof(RecordHeader), length * 2);
                return;
            }
            byte[] data = new byte[length * 2];

            Array.Copy(bt, data, bt.Length);

            Array.Copy(data, 0, Data(), sizeof(RecordHeader), data.Length);
        }
    }
    #endregion

    #region structure
    /// <summary>
    /// Pack = 1 removes padding, so sizeof is 5, the same offset the getter reads from.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct RecordHeader
    {
        public ushort RecordType;
        public ushort RecordLength;
        public byte Flags;
    }
    #endregion
}
