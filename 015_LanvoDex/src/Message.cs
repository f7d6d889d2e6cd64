/*
 * Base for messages with an id, size and header; ToBytes serializes only the subclass body,
 * running WriteBody against a fresh memory stream and returning that stream's contents.
 */
using System.IO;

internal abstract class Message
{
	private readonly ChartModelHost header;

	private readonly int size;

	private readonly int id;

	public int Size
	{
		get
		{
			return size;
		}
	}

	public int Id
	{
		get
		{
			return id;
		}
	}

	public ChartModelHost Header
	{
		get
		{
			return header;
		}
	}

	protected Message(int id, int size, ChartModelHost header)
	{
		this.id = id;
		this.size = size;
		this.header = header;
	}

	public abstract void WriteBody(OutputWriter writer);

	public byte[] ToBytes()
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			OutputWriter writer = new OutputWriter(memoryStream);
			WriteBody(writer);
			return memoryStream.ToArray();
		}
	}
}
