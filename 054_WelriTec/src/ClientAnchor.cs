// Two records of the .doc drawing record family (OfficeArtRecord): the group shape rectangle (spgr: left, top, right, bottom) and the client anchor, whose body Word keeps as raw bytes.
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;

internal class ClientAnchor : OfficeArtRecord
{
	private int left;

	private int top;

	private int right;

	private int bottom;

	internal ClientAnchor(Document doc)
		: base(MSOFBT.msofbtSpgr, 1, doc)
	{
	}

	protected override void ReadBody(Stream stream)
	{
		left = ReadInt32(stream);
		top = ReadInt32(stream);
		right = ReadInt32(stream);
		bottom = ReadInt32(stream);
	}

	protected override void WriteBody(Stream stream)
	{
		WriteInt32(stream, left);
		WriteInt32(stream, top);
		WriteInt32(stream, right);
		WriteInt32(stream, bottom);
	}

	internal override OfficeArtRecord Duplicate()
	{
		ClientAnchor copy = (ClientAnchor)MemberwiseClone();
		copy.SetHeader(GetHeader().Clone());
		return copy;
	}
}

internal class ClientAnchorRecord : BinaryBlob
{
	internal ClientAnchorRecord(Document doc) : base(doc)
	{
		GetHeader().Type = MSOFBT.msofbtClientAnchor;
	}
}
