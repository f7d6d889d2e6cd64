/*
 * Builds a font byte stream by passing each written glyph's byte through a CharstringCodec and
 * collecting the results in a ByteBuffer. The overrides expect the order Reset, Initialize,
 * WriteGlyph calls, then Finish: Reset drops earlier output and makes a fresh codec, Initialize
 * creates the buffer from the current Offset, each WriteGlyph appends one encoded byte, and Finish
 * copies the collected bytes into Data. Between Reset and Initialize the buffer is null, and Data
 * stays null until Finish. Offset and Length are plain stored values that IFontBuffer also
 * exposes.
 */
using System;
using System.Text;
using LanvoDex.Actions;

internal class Type1FontWriter : FontBase2, IFontBuffer
{
    private int offset;
    private int length;
    private byte[] data;
    private ByteBuffer buffer;
    private CharstringCodec codec;
    public Type1FontWriter(sprὅ owner, FontBase2 baseFont)
        : base(owner, baseFont)
    {
        // Every entry of both tables below is produced with this same key.
        int stringKey = 13;
        base.ᜂ(true);
        gtr = new byte[][]
        { 
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey)), 
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey)), 
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey)), 
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey))
        };
        gtq = new byte[][]
        { 
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey)), 
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey)), 
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey)), 
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey)), 
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey)), 
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey)), 
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey)), 
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey)), 
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey)), 
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", stringKey)) 
        };
    }

    public byte[] Data()
    {
        return data;
    }

    public int Length()
    {
        return length;
    }

    int IFontBuffer.ᜁ()
    {
        return Length();
    }

    public void Length(int value)
    {
        length = value;
    }

    public int Offset()
    {
        return offset;
    }

    int IFontBuffer.ᜀ()
    {
        return Offset();
    }

    public void Offset(int value)
    {
        offset = value;
    }

    void IFontBuffer.ᜀ(int value)
    {
        Offset(value);
    }

    public override void Reset()
    {
        data = null;
        buffer = null;
        codec = new CharstringCodec(CharstringCodec.Mode.Charstring);
        base.Reset();
    }

    /// <summary>
    /// The encoded byte is appended to the buffer before base.WriteGlyph runs for the same glyph.
    /// </summary>
    protected override void WriteGlyph(int index)
    {
        byte value = codec.ᜁ(gtt[index]);
        buffer.ᜀ(value);
        base.WriteGlyph(index);
    }

    protected override void Initialize()
    {
        base.Initialize();
        // Runs after base.Initialize; the interface call returns Offset().
        buffer = new ByteBuffer(((IFontBuffer)this).ᜀ());
    }

    protected override void Finish()
    {
        // Data receives the buffer bytes from index ᜆ().ᜂ() up to buffer.ᜁ(); values 20 and 120
        // give 100 bytes copied from index 20. The copy happens before base.Finish.
        data = new byte[buffer.ᜁ() - ᜆ().ᜂ()];
        System.Array.Copy(buffer.ᜀ(), ᜆ().ᜂ(), data, 0, buffer.ᜁ() - ᜆ().ᜂ());
        base.Finish();
    }
}
