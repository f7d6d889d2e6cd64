/*
 * Reads and writes a fixed-layout record made of a nested pair of values, an index, and three more
 * values. Only the middle one of those three is kept; the other two are read and dropped, and they
 * are written back as zero.
 */
using System;
using System.IO;

internal class TableRecord3 : RecordBase
{
    /// <summary>
    /// Stores two values read through BinaryHelper and writes them back in the same order.
    /// </summary>
    internal class RangeRecord : RecordBase
    {
        private long _grm1;
        private long _grm2;

        protected override void ReadContent(BinaryReader reader)
        {
            this._grm1 = BinaryHelper.Read(reader);
            this._grm2 = BinaryHelper.Read(reader);
        }

        protected override void WriteContent(BinaryWriter writer)
        {
            BinaryHelper.Write(writer, this._grm1);
            BinaryHelper.Write(writer, this._grm2);
        }
    }

    #region Fields
    internal int Index = 0;
    internal RangeRecord Range = new RangeRecord();
    private long _rdefault;
    #endregion

    protected override void ReadContent(BinaryReader reader)
    {
        this.Range.Read(reader);
        this.Index = BinaryHelper.ReadInt(reader);
        // This slot and the one at the end are not stored, so WriteContent emits 0 for them
        // whatever the source held.
        BinaryHelper.Read(reader);
        _rdefault = BinaryHelper.Read(reader);
        BinaryHelper.Read(reader);
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        this.Range.Write(writer);
        BinaryHelper.Write(writer, this.Index);
        BinaryHelper.Write(writer, 0L);
        BinaryHelper.Write(writer, this._rdefault);
        BinaryHelper.Write(writer, 0L);
    }
}
