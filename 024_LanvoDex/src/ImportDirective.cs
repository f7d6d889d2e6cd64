using System;
using System.Linq;
using System.Text;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents a reference rule that refers it's content to another resource.
/// </summary>
internal class ImportDirective : DirectiveBase
{
    private readonly TokenReader _value;
    #region Constructors
    internal ImportDirective(TokenReader value)
        : base(DirectiveType.Import)
    {
        _value = value;
    }
    #endregion
    #region Members

    /// <summary>
    /// Gets the raw source value.
    /// </summary>
    public string Url
    {
        get
        {
            return _value.Value.Trim(new[] { '\'', '\"' });
        }
    }
    #endregion

    /// <summary>
    /// Represents the rule as string.
    /// </summary>
    public override string ToString()
    {
        const Byte offset = 14;
        var builder = new StringBuilder();
        builder.Append(String.Concat(new String(' ', offset), _value.Text));
        return builder.ToString();
    }
}
