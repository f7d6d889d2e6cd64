/*
 * Reads and writes a block made of a version byte that must equal 2, a value passed through sprḔ,
 * and a sprᣬ built from that value. Deserialize throws on any other version. Serialize throws when
 * Content is null.
 */
using System;
using System.IO;

internal class VersionedBlock : spr័
{
    private const byte Version = 2;

    private long value;

    private sprᣬ content;

    internal long Value
    {
        get { return value; }
        set { this.value = value; }
    }

    internal sprᣬ Content
    {
        get { return content; }
        set { content = value; }
    }

    public VersionedBlock()
    {
        content = new sprᣬ();
    }

    protected override void Deserialize(BinaryReader reader)
    {
        if (2 != reader.ReadByte())
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
        }

        Value = sprḔ.ᜂ(reader);
        // Content is replaced by a new sprᣬ sized by the value just read, so an existing Content
        // is discarded before the reader reaches it.
        Content = new sprᣬ(Value);
        Content.ᜉ(reader);
    }

    protected override void Serialize(BinaryWriter writer)
    {
        if (Content == null)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10));
        }

        writer.Write((byte)2);
        sprḔ.ᜀ(writer, Value);
        Content.ᜉ(writer);
    }
}
