/// <summary>
/// Holds an integer together with a boolean flag, both fixed at construction.
/// </summary>
internal class FlaggedValue2
{
	private int value;

	private bool flag;

	public FlaggedValue2(int value, bool flag)
	{
		this.value = value;
		this.flag = flag;
	}
}
