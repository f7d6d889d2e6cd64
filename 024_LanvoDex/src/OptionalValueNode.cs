/*
 * Wraps a CSS length that may be null, where null marks the node empty. BuildValue then yields a
 * fixed fallback string instead of the length's text, and CreateDefault builds such an empty node
 * from an empty token.
 */
using LanvoDex.Actions;

/// <summary>
/// A value node holding a length that may be absent.
/// </summary>
internal class OptionalValueNode : ValueNode
{
    private readonly CssLength3 length;

    internal OptionalValueNode(CssToken2 token, CssLength3 length) : base(token)
    {
        this.length = length;
    }

    /// <summary>
    /// Leaves length null, so IsEmpty is true and Value returns null.
    /// </summary>
    internal OptionalValueNode(CssToken2 token) : base(token)
    {
    }

    public bool IsEmpty
    {
        get
        {
            return length == null;
        }
    }

    public CssLength3 Value
    {
        get
        {
            return length;
        }
    }

    protected override string BuildValue()
    {
        if (!IsEmpty)
        {
            return length.ToString();
        }

        return PdfNamedAction.b("", 2);
    }

    public static OptionalValueNode CreateDefault()
    {
        return new OptionalValueNode(CssToken2.CreateEmpty());
    }
}
