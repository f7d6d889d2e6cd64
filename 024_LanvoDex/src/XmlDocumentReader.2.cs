/*
 * Adds nothing to XmlStreamReader: both constructors pass their arguments straight through.
 */
using System.Collections;
using System.IO;

internal class XmlDocumentReader : XmlStreamReader
{
    internal XmlDocumentReader(Stream stream) : base(stream)
    {
    }

    internal XmlDocumentReader(string xml, Hashtable namespaces) : base(xml, namespaces)
    {
    }
}
