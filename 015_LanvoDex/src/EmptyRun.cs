/// <summary>
/// Adds no members of its own; everything comes from ScaleBase.
/// </summary>
internal class EmptyRun : ScaleBase
{
	public EmptyRun()
	{
	}
}
