// Constructor the CSS parsers call (`throw new UnexpectedTokenException(token)`): the exception
// carries the token the parser could not use.
internal partial class UnexpectedTokenException
{
    public UnexpectedTokenException(Token token)
        : base(token == null ? null : token.ToString())
    {
        this.token = token;
    }
}
