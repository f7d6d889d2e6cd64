/*
 * An interface that receives DOM events through a single handler method.
 */
using System.Web;
using System.Web.SessionState;

internal interface IPageVisitor
{
	void HandleEvent(IDomEvent domEvent);
}
