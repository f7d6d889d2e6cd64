/*
 * Reads and writes a five-value record through ActionIo, where only the second value is variable
 * and is kept as kind. Serialize emits 0, kind, 64, 0, 10 with hnc, and Deserialize reads the same
 * five values with hne in the same order, throwing if any fixed value differs.
 */
using System.Runtime.CompilerServices;
using System.IO;
using System;

internal partial class ActionKindRecord : ActionBase
{
	[SpecialName]
	internal int GetKind()
	{
		return kind;
	}

	[SpecialName]
	internal void SetKind(int value)
	{
		kind = value;
	}

	protected override void Deserialize(BinaryReader reader)
	{
		int num = 12;
		int b = ActionIo.hne(reader);
		if (b != 0)
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		SetKind(ActionIo.hne(reader));
		int b2 = ActionIo.hne(reader);
		if (b2 != 64)
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		int b3 = ActionIo.hne(reader);
		if (b3 != 0)
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		int b4 = ActionIo.hne(reader);
		if (b4 != 10)
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
	}

	protected override void Serialize(BinaryWriter writer)
	{
		// The order and constants here must match the checks in Deserialize, or a written record
		// cannot be read back.
		ActionIo.hnc(writer, 0);
		ActionIo.hnc(writer, GetKind());
		ActionIo.hnc(writer, 64);
		ActionIo.hnc(writer, 0);
		ActionIo.hnc(writer, 10);
	}
}
