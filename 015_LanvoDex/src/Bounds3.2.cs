/// <summary>
/// Holds a fixed base range and an adjustable current range, each a start value plus a signed
/// extent, together with an offset. Contains tests a value against the base range, widened on both
/// ends by spr6096.hue().huk(). Adjust adds the offset and then clamps the result just inside the
/// current range, using spr6096.hue().huj() as the margin.
/// </summary>
internal class Bounds3 : IRangeCheck
{
    double baseValue;
    double baseExtent;
    double currentValue;
    double currentExtent;
    double offset;

    public Bounds3(double value, double extent)
    {
        this.baseValue = value;
        this.baseExtent = extent;
        this.currentValue = value;
        this.currentExtent = extent;
    }

    public double BaseValue()
    {
        return this.baseValue;
    }

    public double BaseExtent()
    {
        return this.baseExtent;
    }

    public double CurrentValue()
    {
        return this.currentValue;
    }

    public void SetCurrentValue(double value)
    {
        this.currentValue = value;
    }

    public double Offset()
    {
        return this.offset;
    }

    public void SetOffset(double value)
    {
        this.offset = value;
    }

    public double CurrentExtent()
    {
        return this.currentExtent;
    }

    public void SetCurrentExtent(double value)
    {
        this.currentExtent = value;
    }

    public bool Contains(double value)
    {
        // This test covers a non-negative extent: with baseValue 10, extent 5 and a zero
        // tolerance, values from 10 to 15 pass.
        if (value >= this.baseValue - spr6096.hue().huk()
            && value <= this.baseValue + this.baseExtent + spr6096.hue().huk())
        {
            return true;
        }
        // This test covers a negative extent, where the range runs down from baseValue: with
        // baseValue 10, extent -4 and a zero tolerance, values from 6 to 10 fail the first test
        // and pass here.
        if (value <= this.baseValue + spr6096.hue().huk())
        {
            return value >= this.baseValue + this.baseExtent - spr6096.hue().huk();
        }
        return false;
    }

    public double Adjust(double value)
    {
        double num2 = value + this.offset;
        if (this.currentExtent > 0.0)
        {
            // A value outside the range is placed just inside the nearer end, not on it: with
            // currentValue 0, extent 10, offset 2 and input 9, num2 is 11 and becomes 10 minus
            // huj.
            if (num2 > this.currentValue + this.currentExtent)
            {
                num2 = this.currentValue + this.currentExtent - spr6096.hue().huj();
            }
            else if (num2 < this.currentValue)
            {
                num2 = this.currentValue + spr6096.hue().huj();
            }
        }
        else
        {
            // A zero or negative extent takes this branch, where currentValue is the upper end.
            // The two tests are separate ifs, so a value raised by the first can still be lowered
            // by the second.
            if (num2 < this.currentValue + this.currentExtent)
            {
                num2 = this.currentValue + this.currentExtent + spr6096.hue().huj();
            }
            if (num2 > this.currentValue)
            {
                num2 = this.currentValue - spr6096.hue().huj();
            }
        }
        return num2;
    }
}
