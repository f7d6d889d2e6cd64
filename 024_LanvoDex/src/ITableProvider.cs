/*
 * An interface that returns a hashtable, whose keys and values are untyped objects.
 */
using System.Collections;
using System.Web;
using System.Web.SessionState;

internal interface ITableProvider
{
	Hashtable GetTable();
}
