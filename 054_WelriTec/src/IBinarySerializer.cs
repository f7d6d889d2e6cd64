/// <summary>
/// Reports a byte size and writes binary output, each method taking a bool flag.
/// </summary>
internal interface IBinarySerializer {
    int GetSize(bool flag);
    void Write(System.IO.BinaryWriter writer, bool flag);
}
