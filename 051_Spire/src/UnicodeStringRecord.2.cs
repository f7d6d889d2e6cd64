/*
 * Maps a fixed-length UTF-16 string stored after a ShortStringHeader, with DataLength taken as its
 * length in characters; reads and writes both stay inside that slot.
 */
using System;
using System.Text;

/// <summary>
/// Represents record holding a Unicode string.
/// </summary>
internal partial class UnicodeStringRecord : BiffRecord
{
    #region Methods

    /// <summary>
    /// Creates UnicodeStringRecord instance.
    /// </summary>
    /// <param name="nCode">Record code.</param>
    /// <param name="nLength">Record length.</param>
    /// <param name="buffer">Record buffer.</param>
    public UnicodeStringRecord(DataSourceSession parent, ushort nCode, ushort nLength, byte[] buffer)
        : base(parent, nCode, nLength, buffer)
    {
    }

    #endregion

    public unsafe string UnicodeText
    {
        get
        {
            // DataLength is doubled to get a byte count; zero or less yields an empty string.
            int nPmmlNmLen = DataLength;
            if (nPmmlNmLen <= 0)
                return string.Empty;
            byte[] buffer = new byte[nPmmlNmLen * 2];
            Array.Copy(Data, sizeof(ShortStringHeader), buffer, 0, buffer.Length);
            return Encoding.Unicode.GetString(buffer);
        }
        set
        {
            int pmmlNmLen = DataLength;
            if (pmmlNmLen > 0)
            {
                // When DataLength is positive, exactly pmmlNmLen * 2 bytes are written after the
                // header. Extra encoded bytes are dropped and a shorter value is zero-padded, so a
                // length of 3 with "x" stores 'x' plus two NUL characters.
                byte[] valueBytes = Encoding.Unicode.GetBytes(value);
                if (valueBytes.Length >= pmmlNmLen * 2)
                {
                    Array.Copy(valueBytes, 0, Data, sizeof(ShortStringHeader), pmmlNmLen * 2);
                }
                else
                {
                    byte[] newValueBytes = new byte[pmmlNmLen * 2];
                    Array.Copy(valueBytes, newValueBytes, valueBytes.Length);
                    Array.Copy(newValueBytes, 0, Data, sizeof(ShortStringHeader), newValueBytes.Length);
                }
            }
        }
    }
}
