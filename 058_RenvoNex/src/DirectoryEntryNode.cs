/*
 * Holds one node's kind byte, encryption mode, element info, item list and an optional payload. It
 * maps the mode, the current flags and the kind to one of four byte codes each for opening and
 * closing. The constructor gives the info the same value for its current and initial flags.
 */
using System.Collections.Generic;

internal class DirectoryEntryNode
{
	private readonly byte kind;

	private readonly ElementInfo info;

	private readonly IList<EntryBase3> items = new List<EntryBase3>();

	private readonly EncryptionMode mode;

	private BlockEntry payload;

	public DirectoryEntryNode(ElementFlags flags, byte kind, EncryptionMode mode)
	{
		this.mode = mode;
		this.kind = kind;
		info = new ElementInfo();
		Info().SetFlags(flags);
		Info().SetInitialFlags(flags);
	}

	public ElementInfo Info()
	{
		return info;
	}

	public byte Kind()
	{
		return kind;
	}

	public byte OpenFlags()
	{
		// A nonzero mode selects the first pair of codes. Within a pair, UseOwnColor flags or a
		// nonzero kind pick the first value, e.g. mode nonzero, kind 0 and other flags give 16.
		if (mode != 0)
		{
			if (info.GetFlags() == ElementFlags.UseOwnColor || kind != 0)
			{
				return 12;
			}
			return 16;
		}
		if (info.GetFlags() == ElementFlags.UseOwnColor || kind != 0)
		{
			return 24;
		}
		return 32;
	}

	public byte CloseFlags()
	{
		if (mode != 0)
		{
			if (info.GetFlags() == ElementFlags.UseOwnColor || kind != 0)
			{
				return 41;
			}
			return 31;
		}
		if (info.GetFlags() == ElementFlags.UseOwnColor || kind != 0)
		{
			return 20;
		}
		return 15;
	}

	public byte ItemCount()
	{
		// The byte cast keeps only the low 8 bits in the default unchecked context, so 256 items
		// report 0.
		return (byte)Items().Count;
	}

	public IList<EntryBase3> Items()
	{
		return items;
	}

	public BlockEntry Payload()
	{
		return payload;
	}

	public void SetPayload(BlockEntry value)
	{
		payload = value;
	}
}
