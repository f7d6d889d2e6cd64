/// <summary>
/// Holds the display-unit settings for a chart axis label and turns them into title text.
/// GetUnitValue picks the divisor: a display factor other than 1.0 wins, otherwise the chosen
/// unit's power of ten is used. GetUnitLabel picks a label for the unit, and for units it does not
/// list it fills in the value formatted by FormatUnitValue. ApplyLabelText puts that label into the
/// title, and GetTitlePosition places the title next to the axis given through SetAxis.
/// </summary>
internal class ChartAxisLabel : TitleSource
{
  /// <summary>
  /// Starts at 1.0, which GetUnitValue reads as "no custom factor" and so falls back to
  /// displayUnit.
  /// </summary>
  private double displayFactor = 1.0;
  /// <summary>
  /// Set only through SetAxis, and GetTitlePosition needs it set first.
  /// </summary>
  private ChartAxis axis;
  private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit displayUnit;
  private DisabledFlag title;

  public LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit GetDisplayUnit()
  {
    return this.displayUnit;
  }

  public void SetDisplayUnit(
    LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit value)
  {
    this.displayUnit = value;
  }

  public double GetDisplayFactor()
  {
    return this.displayFactor;
  }

  public void SetDisplayFactor(double value)
  {
    this.displayFactor = value;
  }

  public DisabledFlag GetTitle()
  {
    return this.title;
  }

  public void SetTitle(DisabledFlag value)
  {
    this.title = value;
  }

  internal void SetAxis(ChartAxis value)
  {
    this.axis = value;
  }

  /// <summary>
  /// Does nothing when there is no title, or when the title's oyb() is already non-null, so a title
  /// that already has content keeps it. Otherwise it wraps the GetUnitLabel text in a string
  /// collection and passes it to oxz.
  /// </summary>
  public void ApplyLabelText()
  {
    if (this.GetTitle() == null)
      return;
    if (this.GetTitle().oyb() != null)
      return;
    this.GetTitle().oxz(ChartFormatHelper.CreateStringCollection(this.GetUnitLabel()));
  }

  public ChartElement GetTitleElement()
  {
    return this.GetTitle();
  }

  public void SetTitleElement(ChartElement value)
  {
  }

  /// <summary>
  /// Reads axis.uyo() without a null check, so calling this before SetAxis throws
  /// NullReferenceException. Top and any unlisted position both map to TopRight.
  /// </summary>
  public LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition GetTitlePosition()
  {
    switch (this.axis.uyo())
    {
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom:
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.BottomRight;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left:
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.LeftTop;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Right:
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.RightTop;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top:
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.TopRight;
      default:
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.TopRight;
    }
  }

  public bool GetAllowOverlay()
  {
    return false;
  }

  public bool GetAllowBlank()
  {
    return false;
  }

  /// <summary>
  /// Units without their own case, such as TenThousands, HundredThousands, TenMillions,
  /// HundredMillions or None, reach the default branch. For example, TenThousands gives 10000 from
  /// GetUnitValue, which is put into the format string.
  /// </summary>
  internal string GetUnitLabel()
  {
    switch (this.displayUnit)
    {
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.Billions:
        return LanvoDex.Actions.PdfNamedAction.b("", 1);
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.Hundreds:
        return LanvoDex.Actions.PdfNamedAction.b("", 1);
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.Millions:
        return LanvoDex.Actions.PdfNamedAction.b("", 1);
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.Thousands:
        return LanvoDex.Actions.PdfNamedAction.b("", 1);
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.Trillions:
        return LanvoDex.Actions.PdfNamedAction.b("", 1);
      default:
        return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 1), (object) this.FormatUnitValue());
    }
  }

  /// <summary>
  /// Values under 1E-09 (zero and negatives too) or over 99,999,999,999 go through atfr, and all
  /// others through atfq. For example, Trillions gives 1E12, which is past the upper bound and so
  /// goes through atfr, while Millions gives 1E6 and goes through atfq.
  /// </summary>
  private string FormatUnitValue()
  {
    double num = this.GetUnitValue();
    if (num < 1E-09 || num > 99999999999.0)
      return NumberFormatter2.atfr(num);
    return NumberFormatter2.atfq(num);
  }

  internal double GetUnitValue()
  {
    // A custom factor overrides the unit entirely. Only when MathUtil2.ajqv reports it as 1.0 does
    // the unit switch below decide the value.
    if (!MathUtil2.ajqv(this.displayFactor, 1.0))
      return this.displayFactor;
    switch (this.displayUnit)
    {
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.Billions:
        return 1000000000.0;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.HundredMillions:
        return 100000000.0;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.Hundreds:
        return 100.0;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.HundredThousands:
        return 100000.0;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.Millions:
        return 1000000.0;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.TenMillions:
        return 10000000.0;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.TenThousands:
        return 10000.0;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.Thousands:
        return 1000.0;
      case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit.Trillions:
        return 1000000000000.0;
      // An unlisted unit falls back to 1.0, meaning no scaling.
      default:
        return 1.0;
    }
  }
}
