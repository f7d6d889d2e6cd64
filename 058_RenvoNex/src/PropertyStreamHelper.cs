// Written from its callers (NamedPropertyReader reads a name entry's length, MessageDocument the counts of a
// "__properties_version1.0" header): the little-endian 32-bit value at a given offset of a .msg stream; the
// stream position is left where it was. nir is the coded name MessageDocument calls.
internal static class PropertyStreamHelper
{
    public static int ReadEntryLength(System.IO.Stream stream, long offset)
    {
        long position = stream.Position;
        byte[] bytes = new byte[4];
        stream.Position = offset;
        int read = 0;
        while (read < 4)
        {
            int n = stream.Read(bytes, read, 4 - read);
            if (n <= 0)
                throw new System.IO.EndOfStreamException();
            read += n;
        }
        stream.Position = position;
        return System.BitConverter.ToInt32(bytes, 0);
    }

    public static int nir(System.IO.Stream stream, long offset)
    {
        return ReadEntryLength(stream, offset);
    }
}
