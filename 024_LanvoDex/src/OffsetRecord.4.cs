/*
 * Stores a 64-bit offset and an Anchor, and serializes them as a marker byte 2, the offset written
 * through BinaryHelper, and then the Anchor's own data.
 */
using System;
using System.IO;


internal partial class OffsetRecord : RecordBase
{
    [System.Runtime.CompilerServices.SpecialName]
    internal long Offset()
    {
        return alys;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Offset(long A_0)
    {
        alys = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal Anchor Target()
    {
        return alyt;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Target(Anchor A_0)
    {
        alyt = A_0;
    }

    public OffsetRecord()
    {
        alyt = new Anchor();
    }

    protected override void Read(System.IO.BinaryReader A_0)
    {
        // Any first byte other than 2 throws before the offset is read.
        if (2 != A_0.ReadByte())
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("\0斂杲쬮\0\0䔲톪䔢䩪&᷾", 4));
        }
        
        Offset(BinaryHelper.hty(A_0));
        // This replaces the constructor's Anchor with one built from the offset just read, before
        // that Anchor reads its own data.
        Target(new Anchor(Offset()));
        Target().__n5feceb66ffc86f38d952786c(A_0);
    }

    protected override void Write(System.IO.BinaryWriter A_0)
    {
        if (Target() == null)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("⼀뾌蒐ﾄ䂔䦆", 7)); 
        }
        
        // Fields go out in the order Read expects them.
        A_0.Write((byte)2);
        BinaryHelper.htx(A_0, Offset());
        Target().__n06de973bb45531d52cdbd483(A_0);
    }
}
