/*
 * Serializes up to three parts in a fixed order: header, body, trailer. partCount decides how many
 * are read or written: 1 keeps only the header, 2 adds the body, and 3 or more handles all three.
 * The count defaults to 3 and changes only through the short-parameter method, which must run
 * before reading or writing to take effect.
 */
using System.IO;
using System.Runtime;

internal class FormatRecord : SerializableBase, IStructure
{
    /// <summary>
    /// Number of leading parts present; zero or a negative value means no part is read or written.
    /// </summary>
    private short partCount;

    public FormatHeader Header { get; set; }

    public FormatBody Body { get; set; }

    public FormatTrailer Trailer { get; set; }

    protected override void ReadFrom(BinaryReader reader)
    {
        if (partCount > 0)
        {
            Header.__n5feceb66ffc86f38d952786c(reader);
        }

        if (partCount > 1)
        {
            Body.__n5feceb66ffc86f38d952786c(reader);
        }

        if (partCount > 2)
        {
            Trailer.__n5feceb66ffc86f38d952786c(reader);
        }
    }

    protected override void WriteTo(BinaryWriter writer)
    {
        if (partCount > 0)
        {
            Header.__n0e6523810856a138a75dec70(writer);
        }

        if (partCount > 1)
        {
            Body.__n0e6523810856a138a75dec70(writer);
        }

        if (partCount > 2)
        {
            Trailer.__n0e6523810856a138a75dec70(writer);
        }
    }

    public void __n5feceb66ffc86f38d952786c(short count)
    {
        partCount = count;
    }

    public FormatRecord()
    {
        partCount = 3;
        // All three parts are created up front, so a later smaller count simply leaves the unused
        // ones untouched.
        Header = new FormatHeader();
        Body = new FormatBody();
        Trailer = new FormatTrailer();
    }
}
