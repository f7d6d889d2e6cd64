/*
 * Serializes a single offset inside a fixed five-value frame of 0, the offset, 64, another 0, and
 * 10. Read pulls each value with BinaryHelpers.hnv and throws on the first fixed value that
 * differs, while Write emits the same frame through BinaryHelpers.hnt.
 */
using System;
using System.IO;

internal partial class OffsetRecord : SerializableBase
{
	[System.Runtime.CompilerServices.SpecialName]
	internal int Offset()
	{
		return agdr;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Offset(int value)
	{
		agdr = value;
	}

	protected override void Read(System.IO.BinaryReader reader)
	{
		int length;
		int value;
		value = BinaryHelpers.hnv(reader);
		if (value != 0)
		{
			throw new Exception("CURRENT_INDEX_MUST_BE_ZERO");
		}

		// The offset lands in agdr before the remaining checks run, so a later failure still
		// leaves the new offset in place.
		agdr = BinaryHelpers.hnv(reader);
		length = BinaryHelpers.hnv(reader);
		if (length != 64)
		{
			throw new Exception("DATA_LENGTH_FOR_ACTION_TARGET_MUST_BE_SIXTY_FOUR");
		}

		value = BinaryHelpers.hnv(reader);
		if (value != 0)
		{
			throw new Exception("CHILD_COUNT_SHOULD_BE_ZERO");
		}

		value = BinaryHelpers.hnv(reader);
		if (value != 10)
		{
			throw new Exception("ACTION_SIZE_MUST_BE_EIGHT");
		}
	}

	protected override void Write(System.IO.BinaryWriter writer)
	{
		BinaryHelpers.hnt(writer, 0);
		BinaryHelpers.hnt(writer, agdr);
		BinaryHelpers.hnt(writer, 64);
		BinaryHelpers.hnt(writer, 0);
		BinaryHelpers.hnt(writer, 10);
	}
}
