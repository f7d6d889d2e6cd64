/// <summary>
/// A hyperlink content segment covering an area, built from a target string, a jump type, or a page
/// number; Accept dispatches it to a visitor, and the target stays settable after construction.
/// </summary>
internal class PsHyperlink : PathSegment
{
  private readonly bool isLocal;

  private string target;

  private readonly LanvoDex.General.Paper.Drawing.Rendering.Ps.ApsHyperlinkType hyperlinkType;

  private readonly LanvoDex.General.Paper.Drawing.Rendering.Ps.ApsJumpType jumpType;

  private readonly int pageNumber;

  private readonly System.Drawing.RectangleF area = System.Drawing.RectangleF.Empty;

  public PsHyperlink(System.Drawing.RectangleF area, string target)
  {
    this.area = area;
    // A target passing this check loses its first character and is decoded as a local destination;
    // any other string is kept as given and marked not local.
    if (UrlPathHelper.HasLongPathPrefix(target))
    {
      isLocal = true;
      this.target = DestinationNameDecoder.Decode(target.Substring(1));
      return;
    }
    isLocal = false;
    this.target = target;
  }

  public PsHyperlink(System.Drawing.RectangleF area, LanvoDex.General.Paper.Drawing.Rendering.Ps.ApsJumpType jumpType)
  {
    hyperlinkType = LanvoDex.General.Paper.Drawing.Rendering.Ps.ApsHyperlinkType.JumpLink;
    this.jumpType = jumpType;
    this.area = area;
    isLocal = true;
    // Jump-type links use -1 as page number, while the string constructor leaves it and
    // hyperlinkType at their defaults.
    pageNumber = -1;
  }

  public PsHyperlink(System.Drawing.RectangleF area, int pageNumber)
  {
    hyperlinkType = LanvoDex.General.Paper.Drawing.Rendering.Ps.ApsHyperlinkType.JumpLink;
    jumpType = LanvoDex.General.Paper.Drawing.Rendering.Ps.ApsJumpType.PageNum;
    this.area = area;
    isLocal = true;
    this.pageNumber = pageNumber;
  }

  public override void Accept(ContentVisitor visitor)
  {
    visitor.Visit(this);
  }

  public System.Drawing.RectangleF GetArea()
  {
    return area;
  }

  public bool GetIsLocal()
  {
    return isLocal;
  }

  public string GetTarget()
  {
    return target;
  }

  public void SetTarget(string value)
  {
    target = value;
  }
}
