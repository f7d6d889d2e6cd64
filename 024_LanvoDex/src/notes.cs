/// <summary>
/// Binary record types that read and write their parts in a fixed order, plus a lookup by id and a
/// name-keyed table. ObjectFinder reads a header and then a trailer, and writes them back in the
/// same order. FindById searches the trailer's children for a record whose descriptor id matches.
/// TaggedRecord reads a 16-bit tag first and hands it to its payload before the payload reads.
/// ActionRegistry's static constructor fills a shared name list, which every instance turns into
/// its own table of empty hashtables.
/// </summary>
internal class ObjectFinder : RecordBase
{
    private HeaderSection header = new HeaderSection();
    private OptionalValueField trailer = new OptionalValueField();

    internal HeaderSection Header
    {
        get { return header; }
    }

    internal OptionalValueField Trailer
    {
        get { return trailer; }
    }

    protected override void Deserialize(System.IO.BinaryReader reader)
    {
        header.ReadFrom(reader);
        trailer.ReadFrom(reader);
    }

    protected override void Serialize(System.IO.BinaryWriter writer)
    {
        header.WriteTo(writer);
        trailer.WriteTo(writer);
    }

    /// <summary>
    /// Returns a direct EmptyRecord child with the given id, or the whole group whose first item is
    /// such a record. Entries that are not sprỡ, have no content, or fit neither shape are skipped,
    /// and null means no match or no children.
    /// </summary>
    public object FindById(int id)
    {
        ItemCollection2 items = trailer.Value.Children;
        if (items == null)
        {
            return null;
        }

        // Starts at index 1, so the first child is never examined.
        for (int index = 1; index < items.Items().Count; index++)
        {
            sprỡ item = items.Items()[index] as sprỡ;
            if (item == null || item.Content() == null)
            {
                continue;
            }

            EmptyRecord record = item.Content() as EmptyRecord;
            if (record != null)
            {
                if (record.Descriptor().Id() == id)
                {
                    return record;
                }
                continue;
            }

            ItemCollection2 group = item.Content() as ItemCollection2;
            if (group == null)
            {
                continue;
            }

            record = group.Items()[0] as EmptyRecord;
            if (record != null && record.Descriptor().Id() == id)
            {
                return group;
            }
        }
        return null;
    }
}

internal class TaggedRecord : RecordBase
{
    private ushort tag;
    private PayloadSection payload = new PayloadSection();

    public PayloadSection Payload
    {
        get { return payload; }
        set { payload = value; }
    }

    protected override void Deserialize(System.IO.BinaryReader reader)
    {
        tag = reader.ReadUInt16();
        // The tag is set before ReadFrom runs, and Serialize writes this same stored tag ahead of
        // the payload, keeping the read and write order symmetric.
        payload.SetTag(tag);
        payload.ReadFrom(reader);
    }

    protected override void Serialize(System.IO.BinaryWriter writer)
    {
        writer.Write(tag);
        payload.WriteTo(writer);
    }
}

internal class Placeholder2
{
}

internal class ActionRegistry
{
    /// <summary>
    /// Shared and mutable; each constructor copies the current names, so later changes affect only
    /// registries built afterwards.
    /// </summary>
    public static System.Collections.ArrayList DefaultActions;
    public System.Collections.Hashtable ActionTable;
    internal float Spacing;
    public float Ratio;
    internal float Threshold;
    internal float Tolerance;

    public ActionRegistry()
    {
        ActionTable = new System.Collections.Hashtable();
        // Hashtable.Add throws on a duplicate key, so the names in DefaultActions must be
        // distinct.
        foreach (string name in DefaultActions)
        {
            ActionTable.Add(name, new System.Collections.Hashtable());
        }
    }

    static ActionRegistry()
    {
        int key = 10;
        DefaultActions = new System.Collections.ArrayList(new string[]
        {
            LanvoDex.Actions.PdfNamedAction.b("", key),
            LanvoDex.Actions.PdfNamedAction.b("", key),
            LanvoDex.Actions.PdfNamedAction.b("", key)
        });
    }
}
