/*
 * Holds one double behind a getter and setter. A new instance reads 0 until SetValue stores a
 * value, and nothing here checks the value.
 */
#pragma warning disable CS0108
#pragma warning disable CS0109
#pragma warning disable CS1591
#pragma warning disable CS1573
#pragma warning disable CS8073
#pragma warning disable CA1063
#pragma warning disable CA1416
#pragma warning disable CA1822
#pragma warning disable CA1861
#pragma warning disable CA2243
#pragma warning disable BC42375

 internal class MeasureValue
 {
  private double value;

  public double Value()
  {
   return value;
  }

  public void SetValue(double value)
  {
   this.value = value;
  }
 }
