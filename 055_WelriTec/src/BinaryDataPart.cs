/*
 * Keeps a part's raw bytes: reading fills a buffer sized by the base part, writing emits the whole
 * buffer, and a clone gets its own copy of the bytes.
 */
using WelriTec;
using System;
using System.IO;

internal class BinaryDataPart : spr᫄
{
    private byte[] data;

    internal byte[] Data()
    {
        return this.data;
    }

    internal void SetData(byte[] value)
    {
        this.data = value;
    }

    internal BinaryDataPart(Document document) : base(document)
    {
    }

    protected override void ReadContent(Stream stream)
    {
        this.data = new byte[base.ᜠ().ᜇ()];
        stream.Read(this.data, 0, base.ᜠ().ᜇ());
    }

    protected override void WriteContent(Stream stream)
    {
        stream.Write(this.data, 0, (int)this.data.Length);
    }

    internal override spr᫄ Clone()
    {
        BinaryDataPart part = new BinaryDataPart(this.bdj)
        {
            data = new byte[(int)this.data.Length]
        };
        // Copying into a fresh array keeps the clone's bytes independent of this part's buffer.
        this.data.CopyTo(part.data, 0);
        ((spr᫄)part).ᜀ(base.ᜠ().ᜆ());
        part.bdj = this.bdj;
        return part;
    }

    internal override void Release()
    {
        base.Release();
        this.data = null;
    }
}
