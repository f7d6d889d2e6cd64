/*
 * An interface for a list that has an owner, with get and set of untyped items by index. It pairs
 * with IIndexedOwner.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Web.SessionState;

internal interface IIndexedList
{
	IIndexedOwner Owner();

	void SetOwner(IIndexedOwner owner);

	object GetItem(int index);

	void SetItem(int index, object value);
}
