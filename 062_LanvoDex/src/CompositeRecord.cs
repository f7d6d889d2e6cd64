/*
 * Passes the same reader or writer to properties.ᜉ and then to markedRecord.ᜉ, so reading and
 * writing share one fixed order with properties first.
 */
using System.IO;

internal class CompositeRecord : spr័
{
    protected override void Deserialize(BinaryReader reader)
    {
        properties.ᜉ(reader);
        markedRecord.ᜉ(reader);
    }

    protected override void Serialize(BinaryWriter writer)
    {
        properties.ᜉ(writer);
        markedRecord.ᜉ(writer);
    }

    private sprṝ properties = new sprṝ();

    private MarkedRecord markedRecord = new MarkedRecord();

    public CompositeRecord()
    {
    }
}
