/*
 * Reads a 16-bit key and passes it to body.ᜀ before giving the reader to body.ᜉ; writing emits the
 * key, then passes the writer to body.ᜉ.
 */
using System.IO;

internal class KeyedRecord : spr័
{
    private ushort key;

    protected override void Deserialize(BinaryReader reader)
    {
        this.key = reader.ReadUInt16();
        this.body.ᜀ(this.key);
        this.body.ᜉ(reader);
    }

    protected override void Serialize(BinaryWriter writer)
    {
        writer.Write(this.key);
        this.body.ᜉ(writer);
    }

    private ol body = new ol();

    public KeyedRecord()
    {
    }
}
