/// <summary>
/// Wraps an integer rank; the static constructor builds shared Low, Medium and High instances with
/// ranks 1, 2 and 3, matching the constants.
/// </summary>
internal sealed class Tier
{
	public int Rank()
	{
		return this.rank;
	}

	public Tier(int value)
	{
		this.rank = value;
	}

	static Tier()
	{
		Tier.Low = new Tier(1);
		Tier.Medium = new Tier(2);
		Tier.High = new Tier(3);
	}

	public const int ValueLow = 1;

	public const int ValueMedium = 2;

	public const int ValueHigh = 3;

	public static readonly Tier Low;

	public static readonly Tier Medium;

	public static readonly Tier High;

	private int rank;
}
