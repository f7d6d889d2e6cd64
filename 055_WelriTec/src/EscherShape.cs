/// <summary>
/// Keeps a shape record's body as two Int32 values, an id and a packed flag word, read and written
/// in that order. Each boolean getter and setter pair works on one bit of the flag word through a
/// mask and its bit position, from IsGroup at mask 1, bit 0, up to HasShapePath at mask 2048, bit
/// 11. GetFlipOrientation checks both flip bits before either one alone, so flags 0xC0 (bits 6 and
/// 7) give Both. The shape type is held in the header's instance value, not in the body. Clone
/// copies the fields with MemberwiseClone and then sets the document.
/// </summary>
internal class EscherShape : EscherRecord
{
    private int shapeId;
    private int flags;

    internal bool IsGroup()
    {
        return BinaryStreamHelper.GetBits(flags, 1, 0) == 1;
    }

    internal void IsGroup(bool value)
    {
        flags = BinaryStreamHelper.SetBits(flags, 1, 0, value ? 1 : 0);
    }

    internal bool IsChild()
    {
        return BinaryStreamHelper.GetBits(flags, 2, 1) == 1;
    }

    internal void IsChild(bool value)
    {
        flags = BinaryStreamHelper.SetBits(flags, 2, 1, value ? 1 : 0);
    }

    internal bool IsPatriarch()
    {
        return BinaryStreamHelper.GetBits(flags, 4, 2) == 1;
    }

    internal void IsPatriarch(bool value)
    {
        flags = BinaryStreamHelper.SetBits(flags, 4, 2, value ? 1 : 0);
    }

    internal bool IsDeleted()
    {
        return BinaryStreamHelper.GetBits(flags, 8, 3) == 1;
    }

    internal void IsDeleted(bool value)
    {
        flags = BinaryStreamHelper.SetBits(flags, 8, 3, value ? 1 : 0);
    }

    internal bool IsOleShape()
    {
        return BinaryStreamHelper.GetBits(flags, 16, 4) == 1;
    }

    internal void IsOleShape(bool value)
    {
        flags = BinaryStreamHelper.SetBits(flags, 16, 4, value ? 1 : 0);
    }

    internal bool HasMaster()
    {
        return BinaryStreamHelper.GetBits(flags, 32, 5) == 1;
    }

    internal void HasMaster(bool value)
    {
        flags = BinaryStreamHelper.SetBits(flags, 32, 5, value ? 1 : 0);
    }

    internal WelriTec.Core.DataStreamParser.Escher.FlipOrientation GetFlipOrientation()
    {
        if (FlipHorizontal() && FlipVertical())
        {
            return WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Both;
        }
        if (FlipHorizontal())
        {
            return WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Horizontal;
        }
        if (FlipVertical())
        {
            return WelriTec.Core.DataStreamParser.Escher.FlipOrientation.Vertical;
        }
        return WelriTec.Core.DataStreamParser.Escher.FlipOrientation.None;
    }

    internal bool FlipHorizontal()
    {
        return BinaryStreamHelper.GetBits(flags, 64, 6) == 1;
    }

    internal void FlipHorizontal(bool value)
    {
        flags = BinaryStreamHelper.SetBits(flags, 64, 6, value ? 1 : 0);
    }

    internal bool FlipVertical()
    {
        return BinaryStreamHelper.GetBits(flags, 128, 7) == 1;
    }

    internal void FlipVertical(bool value)
    {
        flags = BinaryStreamHelper.SetBits(flags, 128, 7, value ? 1 : 0);
    }

    internal bool IsConnector()
    {
        return BinaryStreamHelper.GetBits(flags, 256, 8) == 1;
    }

    internal void IsConnector(bool value)
    {
        flags = BinaryStreamHelper.SetBits(flags, 256, 8, value ? 1 : 0);
    }

    internal bool HasAnchor()
    {
        return BinaryStreamHelper.GetBits(flags, 512, 9) == 1;
    }

    internal void HasAnchor(bool value)
    {
        flags = BinaryStreamHelper.SetBits(flags, 512, 9, value ? 1 : 0);
    }

    internal bool IsBackground()
    {
        return BinaryStreamHelper.GetBits(flags, 1024, 10) == 1;
    }

    internal void IsBackground(bool value)
    {
        flags = BinaryStreamHelper.SetBits(flags, 1024, 10, value ? 1 : 0);
    }

    internal bool HasShapePath()
    {
        return BinaryStreamHelper.GetBits(flags, 2048, 11) == 1;
    }

    internal void HasShapePath(bool value)
    {
        flags = BinaryStreamHelper.SetBits(flags, 2048, 11, value ? 1 : 0);
    }

    internal int ShapeId()
    {
        return shapeId;
    }

    internal void ShapeId(int value)
    {
        shapeId = value;
    }

    internal WelriTec.Core.DataStreamParser.Escher.EscherShapeType ShapeType()
    {
        return (WelriTec.Core.DataStreamParser.Escher.EscherShapeType)Header.Instance();
    }

    internal void ShapeType(WelriTec.Core.DataStreamParser.Escher.EscherShapeType value)
    {
        Header.Instance((int)value);
    }

    internal EscherShape(WelriTec.Document document)
        : base(WelriTec.Core.Escher.MSOFBT.msofbtSp, 2, document)
    {
    }

    protected override void ReadData(System.IO.Stream stream)
    {
        shapeId = BinaryStreamHelper.ReadInt32(stream);
        flags = BinaryStreamHelper.ReadInt32(stream);
    }

    protected override void WriteData(System.IO.Stream stream)
    {
        BinaryStreamHelper.WriteInt32(stream, shapeId);
        BinaryStreamHelper.WriteInt32(stream, flags);
    }

    internal override EscherRecord Clone()
    {
        EscherShape obj = (EscherShape)MemberwiseClone();
        obj.document = document;
        return obj;
    }
}
