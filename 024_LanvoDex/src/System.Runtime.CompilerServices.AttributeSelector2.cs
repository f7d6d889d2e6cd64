using System;


/// <summary>
/// Represents a attribute selector that contains an attribute expression.
/// </summary>
internal class AttributeSelector2 : TypeSelector
{
    private string attributeValue;

    private LanvoDex.General.Paper.Css.Model.MatchingType matching;

    #region Ctors

    /// <summary>
    /// Initializes a new instance of the AttributeSelector2 class.
    /// </summary>
    /// <param name="token">The token that's associated with the selector.</param>
    public AttributeSelector2(CssTokenReader token)
        : base(token)
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the expression value tha the attribute is matched against.
    /// </summary>
    public string AttributeValue
    {
        get { return attributeValue; }
        set { attributeValue = value; }
    }

    /// <summary>
    /// Gets or sets the matcher for the expression value.
    /// </summary>
    public LanvoDex.General.Paper.Css.Model.MatchingType Matching
    {
        get { return matching; }
        set { matching = value; }
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Determines whether the element of the given context has an attribute that matches the selector.
    /// </summary>
    /// <param name="context">A FindContext that is used for second-stage matching.</param>
    /// <returns>A value indicating whether a match was found.</returns>
    internal override bool Matches2(SelectorContext context)
    {
        var token = context.Element();

        if (!Selector.joc(token, LocalName))
            return false;

        foreach (var tag in Selector.jnx(token, LocalName))
        {
            if (MatchesAttribute(tag, context))
                return true;
        }

        return false;
    }

    private bool MatchesAttribute(AttributeNode token, SelectorContext context)
    {
        // See if there's an attribute expression to worry about, and make that
        // this token has the given attribute name, if so.
        if (!base.MatchesSelectorPart(token, context))
            return false;

        string comparand = token.jov();

        System.StringComparison comparison = System.StringComparison.Ordinal;
        LanvoDex.General.Paper.Css.Model.MatchingType matcher = this.Matching;
        string[] options = null;

        switch (matcher)
        {
            case LanvoDex.General.Paper.Css.Model.MatchingType.BeginsWith:
                if (string.IsNullOrEmpty(AttributeValue))
                    return false;

                return comparand.StartsWith(AttributeValue, comparison);

            case LanvoDex.General.Paper.Css.Model.MatchingType.Contains:
                if (string.IsNullOrEmpty(AttributeValue))
                    return false;

                return comparand.Contains(AttributeValue);

            case LanvoDex.General.Paper.Css.Model.MatchingType.EndsWith:
                if (string.IsNullOrEmpty(AttributeValue))
                    return false;

                return comparand.EndsWith(AttributeValue, comparison);

            case LanvoDex.General.Paper.Css.Model.MatchingType.EqualName:
                return true;

            case LanvoDex.General.Paper.Css.Model.MatchingType.EqualValue:
                return comparand.Equals(AttributeValue);

            case LanvoDex.General.Paper.Css.Model.MatchingType.Hyphenated:
                if (comparand.Length < AttributeValue.Length)
                    return false;

                if (comparand.Length == AttributeValue.Length)
                    return comparand.Equals(AttributeValue, comparison);

                if (!comparand.StartsWith(AttributeValue, comparison))
                    return false;

                return (comparand[AttributeValue.Length] == '-');

            case LanvoDex.General.Paper.Css.Model.MatchingType.InList:
                options = comparand.Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 11) },
                                                System.StringSplitOptions.RemoveEmptyEntries);

                if (string.IsNullOrEmpty(AttributeValue))
                    return false;

                if (AttributeValue.Contains(LanvoDex.Actions.PdfNamedAction.b("", 11)))
                    return false;

                foreach (string option in options)
                {
                    if (option.Equals(AttributeValue, comparison))
                        return true;
                }

                return false;

        }

        // We should *never* get here
        return false;
    }

    /// <summary>
    /// Returns a string representation of the selector.
    /// </summary>
    /// <returns>A string representation of the selector.</returns>
    internal override string ToCssString()
    {
        switch (Matching)
        {
            case LanvoDex.General.Paper.Css.Model.MatchingType.BeginsWith:
                return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 8), this.jnz(), AttributeValue);

            case LanvoDex.General.Paper.Css.Model.MatchingType.Contains:
                return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 8), this.jnz(), AttributeValue);

            case LanvoDex.General.Paper.Css.Model.MatchingType.EndsWith:
                return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 8), this.jnz(), AttributeValue);

            case LanvoDex.General.Paper.Css.Model.MatchingType.EqualName:
                return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 8), this.jnz());

            case LanvoDex.General.Paper.Css.Model.MatchingType.EqualValue:
                return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 8), this.jnz(), AttributeValue);

            case LanvoDex.General.Paper.Css.Model.MatchingType.Hyphenated:
                return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 8), this.jnz(), AttributeValue);

            case LanvoDex.General.Paper.Css.Model.MatchingType.InList:
                return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 8), this.jnz(), AttributeValue);
        }

        return base.ToCssString();
    }
    #endregion

}
