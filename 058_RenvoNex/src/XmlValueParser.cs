/*
 * Extracts the non-empty text of each v element in the "xml:" namespace that sits directly inside
 * the given XML fragment. It does this by wrapping the fragment in a root element in memory and
 * reading it back.
 */
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

internal class XmlValueParser
{
	internal const string ZeroDepth = "0";
	internal const string OneDepth = "1";
	internal const string OneDepthNoRoot = "1,noroot";
	internal const string InfiniteDepth = "infinity";

	internal static string[] ParseValues(string xml)
	{
		ArrayList values = new ArrayList();
		Stream stream = new MemoryStream();
		XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
		writer.WriteStartDocument();
		writer.WriteStartElement("T", "test", "test:");
		writer.WriteAttributeString("xmlns:c", "xml:");
		// WriteRaw inserts the fragment unescaped, so malformed input only fails later, when the
		// reader parses it.
		writer.WriteRaw(xml);
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
		stream.Seek(0L, SeekOrigin.Begin);

		XmlTextReader reader = new XmlTextReader(stream);
		reader.XmlResolver = null;
		reader.DtdProcessing = DtdProcessing.Prohibit;
		reader.WhitespaceHandling = WhitespaceHandling.None;
		while (reader.Read())
		{
			// Depth 1 keeps only direct children of the wrapper root, so nested v elements are
			// ignored.
			if (reader.IsStartElement("v", "xml:") && reader.Depth == 1)
			{
				string value = reader.ReadString();
				if (value != null && value.Length > 0)
				{
					values.Add(value);
				}
			}
		}

		string[] result = new string[values.Count];
		for (int i = 0; i < values.Count; i++)
		{
			result[i] = (string)values[i];
		}
		return result;
	}

	public XmlValueParser()
	{
	}
}
