/// <summary>
/// Holds a size code from 1 to 3 and offers one shared instance for each code.
/// </summary>
internal sealed class Size2
{
	public const int SmallCode = 1;

	public const int MediumCode = 2;

	public const int LargeCode = 3;

	public static readonly Size2 Small;

	public static readonly Size2 Medium;

	public static readonly Size2 Large;

	private int value;

	public int Value
	{
		get
		{
			return value;
		}
	}

	/// <summary>
	/// The constructor does not check the value, so codes outside 1 to 3 are kept as they are.
	/// </summary>
	public Size2(int value)
	{
		this.value = value;
	}

	static Size2()
	{
		Small = new Size2(1);
		Medium = new Size2(2);
		Large = new Size2(3);
	}
}
