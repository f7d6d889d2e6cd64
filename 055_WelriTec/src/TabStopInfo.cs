/*
 * Mutable tab stop holding a position, a justification and a leader. CreateCopy returns a
 * memberwise copy of all three fields.
 */
using WelriTec.Documents;

internal class TabStopInfo
{
	public float GetPosition()
	{
		return position;
	}

	public void SetPosition(float A_0)
	{
		position = A_0;
	}

	public TabJustification GetJustification()
	{
		return justification;
	}

	public void SetJustification(TabJustification A_0)
	{
		justification = A_0;
	}

	public TabLeader GetLeader()
	{
		return leader;
	}

	public void SetLeader(TabLeader A_0)
	{
		leader = A_0;
	}

	internal TabStopInfo CreateCopy()
	{
		return (TabStopInfo)MemberwiseClone();
	}

	/// <summary>
	/// New tab stops start at position 36, not zero, while justification and leader keep their
	/// default values.
	/// </summary>
	private float position = 36.0f;

	private TabJustification justification;

	private TabLeader leader;
}
