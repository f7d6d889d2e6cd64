/*
 * Reads and writes a tagged trailer followed by an index entry, each included only when the
 * revision passes its threshold. The index has no accessor here and is kept only for
 * round-tripping.
 */
using System.IO;

internal class IndexedRecord : RecordBase, IVersionedRecord
{
    private short revision = 2;

    private TaggedRecord trailer = new TaggedRecord();

    private IndexEntry2 index = new IndexEntry2();

    public TaggedRecord Trailer()
    {
        return trailer;
    }

    public void SetTrailer(TaggedRecord value)
    {
        trailer = value;
    }

    /// <summary>
    /// Revision 1 loads only the trailer; the default 2 loads both parts.
    /// </summary>
    protected override void Deserialize(BinaryReader reader)
    {
        if (revision > 0)
        {
            trailer.Load(reader);
        }
        if (revision > 1)
        {
            index.Load(reader);
        }
    }

    protected override void Serialize(BinaryWriter writer)
    {
        if (revision > 0)
        {
            trailer.Save(writer);
        }
        if (revision > 1)
        {
            index.Save(writer);
        }
    }

    public void SetRevision(short value)
    {
        revision = value;
    }
}
