/*
 * Serves as the base for character map tables. It keeps a platform id, an encoding id and a sorted
 * integer-keyed mapping, all set once by the subclass constructor, and leaves the binary layout to
 * each subclass's Write.
 */
using System.IO;

internal abstract class CharacterMapTable
{
    private readonly SortedIntObjectList mapping;
    private readonly int encodingId;
    private readonly int platformId;

    public abstract void Write(BinaryOutput output);

    protected CharacterMapTable(int platformId, int encodingId, SortedIntObjectList mapping)
    {
        this.platformId = platformId;
        this.encodingId = encodingId;
        this.mapping = mapping;
    }

    public int EncodingId
    {
        get { return encodingId; }
    }

    public int PlatformId
    {
        get { return platformId; }
    }

    public SortedIntObjectList Mapping
    {
        get { return mapping; }
    }

    public byte[] ToBytes()
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            BinaryOutput output = new BinaryOutput(memoryStream);
            // ToBytes captures whatever the subclass Write emits into the memory stream and
            // returns a copy of those bytes.
            Write(output);

            return memoryStream.ToArray();
        }
    }
}
