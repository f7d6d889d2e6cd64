using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Represents the Overflow-X value from the CSS 3 specification.
/// </summary>
internal class OverflowXProperty : ShorthandProperty
{
    #region ctor
    /// <summary>
    /// Set the values
    /// </summary>
    internal OverflowXProperty(CssTerm token, IList<CssTerm> values)
        : base(PropertyType.OverflowX, token, values)
    {
    }

    /// <summary>
    /// Set the default values
    /// </summary>
    OverflowXProperty()
    {
    }
    #endregion

    #region Overrides
    /// <summary>
    /// Parse overflow-x:.
    /// </summary>
    /// <param name="values">The available values.</param>
    /// <param name="properties">
    /// The list to store the overflow-(x|y) properties.
    /// </param>
    /// <returns>The filled list.</returns>
    protected override AnimationItemList Expand(IList<CssTerm> values, AnimationItemList properties)
    {
        // A single value is used for both sub-properties.
        if (values.Count == 1)
        {
            properties.Add(new CssSubPropertyFirst(Kind, values));
            properties.Add(new CssSubPropertySecond(Kind, values));
        }
        else if (values.Count == 2)
        {
            var state = new CssValueCursor(Kind, values);

            // If the cursor's current term applies to all, only that term is used for both
            // sub-properties and the second value is ignored.
            if (state.AppliesToAll)
            {
                properties.Add(new CssSubPropertyFirst(Kind, new[] { state.Current }));
                properties.Add(new CssSubPropertySecond(Kind, new[] { state.Current }));
            }
            else
            {
                // Otherwise the first value goes to the first sub-property and the second value to
                // the second.
                properties.Add(new CssSubPropertyFirst(Kind, new[] { values[0] }));
                properties.Add(new CssSubPropertySecond(Kind, new[] { values[1] }));
            }
        }
        else
        {
            // Three or more values are rejected, and the error points at the third one. An empty
            // list also reaches this line, where values[2] throws an index error instead.
            throw new CssParseException(values[2]);
        }

        return properties;
    }

    /// <summary>
    /// A new list is built on each call, so the defaults are never shared between instances.
    /// </summary>
    protected override AnimationItemList CreateDefaultSubProperties()
    {
        var properties = new AnimationItemList();
        properties.Add(CssSubPropertyFirst.DefaultValue);
        properties.Add(CssSubPropertySecond.DefaultValue);
        return properties;
    }

    protected override CssProperty<PropertyValue> CreateEmpty()
    {
        return new OverflowXProperty();
    }
    #endregion
}
