/*
 * Models the line-stacking-strategy CSS property as an enumeration property bound to
 * PropertyType.LineStackingStrategy, created from parsed terms or from an enum value, with
 * InlineLineHeight as its default.
 */
using System.Collections.Generic;
using System.Drawing.Design;
using System.Resources;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represent line-stacking-strategy
/// </summary>
internal class LineStackingStrategyProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.LineStackingStrategy>
{
internal LineStackingStrategyProperty(CssValue term, IList<CssValue> terms)
: base(PropertyType.LineStackingStrategy, term, terms)
{
}

internal LineStackingStrategyProperty(LanvoDex.General.Paper.Css.Model.LineStackingStrategy value)
: base(PropertyType.LineStackingStrategy, value)
{
}

private LineStackingStrategyProperty()
{
}

/// <summary>
/// Returns a blank instance made with the private parameterless constructor, for base-class code
/// that needs a new empty property of this type.
/// </summary>
protected override CssProperty<CssValue3<LanvoDex.General.Paper.Css.Model.LineStackingStrategy>> CreateEmptyLineStackingStrategy()
{
return new LineStackingStrategyProperty();
}

/// <summary>
///  Generate a LineStackingStrategyProperty with default value
/// </summary>
public static LineStackingStrategyProperty CreateInlineLineHeight()
{
return new LineStackingStrategyProperty(LanvoDex.General.Paper.Css.Model.LineStackingStrategy.InlineLineHeight);
}
}
