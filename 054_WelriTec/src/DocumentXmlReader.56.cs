/*
 * Rewinds the stream, skips to its first element, rejects any root whose local name matches
 * neither expected value, and passes the reader, moved past the start tag, to ReadRootElement with
 * that name.
 */
using System;
using System.IO;
using Spire.CompoundFile.Doc;
using System.Xml;

internal partial class DocumentXmlReader : IDisposable
{
	private void FindMatchingElement(Stream A_0)
	{
		int num = 9;
		A_0.Position = 0L;
		XmlReader reader = XmlReaderFactory.CreateReader(A_0);
		if (reader == null)
		{
			throw new Exception(ClipboardData.DecryptString("灍㥏汥挮㙨灳灥ȋ瑯䭯瑮汥敭慤瑡瑡", num));
		}
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		string name = reader.LocalName;
		if (reader.LocalName != ClipboardData.DecryptString("ቅ", num) && reader.LocalName != ClipboardData.DecryptString("", num))
		{
			throw new XmlException(ClipboardData.DecryptString("捰✽", num) + reader.LocalName);
		}
		// An empty root element has no content, so ReadRootElement is not called.
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			ReadRootElement(reader, name);
		}
	}
}
