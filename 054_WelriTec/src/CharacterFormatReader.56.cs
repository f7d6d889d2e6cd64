/*
 * Reads a settings element from an XML reader: it moves to the first element, checks its name,
 * then walks its children, handing two recognized ones to the document's settings and storing
 * every other child element through ReadNodeToStream in DocxPropsCompat2010.
 */
using System;
using System.Xml;
using WelriTec;

internal partial class CharacterFormatReader : IDisposable
{
	private void ReadCompatSettings(XmlReader reader)
	{
		if (reader == null)
		{
			throw new Exception("");
		}
		// Moves past any leading non-element nodes so the name check sees the element itself.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != "")
		{
			throw new XmlException("");
		}
		// An empty element has no children, so nothing more is read.
		if (reader.IsEmptyElement)
		{
			return;
		}
		bool alreadyAdvanced = false;
		reader.Read();
		while (reader.LocalName != "")
		{
			alreadyAdvanced = false;
			// Text, whitespace and other non-element nodes between children are stepped over.
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string name = reader.LocalName;
			if (name == "documentProtection")
			{
				document.Settings.zka().zli(ShouldSkipElement(reader));
			}
			else if (name == "")
			{
				document.Settings.zka().zkj(SettingKind.CompatibilityMode, ShouldSkipElement(reader));
			}
			else
			{
				document.DocxPropsCompat2010.Add(ReadNodeToStream(reader));
				// Marks the reader as already moved by ReadNodeToStream, so the Read below is
				// skipped.
				alreadyAdvanced = true;
			}
			if (!alreadyAdvanced)
			{
				reader.Read();
			}
		}
	}
}
