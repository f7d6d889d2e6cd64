internal class RangeSet : RangeBase
{
    private double[] lowerBounds;
    private double[] upperBounds;
    private double lowMargin;
    private double highMargin;
    public RangeSet(double[] XYarray, double[] VarArray, double XVar, double YVar)
	{   if ((XYarray != null))
		{   this.lowerBounds = ((double[])(XYarray.Clone()));
                    }
    if ((VarArray != null))
		{   this.upperBounds = ((double[])(VarArray.Clone()));
                    }
    this.lowMargin = XVar;
    this.highMargin = YVar;
    }
    /// <summary>
    /// Gets the XYarray.
    /// </summary>
    /// <value>The XYarray.</value>
    public double[] LowerBounds
	{   get { return this.lowerBounds; }
    }
    /// <summary>
    /// Gets the VarArray.
    /// </summary>
    /// <value>The VarArray.</value>
    public double[] UpperBounds
	{   get { return this.upperBounds; }
    }
    /// <summary>
    /// Gets the XVar.
    /// </summary>
    /// <value>The XVar.</value>
    public double LowMargin
	{   get { return this.lowMargin; }
    }
    /// <summary>
    /// Gets the YVar.
    /// </summary>
    /// <value>The YVar.</value>
    public double HighMargin
	{   get { return this.highMargin; }
    }
    /// <summary>
    /// Determines whether the specified value is in this instance.
    /// </summary>
    /// <param name="Value">The value.</param>
    /// <returns>
    /// 	<c>true</c> if the specified value is in this instance; otherwise, <c>false</c>.
    /// </returns>
    public bool Contains(double Value)
	{   for (int i = 0; i < this.lowerBounds.Length; i += 2)
		{   if ((Value >= this.lowerBounds[i] - AppSettings.iyn().iyt()) && (Value <= this.lowerBounds[i + 1] + AppSettings.iyn().iyt()))
			{   return true;
                    }
    if ((Value <= this.lowerBounds[i] + AppSettings.iyn().iyt()) && (Value >= this.lowerBounds[i + 1] - AppSettings.iyn().iyt()))
			{   return true;
                    }
                }
    for (int i = 0; i < this.upperBounds.Length; i += 2)
		{   if ((Value >= this.upperBounds[i] - AppSettings.iyn().iyt()) && (Value <= this.upperBounds[i + 1] + AppSettings.iyn().iyt()))
			{   return true;
                    }
    if ((Value <= this.upperBounds[i] + AppSettings.iyn().iyt()) && (Value >= this.upperBounds[i + 1] - AppSettings.iyn().iyt()))
			{   return true;
                    }
                }
    return false;
                }
    /// <summary>
    /// Transforms the value; the base implementation returns it unchanged.
    /// </summary>
    /// <returns>The transformed value.</returns>
    public double Transform(double alpha)
	{   return alpha;
    }
}
