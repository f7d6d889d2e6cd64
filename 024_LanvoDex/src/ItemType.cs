/// <summary>
/// Pairs a selector with a property collection that is built from that same selector. Matching is
/// delegated entirely to the selector. ToString renders the selector text, if any, followed by the
/// properties wrapped between delimiter strings.
/// </summary>
internal class ItemType
{
  private readonly IPropertyCollection properties;
  private readonly SelectorBase selector;

  internal ItemType(SelectorBase selector)
  {
    this.selector = selector;
    // Both fields are readonly and set from one selector, so Element and Parent stay tied together
    // for the instance's lifetime.
    this.properties = new SelectorMatcher(selector);
  }

  public IPropertyCollection Element
  {
    get
    {
      return this.properties;
    }
  }

  public SelectorBase Parent
  {
    get
    {
      return this.selector;
    }
  }

  public override string ToString()
  {
    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
    string selectorText = this.selector.ToString();
    // Null or empty selector text skips this part, leaving only the wrapped properties.
    if (!string.IsNullOrEmpty(selectorText))
      stringBuilder.Append(selectorText + LanvoDex.Actions.PdfNamedAction.DecodeString("", 3));
    stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecodeString("", 3) + this.properties + LanvoDex.Actions.PdfNamedAction.DecodeString("", 3));
    return stringBuilder.ToString();
  }

  internal bool Matches(DisposableScope scope)
  {
    return this.Parent.IsMatch(scope);
  }
}
