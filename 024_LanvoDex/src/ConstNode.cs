/// <summary>
/// Evaluates a pseudo-element selector against a scope. The type stored at construction decides the
/// result: the origin element's tag name is compared, the selector never matches, or it always
/// matches.
/// </summary>
internal class ConstNode : SelectorBase
{
  private LanvoDex.General.Paper.Css.Model.PseudoElementType pseudoElementType;

  public ConstNode(
    TokenReader reader,
    LanvoDex.General.Paper.Css.Model.PseudoElementType pseudoElementType)
    : base(reader)
  {
    this.pseudoElementType = pseudoElementType;
  }

  public LanvoDex.General.Paper.Css.Model.PseudoElementType PseudoElementType
  {
    get
    {
      return this.pseudoElementType;
    }
  }

  internal override bool Matches(DisposableScope scope)
  {
    switch (this.PseudoElementType)
    {
      case LanvoDex.General.Paper.Css.Model.PseudoElementType.Link:
        // The comparison is ordinal and ignores case, so tag names that differ only in letter case
        // still match.
        return scope.Origin.TagName.Equals(LanvoDex.Actions.PdfNamedAction.DecodeString("", 16), System.StringComparison.OrdinalIgnoreCase);
      case LanvoDex.General.Paper.Css.Model.PseudoElementType.Focus:
      case LanvoDex.General.Paper.Css.Model.PseudoElementType.Hover:
        return false;
      // Any pseudo-element type not listed above matches unconditionally.
      default:
        return true;
    }
  }
}
