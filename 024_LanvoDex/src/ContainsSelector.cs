/*
 * Matches a node only when jms() gives an element node whose __ne7f6c011776e8db7cd330b54() result
 * equals that same node; a null at either step means no match.
 */
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Dom;

internal class ContainsSelector : CompositeSelector
{
	public ContainsSelector(CssToken token)
		: base(token)
	{
	}

	internal override bool Matches(ContextScope scope)
	{
		var node = scope.GetScope();
		if (node.jms() == null || node.jms().__nb1556dea32e9d0cdbfed038f() != NodeType.Element)
		{
			return false;
		}
		var parent = node.jms() as DomNode;
		if (parent.__ne7f6c011776e8db7cd330b54() == null)
		{
			return false;
		}
		return parent.__ne7f6c011776e8db7cd330b54().Equals(node);
	}
}
