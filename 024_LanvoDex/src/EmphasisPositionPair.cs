/// <summary>
/// Holds a pair of text-emphasis positions, either read from two CSS nodes or given directly. The
/// node constructor reads both nodes with the TextEmphasisPosition reader from ValueReaders. It
/// checks the first node before the second and throws CssSyntaxException carrying whichever node
/// failed. The value constructor bases itself on an empty node, and Default uses it to give Above
/// and Right. ToString runs both positions back through that reader's Format and joins them with a
/// fetched format string.
/// </summary>
internal class EmphasisPositionPair : CssValue
{
  private LanvoDex.General.Paper.Css.Model.TextEmphasisPosition first;

  private LanvoDex.General.Paper.Css.Model.TextEmphasisPosition second;

  internal EmphasisPositionPair(BlockNode firstNode, BlockNode secondNode)
    : base(firstNode)
  {
    ValueReader<LanvoDex.General.Paper.Css.Model.TextEmphasisPosition> reader = ValueReaders.GetReader<LanvoDex.General.Paper.Css.Model.TextEmphasisPosition>();
    if (!reader.TryRead(firstNode, out first))
      throw new CssSyntaxException(firstNode);
    if (!reader.TryRead(secondNode, out second))
      throw new CssSyntaxException(secondNode);
  }

  internal EmphasisPositionPair(LanvoDex.General.Paper.Css.Model.TextEmphasisPosition firstPosition, LanvoDex.General.Paper.Css.Model.TextEmphasisPosition secondPosition)
    : base(BlockNode.Empty())
  {
    first = firstPosition;
    second = secondPosition;
  }

  protected override string ToString
  {
    get
    {
      ValueReader<LanvoDex.General.Paper.Css.Model.TextEmphasisPosition> reader = ValueReaders.GetReader<LanvoDex.General.Paper.Css.Model.TextEmphasisPosition>();
      return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 9), (object) reader.Format(first), (object) reader.Format(second));
    }
  }

  public static EmphasisPositionPair Default
  {
    get
    {
      return new EmphasisPositionPair(LanvoDex.General.Paper.Css.Model.TextEmphasisPosition.Above, LanvoDex.General.Paper.Css.Model.TextEmphasisPosition.Right);
    }
  }

  public LanvoDex.General.Paper.Css.Model.TextEmphasisPosition First
  {
    get
    {
      return first;
    }
  }

  public LanvoDex.General.Paper.Css.Model.TextEmphasisPosition Second
  {
    get
    {
      return second;
    }
  }
}
