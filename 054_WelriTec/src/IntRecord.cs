/// <summary>
/// Holds one int value and writes it through its explicit IBinarySerializable member with
/// BinaryWriter.Write(int), which emits four little-endian bytes, the count IntSize gives.
/// </summary>
internal class IntRecord : IBinarySerializable
{
    internal const int IntSize = 4;

    internal int Value;

    #region Constructor

    internal IntRecord(int length)
    {
        this.Value = length;
    }

    #endregion

    #region IBinarySerializable Members

    /// <summary>
    /// Write data
    /// </summary>
    void IBinarySerializable.__n5feceb66ffc86f38d952786c(System.IO.BinaryWriter writer)
    {
        writer.Write(Value);
    }

    #endregion
}
