/*
 * An interface that reads from an XML stream reader and produces a line format.
 */
using System.Web;
using System.Web.SessionState;

internal interface IAnchorResolver
{
	LineFormat Resolve(XmlStreamReader reader);
}
