/// <summary>
/// Matches an sprὺ when its ᜅ() value equals a ScanType parsed once in the constructor through
/// EnumParser from the second reader's ᜄ() result.
/// </summary>
internal class ScanTypeSelector : AspectBase, sprỀ
{
    private LanvoDex.General.Paper.Css.ScanType scanType;

    public ScanTypeSelector(TokenReader A_0, TokenReader A_1)
        : base(A_0, A_1)
    {
        scanType = EnumParser.ᜁ<LanvoDex.General.Paper.Css.ScanType>().ᜀ(A_1.ᜄ());
    }

    public override bool Matches(sprὺ A_0)
    {
        return scanType == A_0.ᜅ();
    }
}
