/*
 * Maps a fixed-length UTF-16 string stored right after an IntByteRecord header in the record
 * buffer. CchSrId gives its length in characters, and the setter overwrites the same slot in place
 * rather than resizing the buffer.
 */
using System;
using System.Text;

/// <summary>
/// Represents record holding a Unicode string.
/// </summary>
internal partial class LongUnicodeStringRecord : BiffRecord
{
    #region Methods

    /// <summary>
    /// Creates LongUnicodeStringRecord instance.
    /// </summary>
    /// <param name="nCode">Record code.</param>
    /// <param name="nLength">Record length.</param>
    /// <param name="buffer">Record buffer.</param>
    public LongUnicodeStringRecord(DataSourceSession parent, ushort nCode, ushort nLength, byte[] buffer)
        : base(parent, nCode, nLength, buffer)
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Record pool string.
    /// </summary>
    public unsafe string LongUnicodeText
    {
        get
        {
            // A count of zero or less means no text slot, so the getter returns an empty string
            // and the setter writes nothing.
            int cchSrIdLen = CchSrId;
            if (cchSrIdLen <= 0)
                return string.Empty;
            // Two bytes per character, so a CchSrId of 4 copies 8 bytes.
            byte[] buffer = new byte[cchSrIdLen * 2];
            Array.Copy(Data, sizeof(IntByteRecord), buffer, 0, buffer.Length);
            return Encoding.Unicode.GetString(buffer);
        }
        set
        {
            int cchSrIdLen = CchSrId;
            if (cchSrIdLen > 0)
            {
                // Exactly cchSrIdLen * 2 bytes are always written. Longer input is cut at that
                // byte count. Shorter input is zero-padded, so "ab" written into a 4-character
                // slot reads back as "ab" followed by two NUL characters.
                byte[] valueBytes = Encoding.Unicode.GetBytes(value);
                if (valueBytes.Length >= cchSrIdLen * 2)
                {
                    Array.Copy(valueBytes, 0, Data, sizeof(IntByteRecord), cchSrIdLen * 2);
                }
                else
                {
                    byte[] newValueBytes = new byte[cchSrIdLen * 2];
                    Array.Copy(valueBytes, newValueBytes, valueBytes.Length);
                    Array.Copy(newValueBytes, 0, Data, sizeof(IntByteRecord), newValueBytes.Length);
                }
            }
        }
    }

    #endregion
}
