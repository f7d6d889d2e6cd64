/// <summary>
/// Holds an image record's type and its one or two 16-byte GUIDs, and leaves the image bytes and
/// texture to subclasses. The blip type is not stored on its own: GetBlipType derives it from the
/// header's record type, and SetBlipType writes both the record type and the instance back into the
/// header. ReadUids and WriteUids use the low bit of the instance to decide whether a second GUID
/// follows the first. The header must therefore be set before either is called, and a record is
/// written back the way it was read only if its instance is unchanged.
/// </summary>
internal abstract class BlipRecord : EscherRecordBase
{
	protected const int GuidSize = 16;

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract byte[] GetImageData();

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract WelriTec.Fields.Shape.PresetTexture GetTexture();

	private System.Guid primaryUid = System.Guid.Empty;

	private System.Guid secondaryUid = System.Guid.Empty;

	internal BlipRecord()
	{
	}

	internal BlipRecord(System.Guid uid)
	{
		this.primaryUid = uid;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Guid GetPrimaryUid()
	{
		return this.primaryUid;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal WelriTec.Documents.BlipImageType GetBlipType()
	{
		return BlipRecord.ToBlipType(this.GetHeader().GetRecordType());
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetBlipType(WelriTec.Documents.BlipImageType blipType)
	{
		this.GetHeader().SetRecordType(BlipRecord.ToRecordType(blipType));
		this.GetHeader().SetInstance((int)BlipRecord.ToBlipInstance(blipType));
	}

	private static WelriTec.Documents.BlipImageType ToBlipType(WelriTec.Fields.Shape.EsRecordType recordType)
	{
		// Record type and blip type differ by a fixed offset, so this method and ToRecordType
		// invert each other: a blip type of 2 maps to record type 61466 and back.
		return (WelriTec.Documents.BlipImageType)((int)recordType - 61464);
	}

	private static WelriTec.Fields.Shape.EsRecordType ToRecordType(WelriTec.Documents.BlipImageType blipType)
	{
		return (WelriTec.Fields.Shape.EsRecordType)((int)blipType + 61464);
	}

	private static WelriTec.Fields.Shape.EsBlipInstance ToBlipInstance(WelriTec.Documents.BlipImageType blipType)
	{
		int key = 10;
		// Only the six listed image types have an instance value and any other blip type throws.
		// SetBlipType then fails after the record type has already been written but before the
		// instance is touched.
		switch (blipType)
		{
			case WelriTec.Documents.BlipImageType.Emf:
				return WelriTec.Fields.Shape.EsBlipInstance.Emf;
			case WelriTec.Documents.BlipImageType.Wmf:
				return WelriTec.Fields.Shape.EsBlipInstance.Wmf;
			case WelriTec.Documents.BlipImageType.Pict:
				return WelriTec.Fields.Shape.EsBlipInstance.Pict;
			case WelriTec.Documents.BlipImageType.Jpeg:
				return WelriTec.Fields.Shape.EsBlipInstance.Jpeg;
			case WelriTec.Documents.BlipImageType.Png:
				return WelriTec.Fields.Shape.EsBlipInstance.Png;
			case WelriTec.Documents.BlipImageType.Bmp:
				return WelriTec.Fields.Shape.EsBlipInstance.Bmp;
		}
		throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("", key));
	}

	protected void ReadUids(System.IO.BinaryReader reader)
	{
		this.primaryUid = BlipRecord.ReadGuid(reader);
		// When the low bit of the instance is clear, the secondary GUID is not read and keeps its
		// Guid.Empty value.
		if ((this.GetHeader().GetInstance() & 1) != 0)
		{
			this.secondaryUid = BlipRecord.ReadGuid(reader);
		}
	}

	protected void WriteUids(System.IO.BinaryWriter writer)
	{
		writer.Write(this.primaryUid.ToByteArray());
		if ((this.GetHeader().GetInstance() & 1) != 0)
		{
			writer.Write(this.secondaryUid.ToByteArray());
		}
	}

	private static System.Guid ReadGuid(System.IO.BinaryReader reader)
	{
		// At the end of the stream ReadBytes can return fewer than 16 bytes, and the Guid
		// constructor then throws because it needs exactly 16.
		return new System.Guid(reader.ReadBytes(GuidSize));
	}
}
