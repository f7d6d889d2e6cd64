/// <summary>
/// Wraps an integer priority, with constants 1 to 3 and three shared instances built from those
/// values. The public constructor accepts any integer without checking it.
/// </summary>
internal sealed class PriorityLevel
{
	public const int Low = 1;

	public const int Medium = 2;

	public const int High = 3;

	public static readonly PriorityLevel Low2;
	
	public static readonly PriorityLevel Medium2;

	public static readonly PriorityLevel High2;

	private int level;

	[System.Runtime.CompilerServices.SpecialName]
	public int Value()
	{
		return level;
	}

	public PriorityLevel(int level)
	{
		this.level = level;
	}

	static PriorityLevel()
	{
		Low2 = new PriorityLevel(1);
		Medium2 = new PriorityLevel(2);
		High2 = new PriorityLevel(3);
	}
}
