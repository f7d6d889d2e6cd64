/// <summary>
/// Named entry keyed TTF that returns fixed title, label and subtype strings for TrueType fonts.
/// </summary>
internal class TrueTypeEntry : NamedEntry2
{
  private const string Extension = "ttf";

  public override string GetKey() => "TTF";

  public string Title() => "TrueTypeFont";

  public string Label() => "Truetyp";

  public string Subtype() => "TrueType";
}
