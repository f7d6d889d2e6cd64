/*
 * Encrypts source bytes one at a time with a charstring-mode Type1Cipher, writing each result to a
 * ByteBuffer. On Finish, it copies the bytes written from the source's offset onward into
 * FontData. Initialize clears earlier output and makes a new cipher, and ProcessContent creates
 * the buffer. The required order is Initialize, then ProcessContent, before any WriteGlyph, and
 * Finish after them.
 */
using System;
using System.Text;

internal class Type1CharStringFont : SourcedNode, ICharStringHost
{
    private int startIndex;
    private int length;
    private byte[] fontData;
    private ByteBuffer buffer;
    private Type1Cipher cipher;

    public Type1CharStringFont(FontContext context, SourcedNode source)
        : base(context, source)
    {
        SetComplete(true);
        // These ASCII keyword lists are handed to the base class as StartMarkers and EndMarkers.
        StartMarkers = new byte[][] {
            Encoding.ASCII.GetBytes("version"),
            Encoding.ASCII.GetBytes("notice"),
            Encoding.ASCII.GetBytes("copyright"),
            Encoding.ASCII.GetBytes("fullName")
        };
        EndMarkers = new byte[][] {
            Encoding.ASCII.GetBytes("FamilyName"),
            Encoding.ASCII.GetBytes("Weight"),
            Encoding.ASCII.GetBytes("FullName"),
            Encoding.ASCII.GetBytes("version"),
            Encoding.ASCII.GetBytes("Notice"),
            Encoding.ASCII.GetBytes("FontMatrix"),
            Encoding.ASCII.GetBytes("FontBBox"),
            Encoding.ASCII.GetBytes("PaintType"),
            Encoding.ASCII.GetBytes("ItalicAngle"),
            Encoding.ASCII.GetBytes("Copyright")
        };
    }

    public byte[] FontData
    {
        get
        {
            return fontData;
        }
    }

    public int Length
    {
        get
        {
            return length;
        }
        set
        {
            length = value;
        }
    }

    public int StartIndex
    {
        get
        {
            return startIndex;
        }
        set
        {
            startIndex = value;
        }
    }

    public override void Initialize()
    {
        fontData = null;
        buffer = null;
        // A new cipher restarts encryption from its initial state, so a second pass does not
        // continue the previous key sequence.
        cipher = new Type1Cipher(Type1Cipher.Mode.Charstring);
        base.Reset();
    }

    protected override void WriteGlyph(int index)
    {
        // Data[index] is encrypted and written before the base class advances past that index.
        byte encrypted = cipher.Encrypt(Data[index]);
        buffer.WriteByte(encrypted);
        base.AdvancePosition(index);
    }

    protected override void ProcessContent()
    {
        base.ProcessContent();
        // The buffer is constructed with StartIndex read through the ICharStringHost interface.
        buffer = new ByteBuffer(((ICharStringHost)this).StartIndex);
    }

    protected override void Finish()
    {
        // For example, a buffer position of 120 and a source offset of 20 copy 100 bytes taken
        // from buffer index 20; a position below the offset gives a negative array size, which
        // throws.
        fontData = new byte[buffer.Position() - GetSource().Offset()];
        Array.Copy(buffer.Buffer(), GetSource().Offset(),
            fontData, 0, buffer.Position() - GetSource().Offset());

        base.NotifyOwner();
    }
}
