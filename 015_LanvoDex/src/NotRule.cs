/// <summary>
/// Negates another attribute sequence: it matches exactly when the wrapped sequence's Match2
/// returns false. Wrapping a NotRule directly throws UnexpectedTokenException with the inner source
/// token, which keeps negations from nesting. The text form places the inner sequence between a
/// fixed prefix and suffix.
/// </summary>
internal class NotRule : AttributeSequence
{
    private readonly AttributeSequence inner;
    public NotRule(AttributeSequence inner) : base(Token.CreateEmpty())
    {
        if (inner is NotRule)
        {
            throw new UnexpectedTokenException(inner.SourceToken());
        }
        this.inner = inner;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public AttributeSequence GetInner()
    {
        return inner;
    }
    internal override bool Matches(MatchContext context)
    {
        return !inner.Match2(context);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override string GetText()
    {
        return LanvoDex.Actions.PdfNamedAction.b("\u0092à隨꽲𠱈/僔Ü會甪䘲9Óǆ굘Ûꍊꉞཪ𒎮Պ܎\u0088䍺迂𤭆.Ò𮯢𐅨争𝁚뎬룲}\u0097Ӥ뻦礨䆪߸́ڬ집\u04f8ؚΚ乾䐀Қʈ㬠}¸á̶ʤ밨紺보𬘦€ʈ㯲쑴롶Ѩ࡚㰾丂ڦ㕾￨晪胠쉰\u2e58", 19) + inner + LanvoDex.Actions.PdfNamedAction.b("^ȤЖììޜ㶠휞ʜ촺舜삾赼筜ӔΘꯪߠЀ逆慠ꥴ㨺蜪ࠄɼ鍮於൤蕊只㶦ߠ皆窲欠", 19);
    }
}
