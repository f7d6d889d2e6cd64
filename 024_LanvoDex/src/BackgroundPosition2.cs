/*
 * Holds a background position as a horizontal and a vertical CssLength, built from parsed CSS
 * terms or as a 0% 0% default. The term constructor reads up to two terms in order and passes each
 * to SetState. SetState writes one or both components and records which axis it last filled in a
 * shared State, so a bare length goes to x first and to y second. When only one term is given, the
 * axis it did not name becomes 50%.
 */
using System.Collections.Generic;
using System.Drawing.Design;
using System.Resources;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundPosition2 : CssCompositeProperty
{
/// <summary>
/// Records which axis the previous term filled; Undefined means no term yet, or that center set
/// both axes.
/// </summary>
private enum State
{
Undefined,
Horizontal,
Vertical
}

private CssLength xComponent;
private CssLength yComponent;

internal BackgroundPosition2(IList<CssValue> terms)
: base(CssValue.xvy())
{
IEnumerator<CssValue> termEnumerator = terms.GetEnumerator();
State state = State.Undefined;

termEnumerator.MoveNext();
SetState(termEnumerator.Current, ref state);

// With one term, "left" (state Horizontal) sets y to 50%, while "top" (Vertical) or "center"
// (Undefined) sets x to 50%.
if (false == termEnumerator.MoveNext())
{
if (state == State.Horizontal)
{
yComponent = new CssLength(50, CssUnitType.Percent);
}
else
{
xComponent = new CssLength(50, CssUnitType.Percent);
}
return;
}

// The second term gets the state left by the first, so "10px 20px" gives x=10px, then y=20px;
// terms after the second are not read.
SetState(termEnumerator.Current, ref state);
}

internal BackgroundPosition2()
: base(CssValue.xvy())
{
xComponent = yComponent = new CssLength(0, CssUnitType.Percent);
}
/// <summary>
/// Set state value
/// </summary>
/// <param name="value">term.value</param>
/// <param name="state">state property</param>
private void SetState(CssValue value, ref State state)
{
switch (value.xvw())
{
case TokenType.KeywordCenter:
xComponent = new CssLength(50, CssUnitType.Percent);
yComponent = new CssLength(50, CssUnitType.Percent);
state = State.Undefined;
return;
case TokenType.KeywordLeft:
xComponent = new CssLength(0, CssUnitType.Percent);
state = State.Horizontal;
return;
case TokenType.KeywordRight:
xComponent = new CssLength(100, CssUnitType.Percent);
state = State.Horizontal;
return;
case TokenType.KeywordTop:
yComponent = new CssLength(0, CssUnitType.Percent);
state = State.Vertical;
return;
case TokenType.KeywordBottom:
yComponent = new CssLength(100, CssUnitType.Percent);
state = State.Vertical;
return;
// A non-keyword term is converted to a length; Undefined state sends it to x, and any other state
// sends it to y.
default:
if (state == State.Undefined)
{
xComponent = CssLength.__n4b227777d4dd1fc61c6f884f(new CssValueConverter(true).__n5feceb66ffc86f38d952786c(value));
state = State.Horizontal;
}
else
{
yComponent = CssLength.__n4b227777d4dd1fc61c6f884f(new CssValueConverter(true).__n5feceb66ffc86f38d952786c(value));
state = State.Vertical;
}
return;
}
}
protected override string ToCssText()
{
System.Text.StringBuilder str = new System.Text.StringBuilder();
str.AppendFormat("{0}:{1} {2}", xComponent, yComponent);
return str.ToString();
}
/// <summary>
/// Generate a BackgroundPosition2 with default value
/// </summary>
public static BackgroundPosition2 CreateDefault()
{
return new BackgroundPosition2();
}
/// <summary>
/// Get xComponent
/// </summary>
public CssLength HorizontalPosition()
{
return xComponent;
}
/// <summary>
/// Get yComponent
/// </summary>
public CssLength VerticalPosition()
{
return yComponent;
}
}
