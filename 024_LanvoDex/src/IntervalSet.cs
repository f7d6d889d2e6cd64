/// <summary>
/// Answers whether a value falls in any range described by two arrays of bounds, each read as
/// consecutive pairs of ends and widened on both sides by LayoutSettings.ign().igu(). The minimum
/// and maximum are only stored and returned, and Clamp hands its input back unchanged.
/// </summary>
class IntervalSet : IDoubleCalculator
 {
    private double[] leftBounds;
    private double[] rightBounds;
    private double minValue;
    private double maxValue;

    public IntervalSet( double[] left, double[] right, double min, double max )
    {
        if( left != null )
        {
            // Cloning keeps later changes to the caller's arrays out of this set; a null argument
            // leaves the field null.
            this.leftBounds = ( double[] )left.Clone();
        }
        if( right != null )
        {
            this.rightBounds = ( double[] )right.Clone();
        }
        this.minValue = min;
        this.maxValue = max;
    }

    public double[] LeftBounds()
    {
        return this.leftBounds; 
    }

    public double[] RightBounds()
    {
        return this.rightBounds;
    }

    public double MinValue()
    {
        return this.minValue;
    }

    public double MaxValue()
    {
        return this.maxValue;
    }

    public bool Contains( double value )
    {
        for (int i = 0; i < this.leftBounds.Length; i++)
        {
            int start = i;
            // This ++i together with the loop's i++ moves two entries per pass, so entries (0,1),
            // (2,3) and so on each form one range.
            int end = ++i;
            if( value >= this.leftBounds[start] - LayoutSettings.ign().igu()
                && value <= this.leftBounds[end] + LayoutSettings.ign().igu() )
            {
                return true;
            }
            // This test accepts a pair stored high end first: for ends 5 and 4, value 4.5 and zero
            // tolerance, the first test fails and this one passes.
            if( value <= this.leftBounds[start] + LayoutSettings.ign().igu()
                && value >= this.leftBounds[end] - LayoutSettings.ign().igu() )
            {
                return true;
            }
        }
        for (int i = 0; i < this.rightBounds.Length; i++)
        {
            int start = i;
            int end = ++i;
            if( value >= this.rightBounds[start] - LayoutSettings.ign().igu()
                && value <= this.rightBounds[end] + LayoutSettings.ign().igu() )
            {
                return true;
            }
            if( value <= this.rightBounds[start] + LayoutSettings.ign().igu()
                && value >= this.rightBounds[end] - LayoutSettings.ign().igu() )
            {
                return true;
            }
        }
        return false;
    }

    public double Clamp( double value )
    {
        return value;
    }
}
