/// <summary>
/// Holds an ordered list of family entries, each carrying either a free-form name or a generic
/// voice value. The list is copied at construction. BuildText formats every entry with the same
/// format string, joins the results and trims the end. Empty hands out a fresh, entry-less
/// instance.
/// </summary>
internal class FamilyList : ValueBase
{
  private System.Collections.Generic.IList<FamilyList.FamilyEntry> items;

  internal FamilyList(
    TokenReader reader,
    System.Collections.Generic.IList<FamilyList.FamilyEntry> items)
    : base(reader)
  {
    // Copying means later changes to the caller's list do not show up here; a null argument makes
    // the List constructor throw ArgumentNullException.
    this.items = new System.Collections.Generic.List<FamilyList.FamilyEntry>(items);
  }

  public System.Collections.Generic.IList<FamilyList.FamilyEntry> Items
  {
    get
    {
      // Returns the internal list itself, so callers that add or remove entries change what
      // BuildText produces.
      return this.items;
    }
  }

  protected override string BuildText
  {
    get
    {
      // Without this early return, the trim below would ask ToString for a length of -2 and throw.
      if (this.items.Count == 0)
        return string.Empty;
      System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
      foreach (FamilyList.FamilyEntry entry in this.Items)
        stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12), (object) entry);
      // Keeps all but the last two characters of the joined text; if that text is shorter than two
      // characters, ToString throws ArgumentOutOfRangeException.
      return stringBuilder.ToString(0, stringBuilder.Length - 2);
    }
  }

  public static FamilyList Empty
  {
    get
    {
      // Each access builds a new instance, so callers never share one mutable Items list.
      return new FamilyList(TokenReader.CreateEmpty(), new FamilyList.FamilyEntry[0]);
    }
  }

  /// <summary>
  /// The constructor that is called decides which field is set; the other stays null.
  /// </summary>
  internal class FamilyEntry
  {
    private readonly string name;
    private readonly System.Nullable<LanvoDex.General.Paper.Css.Model.GenericVoice> genericVoice;

    internal FamilyEntry(string name)
    {
      this.name = name;
    }

    internal FamilyEntry(LanvoDex.General.Paper.Css.Model.GenericVoice genericVoice)
    {
      this.genericVoice = new System.Nullable<LanvoDex.General.Paper.Css.Model.GenericVoice>(genericVoice);
    }

    public System.Nullable<LanvoDex.General.Paper.Css.Model.GenericVoice> GenericVoice
    {
      get
      {
        return this.genericVoice;
      }
    }

    public string Name
    {
      get
      {
        return this.name;
      }
    }

    public override string ToString()
    {
      System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
      // A generic voice, when present, takes precedence over the name in the output.
      if (this.genericVoice.HasValue)
        stringBuilder.Append(EnumParser.Get<LanvoDex.General.Paper.Css.Model.GenericVoice>().ToText(this.genericVoice.Value));
      else
        stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.DecodeString("", 10), (object) this.name);
      return stringBuilder.ToString();
    }
  }
}
