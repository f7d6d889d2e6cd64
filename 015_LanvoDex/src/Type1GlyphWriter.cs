/*
 * Collects one Type 1 charstring by decrypting source bytes one at a time into a buffer, then
 * keeps only the bytes after the segment start as Data. Reset clears the output and creates a
 * fresh charstring decryptor. Initialize sizes the buffer from Size, WriteGlyph decrypts and
 * appends each byte, and Finish copies the result out. IPositioned exposes Index as the position
 * and sets Size through its length.
 */
using System;
using System.Text;
using LanvoDex.Actions;

internal class Type1GlyphWriter : FontWriterBase, IPositioned
{
    private int size;

    private int index;

    private byte[] data;

    private ByteBuffer buffer;

    private Type1Decryptor decryptor;

    public Type1GlyphWriter(DocumentContext2 context, FontWriterBase parent)
        : base(context, parent)
    {
        // The same key is passed to DecryptString for every start and end token.
        int num = 4;
        base.SetEncrypted(true);
        // Start and end marker sequences are handed to the base writer as ASCII byte arrays.
        StartTokens = new byte[][]
        {
            Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("ᜀ", num)),
            Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("ᜁ", num)),
            Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("ᜂ", num)),
            Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("ᜃ", num))
        };
        EndTokens = new byte[][]
        {
            Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("ᜄ", num)),
            Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("ᜅ", num)),
            Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("ᜆ", num)),
            Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("ᜇ", num)),
            Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("ᜈ", num)),
            Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("ᜉ", num)),
            Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("ᜊ", num)),
            Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("ᜋ", num)),
            Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("ᜌ", num)),
            Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("ᜍ", num))
        };
    }

    public byte[] Data
    {
        get { return data; }
    }

    public int Index
    {
        get { return index; }
        set { index = value; }
    }

    int IPositioned.Position
    {
        get { return Index; }
    }

    public int Size
    {
        get { return size; }
        set { size = value; }
    }

    int IPositioned.Length
    {
        set { Size = value; }
    }

    public override void Reset()
    {
        data = null;
        buffer = null;
        // Type 1 charstring decryption depends on the bytes decrypted before it, so each glyph
        // needs a new decryptor that starts from the initial key.
        decryptor = new Type1Decryptor(Type1Decryptor.Mode.Charstring);
        base.Reset();
    }

    protected override void WriteGlyph(int position)
    {
        // Bytes are decrypted in source order. This needs the decryptor created in Reset and the
        // buffer created in Initialize, because both fields are null before those calls.
        byte value = decryptor.Decrypt(SourceBytes[position]);
        buffer.Append(value);
        base.WriteGlyph(position);
    }

    protected override void Initialize()
    {
        base.Initialize();
        // The capacity comes from Size, which may have been set through IPositioned.Length.
        buffer = new ByteBuffer(((IPositioned)this).Size);
    }

    protected override void Finish()
    {
        // Bytes before Segment().Start() are dropped: with 20 buffered bytes and a start of 4,
        // Data holds 16 bytes.
        data = new byte[buffer.GetLength() - Segment().Start()];
        Array.Copy(buffer.GetBuffer(), Segment().Start(), data, 0, buffer.GetLength() - Segment().Start());
        base.Finish();
    }
}
