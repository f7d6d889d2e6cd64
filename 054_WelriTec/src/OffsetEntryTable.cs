/*
 * Table of mu entries read through the bp base, which is given 12. Each entry's ᜂ is an absolute
 * position in a separate data stream that holds its spr᩵ payload, and uint.MaxValue marks an entry
 * with no payload.
 */
using System.IO;

internal class OffsetEntryTable : bp
{
	internal readonly BinaryReader DataReader;

	internal static bool Flag;

	internal OffsetEntryTable()
		: base(12)
	{
	}

	internal OffsetEntryTable(sprᷧ owner, BinaryReader dataReader, BinaryReader tableReader)
		: this()
	{
		DataReader = dataReader;
		ᜀ(tableReader, owner.ᝃ.fsc);
	}

	internal mu this[int index]
	{
		get
		{
			return (mu)ᜊ(index);
		}
	}

	protected override object ᜀ(BinaryReader reader)
	{
		mu entry = new mu(reader);
		if (entry.ᜂ == uint.MaxValue)
		{
			return entry;
		}
		// Seeking from the beginning makes ᜂ an absolute offset into the data stream.
		DataReader.BaseStream.Seek((long)entry.ᜂ, SeekOrigin.Begin);
		entry.ᜅ = new spr᩵(DataReader);
		return entry;
	}

	internal void Write(BinaryWriter writer)
	{
		for (int i = 0; i < ᜆ(); i++)
		{
			mu entry = this[i];
			// Every entry gets ᜄ set to uint.MaxValue on write.
			entry.ᜄ = uint.MaxValue;
			if (entry.ᜅ.ᜃ().Length <= 0)
			{
				entry.ᜂ = uint.MaxValue;
			}
			else
			{
				// The position is taken before the payload is written, so ᜂ points at its first
				// byte.
				entry.ᜂ = (uint)writer.BaseStream.Position;
				entry.ᜅ.ᜀ(writer);
			}
		}
	}
}
