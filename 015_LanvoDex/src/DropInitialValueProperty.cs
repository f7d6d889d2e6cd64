/*
 * Represents the drop-initial-value CSS property, which holds an IntegerOrAutoValue built either
 * from parsed tokens or from a value given directly; the default is auto.
 */
using System.Collections.Generic;

internal class DropInitialValueProperty : CssPropertyValue<IntegerOrAutoValue>
{
    internal DropInitialValueProperty(Token rule, IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialValue, rule, values)
    {
    }

    internal DropInitialValueProperty(IntegerOrAutoValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialValue, value) { }

    private DropInitialValueProperty() { ; }

    /// <summary>
    /// Wraps only the first value token in an IntegerOrAutoValue; this method does not read any
    /// later tokens.
    /// </summary>
    internal override IntegerOrAutoValue ParseValue(IList<Token> values)
    {
        DeclarationValues declaration = new DeclarationValues(this.Reader(), values);
        return new IntegerOrAutoValue(declaration.FirstValue);
    }

    /// <summary>
    /// Returns a blank instance made through the private constructor, so the result has this
    /// concrete type.
    /// </summary>
    protected override CssPropertyValue<IntegerOrAutoValue> CreateInstance()
    {
        return new DropInitialValueProperty();
    }
    
    /// <summary>
    /// Return default value: Auto
    /// </summary>
    public static DropInitialValueProperty CreateDefault
    {
        get { return new DropInitialValueProperty(IntegerOrAutoValue.CreateAuto); }
    }
}
