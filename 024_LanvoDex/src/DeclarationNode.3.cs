internal partial class DeclarationNode : spr5668
{
    /// <summary>
    /// Arguments arrive as version, text, encoding but are stored through the setters, so an
    /// encoding that SetEncoding rejects makes the constructor throw ArgumentException.
    /// </summary>
    protected internal DeclarationNode(string A_0, string A_1, string A_2, spr2858 A_3) : base(A_3)
    {
        SetText(A_1);
        SetEncoding(A_2);
        SetVersion(A_0);
    }

    public override spr5668 __nb1556dea32e9d0cdbfed038f(bool A_0)
    {
        // The copy is rebuilt through the izn() factory from the three stored strings.
        return izn().ajac(Version(), Text(), Encoding());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string DisplayName()
    {
        return __nb1556dea32e9d0cdbfed038f();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string __nb1556dea32e9d0cdbfed038f()
    {
        return LanvoDex.Actions.PdfNamedAction.b(@".", 10);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.General.Paper.Dom.NodeType NodeKind()
    {
        return LanvoDex.General.Paper.Dom.NodeType.Declaration;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Text()
    {
        return aswi;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetText(string A_0)
    {
        // A null text is normalized to empty, so Text() does not return null after this setter
        // runs.
        aswi = A_0 ?? string.Empty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Encoding()
    {
        return aswj;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetEncoding(string A_0)
    {
        if (A_0 == null)
        {
            aswj = string.Empty;
            return;
        }
        // Null became empty above; otherwise only the empty string or the single value from
        // PdfNamedAction.b is accepted, and anything else throws before the field changes.
        if (A_0.Length != 0 && A_0 != LanvoDex.Actions.PdfNamedAction.b(@".", 13))
        {
            throw new System.ArgumentException();
        }
        aswj = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string Version()
    {
        return aswk;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetVersion(string A_0)
    {
        // Unlike the text and encoding setters, the version is stored as given, null included.
        aswk = A_0;
    }
}
