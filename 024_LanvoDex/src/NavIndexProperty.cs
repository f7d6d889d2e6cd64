/*
 * Parses nav-index into a CssValue taken from the first declaration and rejects any value whose
 * length is not positive. Initial() is internal and builds a zero CssValue over an empty component
 * value.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

class NavIndexProperty : PropertyBase<CssValue>
{
    internal NavIndexProperty(ComponentValue2 firstValue, IList<ComponentValue2> nextValues) : base(PropertyType.NavIndex, firstValue, nextValues) { }

    private NavIndexProperty(CssValue value) : base(PropertyType.NavIndex, value) { }

    private NavIndexProperty() { }

    internal override CssValue ParseValue(IList<ComponentValue2> values)
    {
        DeclarationGroup cursor = new DeclarationGroup(FirstValue(), values);
        CssValue result = new CssValue(cursor.FirstDeclaration());
        // Both zero and negative values throw. For example, a length of 3 passes, while 0 or -2.5
        // throws with the first declaration as the error token.
        if (result.GetLength().GetValue() <= 0.0f)
        {
            throw new TokenException(cursor.FirstDeclaration());
        }
        else
        {
            return result;
        }
    }

    protected override PropertyBase<CssValue> CreateDefault()
    {
        return new NavIndexProperty();
    }

    /// <summary>
    /// This goes through the private constructor with a zero expression, so the positive-only rule
    /// in ParseValue does not apply to the initial value.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static NavIndexProperty Initial()
    {
        return new NavIndexProperty(new CssValue(ComponentValue2.Empty(), CssExpression.Zero()));
    }

}
