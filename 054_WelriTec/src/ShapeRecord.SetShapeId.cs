// The shape (sp) record of the .doc drawing record family (OfficeArtRecord with the EscherRecord2 header): shape id and flag word in the body, shape type in the header's instance.
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;
using WelriTec.Core.DataStreamParser.Escher;

internal partial class ShapeRecord : OfficeArtRecord
{
	private int shapeId;

	private int flags;

	internal ShapeRecord(Document doc)
		: base(MSOFBT.msofbtSp, 2, doc)
	{
	}

	internal int uky()
	{
		return shapeId;
	}

	internal void ukw(int value)
	{
		shapeId = value;
	}

	internal void SetShapeId(int value)
	{
		shapeId = value;
	}

	// Flag bit 0: the shape is a group.
	internal bool ukw()
	{
		return ExtractIntBits(flags, 1, 0) == 1;
	}

	internal void ukw(bool value)
	{
		flags = InsertIntBits(flags, 1, 0, value ? 1 : 0);
	}

	// Flag bit 2: the top shape of a drawing (patriarch).
	internal bool ula()
	{
		return ExtractIntBits(flags, 4, 2) == 1;
	}

	internal void ula(bool value)
	{
		flags = InsertIntBits(flags, 4, 2, value ? 1 : 0);
	}

	internal void SetHasAnchor(bool value)
	{
		flags = InsertIntBits(flags, 512, 9, value ? 1 : 0);
	}

	internal void SetIsBackground(bool value)
	{
		flags = InsertIntBits(flags, 1024, 10, value ? 1 : 0);
	}

	internal void SetHasShapeType(bool value)
	{
		flags = InsertIntBits(flags, 2048, 11, value ? 1 : 0);
	}

	internal EscherShapeType ull()
	{
		return (EscherShapeType)GetHeader().Instance;
	}

	internal EscherShapeType GetShapeType()
	{
		return ull();
	}

	internal void ukw(EscherShapeType value)
	{
		GetHeader().Instance = (int)value;
	}

	internal void SetShapeType(EscherShapeType value)
	{
		GetHeader().Instance = (int)value;
	}

	protected override void ReadBody(Stream stream)
	{
		shapeId = ReadInt32(stream);
		flags = ReadInt32(stream);
	}

	protected override void WriteBody(Stream stream)
	{
		WriteInt32(stream, shapeId);
		WriteInt32(stream, flags);
	}

	internal override OfficeArtRecord Duplicate()
	{
		ShapeRecord copy = (ShapeRecord)MemberwiseClone();
		copy.SetHeader(GetHeader().Clone());
		return copy;
	}
}
