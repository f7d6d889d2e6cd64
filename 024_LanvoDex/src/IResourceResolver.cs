/*
 * An interface that reads either a fill style or a material settings object from an XML stream
 * reader.
 */
using System.Web;
using System.Web.SessionState;

internal interface IResourceResolver
{
	FillStyle2 ReadFill(XmlStreamReader reader);

	MaterialSettings Locate(XmlStreamReader reader);
}
