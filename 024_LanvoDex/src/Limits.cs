internal partial class Limits
{
	/// <summary>
	/// As a const it can serve in switch cases, attribute arguments and default parameters.
	/// </summary>
	public const int DefaultValue = 1000;
}
