/*
 * Reads and writes a fixed-layout header: a long, a prefix block, a suffix block, another long and
 * two shorts, always in that order. Read and Write mirror each other field by field, so changing
 * the order in one method needs the same change in the other.
 */
using System.IO;

internal class HeaderRecord : RecordBase
{
	private long timestamp;
	private PrefixBlock prefix;
	private SuffixBlock suffix;
	private long size;
	private short kind;
	private short code;

	/// <summary>
	/// Prefix and suffix have no setters, so these instances last as long as the object does and
	/// Read fills them in place.
	/// </summary>
	public HeaderRecord()
	{
		this.prefix = new PrefixBlock();
		this.suffix = new SuffixBlock();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public long GetTimestamp()
	{
		long result = this.timestamp;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTimestamp(long value)
	{
		this.timestamp = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PrefixBlock GetPrefix()
	{
		PrefixBlock result = this.prefix;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SuffixBlock GetSuffix()
	{
		SuffixBlock result = this.suffix;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public long GetSize()
	{
		long result = this.size;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSize(long value)
	{
		this.size = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public short GetKind()
	{
		short result = this.kind;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetKind(short value)
	{
		this.kind = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public short GetCode()
	{
		short result = this.code;
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCode(short value)
	{
		this.code = value;
	}

	protected override void Read(BinaryReader rdr)
	{
		// Longs are read with hsj and shorts with hsi.
		this.SetTimestamp(BinaryFieldIO.hsj(rdr));
		this.GetPrefix().__n5feceb66ffc86f38d952786c(rdr);
		this.GetSuffix().__n5feceb66ffc86f38d952786c(rdr);
		this.SetSize(BinaryFieldIO.hsj(rdr));
		this.SetKind(BinaryFieldIO.hsi(rdr));
		this.SetCode(BinaryFieldIO.hsi(rdr));
	}

	protected override void Write(BinaryWriter wtr)
	{
		// Every field is written with hsi, and C# overload resolution picks the long or short
		// overload from each argument's type.
		BinaryFieldIO.hsi(wtr, this.GetTimestamp());
		this.GetPrefix().__n353767b239099863e13ca954(wtr);
		this.GetSuffix().__n353767b239099863e13ca954(wtr);
		BinaryFieldIO.hsi(wtr, this.GetSize());
		BinaryFieldIO.hsi(wtr, this.GetKind());
		BinaryFieldIO.hsi(wtr, this.GetCode());
	}
}
