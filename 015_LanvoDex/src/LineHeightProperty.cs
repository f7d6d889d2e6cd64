using System.Collections.Generic;

internal class LineHeightProperty : CssPropertyValue<ExpressionValue>
{
    internal LineHeightProperty(Token rule, IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.LineHeight, rule, values)
    {
    }

    /// <summary>
    /// Wraps an already built expression, with no token parsing.
    /// </summary>
    internal LineHeightProperty(ExpressionValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.LineHeight, value) { }

    private LineHeightProperty() { ; }

    /// <summary>
    /// Lets the base class create a blank instance of this exact type.
    /// </summary>
    protected override CssPropertyValue<ExpressionValue> CreateInstance()
    {
        return new LineHeightProperty();
    }
    
    /// <summary>
    /// Return default value
    /// </summary>
    public static LineHeightProperty CreateDefault
    {
        // Returns a new instance on each access.
        get { return new LineHeightProperty(ExpressionValue.Create); }
    }
}
