/*
 * Writes a font through FontLoader.aoka using an identity IndexTable built from the entries that
 * adav() reports. The writer cannot seek and has no snapshot, and GetSnapshot always throws.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal sealed class TableSerializer : GlyphWriter
{
    private readonly bool embedFlag;

    public TableSerializer(FontData font, bool embedFlag)
        : base(font)
    {
        adaw();
        this.embedFlag = embedFlag;
    }

    public override bool SupportsSeek()
    {
        return false;
    }

    public override void Serialize(Stream stream)
    {
        IndexTable table = new IndexTable();
        for (int i = 0; i < adav().albh(); i++)
        {
            // Each entry maps a value to itself, so the indices stay as they are.
            int num = (int)adav().albk(i);
            table.albk(num, num);
        }
        new FontLoader().aoka(adau(), table, stream, embedFlag);
    }

    public override Hashtable GetSnapshot()
    {
        throw new InvalidOperationException(PdfNamedAction.b(Geometry.b(33091), 2));
    }

    /// <summary>
    /// Returns values as they are.
    /// </summary>
    protected override int Adjust(int value)
    {
        return value;
    }
}
