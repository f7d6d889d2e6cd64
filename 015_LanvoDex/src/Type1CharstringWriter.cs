/*
 * Encrypts Type 1 charstring bytes one at a time as the base class walks the source data between
 * its start and end markers. Initialize clears earlier output and creates a fresh charstring
 * cipher. ProcessContent then creates the accumulator, and WriteGlyph encrypts each byte into it.
 * Finish copies out the accumulated bytes from the source's start offset and notifies the owner.
 * The calls must come in that order, since the accumulator is null until ProcessContent runs.
 */
using System;
using System.Text;

internal class Type1CharstringWriter : SourcedNode, ICharStringHost
{
    private byte[] m_data;
    private ByteBuffer m_accumulator;
    private Type1Cipher m_cipher;
    private int m_lastCharCode;
    private int m_charCount;

    public Type1CharstringWriter(FontContext context, SourcedNode parent)
        : base(context, parent)
    {
        SetComplete(true);
        // The base class matches these ASCII byte sequences to locate where the block starts and
        // ends.
        StartMarkers = new byte[][]{
            Encoding.ASCII.GetBytes("/Subrs "),
            Encoding.ASCII.GetBytes(" array"),
            Encoding.ASCII.GetBytes("dup "),
            Encoding.ASCII.GetBytes(" ")
        };
        EndMarkers = new byte[][]{
            Encoding.ASCII.GetBytes("/Subrs "),
            Encoding.ASCII.GetBytes(" "),
            Encoding.ASCII.GetBytes("array"),
            Encoding.ASCII.GetBytes("dup "),
            Encoding.ASCII.GetBytes(" "),
            Encoding.ASCII.GetBytes("4 "),
            Encoding.ASCII.GetBytes("-|"),
            Encoding.ASCII.GetBytes("RD"),
            Encoding.ASCII.GetBytes("NP"),
            Encoding.ASCII.GetBytes("/Subrs")
        };
    }

    public byte[] GetEncodedData
    {
        get { return (m_data); }
    }

    public int CharCount
    {
        get { return m_charCount; }
        set { m_charCount = value; }
    }

    public int LastCharCode
    {
        get { return m_lastCharCode; }
        set { m_lastCharCode = value; }
    }

    public override void Initialize()
    {
        m_data = null;
        m_accumulator = null;
        // A new cipher restarts the running encryption state, so output from an earlier pass does
        // not affect this one.
        m_cipher = new Type1Cipher(Type1Cipher.Mode.Charstring);
        base.Reset();
    }

    protected override void WriteGlyph(int position)
    {
        // Type 1 encryption carries state from byte to byte, so bytes must be encrypted in source
        // order.
        byte encrypted = m_cipher.Encrypt(Data[position]);
        m_accumulator.WriteByte(encrypted);
        base.AdvancePosition(position);
    }

    protected override void ProcessContent()
    {
        base.ProcessContent();
        m_accumulator = new ByteBuffer(((ICharStringHost)this).LastCharCode);
    }

    protected override void Finish()
    {
        // Example: accumulator position 120 with start offset 20 gives a 100-byte result.
        m_data = new byte[m_accumulator.Position - GetSource().StartOffset];
        Array.Copy(m_accumulator.Buffer, GetSource().StartOffset, m_data, 0, m_accumulator.Position - GetSource().StartOffset);
        base.NotifyOwner();
    }
}
