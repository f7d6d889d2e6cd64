/*
 * Turns an incoming cell record into one whose value is held as a .NET object, with trailing bytes
 * kept alongside. The constructor decodes the value from the buffer and then rewrites that same
 * buffer in place, so the caller's array is changed. After that the untyped accessors work only on
 * the stored object, and Length and Data2 expose the copied trailing bytes.
 */
using System;

internal class StringBackedRecord : CellValue
{
    #region Fields
    private bool disposed;
    private object value;
    private ushort length;
    private byte[] data;
    #endregion

    #region Construct
    public StringBackedRecord(ExportSessionBase session, ushort type, ushort size, byte[] buffer)
        : base(session, type, size, buffer)
    {
        double f = 0.0;
        this.value = null;
        byte[] eu = null;
        // The marker at offset 12 picks the encoding: with the marker, byte 6 chooses the kind (0
        // gives an empty string, 1 a boolean taken from byte 8, and any other kind leaves the
        // value null); without it, the eight bytes at offset 6 are a double.
        if (BiffUtility.ano(buffer, 12) == 0xffff)
        {
            switch (buffer[6])
            {
                case 0:
                    this.value = string.Empty;
                    break;
                case 1:
                    this.value = buffer[8] == 1;
                    break;
            }
        }
        else
        {
            // The array from GetBytes is used only for its eight-byte size before the raw bytes
            // are copied over it.
            eu = BitConverter.GetBytes(f);
            Array.Copy(buffer, 6, eu, 0, eu.Length);
            this.value = BitConverter.ToDouble(eu, 0);
        }
        // The value must be decoded before this point, because bytes 6 to 13 are cleared here and
        // then overwritten with kind 2 and the 0xffff marker.
        Array.Clear(buffer, 6, 8);
        buffer[6] = 2;
        BiffUtility.WriteUInt16(buffer, 12, 0xffff);
        Array.Clear(buffer, 16, 4);
        buffer[14] = (byte)(buffer[14] | 2);
        // The length read at offset 20 says how many bytes to copy starting at offset 22 (0x16); a
        // length of 5, for example, copies bytes 22 to 26. A zero length leaves data null.
        this.length = BiffUtility.ano(buffer, 20);
        if (this.length > 0)
        {
            this.data = new byte[this.length];
            Array.Copy(buffer, 0x16, this.data, 0, (int)this.length);
        }
    }
    #endregion

    #region Override Methods
    protected override void Dispose(bool disposing)
    {
        // The flag makes repeated calls harmless, and the finally block makes sure the base
        // cleanup runs even if releasing the copy fails.
        if (!this.disposed)
        {
            try
            {
                if ((disposing && (this.data != null)))
                {
                    this.data = null;
                }
                this.disposed = true;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
    protected override bool __nef2d127de37b942baad06145()
    {
        return true;
    }
    protected override object __n5feceb66ffc86f38d952786c()
    {
        return this.value;
    }
    protected override void __n5feceb66ffc86f38d952786c(object value)
    {
        this.value = value;
    }
    protected override string GetString2()
    {
        // The cast throws if the stored value is a double or a bool and gives null if the value is
        // null.
        return (string)this.__n5feceb66ffc86f38d952786c();
    }
    protected override void __n5feceb66ffc86f38d952786c(string value)
    {
        // Forwarding to the object setter means the value can be replaced with any type, not only
        // a string.
        this.__n5feceb66ffc86f38d952786c((object)value);
    }
    #endregion
    public ushort Length()
    {
        return this.length;
    }
    /// <summary>
    /// Returns null when the length was zero or after Dispose(true) has run.
    /// </summary>
    public byte[] Data2()
    {
        return this.data;
    }
}
