/*
 * Expands the rest shorthand into a rest-before declaration and a rest-after declaration, and
 * provides their defaults as a pair.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Resources;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class RestProperty : CssShorthandProperty
{
internal RestProperty(CssValue term, IList<CssValue> terms)
: base(PropertyType.Rest, term, terms)
{
}

private RestProperty()
{
}

/// <summary>
/// One value sets both rest-before and rest-after, and two values set them in that order. An empty
/// list throws, and a third value throws a CssParseException that points at that term.
/// </summary>
protected override DeclarationList ExpandRest(IList<CssValue> parameters, DeclarationList result)
{
switch (parameters.Count)
{
case 0:
throw new CssParseException(ivh());
case 1:
result.Add(new RestBeforeProperty(ivh(), new CssValue[] { parameters[0] }));
result.Add(new RestAfterProperty(ivh(), new CssValue[] { parameters[0] }));
return result;
case 2:
result.Add(new RestBeforeProperty(ivh(), new CssValue[] { parameters[0] }));
result.Add(new RestAfterProperty(ivh(), new CssValue[] { parameters[1] }));
return result;
default:
throw new CssParseException(parameters[2]);
}
}

/// <summary>
/// Defaults come from each longhand's own factory, with rest-before first.
/// </summary>
protected override DeclarationList CreateDefaultItems()
{
DeclarationList result = new DeclarationList();
result.Add(RestBeforeProperty.ivv());
result.Add(RestAfterProperty.ajyt());
return result;
}

protected override CssProperty<IPropertyValue> CreateEmptyRest()
{
return new RestProperty();
}
}
