/// <summary>
/// Represents the CSS border-collapse property as a typed keyword value on top of
/// FormattedPropertyValue, and tags every instance with PropertyType.BorderCollapse. Instances are
/// built in one of three ways: from parsed tokens, from a bare constructor that CreateEmpty hands
/// to the base class, or from a fixed keyword, as CreateSeparate does.
/// </summary>
internal class BorderCollapseProperty : FormattedPropertyValue<LanvoDex.General.Paper.Css.Model.BorderCollapse>
{
    #region [ ctor ]

    private BorderCollapseProperty()
    {
    }

    internal BorderCollapseProperty(
        TokenReader token,
        System.Collections.Generic.IList<TokenReader> tokens)
            : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderCollapse, token, tokens)
    {
    }

    private BorderCollapseProperty(LanvoDex.General.Paper.Css.Model.BorderCollapse value)
            : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderCollapse, value)
    {
    }

    #endregion

    #region [ Implementation of FormattedPropertyValue<BorderCollapse> ]

    protected override TypedProperty<KeywordValue<LanvoDex.General.Paper.Css.Model.BorderCollapse>> CreateEmpty()
    {
        // Uses the private parameterless constructor, so a blank instance keeps the same concrete
        // type.
        return new BorderCollapseProperty();
    }

    #endregion

    #region [ Factory ]

    /// <summary>
    /// Create BorderCollapse property with value Separate.
    /// </summary>
    public static BorderCollapseProperty CreateSeparate
    {
        get
        {
            // Each read of this property builds a new instance, so no two callers share one
            // object.
            return new BorderCollapseProperty(LanvoDex.General.Paper.Css.Model.BorderCollapse.Separate);
        }
    }

    #endregion
}
