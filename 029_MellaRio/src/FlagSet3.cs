/// <summary>
/// Ten boolean flags plus one double ratio, all false or zero by default.
/// </summary>
internal struct FlagSet3
{
	public bool IsReady;

	public bool IsLocked;

	public bool IsHidden;

	public double Ratio;

	public bool IsSealed;

	public bool IsPinned;

	public bool IsLinked;

	public bool IsMarked;

	public bool IsHeld;

	public bool IsTagged;

	public bool IsArchived;
}
