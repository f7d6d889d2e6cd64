/*
 * Models the perspective CSS property, whose value is parsed from the term list through a
 * PerspectiveExpression and wrapped in a CssPerspectiveValue.
 */
using System.Collections.Generic;
using System.Drawing.Design;
using System.Resources;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PerspectiveProperty : CssProperty<CssPerspectiveValue>
{
internal PerspectiveProperty(CssValue term, IList<CssValue> terms)
: base(PropertyType.Perspective, term, terms)
{
}

internal PerspectiveProperty(CssPerspectiveValue value)
: base(PropertyType.Perspective, value)
{
}

private PerspectiveProperty()
{
}

internal override CssPerspectiveValue ParseValue(IList<CssValue> terms)
{
// The expression receives this property's ivh() result together with the raw terms, and its acmy()
// result becomes the stored value.
PerspectiveExpression expression = new PerspectiveExpression(ivh(), terms);
return new CssPerspectiveValue(expression.acmy());
}

protected override CssProperty<CssPerspectiveValue> CreateEmptyPerspective()
{
return new PerspectiveProperty();
}

/// <summary>
/// Generate a PerspectiveProperty with default value
/// </summary>
public static PerspectiveProperty CreateInitialPerspective()
{
return new PerspectiveProperty(CssPerspectiveValue.ixa());
}
}
