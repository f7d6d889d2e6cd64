using System.IO;

/// <summary>
/// Represents a subset of the data in a stream.
/// </summary>
internal class Chunk : SpirePart
{
	private byte[] m_buffer;

	/// <summary>
	/// Initializes a new instance of the <see cref="T:Chunk" /> class.
	/// </summary>
	/// <param name="start">The start.</param>
	/// <param name="length">The length.</param>
	internal Chunk(int start, int length)
		: base(start, length)
	{
	}

	/// <summary>
	/// Reads the chunk.
	/// </summary>
	/// <param name="memoryReader">The reader.</param>
	internal override void Read(BinaryReader memoryReader)
	{
		m_buffer = memoryReader.ReadBytes(GetTotalLength());
	}

	internal override void Write(BinaryWriter memoryWriter)
	{
		memoryWriter.Write(m_buffer);
	}
}
