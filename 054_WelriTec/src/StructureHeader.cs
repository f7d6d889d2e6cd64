using System;

/// <summary>
/// Offset table at the start of a font file.
/// </summary>
internal class StructureHeader 
{
	/// <summary>
	/// Version of a TrueType font.
	/// </summary>
	const int TrueTypeVersion = 0x10000;
	/// <summary>
	/// Version of an OpenType font with CFF outlines.
	/// </summary>
	const int OpenTypeVersion = 0x4F54544F;
	/// <summary>
	/// Whether the version is known and the header holds tables.
	/// </summary>
	public bool IsValid()
	{
		if (this.Version != TrueTypeVersion && this.Version != OpenTypeVersion)
		{
			return false;
		}
		return this.Count > 0;
	}

	/// <summary>
	/// Number of tables.
	/// </summary>
	public ushort Count;

	/// <summary>
	/// Version.
	/// </summary>
	public int Version;

	public static StructureHeader Read(ByteStreamReader reader)
	{
		StructureHeader header = new StructureHeader();
		header.Version = reader.jtj();
		header.Count = reader.jtm();
		reader.jtm();
		reader.jtm();
		reader.jtm();
		return header;
	}

}
