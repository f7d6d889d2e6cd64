/*
 * Serializes a header followed by one unsigned 32-bit value. Reading first checks that the
 * stream's upcoming bytes satisfy CreateCriteria, and throws otherwise.
 */
using System;
using System.IO;

internal class FontRecord : RecordBase
{
    private RecordHeader _chpx = new RecordHeader();
    private long _lProp;
    public RecordHeader GetHeader()
    {
        return this._chpx;
    }
    public void SetHeader(RecordHeader A_0)
    {
        this._chpx = A_0;
    }
    public long GetValue()
    {
        return this._lProp;
    }
    public void SetValue(long A_0)
    {
        this._lProp = A_0;
    }
    /// <summary>
    /// The same fixed criteria validate input on read and regenerate the header on write: flag 0,
    /// code 0, int id 61460, long id 8.
    /// </summary>
    public static MatchCriteria CreateCriteria()
    {
        MatchCriteria criteria = new MatchCriteria();
        criteria.SetShortFlag(0);
        criteria.SetShortCode((short)0);
        criteria.SetIntId(61460);
        criteria.SetLongId(8L);
        return criteria;
    }
    protected override void ReadFields(BinaryReader A_0)
    {
        int iraf = 19;
        if (!MatchCriteria.Matches(CreateCriteria(), A_0))
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", iraf));
        }
        this.GetHeader().Load(A_0);
        this.SetValue(BinaryHelper.ReadUInt32(A_0));
    }
    protected override void WriteFields(BinaryWriter A_0)
    {
        // The stored header is replaced on every write, so a header loaded or set earlier is never
        // what gets written.
        this.SetHeader(CreateCriteria().BuildEntry());
        this.GetHeader().Save(A_0);
        BinaryHelper.WriteUInt32(A_0, this.GetValue());
    }
}
