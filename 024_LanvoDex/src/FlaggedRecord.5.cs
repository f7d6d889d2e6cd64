/*
 * Packs a payload and a flag into one long: the low 30 bits hold the payload and bit 30 holds the
 * flag. Read throws when bit 31 is set.
 */
using System;
using System.IO;

internal class FlaggedRecord : Node
{
    internal long Payload
    {
        get
        {
            return qfv;
        }
        set
        {
            qfv = value;
        }
    }
    internal bool IsFlagged
    {
        get
        {
            return qfw;
        }
        set
        {
            qfw = value;
        }
    }
    protected override void Read(BinaryReader A_0)
    {
        long a;
        int b = 10;
        a = BinaryHelper.hxh(A_0);
        // The mask keeps bits 0 to 29, and the shift tests bit 30. For example, 0x40000005 gives
        // payload 5 with IsFlagged true.
        Payload = a & 1073741823L;
        IsFlagged = (a >> 30 & 1L) == 1L;
        if ((a >> 31 & 1L) != 0L)
            throw new Exception(global::LanvoDex.Actions.PdfNamedAction.b("", b));
    }
    protected override void Write(BinaryWriter A_0)
    {
        long a = Payload;
        // The flag is written to bit 30, the same position Read tests.
        if (IsFlagged)
            a = a | 1073741824L;
        BinaryHelper.hxg(A_0, a);
    }
    public FlaggedRecord()
    {
    }
}
