/*
 * Reads a container laid out as a FormattingHeader, then two runs of PropertyRecord entries, then
 * a trailing binary block. The header's Tint gives the byte length of the first run, which fills
 * Items. Its Shade gives the length of the second run, which fills Children, and the trailer is
 * read last.
 */
using System.Collections;
using System.IO;

internal class ContainerRecord2 : RecordBase
{
    private FormattingHeader _owner = new FormattingHeader();
    private ArrayList _items = new ArrayList();
    private ArrayList _children = new ArrayList();
    private BinaryBlockRecord _trailer = new BinaryBlockRecord();

    public FormattingHeader Owner
    {
        get { return _owner; }
    }

    /// <summary>
    /// Each Set method replaces the held object instead of filling the existing one.
    /// </summary>
    public void SetOwner(FormattingHeader owner)
    {
        _owner = owner;
    }

    public ArrayList Items
    {
        get { return _items; }
    }

    public void SetItems(ArrayList items)
    {
        _items = items;
    }

    public ArrayList Children
    {
        get { return _children; }
    }

    public void SetChildren(ArrayList children)
    {
        _children = children;
    }

    public BinaryBlockRecord Trailer
    {
        get { return _trailer; }
    }

    public void SetTrailer(BinaryBlockRecord trailer)
    {
        _trailer = trailer;
    }

    protected override void Read(BinaryReader reader)
    {
        _owner.ReadFrom(reader);

        // Entries are read until the position reaches the start plus Tint. A length of zero gives
        // no items, and an entry that crosses the end is still kept and ends the loop.
        long end = reader.BaseStream.Position + _owner.Tint;
        while (reader.BaseStream.Position < end)
        {
            PropertyRecord item = new PropertyRecord();
            item.ReadFrom(reader);
            _items.Add(item);
        }

        // The second run starts where the first one actually stopped, not at a fixed offset.
        end = reader.BaseStream.Position + _owner.Shade;
        while (reader.BaseStream.Position < end)
        {
            PropertyRecord child = new PropertyRecord();
            child.ReadFrom(reader);
            _children.Add(child);
        }

        _trailer.ReadFrom(reader);
    }
}
