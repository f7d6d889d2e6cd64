/*
 * Collects a segment's bytes as ASCII text between its markers. Reset must run first, because it
 * creates the buffer. AppendByte then adds one character per byte and counts the step through the
 * base Advance, and Complete copies the buffer into Text before notifying the owner. Text stays
 * null until Complete runs. The node has no children, so nothing nested is parsed.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;
using Spire.License;
using System.Web;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Data;

internal  class TextNode : Context , IContainer
{
    private string text;

    private System.Text.StringBuilder buffer;


    public TextNode(ParserContext context,Context parent)
        : base(context, parent)
    {
        // The only end marker and the three start markers come from PdfNamedAction.b.
        this.EndMarkers = new byte[][] {System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 0))};
        this.StartMarkers = new byte[][] {System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 0)),System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 0)),System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 0))};
        this.SetChildren( new SegmentNode[0]);
    }
	[System.Runtime.CompilerServices.SpecialName]
    public string Text(   )
    {
        return this.text;
    }
	[System.Runtime.CompilerServices.SpecialName]
    public void SetText(	string value)
    {
        this.text = value;
    }
    public override void Reset(   )
    {
        this.text = null;
        this.buffer = new System.Text.StringBuilder();
        base.InitializeState(  );
    }
    protected override void AppendByte(	int offset)
    {
        // Bytes above 127 become '?' under ASCII decoding.
        this.buffer.Append(System.Text.Encoding.ASCII.GetString(new byte[] {this.Data[offset]}));
        base.Advance( offset);
    }
    public override void Accept(	object item)
    {
        base.Notify( item);
    }

    protected override void Complete(   )
    {
        this.text = this.buffer.ToString(  );
        base.Finish(  );
    }
}
