/*
 * Holds four small values (kind, level, index and flags) plus an enabled flag, and moves the four
 * values to and from a stream one after another in that order. Read and write use the same field
 * order, so the two SerializeBody overloads must change together.
 */
using Spire.License;
using System.Printing;
using System.IO;
using System.IO.Packaging;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Threading;

internal class FlagsRecord2 : SerializableBase
{
    private short index;
    private bool isEnabled;
    private short level;
    private short kind;
    private byte flags;

    internal FlagsRecord2()
    {
    }

    /// <summary>
    /// Arguments go kind, level, index, enabled, which differs from the field declaration order;
    /// flags keeps its default of zero.
    /// </summary>
    internal FlagsRecord2(short A_0, short A_1, short A_2, bool A_3)
    {
        this.kind = A_0;
        this.index = A_2;
        this.level = A_1;
        this.isEnabled = A_3;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal short GetIndex()
    {
        return this.index;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetIndex(short A_0)
    {
        this.index = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetIsEnabled()
    {
        return this.isEnabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetIsEnabled(bool A_0)
    {
        this.isEnabled = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal short GetLevel()
    {
        return this.level;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLevel(short A_0)
    {
        this.level = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal short GetKind()
    {
        return this.kind;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetKind(short A_0)
    {
        this.kind = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte GetFlags()
    {
        return this.flags;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFlags(byte A_0)
    {
        this.flags = A_0;
    }

    /// <summary>
    /// Reads kind, level and index directly; only the high four bits of the fourth value become
    /// flags.
    /// </summary>
    protected override void SerializeBody(BinaryReader reader)
    {
        this.SetKind(BinaryHelper.ReadByteAsShort(reader));
        this.SetLevel(BinaryHelper.ReadByteAsShort(reader));
        this.SetIndex(BinaryHelper.ReadByteAsShort(reader));
        short tx = BinaryHelper.ReadByteAsShort(reader);
        // Mask 240 is 0xF0, so a read value of 0xA7 stores flags 0xA0 and drops the low bits.
        this.SetFlags((byte) (tx & 240));
        this.SetIsEnabled((tx << 3 & 1) == 8);
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        // Writes in the same order as the reader, so reading the output back yields the same kind,
        // level and index, while flags keeps only its high four bits.
        BinaryHelper.WriteByteFromShort(writer, this.GetKind());
        BinaryHelper.WriteByteFromShort(writer, this.GetLevel());
        BinaryHelper.WriteByteFromShort(writer, this.GetIndex());
        BinaryHelper.WriteByteFromShort(writer, this.GetFlags());
    }
}
