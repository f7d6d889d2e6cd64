/*
 * Builds an XML document in a memory stream: a root element, then child entries chosen by writer
 * flags and by properties of msg, then hands the stream to compoundFile.llx. The shared xmlWriter
 * field is replaced with one bound to the new stream, so every later write in the method lands in
 * it. The root must be closed and flushed before llx runs, or the stream lacks the buffered tail.
 * WriteFolder adds one entry per file of a package folder.
 */
using System;
using System.IO;
using Spire.CompoundFile.Doc;

internal partial class DocumentXmlWriter : IDisposable
{
	private void WritePackage2()
	{
		int stringKey = 7;
		MemoryStream stream = new MemoryStream();
		xmlWriter = CreateXmlWriter(stream);
		xmlWriter.WriteStartElement(ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
		WriteElement(stream, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
		WriteElement(stream, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));

		// These four entries are written once when any of the four conditions holds, not once per
		// condition.
		if (hasBitmap || mvy().Count > 0 || embedsOle || hasHeaderFooterFound)
		{
			WriteElement(stream, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
			WriteElement(stream, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
			WriteElement(stream, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
			WriteElement(stream, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
		}

		// Both flags must be set; a document that contains macros without macros being enabled
		// skips this entry.
		if (msg.IsContainMacro && msg.IsMacroEnabled)
			WriteElement(stream, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));

		if (embedsOle)
			WriteElementIndex(stream);

		// Exactly one of the two format-specific entries is written on each branch, picked by the
		// save format.
		if (msg.IsMacroEnabled)
		{
			if (msg.SaveFormatType == WelriTec.FileFormat.Dotm2010)
				WriteAttributeElement(stream, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
			else
				WriteAttributeElement(stream, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));

			if (msg.IsContainMacro)
				WriteAttributeElement(stream, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
		}
		else
		{
			if (msg.SaveFormatType == WelriTec.FileFormat.Dotm2010 || msg.SaveFormatType == WelriTec.FileFormat.Dotx2010)
				WriteAttributeElement(stream, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
			else
				WriteAttributeElement(stream, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
		}

		if (msg.CustomXMLContainer != null)
		{
			foreach (ContentPart part in msg.CustomXMLContainer.Files().Values)
			{
				// Only files whose lyg() value starts with the prefix get an entry; its path is a
				// second prefix joined to that same lyg() value.
				if (part.lyg().StartsWith(ClipboardData.b("", stringKey)))
				{
					string path = ClipboardData.b("", stringKey) + part.lyg();
					string value = ResolveStyleName(part.lyg());
					WriteAttributeElement(stream, path, value);
				}
			}
		}

		if (mwf())
			WriteAttributeElement(stream, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
		if (IsSaving)
			WriteAttributeElement(stream, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
		if (mwd())
			WriteAttributeElement(stream, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
		if (mwb())
			WriteAttributeElement(stream, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
		if (mvz())
			WriteAttributeElement(stream, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
		if (mul)
			WriteFolder(msg.DocxPackage, stream);
		if (hasDocumentPart)
			WriteAttributeElement(stream, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));

		WriteAttributeElement(stream, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
		WriteAttributeElement(stream, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
		WriteAttributeElement(stream, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
		WriteAttributeElement(stream, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));

		if (msg.CustomDocumentProperties != null && msg.CustomDocumentProperties.Count > 0)
			WriteAttributeElement(stream, ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));

		WriteHeadersAndFooters(stream);

		// The loop runs from 1 to modificationCount inclusive, so a count of 3 writes three
		// entries whose paths embed 1, 2 and 3; a count of zero or less writes none.
		if (hasSettingsPart && modificationCount > 0)
		{
			string prefix = ClipboardData.b("", stringKey);
			for (int i = 1; i <= modificationCount; i++)
			{
				WriteAttributeElement(stream, prefix + i.ToString() + ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
			}
		}

		WriteDocumentParts(stream);
		// Closes the root element opened at the start of the method.
		xmlWriter.WriteEndElement();
		xmlWriter.Flush();
		compoundFile.llx(ClipboardData.b("", stringKey), stream, false, FileAttributes.Archive);
	}

	private void WriteFolder(CustomXmlPartLoader package, MemoryStream stream)
	{
		int stringKey = 1;
		// The method checks mul itself, so calling it when mul is false writes nothing.
		if (!mul)
			return;

		// A missing folder yields no entries rather than an error.
		DirectoryNode folder = package.ikm(ClipboardData.b("", stringKey));
		if (folder == null)
			return;

		foreach (ContentPart part in folder.Files().Values)
		{
			string path = ClipboardData.b("", stringKey) + part.lyg();
			string value = ResolveStyleName(part.lyg());
			WriteAttributeElement(stream, path, value);
		}
	}
}
