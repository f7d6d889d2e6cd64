/*
 * Base for readers that take a byte buffer, token table and font table from a DecodeContext when
 * constructed. Subclasses implement ReadContent and can track the entry they are on through
 * CurrentNode, GetNode and SetNode.
 */
using System;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper;

internal abstract class ReaderBase
{
    public const int Code0 = 0;
    public const int Code4 = 4;
    public const int Code6 = 6;
    public const int Code7 = 7;
    public const int Code16 = 16;
    public const int Code20 = 20;
    public const int Code22 = 22;
    public const int Code23 = 23;
    public const int Code36 = 36;
    public const int Code38 = 38;
    public const int Code39 = 39;
    public const int Code40 = 40;
    public const int Code42 = 42;
    public const int Code43 = 43;
    public const int Code48 = 48;
    public const int Code49 = 49;
    public const int Code50 = 50;
    public const int Code51 = 51;
    public const int Code52 = 52;
    public const int Code53 = 53;
    public const int Code62 = 62;
    public const int Code70 = 70;

    protected internal EntryHeader2 CurrentNode;
    protected internal ByteBuffer Buffer;
    protected internal TokenTable Tokens;
    protected internal FontTable Fonts;
    protected internal DecodeContext Context;

    public ReaderBase(DecodeContext context)
        : base()

    {
        // Context is assigned first because the next three lines read from it.
        this.Context = context;
        this.Buffer = this.Context.aktj();
        this.Tokens = this.Context.akti();
        this.Fonts = this.Context.aktk();
    }

    public abstract void ReadContent();

    internal EntryHeader2 GetNode()
    {
        return this.CurrentNode;
    }

    internal void SetNode(EntryHeader2 value)
    {
        this.CurrentNode = value;
    }

    /// <summary>
    /// Reads a short and sign-extends it when bit 7 is set.
    /// </summary>
    /// <returns></returns>
    protected short ReadCompressedShort()
    {
        // Reads a short from the context and treats its low byte as a signed 8-bit value.
        short m = this.Context.aktt();
        if ((m & 128) != 0)
        {
            // OR with -256 sets the upper eight bits, overwriting whatever they held. 0x00F0 (240)
            // becomes 0xFFF0, which is -16. 0x0070 (112) has bit 7 clear and is returned
            // unchanged.
            m |= -256;
        }

        return m;
    }
}
