/// <summary>
/// Lays out a fixed-size binary header as public fields and serializes them with BinaryWriter,
/// which writes multi-byte integers little-endian. Reset zeroes every field and clears the two
/// arrays in place, so one instance can be reused.
/// </summary>
internal class HeaderRecord
{
	public byte Type;
	public byte Reserved;
	public byte Version;
	public byte Mode;
	public int Offset;
	public ushort Count;
	public int Size;
	public byte Level;
	public byte Trailer;
	public byte[] Label = new byte[13];
	public byte[] Padding = new byte[3];
	public int SerializedLength
	{
		get
		{
			// Scalars before Label take 15 bytes (four single bytes, Offset 4, Count 2, Size 4,
			// Level 1); with the default arrays the total is 15 + 13 + 1 + 3 = 32.
			return 15 + this.Label.Length + 1 + this.Padding.Length;
		}
	}
	public byte[] ToBytes()
	{
		byte[] result;
		using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(this.SerializedLength))
		{
			using (System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(memoryStream))
			{
				// Bytes follow this write order, not declaration order: Level precedes Label and
				// Trailer follows it.
				binaryWriter.Write(this.Type);
				binaryWriter.Write(this.Reserved);
				binaryWriter.Write(this.Version);
				binaryWriter.Write(this.Mode);
				binaryWriter.Write(this.Offset);
				binaryWriter.Write(this.Count);
				binaryWriter.Write(this.Size);
				binaryWriter.Write(this.Level);
				binaryWriter.Write(this.Label);
				binaryWriter.Write(this.Trailer);
				binaryWriter.Write(this.Padding);
			}
			// GetBuffer returns the whole backing array, which matches the written bytes because
			// the capacity was set to exactly SerializedLength.
			result = memoryStream.GetBuffer();
		}
		return result;
	}
	public void Reset()
	{
		this.Type = 0;
		this.Reserved = 0;
		this.Version = 0;
		this.Mode = 0;
		this.Offset = 0;
		this.Count = 0;
		this.Size = 0;
		this.Level = 0;
		System.Array.Clear(this.Label, 0, this.Label.Length);
		this.Trailer = 0;
		System.Array.Clear(this.Padding, 0, this.Padding.Length);
	}
}
