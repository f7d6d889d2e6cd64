/*
 * Byte sink that gathers output bytes into a string. The reset override clears Text and creates a
 * fresh StringBuilder, AppendByte adds the byte at iap[index] as one ASCII character, and Finish
 * copies the buffer into Text. Reset has to run before AppendByte, since buffer stays null until
 * then.
 */
using System;
using LanvoDex.Actions;

internal class TextByteWriter : ByteSinkBase, IByteSink
{
    private string text;
    private System.Text.StringBuilder buffer;
    
    public TextByteWriter(WriterContext context, ByteSinkBase inner)
        : base(context, inner)
    {
        int key = 12;
        // ian receives two byte arrays and iam three, each the ASCII bytes of the key-12 string.
        base.ian = new System.Byte[][] { System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)), System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)) };
        base.iam = new System.Byte[][] { System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)), System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)), System.Text.Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)) };
        ibb(new RenderContext2[0]);
    }
    public string Text()
    {
        return text;
    }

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
        // Encoding.ASCII decodes any byte above 127 as '?', so non-ASCII bytes do not survive into
        // Text.
        buffer.Append(System.Text.Encoding.ASCII.GetString(new System.Byte[1] { iap[index] }));
        base.ibb(index);
    }

    public override void WriteObject(object value)
    {
        base.__n5feceb66ffc86f38d952786c(value);
    }
    
    protected override void Finish()
    {
        // Text reads null from reset until this runs.
        text = buffer.ToString();
        base.ibi();
    }
}
