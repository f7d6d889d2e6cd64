/*
 * Matches an element whose parent node is an element and whose own local name is not the tag name
 * of any ancestor element, compared case-insensitively.
 */
using System;

internal class AncestorNameSelector : SelectorBase
{
  public AncestorNameSelector(TokenReader reader) : base(reader)
  {
  }

  internal override bool Matches(DisposableScope scope)
  {
    DomElement element = scope.Origin();
    if (element.ParentNode() == null)
      return false;
    if (element.ParentNode().GetNodeType() != LanvoDex.General.Paper.Dom.NodeType.Element)
      return false;
    if (element.ParentElement() == null)
      return true;
    string name = element.LocalName();
    // Walks up through ParentElement until it returns null; for example, a span inside a div
    // inside another span fails at the outer span.
    for (DomElement ancestor = element.ParentElement(); ancestor != null; ancestor = ancestor.ParentElement())
    {
      if (ancestor.TagName().Equals(name, StringComparison.OrdinalIgnoreCase))
        return false;
    }
    return true;
  }
}
