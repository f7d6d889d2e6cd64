using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// This term is used for inspect declaration.
/// </summary>
internal class ExactValueMatcher : ValueBase,IAcceptor
{
    /// <summary>
    /// Initializes a new instance that matches the given value exactly.
    /// </summary>
    /// <param name="nameToken"></param>
    /// <param name="valueToken"></param>
    public ExactValueMatcher(CssToken nameToken, CssToken valueToken):base(nameToken,valueToken)
    {
        ahuk = new CssExpressionParser().__n5feceb66ffc86f38d952786c(valueToken);
    }

    public override bool __n5feceb66ffc86f38d952786c(Candidate candidate)
    {
        return candidate.zhq().Amount() == ahuk.Amount();
    }
}
