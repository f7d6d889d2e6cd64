/// <summary>
/// Holds a pair of bytes.
/// </summary>
internal class BytePair
{
    #region Variables
    /// <summary>
    /// Holds the second byte.
    /// </summary>
    public byte Second;
    /// <summary>
    /// Holds the first byte.
    /// </summary>
    public byte First;
    #endregion

    #region Methods
    /// <summary>
    /// Reads a pair from the specified reader.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <returns>The pair read.</returns>
    public static BytePair Read(BigEndianReader3 reader)
    {
        BytePair pair = new BytePair();
        pair.First = (byte)reader.ReadUInt8();
        pair.Second = (byte)reader.ReadUInt8();
        return pair;
    }
    /// <summary>
    /// Writes the pair to the specified writer.
    /// </summary>
    /// <param name="writer">The writer.</param>
    public void Write(BigEndianWriter2 writer)
    {
        writer.WriteByte(First);
        writer.WriteByte(Second);
    }
    #endregion
}
