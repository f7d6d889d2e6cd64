/*
 * Holds the CSS order property as a NumberProperty. ParseValue validates the declaration's tokens
 * and keeps the first value, CreateInstance gives the base class a blank instance, and CreateOrder
 * builds the default of zero.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Drawing rendering css order class
/// </summary>
internal class OrderProperty : CssPropertyValue<NumberProperty>
{
    #region Constructors

    internal OrderProperty(Token token, IList<Token> tokens) : base(PropertyType.Order, token, tokens) { }

    internal OrderProperty(NumberProperty value) : base(PropertyType.Order, value) { }

    private OrderProperty() { }

    #endregion

    #region Methods

    internal override NumberProperty ParseValue(IList<Token> tokens)
    {
        DeclarationValues value = new DeclarationValues(Reader(), tokens);
        // Validation runs before the first value is read, and only FirstValue is passed on to
        // NumberProperty.
        value.Validate();
        return new NumberProperty(value.FirstValue);
    }

    protected override CssPropertyValue<NumberProperty> CreateInstance()
    {
        return new OrderProperty();
    }

    /// <summary>
    /// Each read creates a new OrderProperty holding zero, so callers do not share one property
    /// instance.
    /// </summary>
    public static OrderProperty CreateOrder
    {
        get
        {
            return new OrderProperty(NumberProperty.CreateZero);
        }
    }
    #endregion
}
