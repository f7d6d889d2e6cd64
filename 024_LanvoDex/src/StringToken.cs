/// <summary>
/// Wraps a string that Text() turns from null into a stored empty string. Evaluation passes that
/// text to Evaluator.ᜀ to get a color, and Clone copies the text into a new token before handing it
/// to this.ᜀ.
/// </summary>
internal class StringToken : StringNode
{
    private string text;

    public StringToken()
    {
    }

    public StringToken(string A_0)
    {
        this.text = A_0;
    }

    public string Text()
    {
        if (this.text == null)
        {
            this.text = string.Empty;
        }
        return this.text;
    }

    public void Text(string A_0)
    {
        this.text = A_0;
    }

    protected override ArgbColor Evaluate(Context A_0)
    {
        return Evaluator.ᜀ(this.Text());
    }

    public override ColorValue Clone()
    {
        StringToken token = new StringToken();
        token.Text(this.Text());
        this.ᜀ(token);
        return token;
    }
}
