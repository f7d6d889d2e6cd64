/*
 * Accumulates bytes one at a time into a StringBuilder, decoding each as ASCII, and publishes the
 * joined string as the text only when Finish runs. The reset override clears both the text and the
 * builder before calling the base reset.
 */
using System.Text;
using LanvoDex.Actions;

internal class AsciiTextWriter : spr771
{
    private string text;
    private StringBuilder builder;

    public AsciiTextWriter(spr771 parent, byte[] data) : base(parent, data)
    {
        ibt = new byte[][] { Encoding.ASCII.GetBytes(PdfNamedAction.b("", 12)) };
        ibs = new byte[][] { Encoding.ASCII.GetBytes(PdfNamedAction.b("", 12)) };
        builder = new StringBuilder();
    }

    public string GetText()
    {
        return text;
    }

    public void SetText(string value)
    {
        text = value;
    }

    public override void __n0e17daca5f3e175f448bacac()
    {
        text = null;
        builder = new StringBuilder();
        base.icm();
    }

    protected override void AppendByte(int index)
    {
        // Decodes exactly one byte at index from the base's ibv array, so each call adds one
        // character.
        builder.Append(Encoding.ASCII.GetString(ibv, index, 1));
        base.ich(index);
    }

    protected override void Finish()
    {
        text = builder.ToString();
        base.ico();
    }
}
