internal partial class SortedIndexList : System.Collections.SortedList
{
    /// <summary>
    /// The default constructor leaves all setup to the bool overload, passing true.
    /// </summary>
    public SortedIndexList() : this(true) { }
}
