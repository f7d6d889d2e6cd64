/// <summary>
/// Holds a fixed-size binary trailer as public fields, serialized by BinaryWriter and zeroed by
/// Reset for reuse; both arrays keep their lengths when cleared.
/// </summary>
internal class TrailerRecord
{
	public byte Kind;
	public byte[] Code = new byte[10];
	public byte Flag;
	public int Index;
	public byte Depth;
	public byte Reserved;
	public byte[] Data = new byte[13];
	public byte Marker;
	public int SerializedLength
	{
		get
		{
			// With the default arrays: 10 + 1 + 1 + 4 + 1 + 1 + 13 + 1 = 32 bytes.
			return this.Code.Length + 1 + 1 + 4 + 1 + 1 + this.Data.Length + 1;
		}
	}
	public byte[] ToBytes()
	{
		byte[] result;
		using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(this.SerializedLength))
		{
			using (System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(memoryStream))
			{
				// Code is written before Kind although Kind is declared first; the byte layout
				// follows this write order.
				binaryWriter.Write(this.Code);
				binaryWriter.Write(this.Kind);
				binaryWriter.Write(this.Flag);
				binaryWriter.Write(this.Index);
				binaryWriter.Write(this.Depth);
				binaryWriter.Write(this.Reserved);
				binaryWriter.Write(this.Data);
				binaryWriter.Write(this.Marker);
			}
			// The exact-capacity stream makes the array from GetBuffer the same length as the
			// written bytes.
			result = memoryStream.GetBuffer();
		}
		return result;
	}
	public void Reset()
	{
		System.Array.Clear(this.Code, 0, this.Code.Length);
		this.Kind = 0;
		this.Flag = 0;
		this.Index = 0;
		this.Depth = 0;
		this.Reserved = 0;
		System.Array.Clear(this.Data, 0, this.Data.Length);
		this.Marker = 0;
	}
}
