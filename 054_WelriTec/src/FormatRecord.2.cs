/*
 * Wraps a record whose stored fields live in a DefaultFieldStore kept in fis. The three flags are
 * single bits of one stored word, RawBits and Color read and write other stored values, and
 * Storage hands the same store to the base class.
 */
using System;

[CLSCompliant(false)]
internal class FormatRecord : RecordBase3
{
    #region Fields
    internal const int DefaultLength = 8;

    internal bool FlagBit1
    {
        get { return BinaryIoHelper.TestIntBit((int)fis.hik(), 1); }
        // The setter reads the current word, changes only the chosen bit and writes the result
        // back cast to ushort, so the other bits are kept.
        set { fis.hil((ushort)BinaryIoHelper.SetIntBit((int)fis.hik(), 1, value)); }
    }

    internal bool FlagBit2
    {
        get { return BinaryIoHelper.TestIntBit((int)fis.hik(), 2); }
        set { fis.hil((ushort)BinaryIoHelper.SetIntBit((int)fis.hik(), 2, value)); }
    }

    internal bool FlagBit4
    {
        get { return BinaryIoHelper.TestIntBit((int)fis.hik(), 4); }
        set { fis.hil((ushort)BinaryIoHelper.SetIntBit((int)fis.hik(), 4, value)); }
    }


    internal UInt32 RawBits
    {
        get { return fis.him(); }
        set { fis.hil(value); }
    }

    internal ColorValue Color
    {
        get { return fis.hin(); }
        set { fis.hil(value); }
    }
    #endregion

    #region Protected Attr. Access
    protected override BinaryCodec Storage
    {
        get { return fis; }
    }

    internal override int Index
    {
        get { return fis.__n5feceb66ffc86f38d952786c(); }
    }
    #endregion


    #region Constructors
    /// <summary>
    /// Each constructor assigns a new store only after the base constructor has finished.
    /// </summary>
    internal FormatRecord()
    {
        fis = new DefaultFieldStore();
    }


    internal FormatRecord(byte[] bytes)
        : base(bytes)
    {
        fis = new DefaultFieldStore();
    }

    internal FormatRecord(byte[] bytes, int startIndex)
        : base(bytes, startIndex)
    {
        fis = new DefaultFieldStore();
    }
    #endregion
}
