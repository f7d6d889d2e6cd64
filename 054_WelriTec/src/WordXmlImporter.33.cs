/*
 * Reads pieces of a WordprocessingML body from an XmlReader into the object model.
 * ReadTagProperties walks a structured tag's children and hands each known element to a reader for
 * its properties, its content or its break character format. ReadImportedContent resolves an
 * element's id to a package part, loads that part as a separate Document by its file extension,
 * and copies the loaded body into the target collection. These methods share the importer's
 * document, attributeNames, the field entry map and the static
 * Document.IsCloneParagraphCheckFormat flag.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class WordXmlImporter : IDisposable
{
	private void ReadTagProperties(XmlReader reader, StructureDocumentTag tag)
	{
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string elementName = reader.LocalName;
		reader.Read();
		SkipToElement(reader);
		// The loop ends at the first node whose local name equals the starting element's. Children
		// of unrecognised elements are stepped through node by node, not skipped as a whole.
		while (reader.LocalName != elementName)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string localName = reader.LocalName;
			if (localName != null)
			{
				if (localName == BookmarkStart.b("", 8))
				{
					ReadSdtProperties(reader, tag.SDTProperties);
				}
				else if (localName == BookmarkStart.b("", 19))
				{
					ReadTagContent(reader, tag);
				}
				else if (localName == BookmarkStart.b("", 15))
				{
					ReadCharacterFormat(reader, tag.BreakCharacterFormat);
				}
			}
			// Moves past whatever node a handler left the reader on, so the loop always advances.
			reader.Read();
		}
	}

	private void ReadImportedContent(XmlReader reader, DocumentObjectCollection items)
	{
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		Stream stream = null;
		string path = string.Empty;
		string elementName = reader.LocalName;
		if (reader.LocalName == BookmarkStart.b("", 7))
		{
			string id = reader.GetAttribute(BookmarkStart.b("", 7), attributeNames[BookmarkStart.b("", 7)]);
			// A mapped id yields the part path from the entry's value; an unmapped id is used as
			// the path itself.
			if (GetFieldEntryMap().ContainsKey(id))
			{
				DictionaryEntry entry = GetFieldEntryMap()[id];
				path = entry.Value.ToString();
				stream = ResolveStream(path);
			}
			else
			{
				path = id;
				stream = ResolveStream(id);
			}
		}
		// Consumes up to the closing element before any early return, so the caller resumes after
		// this element even when no stream is found.
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.LocalName != elementName)
			{
				reader.Read();
			}
		}
		if (stream == null)
		{
			return;
		}
		// For "parts/chunk.DOCX" this gives "docx". With no dot, LastIndexOf returns -1, so the
		// whole lowercased path is compared.
		string extension = path.Substring(path.LastIndexOf('.') + 1).ToLower();
		// Rewinds the stream in case the part was read before.
		stream.Position = 0L;
		Document importedDocument = new Document();
		if (extension == BookmarkStart.b("", 9))
		{
			importedDocument.LoadFromStream(stream, FileFormat.Docx);
		}
		else if (extension == BookmarkStart.b("", 18))
		{
			importedDocument.LoadFromStream(stream, FileFormat.Doc);
		}
		else if (extension == BookmarkStart.b("", 27))
		{
			importedDocument.LoadFromStream(stream, FileFormat.Rtf);
		}
		else if (extension == BookmarkStart.b("", 3) || extension == BookmarkStart.b("", 7))
		{
			importedDocument.LoadFromStream(stream, FileFormat.Html);
		}
		if (importedDocument.Sections.Count > 0)
		{
			// The static flag stays set only while the imported items are cloned.
			Document.IsCloneParagraphCheckFormat = true;
			foreach (Section section in importedDocument.Sections)
			{
				foreach (DocumentObject obj in section.Body.Items)
				{
					Paragraph paragraph = obj as Paragraph;
					// A paragraph collection receives each paragraph's children flattened. A body
					// region collection receives whole objects. Anything else goes to the target
					// document's last section.
					if (items is ParagraphItemCollection && paragraph != null)
					{
						foreach (DocumentObject item in paragraph.Items)
						{
							items.Add(item.Clone());
						}
					}
					else if (items is BodyRegionCollection)
					{
						items.Add(obj.Clone());
					}
					else
					{
						document.LastSection.Body.Items.Add(obj.Clone());
					}
				}
			}
			Document.IsCloneParagraphCheckFormat = false;
		}
		importedDocument.Close();
		stream.Dispose();
	}

	private Stream ResolveStream(string path)
	{
		if (path.Contains(BookmarkStart.b("", 28)))
		{
			// Splits at the last '/': "a/b/c.docx" gives folder "a/b/" and name "c.docx".
			string folder = path.Substring(0, path.LastIndexOf('/') + 1);
			string name = path.Substring(path.LastIndexOf('/') + 1);
			StreamHolder part = GetPackagePart(folder, name);
			if (part == null)
			{
				return null;
			}
			return part.BaseStream();
		}
		// A path without the marker is looked up as a name inside the folder that the marker
		// names.
		StreamHolder holder = GetPackagePart(BookmarkStart.b("", 28), path);
		if (holder == null)
		{
			return null;
		}
		return holder.BaseStream();
	}

	private void ReadCharacterFormat(XmlReader reader, CharacterFormat format)
	{
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string elementName = reader.LocalName;
		reader.Read();
		SkipToElement(reader);
		// Same walk as ReadTagProperties, but it also stops at end of input and calls
		// SkipToElement after every step.
		while (reader.LocalName != elementName && !reader.EOF)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				SkipToElement(reader);
				continue;
			}
			string localName = reader.LocalName;
			if (localName != null && localName == BookmarkStart.b("", 15))
			{
				ReadRunProperties(reader, format);
			}
			reader.Read();
			SkipToElement(reader);
		}
	}

	private void ReadTagContent(XmlReader reader, StructureDocumentTag tag)
	{
		ReadDocumentElement(reader, tag);
	}
}
