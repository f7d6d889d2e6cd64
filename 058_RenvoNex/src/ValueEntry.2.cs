/// <summary>
/// Pairs a decimal amount with an arbitrary object payload; both are readonly and are fixed at
/// construction.
/// </summary>
internal class ValueEntry
{
    private readonly decimal amount;

    private readonly object payload;

    public ValueEntry(decimal amount, object payload)
	{
		this.amount = amount;
		this.payload = payload;
	}

    public decimal GetAmount()
	{
		return amount;
	}

    public object GetPayload()
	{
		return payload;
	}
}
