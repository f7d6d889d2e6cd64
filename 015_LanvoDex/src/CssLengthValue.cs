/*
 * Wraps an optional CSS length for a parsed component, where a null length marks the value as
 * empty. Text output then falls back to a fixed placeholder string instead of the length's own
 * text.
 */
using LanvoDex.Actions;

internal class CssLengthValue : ComponentBase
{
    private readonly CssLength length;

    internal CssLengthValue(TokenReader reader, CssLength length)
        : base(reader)
    {
        this.length = length;
    }
    internal CssLengthValue(TokenReader reader)
        : base(reader)
    {
    }

    public bool IsEmpty
    {
        get { return (this.length == null); }
    }

    public CssLength Value
    {
        get { return this.length; }
    }

    #region Protected methods

    protected override string ToString
    {
        get
        {
            int key = 12;
            if (!this.IsEmpty)
            {
                return this.length.ToString();
            }
            return PdfNamedAction.DecodeString("ᒼฏ㽰㱯᧵뤶쓾⭮", key);
        }
    }
    #endregion Protected methods

    /// <summary>
    /// Each access builds a new empty instance over a fresh TokenReader.
    /// </summary>
    public static CssLengthValue CreateEmpty
    {
        get
        {
            return new CssLengthValue(TokenReader.Create());
        }
    }
}
