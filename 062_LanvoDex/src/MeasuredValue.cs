/// <summary>
/// A mutable pair of a float amount and an ArgbColor held as its unit. Defaults are amount 0 and
/// ArgbColor.PredefinedColor142.
/// </summary>
internal class MeasuredValue {
    private float amount;
    private ArgbColor unit = ArgbColor.PredefinedColor142;

    public MeasuredValue()
    {
    }

    public MeasuredValue(ArgbColor unit, float amount)
    {
        this.unit = unit;
        this.Amount = amount;
    }

    public ArgbColor Unit
    {
        get { return this.unit; }
        set { this.unit = value; }
    }

    public float Amount
    {
        get { return this.amount; }
        set { this.amount = value; }
    }
}
