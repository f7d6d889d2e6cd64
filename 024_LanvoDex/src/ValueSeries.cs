/*
 * An axis label carrying a float value and a visibility flag; its label text is always empty and
 * it never reports itself empty. The two-argument constructor defaults visibility to true.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal partial class ValueSeries : AxisLabel
{
  public ValueSeries(int index, float value)
    : this(index, value, true)
  {
  }

  public ValueSeries(int index, float value, bool isVisible)
    : base(index, DmlChartValueType.None)
  {
    this.wfd = value;
    this.wfe = isVisible;
  }

  [SpecialName]
  internal override string Label() => "";

  [SpecialName]
  internal override float Value() =>
    this.wfd;

  [SpecialName]
  internal override bool IsEmpty() => 
    false;

  [SpecialName]
  internal override bool IsVisible() =>
    this.wfe;
}
