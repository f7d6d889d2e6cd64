/*
 * Wraps a CSS token and exposes its text and its metrics: width, height and depth. Each read goes
 * through to the wrapped token.
 */
using System.Diagnostics;

/// <summary>
/// The debugger shows the wrapped token in place of this wrapper.
/// </summary>
[DebuggerDisplay("{token}")]
internal class TokenWrapper
{
    private CssToken token;

    internal TokenWrapper(CssToken token)
    {
        this.token = token;
    }

    internal CssToken Token
    {
        get
        {
            return token;
        }
    }

    public string TokenText
    {
        get
        {
            return token.Text;
        }
    }

    public int TokenWidth
    {
        get
        {
            return token.Metrics.Width;
        }
    }

    public int TokenHeight
    {
        get
        {
            return token.Metrics.Height;
        }
    }

    public int TokenDepth
    {
        get
        {
            return token.Metrics.Depth;
        }
    }

    public override string ToString()
    {
        // The text comes from the token's own ToString.
        return string.Format("{0}", Token);
    }
}
