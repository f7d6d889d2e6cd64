/// <summary>
/// Adds a readable and writable integer total to TallyBase, which starts at zero.
/// </summary>
internal class Tally : TallyBase
{
	private int total;

	public int Total
	{
		get
		{
			return total;
		}
		set
		{
			total = value;
		}
	}

	public Tally() : base()
	{
	}

}
