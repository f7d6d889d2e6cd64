/*
 * Keeps the unit named by the second element of a string array. Convert passes the factor from
 * Units2.GetFactor for that unit and the target to the supplied UnitConverter.
 */
using System;
using LanvoDex.Actions;

internal class UnitMeasure : IMeasure
{
  private readonly UnitConverter converter;
  private readonly string unit;

  public UnitMeasure(string[] parts, UnitConverter converter)
  {
    // The unit comes from index 1, so fewer than two parts throws; parts[0] is not used.
    if (parts.Length < 2)
      throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
    this.unit = parts[1];
    this.converter = converter;
  }

  public string Unit
  {
    get
    {
      return this.unit;
    }
  }

  public double Convert(MeasureUnit target)
  {
    double num = Units2.GetFactor(this.Unit, target);
    return this.converter.Convert(num);
  }
}
