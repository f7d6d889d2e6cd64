/// <summary>
/// Computes two values at construction: a base value, which is the input minus two layout
/// quantities, and an adjusted value chosen by the sign of a third quantity; the method returns the
/// adjusted value once and the base value after that.
/// </summary>
internal class OffsetValueSource : IScalarSource
{
    public OffsetValueSource(ITextLayout layout, double value)
    {
        this.baseValue = value - layout.__n19581e27de7ced00ff1ce50b() - layout.__n4a44dc15364204a80fe80e90();
        // Example: with value 10 and the first two quantities 2 and 3, the base is 5; a third
        // quantity of 1 gives 4, while -1 gives 5 + 2 = 7.
        if (layout.__n2c624232cdd221771294dfbb() >= 0d)
        {
            this.adjustedValue = this.baseValue - layout.__n2c624232cdd221771294dfbb();
            return;
        }
        this.adjustedValue = this.baseValue + layout.__n19581e27de7ced00ff1ce50b();
    }

    public double AdjustedValue
    {
        get
        {
            return this.adjustedValue;
        }
    }

    public double BaseValue
    {
        get
        {
            return this.baseValue;
        }
    }

	public double __n5feceb66ffc86f38d952786c()
	{
		if (this.isFirst)
		{
			this.isFirst = false;
			return this.AdjustedValue;
		}
		return this.BaseValue;
	}

	private readonly double adjustedValue;

	private readonly double baseValue;

	private bool isFirst = true;
}
