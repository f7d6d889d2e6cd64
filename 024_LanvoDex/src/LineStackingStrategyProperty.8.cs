using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/**
 * The <tt>line-stacking-strategy</tt> property.
 */
internal class LineStackingStrategyProperty : KeywordProperty<LineStackingStrategy>
{
    /**
    * The constructor.
    * 
    * @param cssToken the CSS token 
    * @param values a list of CSS tokens 
    */
    internal LineStackingStrategyProperty(ComponentValue cssToken, IList<ComponentValue> values)
        : base(PropertyType.LineStackingStrategy, cssToken, values)
    {
    }

    /**
     * The constructor
     * 
     * @param value the CSS property value 
     */
    internal LineStackingStrategyProperty(LineStackingStrategy value)
        : base(PropertyType.LineStackingStrategy, value)
    {
    }

    private LineStackingStrategyProperty()
    {
    }

    /// <summary>
    /// This supplies an empty instance of the same type for the base class to fill.
    /// </summary>
    protected override PropertyBase<KeywordValue<LineStackingStrategy>> CreateInstance()
    {
        return new LineStackingStrategyProperty();
    }

    /**
     * Factory method.
     * @return an instance of the <tt>line-stacking-strategy</tt> property, initial values
     */
    public static LineStackingStrategyProperty InlineLineHeight
    {
        // Each access builds a new instance holding InlineLineHeight.
        get
        {
            return new LineStackingStrategyProperty(LineStackingStrategy.InlineLineHeight);
        }
    }
}
