/// <summary>
/// Represents a condition whose value is either 0 or 1.
/// </summary>
internal class CountCondition : CountConditionBase, IMatchCondition
{
    #region constructors

    /// <summary>
    /// Initializes a new instance of the CountCondition class from the CSS syntax.
    /// </summary>
    /// <param name="feature">The token that names the media feature.</param>
    /// <param name="term">The token that holds the value of the condition.</param>
    public CountCondition(CssToken feature, CssToken term)
        : base(feature, term)
    {
        if (this.GetCount() != 0 && this.GetCount() != 1)
        {
            throw new CssParseException(term);
        }
    }

    /// <summary>
    /// Initializes a new instance of the CountCondition class with the value 1.
    /// </summary>
    /// <param name="feature">The token that names the media feature.</param>
    public CountCondition(CssToken feature)
        : base(feature, 1)
    {
    }

    #endregion

    #region methods

    public override bool Matches(LayoutContext2 context)
    {
        if (this.GetCount() == 1)
        {
            return context.HasFeature();
        }

        if (this.GetCount() == 0)
        {
            return !context.HasFeature();
        }

        return false;
    }
    #endregion
}
