/// <summary>
/// Chooses an implementation for an offset: spr4829 when abqe accepts it, otherwise PackedBuffer
/// read after seeking there.
/// </summary>
internal abstract class ElementFactory
{
	[System.Runtime.CompilerServices.SpecialName]
	public abstract int Size();

	public abstract int GetValue(int index);

	public abstract void WriteTo(BlockSink sink);

	public static ElementFactory Create(StreamBinaryReader reader, int offset)
	{
		if (spr4829.abqe(offset))
		{
			return new spr4829(offset);
		}
		reader.Seek(offset);
		return PackedBuffer.Read(reader);
	}
}
