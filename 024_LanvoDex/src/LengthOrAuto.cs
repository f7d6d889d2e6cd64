/// <summary>
/// Represents a value that is either the auto keyword or a parsed CSS length. The constructor reads
/// the reader's current token type to choose which one. IsAuto tells callers whether Value is
/// meaningful. BuildText renders whichever case applies.
/// </summary>
internal class LengthOrAuto : ValueBase
{
  private CssLength length;
  private bool isAuto;

  internal LengthOrAuto(TokenReader reader)
    : base(reader)
  {
    // Only the auto keyword token sets the flag; every other token type is handed to the length
    // parser.
    if (reader.TokenType == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
    {
      this.isAuto = true;
    }
    else
    {
      // The length is assigned only here, so for auto values Value keeps its default.
      this.length = new LengthParser(false).Parse(reader);
    }
  }

  internal LengthOrAuto()
    : base(TokenReader.CreateEmpty())
  {
    this.isAuto = true;
  }

  protected override string BuildText
  {
    get
    {
      System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
      if (this.IsAuto)
        stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecodeString("", 17));
      else
        stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.DecodeString("", 17), (object) this.Value);
      return stringBuilder.ToString();
    }
  }

  public CssLength Value
  {
    get
    {
      return this.length;
    }
  }

  public bool IsAuto
  {
    get
    {
      return this.isAuto;
    }
  }

  public static LengthOrAuto Auto
  {
    get
    {
      // Each call returns a new instance built over an empty reader.
      return new LengthOrAuto() { isAuto = true };
    }
  }
}
