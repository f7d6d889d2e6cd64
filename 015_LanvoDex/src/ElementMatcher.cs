/// <summary>
/// Matches only when the context has an element whose parent is an element node and which has no
/// first child; a missing element returns false.
/// </summary>
internal class ElementMatcher : CssSelectorList
{
    public ElementMatcher(CssToken token) : base(token) {}

    internal override bool IsEmptyElementNode(MatchContext context)
    {
        ElementNode2 element;
		if((element = context.Element()) == null)
		   { return false; }
		return element.ParentNode() != null && element.ParentNode().Kind == LanvoDex.General.Paper.Dom.NodeType.Element
		                            && element.FirstChild == null;
    }
}
