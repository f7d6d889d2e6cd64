/*
 * An interface that returns a render context from its GetAnchoring method.
 */
using System.Web;
using System.Web.SessionState;

internal interface IContextProvider
{
	IRenderContext GetAnchoring();
}
