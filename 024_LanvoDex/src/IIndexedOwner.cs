/// <summary>
/// An interface for an object that exposes an indexed list. It is the counterpart returned by
/// IIndexedList.Owner.
/// </summary>
internal interface IIndexedOwner
{
	IIndexedList List();
}
