/// <summary>
/// Reads content from a BinaryReader, given an offset and a length.
/// </summary>
internal interface IBinaryReadable {
    void Read(System.IO.BinaryReader reader, int offset, int length);
}
