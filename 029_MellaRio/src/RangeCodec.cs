/// <summary>
/// Packs a leading kind plus six forward and six backward ValueKind2 entries, two bits each, into
/// one int together with a repeat period, and reads them back by bit position. The constructor
/// writes period minus two into the low two bits and the leading kind at bit 2, then interleaves
/// forward and backward slots from bit 4 upward. ResolveForward and ResolveBackward turn an index
/// into that bit offset and fold indexes past the sixth slot back into the last period slots, so
/// the sequence repeats.
/// </summary>
internal class RangeCodec : ArgumentList
{
    private const int SlotCount = 6;
    private readonly int bits;
    private readonly byte modeCode;
    private readonly byte extraCode;

    public RangeCodec(ValueKind2 leading, ValueKind2[] forward, ValueKind2[] backward, byte mode, byte extra, int period)
    {
        // Only two bits hold the period, so periods 2 through 5 survive the round trip;
        // ResolveForward and ResolveBackward add the 2 back.
        int packed = period - 2;
        packed = Encode(leading, 2, packed);
        int shift = 4;
        ValueKind2 kind = ValueKind2.Neutral;
        for (int slot = 0; slot < 6; slot++)
        {
            if (slot < forward.Length)
            {
                kind = forward[slot];
            }
            else
            {
                // Slots past the array's end repeat its last period entries: with four entries and
                // period 2, slot 4 takes entry 2 and slot 5 takes entry 3.
                kind = forward[forward.Length - (period - (slot - forward.Length) % period)];
            }
            packed = Encode(kind, shift, packed);
            shift += 2;
            if (slot < backward.Length)
            {
                kind = backward[slot];
            }
            else
            {
                kind = backward[backward.Length - (period - (slot - backward.Length) % period)];
            }
            packed = Encode(kind, shift, packed);
            shift += 2;
        }
        bits = packed;
        modeCode = mode;
        extraCode = extra;
    }

    public ValueKind2 LeadingKind
    {
        get
        {
            return this.Decode(2);
        }
    }

    public ValueKind2 ResolveForward(int index)
    {
        if (index >= 6)
        {
            int period = (bits & 3) + 2;
            // Folds an index past slot 5 onto the last period slots: with period 2, index 6 maps
            // to 4 and index 7 to 5.
            index = 6 - (period - (index - 6) % period);
        }
        // Forward slot n sits at bit 4+4n, and its backward partner sits two bits higher.
        return this.Decode(index * 4 + 4);
    }

    public ValueKind2 ResolveBackward(int index)
    {
        if (index >= 6)
        {
            int period = (bits & 3) + 2;
            index = 6 - (period - (index - 6) % period);
        }
        return this.Decode(index * 4 + 6);
    }

    public int ExtraCode
    {
        get
        {
            return extraCode & 255;
        }
    }

    public int ModeCode
    {
        get
        {
            return modeCode & 255;
        }
    }

    public bool IsFixed
    {
        get
        {
            return false;
        }
    }

    private static int Encode(ValueKind2 kind, int shift, int packed)
    {
        switch (kind)
        {
            case ValueKind2.Negative:
                packed |= 1 << shift;
                break;
            case ValueKind2.Neutral:
                break;
            case ValueKind2.Positive:
                packed |= 2 << shift;
                break;
        }
        return packed;
    }

    private ValueKind2 Decode(int shift)
    {
        int code = (bits & 3 << shift) >> shift;
        switch (code)
        {
            case 0:
                return ValueKind2.Neutral;
            case 1:
                return ValueKind2.Negative;
            case 2:
                return ValueKind2.Positive;
        }
        return ValueKind2.Negative;
    }
}
