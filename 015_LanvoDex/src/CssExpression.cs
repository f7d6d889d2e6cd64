/// <summary>
/// Base for parsed CSS values: it keeps the source token and renders its text through the
/// subclass's BuildText.
/// </summary>
internal abstract class CssExpression {
    private Token token;
    protected abstract string BuildText();
    internal CssExpression(Token token) {
        this.token = token;
    }
    internal Token Source()
    {
        return token;
    }
    public virtual string ToString3()
    {
        return BuildText();
    }
}
