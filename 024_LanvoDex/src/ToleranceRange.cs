/// <summary>
/// Models a span given by a start and a signed extent: the constructor's values stay fixed for
/// Contains, while CurrentValue, Extent and Offset can change and drive ClampToRange.
/// </summary>
internal class ToleranceRange : RangeBase
{
  private double baseValue;
  private double currentValue;
  private double extent;
  private double offset;
  private double baseExtent;

  public ToleranceRange(double value, double length)
  {
    this.baseValue = value;
    this.baseExtent = length;
    this.currentValue = value;
    this.extent = length;
  }

  public double BaseValue
  {
    get
    {
      return this.baseValue;
    }
  }

  public double BaseExtent
  {
    get
    {
      return this.baseExtent;
    }
  }

  public double CurrentValue
  {
    get
    {
      return this.currentValue;
    }
    set
    {
      this.currentValue = value;
    }
  }

  public double Offset
  {
    get
    {
      return this.offset;
    }
    set
    {
      this.offset = value;
    }
  }

  public double Extent
  {
    get
    {
      return this.extent;
    }
    set
    {
      this.extent = value;
    }
  }

  public bool Contains(double value)
  {
    // The second test handles a negative BaseExtent: base 10, extent -4 and tolerance 0.5 accept
    // 5.5 to 10.5, so 8 is inside.
    if (value >= this.baseValue - LayoutDefaults.ifp().ifv() && value <= this.baseValue + this.baseExtent + LayoutDefaults.ifp().ifv())
      return true;
    if (!(value <= this.baseValue + LayoutDefaults.ifp().ifv()))
      return false;
    return value >= this.baseValue + this.baseExtent - LayoutDefaults.ifp().ifv();
  }

  public double ClampToRange(double value)
  {
    double num1 = value + this.offset;
    if (this.extent > 0.0)
    {
      // With current 10, extent 5, offset 1 and ifu 0.1, input 20 becomes 21, which is past 15, so
      // the result is 14.9.
      if (num1 > this.currentValue + this.extent)
        num1 = this.currentValue + this.extent - LayoutDefaults.ifp().ifu();
      else if (num1 < this.currentValue)
        num1 = this.currentValue + LayoutDefaults.ifp().ifu();
      return num1;
    }
    // Here the span runs downward from currentValue.
    if (num1 < this.currentValue + this.extent)
      num1 = this.currentValue + this.extent + LayoutDefaults.ifp().ifu();
    if (num1 > this.currentValue)
      num1 = this.currentValue - LayoutDefaults.ifp().ifu();
    return num1;
  }
}
