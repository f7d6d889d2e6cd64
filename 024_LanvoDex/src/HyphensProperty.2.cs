/*
 * Represents the hyphens CSS property as an enumeration property bound to PropertyType.Hyphens,
 * built from parsed terms or from an enum value.
 */
using System.Collections.Generic;
using System.Drawing.Design;
using System.Resources;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class HyphensProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.Hyphens>
{
internal HyphensProperty(CssValue term, IList<CssValue> terms)
: base(PropertyType.Hyphens, term, terms)
{
}

internal HyphensProperty(LanvoDex.General.Paper.Css.Model.Hyphens value)
: base(PropertyType.Hyphens, value)
{
}

private HyphensProperty()
{
}

/// <summary>
/// Returns a blank instance made with the private parameterless constructor, for base-class code
/// that needs an empty property.
/// </summary>
protected override CssProperty<CssValue3<LanvoDex.General.Paper.Css.Model.Hyphens>> CreateEmptyHyphens()
{
return new HyphensProperty();
}

/// <summary>
/// Generate a HyphensProperty with default value
/// </summary>
public static HyphensProperty CreateManualHyphens()
{
return new HyphensProperty(LanvoDex.General.Paper.Css.Model.Hyphens.Manual);
}
}
