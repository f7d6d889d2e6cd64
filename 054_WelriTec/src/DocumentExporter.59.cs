/*
 * Builds a relationships listing in memory and stores it in the archive under "_rels/.rels".
 * WritePackage creates a writer over a MemoryStream and writes a fixed run of entries. It adds
 * further entries driven by exporter flags and document settings, then entries for custom XML,
 * glossary and nested parts, headers and footers, and document parts, before handing the stream to
 * the archive. The writer and namespaceMap fields are assigned first, before any Write call.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal partial class DocumentExporter : System.IDisposable
{
	#region Save
	private void WritePackage()
	{
		string bs = "http://www.w3.org/2000/xmlns/";
		// The same URI string bs is used as the map key, as the namespace argument, and as the
		// first argument to most Write calls below.
		namespaceMap = document.DocxNameSpace.ᜃ()[bs];
		MemoryStream ms = new System.IO.MemoryStream();
		writer = CreateWriter(ms);

		writer.ᜃ(bs, namespaceMap[bs]);
		WriteProperty(ms, bs, "Relationships");
		WriteProperty(ms, bs, "Default");
		// These four entries are written if any one of the four conditions holds; short-circuiting
		// means Sections() is called only when containsBitmap is false.
		if (containsBitmap || Sections().Count > 0 || hasEmbeddedField || containsMetaFile)
		{
			WriteProperty(ms, bs, "Textbox");
			WriteProperty(ms, bs, "object");
			WriteProperty(ms, bs, "Arc");
			WriteProperty(ms, bs, "Box");
		}
		if (fontWritten)
			WriteProperty(ms, bs, "VMLShape");
		if (document.IsContainMacro && document.IsMacroEnabled)
			WriteProperty(ms, bs, "vbaProject");
		if (hasEmbeddedField)
			WriteNameIndex(ms);
		WriteCustomUiProperties(ms);
		// Both branches write exactly one of template or document; vbaProject follows only when
		// macros are both enabled and present.
		if (document.IsMacroEnabled)
		{
			if (document.IsSaveTemplate)
				WriteNamedProperty(ms, bs, "template");
			else
				WriteNamedProperty(ms, bs, "document");
			if (document.IsContainMacro)
				WriteNamedProperty(ms, bs, "vbaProject");
		}
		else if (document.IsSaveTemplate)
			WriteNamedProperty(ms, bs, "template");
		else
			WriteNamedProperty(ms, bs, "document");
		if (document.CustomXMLContainer != null)
		{
			foreach (PackagePart cxml in document.CustomXMLContainer.ᜃ().Values)
			{
				// Only parts whose value starts with customXml get an entry; the id prefixes it
				// with rId, so customXml1 becomes rIdcustomXml1.
				if (cxml.ᜂ().StartsWith("customXml"))
				{
					string id = "rId" + cxml.ᜂ(), type = NormalizeTag(cxml.ᜂ());
					WriteNamedProperty(ms, id, type);
				}
			}
		}

		// Glossary parts are written only when saving as a template, and every part is included
		// with no prefix filter.
		if (document.IsSaveTemplate && document.GlossaryContainer != null)
		{
			foreach (KeyValuePair<string, PackagePart> keyValuePair in document.GlossaryContainer.ᜃ())
			{
				PackagePart sid = keyValuePair.Value;

				string id = "rId" + sid.ᜂ();
				string type = NormalizeTagIgnoreCase(sid.ᜂ());
				WriteNamedProperty(ms, id, type);
			}
		}
		if (GetDirty())
			WriteNamedProperty(ms, bs, "pict");
		if (commentsAdded)
			WriteNamedProperty(ms, bs, "Line");
		if (hasSettings)
			WriteNamedProperty(ms, bs, "OleObject");
		if (GetStreaming())
			WriteNamedProperty(ms, bs, "oleObject");
		if (GetCompressed())
			WriteNamedProperty(ms, bs, "imagedata");
		if (GetExported())
			WriteNamedProperty(ms, bs, "drawing");
		if (hasNested)
			WriteEntries(document.DocxPackage, ms);
		if (hasCustomXml)
			WriteNamedProperty(ms, bs, "Shape");
		WriteNamedProperty(ms, bs, "Part1");
		WriteNamedProperty(ms, bs, "Part2");
		WriteNamedProperty(ms, bs, "Part3");
		WriteNamedProperty(ms, bs, "Part4");
		WriteNamedProperty(ms, bs, "Part5");
		if (document.CustomDocumentProperties != null && document.CustomDocumentProperties.Count > 0)
			WriteNamedProperty(ms, bs, "relationship");
		WriteHeadersAndFooters(ms);
		if (isBreak && entryCount > 0)
		{
			string prefix = "rId";
			// The loop is 1-based and inclusive: an entryCount of 3 writes rId1Part, rId2Part and
			// rId3Part, all with the same fixed URI.
			for (int i = 1; i <= entryCount; i++)
			{
				WriteNamedProperty(ms, prefix + i.ToString() + "Part", "https://schemas.microsoft.com/office/2006/relationships");
			}
		}

		WriteDocumentParts(ms);

		WriteCustomDocumentProperties(ms);

		writer.ᜁ();
		writer.ᜅ();
		// The stream is stored only after every entry and both closing writer calls are done.
		archive.ᜁ("_rels/.rels", ms, false, FileAttributes.Archive);
	}
	private void WriteEntries(DirectoryTree rs, MemoryStream ms)
	{
		// This repeats the caller's hasNested test, so calling the method directly with the flag
		// off writes nothing.
		if (hasNested)
		{
			VirtualFolder folder = rs.FindFolder("nested");
			// A package tree with no folder named nested yields no entries rather than an error.
			if (folder == null)
			{
				return;
			}
			foreach (PackagePart sid in folder.Files().Values)
			{
				WriteNamedProperty(ms, "rId" + sid.ᜂ(), NormalizeTag(sid.ᜂ()));
			}
		}
	}

	#endregion
}
