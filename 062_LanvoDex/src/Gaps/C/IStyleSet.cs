// The style declaration a Get*-naming DOM element carries (DomElement.Style()/Style(value)); CssStyleContext, the resolved
// style of an element, implements it. Held by no folder; no caller reaches a member through it, so it declares none.
internal interface IStyleSet
{
}
