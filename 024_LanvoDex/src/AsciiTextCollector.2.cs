/*
 * Builds an ASCII string one byte at a time. Each AppendByte call decodes the byte of iap at the
 * given index as ASCII and adds it to a buffer, and Finish copies the buffer into the Text value.
 * The reset override clears both the text and the buffer before calling base.ibg, so one collector
 * can gather several strings in turn.
 */
using System.Drawing.Drawing2D;
using System.Data;
using System.Text;
using Spire.Common;

internal class AsciiTextCollector : RenderContext2
{
    private string text;

    private System.Text.StringBuilder buffer;

    /// <summary>
    /// Sets ian and iam each to a one-element array holding the ASCII bytes of a string from
    /// PdfNamedAction.b.
    /// </summary>
    public AsciiTextCollector(RenderContext2 parent, byte[] data) : base(parent, data)
    {
        int key = 1;
        ian = new byte[][]{System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction
        .b("", key))}
        ;
        iam = new byte[][]{System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction
        .b("", key))}
        ;
        buffer = new System.Text.StringBuilder();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Text()
    {
        return text;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Text(string value)
    {
        text = value;
    }

    public override void __n0e17daca5f3e175f448bacac()
    {
        text = null;
        buffer = new System.Text.StringBuilder();
        base.ibg();
    }

    protected override void AppendByte(int index)
    {
        // ASCII decoding turns a byte above 127 into '?', so each call always adds exactly one
        // character.
        buffer.Append(System.Text.Encoding.ASCII.GetString(new byte[]{iap[index]}));
        base.ibb(index);
    }

    protected override void Finish()
    {
        // Text stays null until Finish runs after a reset.
        text = buffer.ToString();
        base.ibi();
    }
}
