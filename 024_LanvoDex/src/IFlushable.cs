/*
 * An interface with two steps: a commit step that takes a force flag, and a separate flush step.
 */
using System.Web;
using System.Web.SessionState;

internal interface IFlushable
{
	void Commit(bool force);

	void Flush();
}
