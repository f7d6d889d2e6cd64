/*
 * Reads and writes a record made of a header block, a body block and a tagged footer, always in
 * that order, with the revision deciding how many of the three parts are present. Deserialize and
 * Serialize use the same revision thresholds, so a stream only round-trips when the revision is
 * set the same way for reading and writing.
 */
using System.IO;

internal class Container : RecordBase, IVersionedRecord
{
    private short revision = 3;

    private HeaderBlock header = new HeaderBlock();

    private BlockRecord body = new BlockRecord();

    private TaggedRecord footer = new TaggedRecord();

    public HeaderBlock Header()
    {
        return header;
    }

    public void SetHeader(HeaderBlock value)
    {
        header = value;
    }

    public BlockRecord Body()
    {
        return body;
    }

    public void SetBody(BlockRecord value)
    {
        body = value;
    }

    public TaggedRecord Footer()
    {
        return footer;
    }

    public void SetFooter(TaggedRecord value)
    {
        footer = value;
    }

    protected override void Deserialize(BinaryReader reader)
    {
        // Each part is read only when the revision passes its threshold: revision 2 loads header
        // and body but leaves the footer at its default, and revision 0 or below reads nothing.
        if (revision > 0)
        {
            header.Load(reader);
        }
        if (revision > 1)
        {
            body.Load(reader);
        }
        if (revision > 2)
        {
            footer.Load(reader);
        }
    }

    /// <summary>
    /// Writes in the same order and under the same thresholds as Deserialize, so both sides agree
    /// on layout.
    /// </summary>
    protected override void Serialize(BinaryWriter writer)
    {
        if (revision > 0)
        {
            header.Save(writer);
        }
        if (revision > 1)
        {
            body.Save(writer);
        }
        if (revision > 2)
        {
            footer.Save(writer);
        }
    }

    /// <summary>
    /// Call before Load or Save; the default of 3 includes all three parts.
    /// </summary>
    public void SetRevision(short value)
    {
        revision = value;
    }
}
