internal partial class CaseInsensitiveSortedList : System.Collections.SortedList
{
	public CaseInsensitiveSortedList() : this(true)
	{
	}
}
