/*
 * Holds a shape record's two 32-bit content values, cmw and cmx, and reads and writes them in that
 * order. Single bits of cmx are exposed as boolean flags through getter and setter overloads that
 * share the same mask and bit position. Orientation combines bits 6 and 7 of cmx into a
 * FlipOrientation. ShapeType reads and writes the record header's Instance, not cmw, which
 * Instance() returns.
 */
#nullable disable
using WelriTec.Core.DataStreamParser.Escher;

internal partial class EscherShapeProperties : EscherRecordBase2
{
    /// <summary>
    /// Each FlagN pair passes mask 2 to the power N with position N, so every flag covers exactly
    /// one bit; Flag3, for example, uses mask 8 at position 3. Any extracted value other than 1
    /// reads as false.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool Flag0()
    {
        return BinaryIoHelper.ExtractIntBits(cmx, 1, 0) == 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Flag0(bool value)
    {
        // The result of InsertIntBits must be assigned back to cmx; without the assignment the new
        // bit would be lost.
        cmx = BinaryIoHelper.InsertIntBits(cmx, 1, 0, (value) ? 1 : 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool Flag1()
    {
        return BinaryIoHelper.ExtractIntBits(cmx, 2, 1) == 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Flag1(bool value)
    {
        cmx = BinaryIoHelper.InsertIntBits(cmx, 2, 1, (value) ? 1 : 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool Flag2()
    {
        return BinaryIoHelper.ExtractIntBits(cmx, 4, 2) == 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Flag2(bool value)
    {
        cmx = BinaryIoHelper.InsertIntBits(cmx, 4, 2, (value) ? 1 : 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool Flag3()
    {
        return BinaryIoHelper.ExtractIntBits(cmx, 8, 3) == 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Flag3(bool value)
    {
        cmx = BinaryIoHelper.InsertIntBits(cmx, 8, 3, (value) ? 1 : 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool Flag4()
    {
        return BinaryIoHelper.ExtractIntBits(cmx, 16, 4) == 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Flag4(bool value)
    {
        cmx = BinaryIoHelper.InsertIntBits(cmx, 16, 4, (value) ? 1 : 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool Flag5()
    {
        return BinaryIoHelper.ExtractIntBits(cmx, 32, 5) == 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Flag5(bool value)
    {
        cmx = BinaryIoHelper.InsertIntBits(cmx, 32, 5, (value) ? 1 : 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal FlipOrientation Orientation()
    {
        // Bit 6 gives the horizontal flip and bit 7 the vertical one: both set gives Both, only 6
        // gives Horizontal, only 7 gives Vertical, and neither gives None. Flag6 and Flag7 use the
        // same bits, so changing them changes the orientation.
        if (BinaryIoHelper.ExtractIntBits(cmx, 64, 6) == 1)
        {
            return (BinaryIoHelper.ExtractIntBits(cmx, 128, 7) == 1) ? FlipOrientation.Both : FlipOrientation.Horizontal;
        }

        return (BinaryIoHelper.ExtractIntBits(cmx, 128, 7) == 1) ? FlipOrientation.Vertical : FlipOrientation.None;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Orientation(FlipOrientation value)
    {
        // Every case writes both bits, so no bit from the previous orientation is left behind;
        // going from Both to Vertical, for example, clears bit 6 and keeps bit 7.
        switch (value)
        {
            case FlipOrientation.None:
                Flag6(false);
                Flag7(false);
                break;

            case FlipOrientation.Horizontal:
                Flag6(true);
                Flag7(false);
                break;

            case FlipOrientation.Vertical:
                Flag6(false);
                Flag7(true);
                break;

            case FlipOrientation.Both:
                Flag6(true);
                Flag7(true);
                break;

            // Any value other than the four named members throws before either bit is written, so
            // cmx stays unchanged.
            default:
                throw new System.InvalidOperationException(WelriTec.Collections.ColumnCollection.b("뙝끲셇셤뉧넙뜭뾻냩\ue1f9긻쯝몗뱕뚑량讵邿粱鼻搉殫些戳궍壓똓볇粉凜鞥벫끩", 12));
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool Flag6()
    {
        return BinaryIoHelper.ExtractIntBits(cmx, 64, 6) == 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Flag6(bool value)
    {
        cmx = BinaryIoHelper.InsertIntBits(cmx, 64, 6, (value) ? 1 : 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool Flag7()
    {
        return BinaryIoHelper.ExtractIntBits(cmx, 128, 7) == 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Flag7(bool value)
    {
        cmx = BinaryIoHelper.InsertIntBits(cmx, 128, 7, (value) ? 1 : 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool Flag8()
    {
        return BinaryIoHelper.ExtractIntBits(cmx, 256, 8) == 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Flag8(bool value)
    {
        cmx = BinaryIoHelper.InsertIntBits(cmx, 256, 8, (value) ? 1 : 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool Flag9()
    {
        return BinaryIoHelper.ExtractIntBits(cmx, 512, 9) == 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Flag9(bool value)
    {
        cmx = BinaryIoHelper.InsertIntBits(cmx, 512, 9, (value) ? 1 : 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool Flag10()
    {
        return BinaryIoHelper.ExtractIntBits(cmx, 1024, 10) == 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Flag10(bool value)
    {
        cmx = BinaryIoHelper.InsertIntBits(cmx, 1024, 10, (value) ? 1 : 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool Flag11()
    {
        return BinaryIoHelper.ExtractIntBits(cmx, 2048, 11) == 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Flag11(bool value)
    {
        cmx = BinaryIoHelper.InsertIntBits(cmx, 2048, 11, (value) ? 1 : 0);
    }

    /// <summary>
    /// Reads and writes only cmw, the first value in the content. It is separate from the header
    /// Instance that ShapeType uses.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int Instance()
    {
        return cmw;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Instance(int value)
    {
        cmw = value;
    }

    /// <summary>
    /// The shape type is stored in the record header, so WriteContent does not write it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal EscherShapeType ShapeType()
    {
        return (EscherShapeType) GetHeader().Instance;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void ShapeType(EscherShapeType value)
    {
        GetHeader().Instance = (int) value;
    }

    internal EscherShapeProperties(WelriTec.Document document) : base(WelriTec.Core.Escher.MSOFBT.msofbtSp, 2, document)
    {
    }

    /// <summary>
    /// Reads cmw first and then cmx. WriteContent must keep the same order, or a read-write round
    /// trip would swap the two values.
    /// </summary>
    protected override void ReadContent(System.IO.Stream stream)
    {
        cmw = BinaryIoHelper.ReadInt32(stream);
        cmx = BinaryIoHelper.ReadInt32(stream);
    }

    protected override void WriteContent(System.IO.Stream stream)
    {
        BinaryIoHelper.WriteInt32(stream, cmw);
        BinaryIoHelper.WriteInt32(stream, cmx);
    }

    /// <summary>
    /// MemberwiseClone copies cmw and cmx by value, so flag changes on the clone do not reach the
    /// original; ownerDocument is then set to the source's document.
    /// </summary>
    internal override EscherRecordBase2 CloneRecord()
    {
        EscherShapeProperties clone = (EscherShapeProperties) MemberwiseClone();
        clone.ownerDocument = ownerDocument;
        return clone;
    }
}
