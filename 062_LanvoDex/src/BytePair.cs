/// <summary>
/// A pair of bytes read from and written to a stream.
/// </summary>
internal class BytePair
{
    /// <summary>
	/// Second byte.
	/// </summary>
    public byte Second;
    /// <summary>
	/// First byte.
	/// </summary>
	public byte First;
	/// <summary>
	/// Reads from a stream with specified reader.
	/// </summary>
	public static BytePair Read(BigEndianReader2 reader)
	{
		BytePair cp = new BytePair();
		cp.First = (byte) reader.ReadByteValue();
		cp.Second = (byte) reader.ReadByteValue();

		return cp;
	}

	/// <summary>
	/// Writes this pair to the specified stream with specified writer.
	/// </summary>
	public void Write(BigEndianWriter writer)
	{
		writer.WriteByte(First);
		writer.WriteByte(Second);
	}
}
