/// <summary>
/// Base class for a value that was read from a style sheet token.
/// </summary>
internal abstract class CssValueNode
{
    private CssToken _token;

    /// <summary>
    /// Builds the text that represents the value.
    /// </summary>
    protected abstract string BuildValue();

    internal CssValueNode(CssToken token)
    {
        _token = token;
    }

    internal CssToken Token
    {
        get { return _token; }
    }

    public string ToString3()
    {
        return BuildValue();
    }
}
