using System.Text;

internal class TextExtractor : SegmentNode
{
    private string text;
    private StringBuilder builder;

    public TextExtractor(SegmentNode A_0, byte[] A_1) : base(A_0, A_1)
    {
        int num = 12;
        base.EndMarkers = new byte[1][];
        base.EndMarkers[0] = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("Ls}{d\x000fcuw}|", num));
        base.StartMarkers = new byte[1][];
        base.StartMarkers[0] = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("6#9&-", num));
        this.builder = new StringBuilder();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Text()
    {
        return this.text;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Text(string A_0)
    {
        this.text = A_0;
    }

    public override void __n0e17daca5f3e175f448bacac()
    {
        this.text = null;
        this.builder = new StringBuilder();
        base.InitializeState();
    }

    protected override void Finish3()
    {
        this.text = this.builder.ToString();
        base.Finish();
    }

    protected override void AppendByte(int A_0)
    {
        this.builder.Append(Encoding.ASCII.GetString(new byte[] { this.Data[A_0] }));
        base.Advance(A_0);
    }
}
