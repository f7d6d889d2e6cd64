/// <summary>
/// Pairs a ShapeRecord2, created with the instance and never replaced, with a settable active flag.
/// </summary>
internal class FlaggedRecord
{
	public ShapeRecord2 Record
	{
		get { return record; }
	}

	public bool IsActive
	{
		get { return isActive; }
		set { isActive = value; }
	}

	private readonly ShapeRecord2 record = new ShapeRecord2();

	private bool isActive;
}
