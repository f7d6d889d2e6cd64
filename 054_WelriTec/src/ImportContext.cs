internal partial class ImportContext
{
	/// <summary>
	/// Defaults to 36 when no position is assigned.
	/// </summary>
	float position = 36f;
	WelriTec.Documents.TabJustification justification;
	WelriTec.Documents.TabLeader leader;

	public float Position
	{
		get
		{
			return position;
		}
		set
		{
			position = value;
		}
	}

	public WelriTec.Documents.TabJustification Justification
	{
		get
		{
			return justification;
		}
		set
		{
			justification = value;
		}
	}

	public WelriTec.Documents.TabLeader Leader
	{
		get
		{
			return leader;
		}
		set
		{
			leader = value;
		}
	}

	/// <summary>
	/// MemberwiseClone copies all three fields in one step, so changing the copy's Position
	/// afterwards leaves the original unchanged.
	/// </summary>
	internal ImportContext Duplicate()
	{
		return (ImportContext)MemberwiseClone();
	}
}
