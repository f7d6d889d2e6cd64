/*
 * Holds a CSS time value that is either the keyword auto or a duration parsed from a seconds or
 * milliseconds token. BuildText always returns the duration's string form.
 */
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class AuralTime : CssExpression
{
    private LengthOrKeyword duration;
    private bool isAuto;
    /// <summary>
    /// Used only by the static factories, which fill in the fields through object initializers.
    /// </summary>
    private AuralTime() : base(Token.CreateEmpty())
    {
    }
    internal AuralTime(Token token) : base(token)
    {
        // For auto, only the flag is set and duration keeps its default.
        if (token.Kind == TokenType.KeywordAuto)
        {
            isAuto = true;
            return;
        }
        // Any token other than auto, s or ms is rejected here, before parsing.
        if (token.Kind != TokenType.ValueS && token.Kind != TokenType.ValueMs)
        {
            throw new UnexpectedTokenException(token);
        }
        duration = LengthOrKeyword.FromLength(new CssValueParser(false).__n5feceb66ffc86f38d952786c(token));
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override string BuildText()
    {
        return duration.ToString();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public LengthOrKeyword GetDuration()
    {
        return duration;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsAuto()
    {
        return isAuto;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static AuralTime CreateZero()
    {
        // Zero is stored in seconds, so its unit is S even where ms was written.
        return new AuralTime
        {
            duration = new LengthOrKeyword(0f, CssUnitType.S)
        };
    }
    internal static AuralTime CreateAuto()
    {
        return new AuralTime
        {
            isAuto = true
        };
    }
}
