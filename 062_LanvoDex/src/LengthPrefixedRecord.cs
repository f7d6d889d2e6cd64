/*
 * Reads a 16-bit count and hands it to the record group before loading the group.
 */
using System.IO;

internal class LengthPrefixedRecord : RecordBase
{
    private ushort _cbTapx;
    private RecordGroup _rgtc = new RecordGroup();
    public RecordGroup GetContent()
    {
        return this._rgtc;
    }
    public void SetContent(RecordGroup A_0)
    {
        this._rgtc = A_0;
    }
    protected override void ReadFields(BinaryReader A_0)
    {
        // Tag is set before Load so the group sees the count while reading. WriteFields writes
        // back the count read earlier, not one derived from the group's current contents.
        this._cbTapx = A_0.ReadUInt16();
        this._rgtc.Tag = this._cbTapx;
        this._rgtc.Load(A_0);
    }
    protected override void WriteFields(BinaryWriter A_0)
    {
        A_0.Write(this._cbTapx);
        this._rgtc.Save(A_0);
    }
}
