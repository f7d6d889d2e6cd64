/*
 * An interface that lets a caller read or replace an object's history stack.
 */
using System.Collections;
using System.Drawing.Imaging;
using System.Web;
using System.Web.SessionState;

internal interface IHistoryHolder
{
	Stack History();

	void SetHistory(Stack history);
}
