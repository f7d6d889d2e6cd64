/// <summary>
/// Holds a start and end integer pair, set once at construction.
/// </summary>
internal class Slot
{
	private int start;

	private int end;

	public Slot(int start, int end)
	{
		this.start = start;
		this.end = end;
	}
}
