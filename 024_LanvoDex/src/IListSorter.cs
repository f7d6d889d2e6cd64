/*
 * An interface that sorts a given list of CSS property entries. It returns nothing, so any result
 * must show up in the list passed in.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;

internal interface IListSorter
{
	void SortItems(IList<CssPropertyBase> items);
}
