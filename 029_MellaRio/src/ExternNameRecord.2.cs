/*
 * Parses and writes an external name record. The record holds an options flag word, a name index,
 * a reserved value, a name string, then trailing data whose length depends on the flags. The flag
 * accessors test single bits of evj and set them through SetFlag. ReadData walks a running offset
 * over eqs. WriteData chooses between WriteOleData, used for records that are neither OLE link nor
 * built-in, and a layout with an explicit data-length field.
 */
using MellaRio.Core.Parser.Biff_Records;
using System;
using MellaRio;

[System.CLSCompliant(false)]
[RecordTypeAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.ExternName)]
internal partial class ExternNameRecord : BiffRecordBase2
{
	[System.Runtime.CompilerServices.SpecialName]
	public ushort Options()
	{
		return (ushort)this.evj;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Options(ushort value)
	{
		this.evj = (ExternNameRecord.OptionFlags)value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ushort NameIndex()
	{
		return this.evk;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ushort ReservedValue()
	{
		return this.evl;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte[] Data()
	{
		return this.evo;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Name()
	{
		return this.evm;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Name(string value)
	{
		this.evm = value;
	}

	/// <summary>
	/// Reported as zero whatever evo or evn hold.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override int FormulaLength()
	{
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ushort DataLength()
	{
		return this.evn;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void DataLength(ushort value)
	{
		this.evn = value;
	}

	/// <summary>
	/// True for any flag combination other than none or BuiltIn alone; for example, BuiltIn
	/// together with WantAdvise counts as external.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsExternal()
	{
		return this.evj != (ExternNameRecord.OptionFlags)0 && this.evj != ExternNameRecord.OptionFlags.BuiltIn;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsBuiltIn()
	{
		return (this.evj & ExternNameRecord.OptionFlags.BuiltIn) != (ExternNameRecord.OptionFlags)0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsBuiltIn(bool value)
	{
		this.SetFlag(ExternNameRecord.OptionFlags.BuiltIn, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool WantAdvise()
	{
		return (this.evj & ExternNameRecord.OptionFlags.WantAdvise) != (ExternNameRecord.OptionFlags)0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void WantAdvise(bool value)
	{
		this.SetFlag(ExternNameRecord.OptionFlags.WantAdvise, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool WantPicture()
	{
		return (this.evj & ExternNameRecord.OptionFlags.WantPicture) != (ExternNameRecord.OptionFlags)0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void WantPicture(bool value)
	{
		this.SetFlag(ExternNameRecord.OptionFlags.WantPicture, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsOle()
	{
		return (this.evj & ExternNameRecord.OptionFlags.Ole) != (ExternNameRecord.OptionFlags)0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsOle(bool value)
	{
		this.SetFlag(ExternNameRecord.OptionFlags.Ole, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsOleLink()
	{
		return (this.evj & ExternNameRecord.OptionFlags.OleLink) != (ExternNameRecord.OptionFlags)0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsOleLink(bool value)
	{
		this.SetFlag(ExternNameRecord.OptionFlags.OleLink, value);
	}

	/// <summary>
	/// Sets or clears only the bits in flag and leaves every other bit of evj as it was.
	/// </summary>
	private void SetFlag(ExternNameRecord.OptionFlags flag, bool value)
	{
		if (value)
		{
			this.evj |= flag;
			return;
		}
		this.evj = (this.evj & ~flag);
	}

	/// <summary>
	/// The name starts as an empty string rather than null, so Name returns empty before ReadData
	/// runs.
	/// </summary>
	public ExternNameRecord()
	{
		this.evm = string.Empty;
	}

	public ExternNameRecord(int size) : base(size)
	{
		this.evm = string.Empty;
	}

	public override void ReadData()
	{
		int num = 0;
		int num2;
		// Options, name index and reserved value sit at fixed offsets 0, 2 and 4, and the name
		// starts at 6. The offset then advances by the length the string reader reports plus 2.
		this.evj = (ExternNameRecord.OptionFlags)this.__n6b51d431df5d7f141cbececc(num);
		num += 2;
		this.evk = this.__n6b51d431df5d7f141cbececc(num);
		num += 2;
		this.evl = this.__n6b51d431df5d7f141cbececc(num);
		num += 2;
		this.evm = this.__n5feceb66ffc86f38d952786c(num, out num2);
		num += num2 + 2;
		// Built-in names carry a 16-bit data length. Other names that are not OLE links take the
		// rest of the record: with m_iLength 20 and the offset at 12, that gives 8 data bytes. For
		// an OLE link, evn keeps its prior value.
		if (this.IsBuiltIn())
		{
			this.evn = this.__n6b51d431df5d7f141cbececc(num);
			num += 2;
		}
		else if (!this.IsOleLink())
		{
			this.evn = (ushort)(this.m_iLength - num);
		}
		this.evo = new byte[(int)this.evn];
		Buffer.BlockCopy(this.eqs, num, this.evo, 0, (int)this.evn);
	}

	public override void WriteData(ExcelVersion version)
	{
		if (!this.IsOleLink() && !this.IsBuiltIn())
		{
			this.WriteOleData();
			return;
		}
		// Past the first branch, evj is nonzero, so the code below runs only when evj is exactly
		// BuiltIn and evn is zero. Otherwise the method returns without touching the buffer or
		// m_iLength.
		if ((int)this.evj != 0 && (this.evj != ExternNameRecord.OptionFlags.BuiltIn || this.evn != 0))
		{
			return;
		}
		// AutoGrowData is forced on so the writes can extend the buffer, and it is put back to its
		// previous value at the end.
		bool autoGrowData = this.AutoGrowData;
		this.AutoGrowData = true;
		this.__n5feceb66ffc86f38d952786c(0, (ushort)this.evj);
		this.__n5feceb66ffc86f38d952786c(2, this.evk);
		this.__n5feceb66ffc86f38d952786c(4, this.evl);
		// The header is a fixed 6 bytes. The name writer then advances m_iLength past the name,
		// and a 16-bit data length follows.
		this.m_iLength = 6;
		this.__n5feceb66ffc86f38d952786c(ref this.m_iLength, this.evm);
		this.__n5feceb66ffc86f38d952786c(this.m_iLength, this.evn);
		this.m_iLength += 2;
		if (this.evn > 0)
		{
			this.__n5feceb66ffc86f38d952786c(this.m_iLength, this.evo, 0, (int)this.evn);
			this.m_iLength += this.evn;
		}
		this.AutoGrowData = autoGrowData;
	}

	/// <summary>
	/// Writes options, index, reserved value, name, then the raw evo bytes, with no data-length
	/// field. The name writer's return value is added to the running length, and a null or empty
	/// evo ends the record right after the name.
	/// </summary>
	private void WriteOleData()
	{
		bool autoGrowData = this.AutoGrowData;
		this.AutoGrowData = true;
		this.m_iLength = 0;
		this.__n5feceb66ffc86f38d952786c(this.m_iLength, (ushort)this.evj);
		this.m_iLength += 2;
		this.__n5feceb66ffc86f38d952786c(this.m_iLength, this.evk);
		this.__n5feceb66ffc86f38d952786c(this.m_iLength + 2, this.evl);
		this.m_iLength += 4;
		this.m_iLength += this.__n5feceb66ffc86f38d952786c(this.m_iLength, this.evm);
		if (this.evo != null && this.evo.Length > 0)
		{
			this.__n6b86b273ff34fce19d6b804e(this.m_iLength, this.evo);
			this.m_iLength += this.evo.Length;
		}
		this.AutoGrowData = autoGrowData;
	}
}
