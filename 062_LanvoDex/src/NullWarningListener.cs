/*
 * Implements sprᤠ with warning methods that discard everything; one shared Instance is created
 * statically.
 */
using LanvoDex.General.Paper.Base;

internal class NullWarningListener : sprᤠ
{
	public static readonly NullWarningListener Instance;

	private NullWarningListener()
	{
	}

	public void Warn(WarningTypeCore A_0, WarningSourceCore A_1, string A_2)
	{
	}

	public void WarnFormat(WarningTypeCore A_0, WarningSourceCore A_1, string A_2, object A_3)
	{
	}

	static NullWarningListener()
	{
		NullWarningListener.Instance = new NullWarningListener();
	}
}
