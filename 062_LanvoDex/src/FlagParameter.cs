
/// <summary>
/// Zero-length parameter holding one integer that writes nothing and returns that value at every
/// index; IsValidMode accepts only 0 or 1.
/// </summary>
internal class FlagParameter : Parameter
{
	public FlagParameter(int value)
	{
		this.value = value;
	}

	public override int Length()
	{
		return 0;
	}

	public static bool IsValidMode(int mode)
	{
		if (mode != 0)
		{
			return mode == 1;
		}
		return true;
	}

	public override int ReadAt(int index)
	{
		return this.value;
	}

	public override void WriteTo(DataWriter writer)
	{
	}

	public const int Off = 0;

	public const int On = 1;

	private readonly int value;
}
