/*
 * Abstract base for records holding a kind, a version and an owning CharacterSet. ToBytes
 * serializes a record by running the abstract writer method into an in-memory stream and returning
 * its bytes.
 */
using System.IO;

internal abstract class Record2
{
	private readonly CharacterSet owner;

	private readonly int version;

	private readonly int kind;

	public int Version()
	{
		return version;
	}

	public int Kind()
	{
		return kind;
	}

	public CharacterSet Owner()
	{
		return owner;
	}

	public abstract void __nef2d127de37b942baad06145(OutputWriter writer);

	protected Record2(int kind, int version, CharacterSet owner)
	{
		this.kind = kind;
		this.version = version;
		this.owner = owner;
	}

	public byte[] ToBytes()
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			OutputWriter writer = new OutputWriter(memoryStream);
			__nef2d127de37b942baad06145(writer);
			return memoryStream.ToArray();
		}
	}
}
