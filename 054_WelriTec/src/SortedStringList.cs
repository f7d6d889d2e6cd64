internal partial class SortedStringList : System.Collections.SortedList
{
	/// <summary>
	/// Delegates to the overload that takes a flag, passing true.
	/// </summary>
	public SortedStringList()
		: this(true)
	{
	}
}
