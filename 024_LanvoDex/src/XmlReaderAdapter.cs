/*
 * Passes a stream, or a path with a hashtable, straight to XmlReaderBase.
 */
using System.IO;

internal class XmlReaderAdapter : XmlReaderBase
{
	internal XmlReaderAdapter(Stream stream)
		: base(stream)
	{
	}

	internal XmlReaderAdapter(string path, System.Collections.Hashtable table)
		: base(path, table)
	{
	}
}
