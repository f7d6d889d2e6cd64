/*
 * Holds one background-position component as a single CssLength. The node constructor turns
 * position keywords into percentages and parses any other token as a length. The private
 * constructor bases itself on an empty node and serves the Zero and Center presets.
 */
using System.Text;

internal class BackgroundPosition : CssValue
{
  private readonly CssLength position;

  internal BackgroundPosition(BlockNode node)
    : base(node)
  {
    // Keywords map onto one axis percentage. Top and left give 0%, right and bottom give 100%, and
    // center gives 50%, so "right" and "bottom" produce the same value. Any token that is not one
    // of these keywords goes to LengthParser(false).
    if (node.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTop)
      position = new CssLength(0.0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
    else if (node.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight)
      position = new CssLength(100f, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
    else if (node.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBottom)
      position = new CssLength(100f, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
    else if (node.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft)
      position = new CssLength(0.0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
    else if (node.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter)
      position = new CssLength(50f, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
    else
      position = new LengthParser(false).Parse(node);
  }

  private BackgroundPosition(CssLength length)
    : base(BlockNode.Empty())
  {
    position = length;
  }

  public CssLength Position
  {
    get
    {
      return position;
    }
  }

  protected override string ToString
  {
    get
    {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 5), (object) this.Position);
      return stringBuilder.ToString();
    }
  }

  /// <summary>
  /// Zero and Center build a new instance on every read. They carry 0% and 50% with no source node
  /// behind them.
  /// </summary>
  internal static BackgroundPosition Zero
  {
    get
    {
      return new BackgroundPosition(new CssLength(0.0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent));
    }
  }

  internal static BackgroundPosition Center
  {
    get
    {
      return new BackgroundPosition(new CssLength(50f, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent));
    }
  }
}
