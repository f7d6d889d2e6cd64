/// <summary>
/// Holds a settable fixed-decimal scale factor that starts at 1.0, and wraps its current value in a
/// new ScaledMeasure on each atcp call.
/// </summary>
internal class ScaleDataSource : DataSourceBase2
{
    private FixedDecimal current;

    public FixedDecimal Current
    {
        get
        {
            return this.current;
        }
        set
        {
            this.current = value;
        }
    }

    public override IMeasureVisitor atcp()
    {
        return new ScaledMeasure(this.current.Value());
    }

    public ScaleDataSource()
    {
        this.current = FixedDecimal.FromDouble(1.0);
    }
}
