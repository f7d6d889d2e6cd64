internal class ObjectTypeFilter : StyleSelector {
  public ObjectTypeFilter(CssToken2 token) : base(token) {
  }

  internal override bool MatchesCore(ActionContext context) {
    ContextObject target = context.ajqj();
    if (!StyleSelector.HasProperty(target, LanvoDex.Actions.PdfNamedAction.b("", 18))) {
      return false;
    }
    return StyleSelector.PropertyEquals(target, LanvoDex.Actions.PdfNamedAction.b("", 18), this.Label());
  }
}
