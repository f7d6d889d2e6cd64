/*
 * Base for a node that knows its index, depth and parent AttributeList, and can serialize itself
 * through an abstract write method.
 */
using System.IO;

internal abstract class SerializedNode
{
	private readonly AttributeList parent;

	private readonly int depth;

	private readonly int index;

	public abstract void __nef2d127de37b942baad06145(ByteWriter writer);

	protected SerializedNode(int index, int depth, AttributeList parent)
	{
		this.index = index;
		this.depth = depth;
		this.parent = parent;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Depth()
	{
		return depth;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Index()
	{
		return index;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public AttributeList Parent()
	{
		return parent;
	}

	/// <summary>
	/// Runs the subclass's write method against a fresh MemoryStream and returns everything it
	/// wrote; a subclass that writes nothing produces an empty array.
	/// </summary>
	public byte[] ToBytes()
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			ByteWriter writer = new ByteWriter(memoryStream);
			__nef2d127de37b942baad06145(writer);
			return memoryStream.ToArray();
		}
	}
}
