/*
 * Produces an XmlDocument from an input XmlDocument plus ks and md arguments.
 */
using System.Xml;


internal interface IXmlTransform
{
	XmlDocument Transform(XmlDocument document, ks settings, md context);
}
