/*
 * Holds a CSS value that is either the auto keyword or one parsed term. The stream constructor
 * checks the current token type. KeywordAuto sets the auto flag and stops. Any other token makes a
 * term parser read from the stream, and SetValue then stores the term and clears the flag.
 */
using System.Text;

internal class CssAutoValue : CssValueBase
{
    private bool isAuto;
    private CssTerm value;
    /// <summary>
    /// Used by CreateAuto; it starts in the auto state with no term stored.
    /// </summary>
    internal CssAutoValue()
        : base(CssTokenStream.yjs())
    {
        this.isAuto = true;
    }
    internal CssAutoValue(CssTokenStream stream)
        : base(stream)
    {
        if (stream.yjq() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
        {
            this.isAuto = true;
            return;
        }
        this.SetValue(CssTerm.__n4b227777d4dd1fc61c6f884f(new CssTermParser(true).__n5feceb66ffc86f38d952786c(stream)));
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override string BuildText()
    {
        StringBuilder builder = new StringBuilder();
        if (this.IsAuto())
        {
            // Auto returns before anything is appended, so an auto value always renders as "0 0"
            // rather than as the keyword.
            return "0 0";
        }
        builder.Append(this.GetValue());
        return builder.ToString();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static CssAutoValue CreateAuto()
    {
        return new CssAutoValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsAuto()
    {
        return this.isAuto;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CssTerm GetValue()
    {
        return this.value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private void SetValue(CssTerm term)
    {
        this.value = term;
        // Storing a term always clears the flag, so auto and a stored term never hold together.
        this.isAuto = false;
    }
}
