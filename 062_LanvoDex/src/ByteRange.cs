/// <summary>
/// Mutable pair of integer start and end positions; no ordering between them is enforced.
/// </summary>
internal class ByteRange
{
	private int start;

	private int end;

	public int Start
	{
		get
		{
			return start;
		}
		set
		{
			start = value;
		}
	}

	public int End
	{
		get
		{
			return end;
		}
		set
		{
			end = value;
		}
	}
}
