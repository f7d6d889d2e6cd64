/*
 * Holds an underline style chosen from a byte code, plus an optional color, and reports them as
 * ChildNode entries: the style always, the color's string only when one is set. It reports no
 * child items.
 */
using System;
using System.Collections;
using System.ComponentModel;

internal class Underline2 : PropertyBase
{
  internal Underline2()
  {
  }

  /// <summary>
  /// Codes not listed, such as 5 or 8, match no case and leave style at the enum's default, Single;
  /// so does the parameterless constructor.
  /// </summary>
  internal Underline2(byte code)
  {
    switch (code)
    {
      case 0:
        this.style = Underline2.WunderlineValues.None;
        break;
      case 1:
        this.style = Underline2.WunderlineValues.Single;
        break;
      case 2:
        this.style = Underline2.WunderlineValues.Words;
        break;
      case 3:
        this.style = Underline2.WunderlineValues.Double;
        break;
      case 4:
        this.style = Underline2.WunderlineValues.Dotted;
        break;
      case 6:
        this.style = Underline2.WunderlineValues.Thick;
        break;
      case 7:
        this.style = Underline2.WunderlineValues.Dash;
        break;
      case 9:
        this.style = Underline2.WunderlineValues.Dot_dash;
        break;
      case 10:
        this.style = Underline2.WunderlineValues.Dot_dot_dash;
        break;
      case 11:
        this.style = Underline2.WunderlineValues.Wave;
        break;
      case 20:
        this.style = Underline2.WunderlineValues.Dotted_heavy;
        break;
      case 23:
        this.style = Underline2.WunderlineValues.Dashed_heavy;
        break;
      case 25:
        this.style = Underline2.WunderlineValues.Dash_dot_heavy;
        break;
      case 26:
        this.style = Underline2.WunderlineValues.Dash_dot_dot_heavy;
        break;
      case 27:
        this.style = Underline2.WunderlineValues.Wavy_heavy;
        break;
      case 39:
        this.style = Underline2.WunderlineValues.Dash_long;
        break;
      case 43:
        this.style = Underline2.WunderlineValues.Wavy_double;
        break;
      case 55:
        this.style = Underline2.WunderlineValues.Dash_long_heavy;
        break;
    }
  }

  public Underline2.WunderlineValues Style()
  {
    return this.style;
  }

  public void SetStyle(Underline2.WunderlineValues value)
  {
    this.style = value;
  }

  public ChildNode[] __n5feceb66ffc86f38d952786c()
  {
    ArrayList list = new ArrayList();
    // The style goes in boxed as Enum rather than as text, while the color is stored as its
    // ToString result.
    list.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 14), (Enum) this.style));
    if (this.color != null)
    {
      list.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 14), this.color.ToString()));
    }
    return (ChildNode[]) list.ToArray(typeof(ChildNode));
  }

  public NamedActionItem[] GetChildren()
  {
    // Always an empty array; no nested items are reported.
    NamedActionItem[] result = new NamedActionItem[0];
    return result;
  }

  private Underline2.WunderlineValues style;

  private ColorTriple color;

  /// <summary>
  /// Members take implicit values from zero in declaration order, so Single is 0 and the default
  /// and None is 17; these values do not match the constructor's byte codes, e.g. code 3 gives
  /// Double, whose value is 2.
  /// </summary>
  internal enum WunderlineValues
  {
    /// <summary>
    /// Each Description is the hyphenated lower-case form of the member name; NullValue is the only
    /// member no constructor code produces.
    /// </summary>
    [Description("single")]
    Single,
    [Description("words")]
    Words,
    [Description("double")]
    Double,
    [Description("thick")]
    Thick,
    [Description("dotted")]
    Dotted,
    [Description("dotted-heavy")]
    Dotted_heavy,
    [Description("dash")]
    Dash,
    [Description("dashed-heavy")]
    Dashed_heavy,
    [Description("dash-long")]
    Dash_long,
    [Description("dash-long-heavy")]
    Dash_long_heavy,
    [Description("dot-dash")]
    Dot_dash,
    [Description("dash-dot-heavy")]
    Dash_dot_heavy,
    [Description("dot-dot-dash")]
    Dot_dot_dash,
    [Description("dash-dot-dot-heavy")]
    Dash_dot_dot_heavy,
    [Description("wave")]
    Wave,
    [Description("wavy-heavy")]
    Wavy_heavy,
    [Description("wavy-double")]
    Wavy_double,
    [Description("none")]
    None,
    [Description("null value")]
    NullValue,
  }
}
