/*
 * Reads and writes a record made of a flag word, an OffsetRecord header and an optional body. Bit
 * 0 of the flag word set means no body follows, and writing emits 1 exactly when HasFlag is false.
 */
using System.IO;

internal partial class FlaggedRecord : RecordBase
{
	internal bool HasFlag()
	{
		return zme;
	}

	internal void HasFlag(bool A_0)
	{
		zme = A_0;
	}

	internal OffsetRecord Header()
	{
		return zmf;
	}

	internal void Header(OffsetRecord A_0)
	{
		zmf = A_0;
	}

	internal EncodedFieldBase Body()
	{
		return zmg;
	}

	internal void Body(EncodedFieldBase A_0)
	{
		zmg = A_0;
	}

	protected override void ReadPayload(BinaryReader A_0)
	{
		int flags = BinaryHelper.hxq(A_0);
		Header(new OffsetRecord());
		Header().__n5feceb66ffc86f38d952786c(A_0);
		// The body is present only when bit 0 is clear; otherwise HasFlag keeps its current value.
		if ((flags & 1) == 1)
		{
			return;
		}
		HasFlag(true);
		Body(new ToggleOperand());
		// If absr returns false for this reader, the body is read as a TaggedShort instead.
		if (!((ToggleOperand)Body()).absr(A_0))
		{
			Body(new TaggedShort());
		}
		Body().__n5feceb66ffc86f38d952786c(A_0);
	}

	protected override void WritePayload(BinaryWriter A_0)
	{
		int flags = 0;
		if (!HasFlag())
		{
			flags = 1;
		}
		BinaryHelper.hxo(A_0, flags);
		Header().__n06de973bb45531d52cdbd483(A_0);
		if (HasFlag())
		{
			Body().__n06de973bb45531d52cdbd483(A_0);
		}
	}

	/// <summary>
	/// Only the headers' GetFlag values are compared; bodies and HasFlag are ignored.
	/// </summary>
	public bool IsEquivalentTo(FlaggedRecord A_0)
	{
		return Header().GetFlag() == A_0.Header().GetFlag();
	}

	public FlaggedRecord()
	{
	}
}
