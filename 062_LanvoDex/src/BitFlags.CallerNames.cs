// The EMF+ record flags (015 BitFlags, bits numbered from the high bit) under the names the EMF+ player and its object-record reader call.
internal partial class BitFlags
{
    // MetafilePlayer3: Payload.GetBits(8, 15) object index, GetBits(4, 7) combine mode.
    public int GetBits(int first, int last) { return GetBitRange(first, last); }

    // MetafilePlayer3: Payload.GetObjectId(), the low byte.
    public int GetObjectId() { return GetLowByte(); }

    // MetafilePlayer3: Payload.HasFlag(2) (winding fill, closed lines: 0x2000).
    public bool HasFlag(int bit) { return IsBitSet(bit); }

    // MetafilePlayer3: Payload.UnitType, the page unit of the page-transform record (low byte).
    public int UnitType { get { return GetLowByte(); } }

    // ObjectReferenceReader: Payload.GetFlag(0) (S, 0x8000: a colour in place of an object index).
    public bool GetFlag(int bit) { return IsBitSet(bit); }

    // MetafilePlayer3: Payload.IsCompressed (C, 0x4000: 16-bit point data) and Payload.IsRelative (P, 0x0800).
    public bool IsCompressed { get { return Flag1; } }
    public bool IsRelative { get { return Flag4; } }

    // MetafileRecordReader: Payload.anxk(0) continued object, anxk(1, 7) object type, anxk(8, 15) object id.
    public bool anxk(int bit) { return IsBitSet(bit); }
    public int anxk(int first, int last) { return GetBitRange(first, last); }
}
