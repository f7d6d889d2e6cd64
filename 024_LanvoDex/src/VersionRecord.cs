/*
 * Stores one integer level inside a fixed layout of five integers: 0, level, 64, 0, 10.
 * WriteFields emits that layout. ReadFields accepts only streams whose four constant slots hold
 * exactly those values and throws otherwise.
 */
using System;
using System.IO;

internal partial class VersionRecord : RecordBase
{
	[System.Runtime.CompilerServices.SpecialName]
	internal int Level()
	{
		return level;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Level(int A_0)
	{
		level = A_0;
	}

	protected override void ReadFields(BinaryReader A_0)
	{
		// Each constant is checked right after it is read, so a mismatch stops reading at that
		// slot. If the first check passes, level is overwritten even when a later check fails.
		int num = BinaryHelper.ReadInt32(A_0);
		if (num != 0)
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("*\u001b", 6));
		}
		level = BinaryHelper.ReadInt32(A_0);
		int num2 = BinaryHelper.ReadInt32(A_0);
		if (num2 != 64)
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("*\u001b", 6));
		}
		int num3 = BinaryHelper.ReadInt32(A_0);
		if (num3 != 0)
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("*\u001b", 6));
		}
		int num4 = BinaryHelper.ReadInt32(A_0);
		if (num4 != 10)
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("*\u001b", 6));
		}
	}

	protected override void WriteFields(BinaryWriter A_0)
	{
		BinaryHelper.WriteInt32(A_0, 0);
		BinaryHelper.WriteInt32(A_0, level);
		BinaryHelper.WriteInt32(A_0, 64);
		BinaryHelper.WriteInt32(A_0, 0);
		BinaryHelper.WriteInt32(A_0, 10);
	}
}
