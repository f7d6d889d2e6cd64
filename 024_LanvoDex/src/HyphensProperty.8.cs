using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// The hyphens keyword property, read from tokens or given directly.
/// </summary>
internal class HyphensProperty : KeywordProperty<Hyphens>
{
    /**
     * The constructor.
     * 
     * @param cssToken the CSS token 
     * @param values a list of CSS tokens 
     */
    internal HyphensProperty(ComponentValue cssToken, IList<ComponentValue> values)
        : base(PropertyType.Hyphens, cssToken, values)
    {
    }

    /**
     * The constructor
     * 
     * @param value the CSS property value 
     */
    internal HyphensProperty(Hyphens value)
        : base(PropertyType.Hyphens, value)
    {
    }

    private HyphensProperty()
    {
    }

    /// <summary>
    /// This supplies an empty instance of the same type for the base class to fill.
    /// </summary>
    protected override PropertyBase<KeywordValue<Hyphens>> CreateInstance()
    {
        return new HyphensProperty();
    }

    /// <summary>
    /// Each access builds a new instance holding Manual.
    /// </summary>
    public static HyphensProperty Manual
    {
        get
        {
            return new HyphensProperty(Hyphens.Manual);
        }
    }
}
