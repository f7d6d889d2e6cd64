/*
 * Passes both of XmlContentReader's constructors through unchanged and adds no members.
 */
using System.Collections;
using System.IO;

internal class InternalXmlContentReader : XmlContentReader
{
	internal InternalXmlContentReader(Stream stream)
		: base(stream)
	{
	}

	internal InternalXmlContentReader(string xml, Hashtable namespaces)
		: base(xml, namespaces)
	{
	}
}
