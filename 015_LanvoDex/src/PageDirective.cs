using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents the @page rule.
/// </summary>
internal class PageDirective : CssDirective
{
    private List<MarginBoxContext> _rules;

    /// <summary>
    /// Initializes a new instance of the <see cref="PageDirective"/> class.
    /// </summary>
    internal PageDirective() : base(DirectiveType.Page)
    {
        _rules = new List<MarginBoxContext>();
    }

    /// <summary>
    /// Gets the rules list.
    /// </summary>
    /// <returns>The list of rules.</returns>
    public List<MarginBoxContext> GetRules()
    {
        return _rules;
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
        sb.AppendFormat("{0}", GetBody());
        if (GetRules().Count == 0)
            return sb.ToString();

        sb.Remove(sb.Length - 1, 1);
        for (int i = 0; i < GetRules().Count; i++)
        {
            sb.Append(GetRules()[i]);
        }
        sb.Append("}");
        return sb.ToString();
    }
}
