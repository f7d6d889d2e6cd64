/*
 * Wraps a fixed-size record structure, exposing three option bits, a 32-bit value and a reference
 * as properties that read and write one shared structure field. Size and Structure hand that same
 * instance to the base class.
 */
using System;

[CLSCompliant(false)]
internal class FlagsRecord : BaseRecord
{
	internal const int FixedLength = 8;

	internal bool Flag1
	{
		get
		{
			// Bit positions 1, 2 and 4 are passed to GetBit as given. Each setter narrows SetBit's
			// result back to ushort, so Options stays 16 bits wide.
			return BaseRecord.GetBit(structure.Options, 1);
		}
		set
		{
			structure.Options = (ushort)BaseRecord.SetBit(structure.Options, 1, value);
		}
	}

	internal bool Flag2
	{
		get
		{
			return BaseRecord.GetBit(structure.Options, 2);
		}
		set
		{
			structure.Options = (ushort)BaseRecord.SetBit(structure.Options, 2, value);
		}
	}

	internal bool Flag4
	{
		get
		{
			return BaseRecord.GetBit(structure.Options, 4);
		}
		set
		{
			structure.Options = (ushort)BaseRecord.SetBit(structure.Options, 4, value);
		}
	}

	internal uint Value
	{
		get
		{
			return structure.Value;
		}
		set
		{
			structure.Value = value;
		}
	}

	internal RecordReference Reference
	{
		get
		{
			return structure.Reference;
		}
		set
		{
			structure.Reference = value;
		}
	}

	protected override RecordStructure Structure
	{
		get
		{
			return structure;
		}
	}

	internal override int Size
	{
		get
		{
			return structure.Size;
		}
	}

	/// <summary>
	/// Field initializers run before the base constructor, so this instance already exists if
	/// base(data) reads through the Structure override.
	/// </summary>
	private FlagsRecordStructure structure = new FlagsRecordStructure();

	internal FlagsRecord()
	{
	}

	internal FlagsRecord(byte[] data)
		: base(data)
	{
	}

	internal FlagsRecord(byte[] data, int offset)
		: base(data, offset)
	{
	}
}
