/// <summary>
/// Stores one string record: the text is either given at construction, with the base length set
/// from its Unicode byte count, or read from a BinaryReader, and is written back through
/// StringCodec2.
/// </summary>
internal class StringEntry : ISerializableEntry
{
    private string yqr;

    /// <summary>
    /// Leaves the text null until the BinaryReader overload fills it.
    /// </summary>
    internal StringEntry(int recType, int len)
        : base(recType, len)
    {
    }

    internal StringEntry(int recType, string ststr)
        : base(recType, StringCodec2.UnicodeByteCount(ststr))
    {
        yqr = ststr;
    }

    internal override void __n5feceb66ffc86f38d952786c(System.IO.BinaryReader A_0)
    {
        yqr = StringCodec2.ReadUnicodeChars(A_0, iyc());
    }

    internal override void __n5feceb66ffc86f38d952786c(System.IO.BinaryWriter A_0)
    {
        StringCodec2.WriteUnicodeBytes(yqr, A_0);
    }

    internal string __n5feceb66ffc86f38d952786c()
    {
        return yqr;
    }
}
