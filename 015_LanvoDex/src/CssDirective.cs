using System.Text;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents a CSS at-rule with a body.
/// </summary>
internal abstract class CssDirective
{
    private DirectiveType _type;
    private BlockBase _body;

    /// <summary>
    /// Initializes a new instance of the <see cref="CssDirective"/> class.
    /// </summary>
    /// <param name="type">The type.</param>
    protected CssDirective(DirectiveType type)
    {
        _type = type;
        _body = new NodeList2();
    }

    /// <summary>
    /// Gets the body.
    /// </summary>
    /// <returns>The body.</returns>
    public BlockBase GetBody()
    {
        return _body;
    }

    /// <summary>
    /// Sets the body.
    /// </summary>
    /// <param name="value">The body.</param>
    internal void SetBody(BlockBase value)
    {
        _body = value;
    }

    /// <summary>
    /// Gets the directive type.
    /// </summary>
    /// <returns>The type.</returns>
    public DirectiveType GetDirectiveType()
    {
        return _type;
    }

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>
    /// A string that represents the current object.
    /// </returns>
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        if (GetDirectiveType() != DirectiveType.Media)
        {
            sb.Append("@");
        }
        sb.Append(_body);

        return sb.ToString();
    }
}
