using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/**
 * The <tt>perspective</tt> property.
 */
internal class PerspectiveProperty : PropertyBase<FontSizeAdjustValue>
{
    /**
     * The constructor.
     *
     * @param cssToken the CSS token
     * @param values the list of CSS token values
     */
    internal PerspectiveProperty(ComponentValue cssToken, IList<ComponentValue> values)
        : base(PropertyType.Perspective, cssToken, values)
    {
    }

    /**
     * The constructor.
     *
     * @param value the CSS property value
     */
    internal PerspectiveProperty(FontSizeAdjustValue value)
        : base(PropertyType.Perspective, value)
    {
    }

    private PerspectiveProperty()
    {
    }

    /// <summary>
    /// The perspective value is read with the same parser and value type as font-size-adjust.
    /// </summary>
    internal override FontSizeAdjustValue ComputeValue(IList<ComponentValue> values)
    {
        FontSizeAdjustParser token = new FontSizeAdjustParser(irk(), values);
        return new FontSizeAdjustValue(token.abfa());
    }

    /// <summary>
    /// This supplies an empty instance of the same type for the base class to fill.
    /// </summary>
    protected override PropertyBase<FontSizeAdjustValue> CreateInstance()
    {
        return new PerspectiveProperty();
    }

    /**
     * Returns an instance of the property initialized to the initial value.
     * 
     * @return an instance of the property initialized to the initial value.
     */
    public static PerspectiveProperty Default
    {
        // A new instance is built on each access, so changing one does not affect other users.
        get
        {
            return new PerspectiveProperty(FontSizeAdjustValue.itd());
        }
    }
}
