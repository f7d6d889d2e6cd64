/*
 * Gathers text from a byte stream as single-byte ASCII characters: bytes between a start marker
 * and an end marker are appended one at a time to a buffer, and on completion the buffered string
 * is published through Text and the owner is notified.
 */
using System;
using System.Text;
using LanvoDex.Actions;

internal class AsciiTextCollector : SourcedNode, IByteWriter
{
    private String text;
    private StringBuilder builder;

    public AsciiTextCollector(FontContext context, SourcedNode parentDesc) : base(context, parentDesc)
    {
        int i = 13;
        this.StartMarkers = new byte[][] { 
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", i)) };
        this.EndMarkers = new byte[][] { 
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", i)), 
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", i)), 
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", i)) };
        this.SetChildren(new PatternNode[0]);
    }

    public String Text
    {
        get
        {
            return this.text;
        }
        set
        {
            this.text = value;
        }
    }

    public override void Reset()
    {
        this.text = null;
        this.builder = new StringBuilder();
        base.Reset();
    }

    protected override void AppendByte(int tokenId)
    {
        // Each byte is decoded on its own, so 0x41 gives "A", and a byte above 0x7F becomes '?'
        // under the ASCII encoding.
        this.builder.Append(Encoding.ASCII.GetString(new byte[]{
			this.Data[tokenId]}));
        base.AdvancePosition(tokenId);
    }

    public override void Write(Object val)
    {
        base.Write(val);
    }

    protected override void Flush()
    {
        this.text = this.builder.ToString();
        base.NotifyOwner();
    }
}
