/*
 * Implements IWarningSink by dropping every warning. The static constructor builds the single
 * shared Instance, and the private constructor stops any other instance from being made.
 */
using LanvoDex.General.Paper.Base;

internal class NullWarningSink : IWarningSink
{
	public static readonly NullWarningSink Instance;

	private NullWarningSink()
	{
	}

	public void Warn(WarningTypeCore A_0, WarningSourceCore A_1, string A_2)
	{
	}

	public void Warn(WarningTypeCore A_0, WarningSourceCore A_1, string A_2, object A_3)
	{
	}

	static NullWarningSink()
	{
		Instance = new NullWarningSink();
	}
}
