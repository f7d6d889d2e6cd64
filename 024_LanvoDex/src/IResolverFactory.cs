/*
 * An interface that reads from an XML stream reader to produce an action result.
 */
using System.Web;
using System.Web.SessionState;

internal interface IResolverFactory
{
	ActionResult Create(XmlStreamReader reader);
}
