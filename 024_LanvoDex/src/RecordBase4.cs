/*
 * Reads a keyed table whose entry count comes from a byte size: n values need n + 1 keys, which
 * are read first, followed by the values, through subclass hooks. TotalSize and ItemSize must be
 * set before Read. Write emits whatever Keys and Values hold, keys first.
 */
using System.Collections;
using System.IO;

internal abstract class RecordBase4 : RecordBase
{
    #region Fields

    protected long TotalSize;
    long _itemSize;
    protected ArrayList Keys = new ArrayList();
    protected ArrayList Values = new ArrayList();

    #endregion

    #region Abstract Methods
    protected abstract object ReadKey(BinaryReader reader);
    protected abstract object ReadValue(BinaryReader reader);
    protected abstract void WriteKey(BinaryWriter writer, object name);
    protected abstract void WriteValue(BinaryWriter writer, object value);

    #endregion

    #region Constructors
    public RecordBase4(long cEntries)
    {
        TotalSize = cEntries;
    }
    public RecordBase4()
    {
    }

    #endregion

    protected override void ReadContent(BinaryReader reader)
    {
        long num;
        long num2;
        // This assumes 4-byte keys, so the size is 4 + n * (4 + ItemSize). TotalSize 28 with
        // ItemSize 2 gives n = 24 / 6 = 4, so 5 keys and 4 values are read.
        for (num = (TotalSize - 4L) / (4L + ItemSize), num2 = 0L; num2 < num + 1L; num2++)
        {
            this.Keys.Add(this.ReadKey(reader));
        }
        // With ItemSize zero only keys are read: TotalSize 20 gives n = 4 and so 5 keys.
        if (ItemSize > 0L)
        {
            for (num2 = 0L; num2 < num; num2++)
            {
                this.Values.Add(this.ReadValue(reader));
            }
        }
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        foreach (object name in this.Keys)
        {
            this.WriteKey(writer, name);
        }
        foreach (object value in this.Values)
        {
            this.WriteValue(writer, value);
        }
    }

    #region Methods
    public virtual void Initialize(string FilePath)
    {
    }

    #endregion

    #region Properties
    public long ItemSize
    {
        get { return this._itemSize; }
        set { this._itemSize = value; }
    }
    #endregion
}
