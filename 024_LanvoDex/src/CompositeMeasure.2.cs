/// <summary>
/// Combines two operands: ProductOf multiplies the ProductOf results of ᜁ() and ᜂ() for the same
/// input, and Describe joins their text around a string from PdfNamedAction.b.
/// </summary>
internal class CompositeMeasure : sprḹ
{
    public CompositeMeasure(sprẶ A_0, sprẶ A_1) : base(A_0, A_1)
    {
    }

    protected internal override double ProductOf(sprẐ A_0)
    {
        return ᜁ().ProductOf(A_0) * ᜂ().ProductOf(A_0);
    }

    public override string Describe()
    {
        int a = 12;
        return ᜁ() + LanvoDex.Actions.PdfNamedAction.b("", a) + ᜂ();
    }
}
