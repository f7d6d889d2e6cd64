using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represent a CssProperty object with style value type TransformValue.
/// </summary>
internal class TransformCssProperty : PropertyBase<TransformValue>
{
    /// <summary>
    /// Construct a new TransformCssProperty object from a list of token with the provided css expression values.
    /// </summary>
    /// <param name="nameToken">The name token that specified the current css property's style name.</param>
    /// <param name="propertyValues">The token list holding the css style values.</param>
    internal TransformCssProperty(CssTerm nameToken, IList<CssTerm> propertyValues)
        : base(PropertyType.Transform, nameToken, propertyValues)
    {
    }
    /// <summary>
    /// Construct a new TransformCssProperty object with the provided TransformValue value as its initial style value.
    /// </summary>
    /// <param name="value">The TransformValue value for the new TransformCssProperty object.</param>
    internal TransformCssProperty(TransformValue value)
        : base(PropertyType.Transform, value) { }
    /// <summary>
    /// Create an empty TransformCssProperty object.
    /// </summary>
    private TransformCssProperty() { }
    /// <summary>
    /// Interpret the current css expression values into a new object of TransformValue type.
    /// </summary>
    /// <param name="propertyValues">The token list that represent the css expression values of the current css property.</param>
    /// <returns>A new TransformValue object that correspond to the given css expression values.</returns>
    internal override TransformValue CreateValue(IList<CssTerm> propertyValues)
    {
        return new TransformValue(propertyValues);
    }

    /// <summary>
    /// A place holding object.
    /// </summary>
    /// <returns>An empty css property.</returns>
    protected override PropertyBase<TransformValue> CreateEmptyProperty()
    {
        return new TransformCssProperty();
    }

    /// <summary>
    /// Get a TransformCssProperty object with the initial value.
    /// </summary>
    static public TransformCssProperty CreateInitial
    {
        get
        {
            return new TransformCssProperty(TransformValue.ola());
        }
    }
}
