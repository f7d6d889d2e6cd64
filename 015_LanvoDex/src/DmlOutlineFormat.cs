/*
 * Describes a line outline (fill, width, compound type, caps, alignment, dash, line ends) and
 * turns it into a DmlPen for rendering. CreatePen merges these settings with the outline from the
 * context's style provider, using the style's fill and width where this object leaves them unset.
 * It then applies compound, cap, alignment, dash and end settings to the pen. Clone copies the
 * outline, cloning its fill, ends and dash, and ResolveColors passes color resolution on to the
 * fill.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines;

internal class DmlOutlineFormat : IDmlCloneable, IDmlColorResolvable
{
  /// <summary>
  /// Compound arrays give start and end fractions of the pen width for each drawn band. Here there
  /// are two bands of one third each with a one-third gap between them, so a width of 6 draws bands
  /// 0–2 and 4–6.
  /// </summary>
  private static readonly float[] DoubleLinesCompound = new float[4]
  {
    0.0f,
    1f / 3f,
    2f / 3f,
    1f
  };
  private static readonly float[] SingleLineCompound = new float[2]
  {
    0.0f,
    1f
  };
  /// <summary>
  /// A thick band from 0 to 0.6, a gap up to 0.8, then a thin band from 0.8 to 1.
  /// </summary>
  private static readonly float[] ThickThinCompound = new float[4]
  {
    0.0f,
    0.6f,
    0.8f,
    1f
  };
  /// <summary>
  /// The reverse of ThickThinCompound: a thin band from 0 to 0.2, a gap, then a thick band from 0.4
  /// to 1.
  /// </summary>
  private static readonly float[] ThinThickCompound = new float[4]
  {
    0.0f,
    0.2f,
    0.4f,
    1f
  };
  /// <summary>
  /// Three bands, each one sixth of the width, separated by two gaps of one sixth each.
  /// </summary>
  private static readonly float[] TripleLinesCompound = new float[6]
  {
    0.0f,
    1f / 6f,
    1f / 3f,
    2f / 3f,
    5f / 6f,
    1f
  };
  /// <summary>
  /// Maps each DmlLineEndingCapType to the PsLineEndingCapType used by ApplyCaps. The static
  /// constructor fills it from an alternating key/value list.
  /// </summary>
  private static readonly Hashtable CapTypeMap = new Hashtable();
  private DmlPenAlignment alignment;
  private DmlFill fill;
  private double width;
  private LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType compoundLineType;
  private DmlDashStyle dash;
  private DmlHeadEnd headEnd;
  private DmlTailEnd tailEnd;
  /// <summary>
  /// Flat is the default cap. A width of 0 and a null fill mean the value is taken from the style
  /// outline or a default.
  /// </summary>
  private DmlLineEndingCapType capType = DmlLineEndingCapType.FlatLineCap;

  static DmlOutlineFormat()
  {
    DictionaryHelper.Fill(new object[]
    {
      DmlLineEndingCapType.FlatLineCap,
      PsLineEndingCapType.FlatLineCap,
      DmlLineEndingCapType.RoundLineCap,
      PsLineEndingCapType.RoundLineCap,
      DmlLineEndingCapType.SquareLineCap,
      PsLineEndingCapType.SquareLineCap
    }, (IDictionary) DmlOutlineFormat.CapTypeMap, (IDictionary) null);
  }

  public DmlFill Fill
  {
    get => this.fill;
    set => this.fill = value;
  }

  public double Width
  {
    get => this.width;
    set => this.width = value;
  }

  public LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType CompoundLineType
  {
    get => this.compoundLineType;
    set => this.compoundLineType = value;
  }

  public DmlLineEndingCapType CapType
  {
    get => this.capType;
    set => this.capType = value;
  }

  public DmlPenAlignment Alignment
  {
    get => this.alignment;
    set => this.alignment = value;
  }

  public DmlDashStyle Dash
  {
    // Creates a solid dash on first read, so Dash never returns null. CreatePen and Clone rely on
    // this when they call it.
    get
    {
      if (this.dash == null)
        this.dash = (DmlDashStyle) new SolidDashStyle();
      return this.dash;
    }
    set => this.dash = value;
  }

  public DmlHeadEnd HeadEnd
  {
    get => this.headEnd;
    set => this.headEnd = value;
  }

  public DmlTailEnd TailEnd
  {
    get => this.tailEnd;
    set => this.tailEnd = value;
  }

  public void ResolveColors(DmlColorContext context)
  {
    if (this.Fill != null)
      this.Fill.ResolveColors(context);
  }

  void IDmlColorResolvable.ResolveColors(DmlColorContext context) => this.ResolveColors(context);

  /// <summary>
  /// Returns null when the resolved brush is empty, so callers must treat a null pen as "draw no
  /// outline". Otherwise the settings are applied in order: compound lines, caps, alignment, dash,
  /// Ps pen width, then the tail end and head end.
  /// </summary>
  public DmlPen CreatePen(DmlRenderContext context)
  {
    // The cast expects the style provider to return a DmlOutlineFormat or null. ResolveBrush and
    // ResolveWidth both handle null.
    DmlOutlineFormat styleOutline = (DmlOutlineFormat) context.GetStyleProvider().GetOutline(context);
    DmlBrush brush = this.ResolveBrush(context, styleOutline);
    if (brush.IsEmpty())
      return (DmlPen) null;
    double width = this.ResolveWidth(styleOutline);
    DmlPen pen = new DmlPen(brush, (float) width);
    this.ApplyCompoundLines(pen);
    this.ApplyCaps(pen);
    this.ApplyAlignment(pen);
    this.Dash.ApplyTo(pen);
    // The Ps pen gets the width converted by UnitConverter.ToPoints, while the DmlPen was built
    // with the unconverted width.
    pen.GetPsPen().SetWidth((float) UnitConverter.ToPoints(width));
    if (this.TailEnd != null)
      this.TailEnd.ApplyTo(pen);
    if (this.HeadEnd != null)
      this.HeadEnd.ApplyTo(pen);
    return pen;
  }

  /// <summary>
  /// Value settings are copied directly, and fill, ends and dash are cloned so that edits to the
  /// copy don't reach the original. Reading Dash here also gives the original a solid dash if it
  /// had none.
  /// </summary>
  public IDmlCloneable Clone()
  {
    DmlOutlineFormat copy = new DmlOutlineFormat();
    if (this.Fill != null)
      copy.Fill = this.Fill.Clone();
    copy.Width = this.Width;
    if (this.HeadEnd != null)
      copy.HeadEnd = (DmlHeadEnd) this.HeadEnd.Clone();
    if (this.TailEnd != null)
      copy.TailEnd = (DmlTailEnd) this.TailEnd.Clone();
    copy.Alignment = this.Alignment;
    copy.CapType = this.CapType;
    copy.CompoundLineType = this.CompoundLineType;
    copy.Dash = this.Dash.Clone();
    return (IDmlCloneable) copy;
  }

  IDmlCloneable IDmlCloneable.Clone() => (IDmlCloneable) this.Clone();

  /// <summary>
  /// Only center and inset alignment are handled; any other value throws
  /// ArgumentOutOfRangeException.
  /// </summary>
  private void ApplyAlignment(DmlPen pen)
  {
    switch (this.Alignment)
    {
      case DmlPenAlignment.CenterAlignment:
        pen.SetAlignment(PenAlignment.Center);
        break;
      case DmlPenAlignment.InsetAlignment:
        pen.SetAlignment(PenAlignment.Inset);
        break;
      default:
        throw new ArgumentOutOfRangeException();
    }
  }

  /// <summary>
  /// The fill is chosen in this order: this outline's own fill, then the style outline's fill, then
  /// a new DmlDefaultFill.
  /// </summary>
  private DmlBrush ResolveBrush(DmlRenderContext context, DmlOutlineFormat styleOutline)
  {
    return (this.Fill ?? (styleOutline == null ? (DmlFill) null : styleOutline.Fill) ?? (DmlFill) new DmlDefaultFill()).CreateBrush(context);
  }

  /// <summary>
  /// A width of 0 counts as unset. For example, own width 0 and style width 2.5 gives 2.5; own
  /// width 0 with no style outline gives 0.
  /// </summary>
  private double ResolveWidth(DmlOutlineFormat styleOutline)
  {
    double num = this.Width;
    return num != 0.0 ? num : (styleOutline != null ? styleOutline.Width : 0.0);
  }

  /// <summary>
  /// Square caps use a flat dash cap because DashCap has no square value. Any other cap type throws
  /// before the Ps pen lookup runs.
  /// </summary>
  private void ApplyCaps(DmlPen pen)
  {
    switch (this.CapType)
    {
      case DmlLineEndingCapType.FlatLineCap:
        pen.SetStartCap(LineCap.Flat);
        pen.SetEndCap(LineCap.Flat);
        pen.SetDashCap(DashCap.Flat);
        break;
      case DmlLineEndingCapType.RoundLineCap:
        pen.SetStartCap(LineCap.Round);
        pen.SetEndCap(LineCap.Round);
        pen.SetDashCap(DashCap.Round);
        break;
      case DmlLineEndingCapType.SquareLineCap:
        pen.SetStartCap(LineCap.Square);
        pen.SetEndCap(LineCap.Square);
        pen.SetDashCap(DashCap.Flat);
        break;
      default:
        throw new ArgumentOutOfRangeException();
    }
    pen.GetPsPen().SetCapType((PsLineEndingCapType) DictionaryHelper.Lookup((IDictionary) DmlOutlineFormat.CapTypeMap, (object) this.CapType));
  }

  /// <summary>
  /// Passes one of the shared static arrays to the pen; an unknown compound type throws
  /// ArgumentOutOfRangeException.
  /// </summary>
  private void ApplyCompoundLines(DmlPen pen)
  {
    switch (this.CompoundLineType)
    {
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.SingleLine:
        pen.SetCompoundArray(DmlOutlineFormat.SingleLineCompound);
        break;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.DoubleLines:
        pen.SetCompoundArray(DmlOutlineFormat.DoubleLinesCompound);
        break;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.ThickThinDoubleLines:
        pen.SetCompoundArray(DmlOutlineFormat.ThickThinCompound);
        break;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.ThinThickDoubleLines:
        pen.SetCompoundArray(DmlOutlineFormat.ThinThickCompound);
        break;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.ThinThickThinTripleLines:
        pen.SetCompoundArray(DmlOutlineFormat.TripleLinesCompound);
        break;
      default:
        throw new ArgumentOutOfRangeException();
    }
  }
}
