/*
 * Holds a vertical-align value that is either an alignment keyword or a length, and isKeyword
 * records which constructor ran. BuildText renders the keyword's name through EnumParsers or the
 * length's text. CreateDefault returns a new baseline keyword value on every access.
 */
#region Using directives

using System.Text;

#endregion
internal class VerticalAlignValue : CssValueBase {
  /// <summary>
  /// Only the field matching isKeyword is set. The other keeps its default, a null length or the
  /// enum's zero value, so callers should check IsKeyword before reading Length or Alignment.
  /// </summary>
  private readonly bool isKeyword;
  private readonly CssLength length;
  private readonly LanvoDex.General.Paper.Css.Model.VerticalAlign alignment;

  #region Constructors (2)

  internal VerticalAlignValue (ComponentValue2 value, LanvoDex.General.Paper.Css.Model.VerticalAlign alignment)
    : base(value) {
    this.alignment = alignment;
    this.isKeyword = true;
  }

  internal VerticalAlignValue (ComponentValue2 value, CssLength length) : base(value) {
    this.length = length;
    this.isKeyword = false;
  }

  #endregion Constructors

  #region Properties (4)

  /// <summary>
  /// True if the value is an alignment keyword
  /// </summary>
  public bool IsKeyword {
    get { return this.isKeyword; }
  }

  /// <summary>
  /// The length value
  /// </summary>
  public CssLength Length {
    get { return this.length; }
  }

  /// <summary>
  /// The alignment keyword value
  /// </summary>
  public LanvoDex.General.Paper.Css.Model.VerticalAlign Alignment {
    get { return this.alignment; }
  }

  /// <summary>
  /// Get the initial value for this property
  /// </summary>
  public static VerticalAlignValue CreateDefault {
    get {
      return new VerticalAlignValue(
        ComponentValue2.BASELINE,
        LanvoDex.General.Paper.Css.Model.VerticalAlign.Baseline);
    }
  }

  #endregion Properties

  #region Methods (1)

  protected override string BuildText {
    get {
      StringBuilder a = new StringBuilder();
      if (this.IsKeyword) {
        a.Append(EnumParsers.Get<LanvoDex.General.Paper.Css.Model.VerticalAlign>().ToName(
                 this.Alignment)
                 );
      } else {
        // StringBuilder.Append(object) uses the length's ToString and appends nothing if the
        // length is null.
        a.Append(this.Length);
      }
      return a.ToString();
    }
  }

  #endregion Methods
}
