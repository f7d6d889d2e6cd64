/// <summary>
/// Holds one mutable int, so that callers can share a value and update it through a single
/// reference.
/// </summary>
internal class IntegerBox {
	private int value;

	public int Value
	{
		get
		{
			return value;
		}
		set
		{
			this.value = value;
		}
	}
}
