/*
 * Maps each parsed term of a target property to one selector: scope keywords and strings become
 * scope selectors, window, tab and none become window selectors, and stacking keywords become
 * relative selectors.
 */
using System;
using System.Collections.Generic;
class TargetSelectorRule:PropertyListBuilder
{
/// <summary>
/// Hands the Target property type and both term arguments to the base builder.
/// </summary>
internal TargetSelectorRule(CssTerm value,System.Collections.Generic.IList<CssTerm>values):base(LanvoDex.General.Paper.Css.Model.PropertyType.Target,value,values)
{}
private TargetSelectorRule()
{}
/// <summary>
/// Appends to the given list and returns that same list; a term whose token type is not listed
/// throws a ParseException, leaving selectors from earlier terms already added.
/// </summary>
protected override ComponentList BuildSelectors(System.Collections.Generic.IList<CssTerm>terms,ComponentList selectors)
{
foreach(var term in terms)
{
var tokenType=term.yrz();
switch(tokenType)
{
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCurrent:
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRoot:
case LanvoDex.General.Paper.Css.Parser.TokenType.String:
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordParent:
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNew:
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordModal:
selectors.Add(new ScopeSelector(jft(),new[]{term}));
break;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordWindow:
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTab:
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
selectors.Add(new WindowSelector(jft(),new[]{term}));
break;
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAbove:
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFront:
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBack:
case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBehind:
selectors.Add(new RelativeSelector(jft(),new[]{term}));
break;
default:
throw new ParseException(term);
}
}
return selectors;
}
/// <summary>
/// Supplies one default of each selector kind, in scope, window, relative order.
/// </summary>
protected override ComponentList CreateDefaultSelectors()
{
return new ComponentList(){ScopeSelector.ajch(),WindowSelector.utg(),RelativeSelector.aazt()};
}
protected override CssProperty<CssParser>CreateInstance()
{
return new TargetSelectorRule();
}
}
