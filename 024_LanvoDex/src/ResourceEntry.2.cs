/*
 * Reads and writes an entry made of packed integers around two nested records: a packed Timestamp,
 * a PageInfo, a MetadataBlock, then a packed Length, Code and Kind. Both methods handle the fields
 * in the same order, which the binary layout depends on.
 */
using System.IO;

internal class ResourceEntry : RecordBase
{
	/// <summary>
	/// The nested records are created once in the constructor and exposed only through getters, so
	/// loading fills these existing instances and callers cannot replace them.
	/// </summary>
	private PageInfo _options;
	private MetadataBlock _metadata;

	#region Properties
	[System.Runtime.CompilerServices.SpecialName]
	public long Timestamp { get; set; }

	[System.Runtime.CompilerServices.SpecialName]
	internal PageInfo Options
	{
		get { return _options; }
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal MetadataBlock Metadata
	{
		get { return _metadata; }
	}

	[System.Runtime.CompilerServices.SpecialName]
	public long Length { get; set; }

	[System.Runtime.CompilerServices.SpecialName]
	public short Code { get; set; }

	[System.Runtime.CompilerServices.SpecialName]
	public short Kind { get; set; }

	#endregion

	public ResourceEntry()
	{
		_options = new PageInfo();
		_metadata = new MetadataBlock();
	}
	#region Methods

	protected override void ReadPayload(BinaryReader br)
	{
		Timestamp = BinaryHelper.LoadPackedInteger(br);

		// The nested loads consume their own bytes between the two packed-integer groups, so
		// Length, Code and Kind start right after the metadata.
		Options.Load(br);

		Metadata.Load(br);

		Length = BinaryHelper.LoadPackedInteger(br);
		Code = BinaryHelper.LoadPackedShort(br);
		Kind = BinaryHelper.LoadPackedShort(br);
	}

	protected override void WritePayload(BinaryWriter bw)
	{
		BinaryHelper.SavePackedInteger(bw, Timestamp);

		Options.Save(bw);

		Metadata.Save(bw);

		BinaryHelper.SavePackedInteger(bw, Length);
		// Code and Kind are short values written through the long-valued packed-integer helper.
		BinaryHelper.SavePackedInteger(bw, Code);
		BinaryHelper.SavePackedInteger(bw, Kind);
	}

	#endregion
}
