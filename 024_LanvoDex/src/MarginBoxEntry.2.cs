/*
 * Pairs one margin box with the page context that owns it, holding both as given. ToString renders
 * the pair for display from the margin box's enum name and the owner.
 */
#region Using directives

using System.Text;
using LanvoDex.Actions;

#endregion
internal class MarginBoxEntry {
  private PageContext owner;
  private LanvoDex.General.Paper.Css.Model.MarginBox box;

  #region Constructors (1)
  public MarginBoxEntry(LanvoDex.General.Paper.Css.Model.MarginBox marginBox, PageContext pageContext) {
    this.owner = pageContext;
    this.box = marginBox;
  }

  #endregion Constructors

  #region Properties (2)

  /// <summary>
  /// Get the MarginBox
  /// </summary>
  public LanvoDex.General.Paper.Css.Model.MarginBox Box {
    get { return this.box; }
  }

  /// <summary>
  /// Get the PageContext
  /// </summary>
  public PageContext Owner {
    get { return this.owner; }
  }

  #endregion Properties

  #region Methods (1)

  /// <summary>
  /// Get a string reprsentation of this object
  /// </summary>
  /// <returns></returns>
  public override string ToString() {
    StringBuilder sb;
    sb = new StringBuilder();
    // The format string is decoded on each call. Argument 0 is the MarginBox name from
    // EnumParsers, and argument 1 is the owner, formatted through its own ToString.
    sb.AppendFormat(PdfNamedAction.DecodeString("页", 10), EnumParsers.Get<LanvoDex.General.Paper.Css.Model.MarginBox>().ToName(this.Box), this.Owner);
    return sb.ToString();
  }

  #endregion Methods
}
