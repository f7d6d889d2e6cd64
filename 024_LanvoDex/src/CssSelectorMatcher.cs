using System;
using System.Linq;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

using LanvoDex.HtmlConverter.Convert;

/// <summary>
/// Represents the attribute atom of a selector.
/// </summary>
internal class CssSelectorMatcher : CssPropertyBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CssSelectorMatcher"/> class.
    /// </summary>
    /// <param name="token">The token that declares the start of the attribute selector.</param>
    public CssSelectorMatcher(CssToken token)
        : base(token)
    {
    }

    /// <summary>
    /// Gets or sets the value used for matching.
    /// </summary>
    /// <value>The value used for matching, or an empty <see cref="string"/> if it should only match name.</value>
    public string MatchText
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the attribute matching type.
    /// </summary>
    /// <value>The attribute matching type.</value>
    public MatchingType MatchKind
    {
        get;
        set;
    }

    /// <summary>
    /// Determines whether this instance matches the node of the specified context.
    /// </summary>
    /// <param name="context">The context to match.</param>
    /// <returns>
    /// <c>true</c> if this instance matches the node of the specified context; otherwise, <c>false</c>.
    /// </returns>
    internal override bool Matches(MatchContext context)
    {
        CssNode node = context.Node;

        if (!SelectorUtil.HasAttribute(node, this.Atom))
        {
            return false;
        }

        foreach (StyleRule attribute in SelectorUtil.GetAttributes(node, this.Atom))
        {
            if (!this.MatchAttributeToAtom(attribute, context))
            {
                continue;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Matches the attribute to atom.
    /// </summary>
    /// <param name="attribute">The attribute.</param>
    /// <param name="context">The context.</param>
    /// <returns>True if all matches.</returns>
    private bool MatchAttributeToAtom(StyleRule attribute, MatchContext context)
    {
        if (!this.IsApplicable(attribute, context))
        {
            return false;
        }

        string value = attribute.Value;
        StringComparison comparison = StringComparison.Ordinal;

        MatchingType matchingType = this.MatchKind;
        switch (matchingType)
        {
            case MatchingType.EqualName:
                return true;
            case MatchingType.EqualValue:
                return value.Equals(this.MatchText);
            case MatchingType.InList:
                string[] parts = value.Split(new string[] { PdfNamedAction.b("更蟃闺レ菊弤夀屇楳", 4) }, StringSplitOptions.RemoveEmptyEntries);

                if (string.IsNullOrEmpty(this.MatchText))
                {
                    return false;
                }

                if (this.MatchText.Contains(PdfNamedAction.b("更蟃闺レ菊弤夀屇楳", 4)))
                {
                    return false;
                }

                foreach (string part in parts)
                {
                    if (part.Equals(this.MatchText, comparison))
                    {
                        return true;
                    }
                }

                return false;
            case MatchingType.Hyphenated:
                if (value.Length < this.MatchText.Length)
                {
                    return false;
                }

                if (value.Length == this.MatchText.Length)
                {
                    return value.Equals(this.MatchText, comparison);
                }

                return value.StartsWith(this.MatchText, comparison) && value[MatchText.Length] == '-';
            case MatchingType.BeginsWith:
                if (string.IsNullOrEmpty(this.MatchText))
                {
                    return false;
                }

                return value.StartsWith(this.MatchText, comparison);
            case MatchingType.EndsWith:
                if (string.IsNullOrEmpty(this.MatchText))
                {
                    return false;
                }

                return value.EndsWith(this.MatchText, comparison);
            case MatchingType.Contains:
                if (string.IsNullOrEmpty(this.MatchText))
                {
                    return false;
                }

                return value.Contains(this.MatchText);
            default:
                return false;
        }
    }

    /// <summary>
    /// Gets the text of the atom.
    /// </summary>
    /// <value>The text.</value>
    internal override string Description
    {
        get
        {
            switch (this.MatchKind)
            {
                case MatchingType.EqualName:
                    return string.Format(PdfNamedAction.b("舵翷眶囷尣伯型燔丹壶酴乶", 15), this.AttributeName);
                case MatchingType.EqualValue:
                    return string.Format(PdfNamedAction.b("壶燄刺淈开尮墻看厤壹囹壪弱叨叹", 15), this.AttributeName, this.MatchText);
                case MatchingType.InList:
                    return string.Format(PdfNamedAction.b("组燗刮淏弟尯塇眱囿壪株句余戔台", 15), this.AttributeName, this.MatchText);
                case MatchingType.Hyphenated:
                    return string.Format(PdfNamedAction.b("压燎创淈弨尨境眧团搜样句奚嗧进刹咹咾善", 15), this.AttributeName, this.MatchText);
                case MatchingType.BeginsWith:
                    return string.Format(PdfNamedAction.b("吿燑血渌弭尦吃看团院壴哹天囬孖奧句奚嗧进咥咼咺", 15), this.AttributeName, this.MatchText);
                case MatchingType.EndsWith:
                    return string.Format(PdfNamedAction.b("組燘切淃弧子壿眧发娺香墫宾冬夊夌复円夂大太儤", 15), this.AttributeName, this.MatchText);
                case MatchingType.Contains:
                    return string.Format(PdfNamedAction.b("署閻犺鞧喝唄唌吓囩炖多夋墮多多奫悉奯聏'", 15), this.AttributeName, this.MatchText);
                default:
                    return base.Description;
            }
        }
    }
}
