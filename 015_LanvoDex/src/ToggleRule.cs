/// <summary>
/// Value rule that ignores its input and resolves to the value it was given, with priority zero and
/// an Apply that writes nothing. IsBinaryValue accepts only 0 or 1.
/// </summary>
internal class ToggleRule : ValueRule {
	public const int Disabled = 0;
	public const int Enabled = 1;
	private readonly int value;
	public ToggleRule(int value)
	{
		this.value = value;
	}

	public override int Priority
	{
		get
		{
			return 0;
		}
	}

	public static bool IsBinaryValue(int value)
	{
		if (value == Disabled)
		{
			return true;
		}
		return value == Enabled;
	}

	public override int Resolve(int input)
	{
		return value;
	}

	public override void Apply(ByteWriter2 writer)
	{
	}
}
