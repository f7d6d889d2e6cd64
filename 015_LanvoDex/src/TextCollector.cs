/*
 * Collects text one byte at a time. AppendChar decodes hpn[index] as ASCII and adds it to a
 * builder. FinishText copies the builder into the text value before base.hqg, so Text stays null
 * until then. The reset override clears both the text value and the builder.
 */
using System.Text;

internal class TextCollector : ActionBase
{
    private string text;
    private System.Text.StringBuilder builder;

    public TextCollector(ActionBase parent, byte[] data)
        : base(parent, data)
    {
        hpl = new byte[1][]
        {
            System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 18))
        };
        hpk = new byte[1][]
        {
            System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 18))
        };
        builder = new System.Text.StringBuilder();
    }

    public string Text()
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
        builder = new System.Text.StringBuilder();
        base.hqe();
    }

    /// <summary>
    /// Each byte is decoded on its own, so ASCII decoding turns any byte above 127 into '?'.
    /// </summary>
    protected override void AppendChar(int index)
    {
        builder.Append(Encoding.ASCII.GetString(new byte[1]
        {
            hpn[index]
        }));
        base.hpz(index);
    }

    protected override void FinishText()
    {
        text = builder.ToString();
        base.hqg();
    }
}
