/// <summary>
/// Stores the scale settings for a chart axis: a scale value, major and minor unit spacing, and the
/// min-to-max orientation. The units start as NaN and the scale value as 0 until they are set.
/// </summary>
internal class ChartAxisScale
{
  private double scaleValue;
  private double minorUnit = double.NaN;
  private double majorUnit = double.NaN;
  private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation orientation = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation.MinMax;

  public double GetScaleValue() => this.scaleValue;

  /// <summary>
  /// Values outside 2 to 1000 are silently ignored and the old value stays. For example, 1 or 1001
  /// leaves the value unchanged, and NaN also fails both checks.
  /// </summary>
  public void SetScaleValue(double value)
  {
    if (value >= 2.0 && value <= 1000.0)
      this.scaleValue = value;
  }

  public double GetMajorUnit()
  {
    return this.majorUnit;
  }

  public void SetMajorUnit(double value)
  {
    this.majorUnit = value;
  }

  public double GetMinorUnit()
  {
    return this.minorUnit;
  }

  public void SetMinorUnit(double value)
  {
    this.minorUnit = value;
  }

  public LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation GetOrientation()
  {
    return this.orientation;
  }

  public void SetOrientation(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation value)
  {
    this.orientation = value;
  }
}
