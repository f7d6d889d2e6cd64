/*
 * Exposes the fields of a private OptionTable as typed properties, forwarding every getter and
 * setter to it. The ushort constructor fills the table with a given SecondOption plus fixed
 * defaults. The byte-array and stream constructors hand their data to the BinaryStreamHelper base.
 * ParseData only defers to the base, and GetPropertyStore is the hook through which the base
 * reaches the table.
 */
using System;
using System.IO;
using WelriTec;

[CLSCompliant(false)]
internal class OptionsRecord : BinaryStreamHelper
{
	/// <summary>
	/// Besides the supplied value, this sets ThirdOption to 91, RecordId to 15, Index to 0 and
	/// turns the flag on.
	/// </summary>
	internal OptionsRecord(ushort value)
	{
		this.SecondOption = value;
		this.ThirdOption = 91;
		this.RecordId = 15;
		this.Index = 0;
		this.IsFlagSet = true;
	}

	internal OptionsRecord(byte[] data) : base(data)
	{
	}

	internal OptionsRecord(byte[] data, int offset) : base(data, offset)
	{
	}

	internal OptionsRecord(byte[] data, int offset, int length) : base(data, offset, length)
	{
	}

	internal OptionsRecord(Stream stream, int length) : base(stream, length)
	{
	}

	internal override void ParseData(byte[] data, int offset, int length)
	{
		base.ParseData(data, offset, length);
	}

	[CLSCompliant(false)]
	internal ushort FirstOption
	{
		get
		{
			return this.optionTable.FirstOption;
		}
		set
		{
			this.optionTable.FirstOption = value;
		}
	}

	[CLSCompliant(false)]
	internal ushort SecondOption
	{
		get
		{
			return this.optionTable.SecondOption;
		}
		set
		{
			this.optionTable.SecondOption = value;
		}
	}

	[CLSCompliant(false)]
	internal bool IsFlagSet
	{
		get
		{
			return this.optionTable.IsFlagSet;
		}
		set
		{
			this.optionTable.IsFlagSet = value;
		}
	}

	[CLSCompliant(false)]
	internal ushort ThirdOption
	{
		get
		{
			return this.optionTable.ThirdOption;
		}
		set
		{
			this.optionTable.ThirdOption = value;
		}
	}

	[CLSCompliant(false)]
	internal ushort RecordId
	{
		get
		{
			return this.optionTable.RecordId;
		}
		set
		{
			this.optionTable.RecordId = value;
		}
	}

	[CLSCompliant(false)]
	internal ushort Index
	{
		get
		{
			return this.optionTable.Index;
		}
		set
		{
			this.optionTable.Index = value;
		}
	}

	[CLSCompliant(false)]
	internal ushort[] Values
	{
		get
		{
			return this.optionTable.Values;
		}
		set
		{
			this.optionTable.Values = value;
		}
	}

	/// <summary>
	/// Returning the table lets the base class's generic record handling operate on these options.
	/// </summary>
	protected override RecordBase GetPropertyStore()
	{
		return this.optionTable;
	}

	/// <summary>
	/// The count comes from the table rather than from anything stored here.
	/// </summary>
	internal override int GetPropertyCount()
	{
		return this.optionTable.PropertyCount;
	}

	[CLSCompliant(false)]
	internal ushort FourthOption
	{
		get
		{
			return this.optionTable.FourthOption;
		}
		set
		{
			this.optionTable.FourthOption = value;
		}
	}

	/// <summary>
	/// Instance field initializers run before the base constructor, so the table already exists if
	/// a base constructor calls GetPropertyStore or ParseData.
	/// </summary>
	private OptionTable optionTable = new OptionTable();
}
