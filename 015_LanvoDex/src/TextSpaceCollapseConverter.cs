/*
 * Converts between the text-space-collapse keywords collapse, preserve and preserve-breaks and the
 * TextSpaceCollapse enum. It works in both directions, for tokens, plain strings and output text.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextSpaceCollapseConverter : ValueParser2<TextSpaceCollapse>
{
    #region Overriden members

    /// <summary>
    /// Collapse and Preserve are written as their lower-cased enum names. Any value other than the
    /// three handled ones throws an ArgumentException.
    /// </summary>
    public override string Format(TextSpaceCollapse type)
    {
        switch (type)
        {
            case TextSpaceCollapse.Collapse:
                return TextSpaceCollapse.Collapse.ToString().ToLower();
            case TextSpaceCollapse.Preserve:
                return TextSpaceCollapse.Preserve.ToString().ToLower();
            // This keyword must be written as a literal, because lower-casing the enum name would
            // give "preservebreaks" without the hyphen.
            case TextSpaceCollapse.PreserveBreaks:
                return "preserve-breaks";
            default:
                throw new ArgumentException(" is an invalid keyword for text-space-collapse shortocut.");
        }
    }

    /// <summary>
    /// The comparison ignores case, because the text is lower-cased first, and the hyphen in
    /// preserve-breaks must be present. Text that does not match throws an ArgumentException
    /// instead of returning false.
    /// </summary>
    public override bool TryParse(string cssToken, out TextSpaceCollapse result)
    {
        switch (cssToken.ToLower())
        {
            case "collapse":
                result = TextSpaceCollapse.Collapse;
                return true;
            case "preserve":
                result = TextSpaceCollapse.Preserve;
                return true;
            case "preserve-breaks":
                result = TextSpaceCollapse.PreserveBreaks;
                return true;
            default:
                throw new ArgumentException(" is an invalid keyword for text-space-collapse shortocut.");
        }
    }

    /// <summary>
    /// Each of the three keyword token kinds maps to its enum value. Any other kind returns false,
    /// with Collapse as the out value.
    /// </summary>
    public override bool TryParse(Token term, out TextSpaceCollapse castTerm)
    {
        switch (term.Kind)
        {
            case TokenType.KeywordCollapse:
                castTerm = TextSpaceCollapse.Collapse;
                return true;
            case TokenType.KeywordPreserve:
                castTerm = TextSpaceCollapse.Preserve;
                return true;
            case TokenType.KeywordPreserveBreaks:
                castTerm = TextSpaceCollapse.PreserveBreaks;
                return true;
            default:
                castTerm = TextSpaceCollapse.Collapse;
                return false;
        }
    }
    #endregion

}
