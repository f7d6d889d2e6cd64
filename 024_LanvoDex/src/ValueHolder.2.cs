internal class ValueHolder
{
    private double[] values;
    /// <summary>
    /// Gets or sets the err table.
    /// </summary>
    /// <value>The err table.</value>
    public double[] Values
	{   get { return this.values; }
        set { this.values = value; }
    }
}
