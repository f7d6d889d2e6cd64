using System;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures;

/// <summary>
/// Reference to a block together with the file offset it points to.
/// </summary>
internal class BlockReference
{
	private readonly Int64 fileOffset;
	private BlockId entry;

	/// <summary>
	/// Default reference with a new identifier and file offset zero.
	/// </summary>
	public BlockReference()
	{
		this.entry = new BlockId();
		this.fileOffset = 0;
	}

	/// <summary>
	/// The identifier is built from the index using the given file format version.
	/// </summary>
	public BlockReference(ulong blockIndex, Int64 fileOffset, FileFormatVersion ver)
	{
		this.entry = new BlockId(blockIndex, ver);
		this.fileOffset = fileOffset;
	}

	/// <summary>
	/// Identifier of the referenced block.
	/// </summary>
	public BlockId BlockId
	{
		get
		{
			return this.entry;
		}

		set
		{
			this.entry = value;
		}
	}

	/// <summary>
	/// The file position of the block this reference points to
	/// </summary>
	public long Offset
	{
		get
		{
			return this.fileOffset;
		}
	}
}
