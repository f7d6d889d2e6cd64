/*
 * Writes header and footer bodies, and the data registered under their names, into the archive as
 * in-memory XML streams, and copies the package parts that key lists in the tree point to.
 * WriteHeaderFooter sets up a writer over a MemoryStream, declares the structure tags, writes the
 * body regions and stores the stream in the archive, then calls WriteNamedPart for the related
 * part. The writer and namespaceMap fields are shared and replaced for each part, so one part must
 * be written and closed before the next begins. ProcessBody, ProcessFootnotes and ProcessHeaders
 * run ProcessPart, ProcessParts, ReadEntries, ReplaceInParts and RegisterReplacement in that
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentExporter : IDisposable
{
	/// <summary>
	///  Get a paragraph from a table
	/// </summary>
	/// <remarks>
	///  Returns the first paragraph of the table's cells, or adds one to the first cell
	/// </remarks>
	Paragraph FindTableParagraph(Table table)
	{
		// Rows, then cells, then cell items are searched in order, so the first paragraph in
		// reading order is returned; regions that are not paragraphs are skipped and not searched
		// inside.
		foreach (TableRow Tablerow in table.Rows)
			foreach (TableCell Tablecell in Tablerow.Cells)
				foreach (BodyRegion BodyRegion in Tablecell.Items)
					if (BodyRegion is Paragraph)
					{
						Paragraph paragraph = (Paragraph)BodyRegion;
						return paragraph;//return the first paragraph
					}
		// When no cell holds a paragraph, a new one is added to the first cell of the first row,
		// which changes the table; this requires that row to have a cell, and a table with no rows
		// gives null.
		if (table.Rows.Count > 0)
		{
			return table.Rows[0].Cells[0].AddParagraph();
		}
		return null;
	}
	/// <summary>
	/// Write a header or footer part and its related part
	/// </summary>
	void WriteHeaderFooter(HeaderFooter headerfooter, String XmlPath, String XmlName, string NsTag)
	{
		// WriteNamedPart reassigns both namespaceMap and writer, so it runs only after this part's
		// writer has been written and closed.
		namespaceMap = document.DocxNameSpace.XmlNameSpace()[BookmarkStart.b("", 9)];
		MemoryStream mmstream = new MemoryStream();
		this.writer = CreateWriter(mmstream);
		writer.AddStrucTag1("headerfooter", "headerfooter", namespaceMap[BookmarkStart.b("", 9)]);
		writer.AddStrucTag2("HFParent", "HFParent", null, namespaceMap[BookmarkStart.b("", 9)]);
		writer.AddStrucTag2("HFBase", "HFBase", null, namespaceMap[BookmarkStart.b("", 9)]);
		writer.AddStrucTag2("paragraph", "paragraph", null, namespaceMap[BookmarkStart.b("", 9)]);
		writer.AddStrucTag2("paragraphFormat", "paragraphFormat", null, namespaceMap[BookmarkStart.b("", 9)]);
		writer.AddStrucTag2("cellFormat", "cellFormat", null, namespaceMap[BookmarkStart.b("", 9)]);
		writer.AddStrucTag2("indentationBetweenColumns", "indentationBetweenColumns", null, namespaceMap[BookmarkStart.b("", 9)]);
		writer.AddStrucTag2("tab", "tab", null, namespaceMap[BookmarkStart.b("", 9)]);
		writer.AddStrucTag2("tabs", "tabs", null, namespaceMap[BookmarkStart.b("", 9)]);
		writer.AddStrucTag2("section", "section", null, namespaceMap[BookmarkStart.b("", 9)]);
		writer.AddStrucTag2("sectionFormat", "sectionFormat", null, namespaceMap[BookmarkStart.b("", 9)]);
		writer.AddStrucTag2("textRange", "textRange", null, namespaceMap[BookmarkStart.b("", 9)]);
		writer.AddStrucTag2("textRangeFormat", "textRangeFormat", null, namespaceMap[BookmarkStart.b("", 9)]);
		WriteBodyRegions(headerfooter.Items, true);
		writer.Write();
		writer.Close();
		// The stream is stored under XmlName; XmlPath then becomes the lookup key and NsTag the
		// archive name of the related part.
		archive.AddFileToByteDictionary(XmlName, mmstream, false, FileAttributes.Archive);
		WriteNamedPart(XmlPath, NsTag);
	}
	/// <summary>
	///  Write the part that holds the entries registered under a name
	/// </summary>
	void WriteNamedPart(string xmlName, string NsTag)
	{
		// A related part is produced only when states or attributes exist for the name; values,
		// streams or entries alone write nothing. When it is produced, the sections follow a fixed
		// order: states, attributes, values, fonts, entries.
		bool hasStates = NestedStates().ContainsKey(xmlName);
		bool hasAttributes = NestedAttributes().ContainsKey(xmlName);
		bool hasValues = NestedValues().ContainsKey(xmlName);
		if (hasStates || hasAttributes)
		{
			namespaceMap = document.DocxNameSpace.XmlNameSpace()[BookmarkStart.b("", 15)];
			MemoryStream mmstream = new MemoryStream();
			writer = CreateWriter(mmstream);
			writer.AddRootTag(BookmarkStart.b("", 15), namespaceMap[BookmarkStart.b("", 15)]);
			if (hasStates)
			{
				WriteContentParts(mmstream, NestedStates()[xmlName]);
			}
			if (hasAttributes)
			{
				WriteEntries(mmstream, NestedAttributes()[xmlName]);
			}
			if (hasValues)
			{
				WriteContentParts(mmstream, NestedValues()[xmlName]);
			}
			if (NestedStreams().ContainsKey(xmlName))
			{
				WriteEmbeddedFonts(NestedStreams()[xmlName]);
			}
			if (NestedEntries().ContainsKey(xmlName))
			{
				WriteEntries(mmstream, NestedEntries()[xmlName]);
			}
			writer.Write();
			writer.Close();
			archive.AddFileToByteDictionary(NsTag, mmstream, false, FileAttributes.Archive);
		}
	}
	/// <summary>
	///  Write each entry of the dictionary to the stream
	/// </summary>
	void WriteEntries(MemoryStream mmstream, Dictionary<string, DictionaryEntry> RngsList)
	{
		// The outer key is the property key, and the inner entry holds the id and the value; a
		// non-string in either throws InvalidCastException.
		foreach (KeyValuePair<string, DictionaryEntry> item in RngsList)
		{
			String Key = item.Key;
			DictionaryEntry entry = item.Value;
			string id = (string)entry.Key;
			string value = (string)entry.Value;
			WriteSanitizedProperty(mmstream, Key, id, value);
		}
	}
	/// <summary>
	/// Check whether the paragraph holds only a page field.
	/// </summary>
	bool IsPageFieldParagraph(BodyRegion chil)
	{
		// Tables and structure document tags never count as page-field paragraphs.
		bool back = false;
		if (chil is Table || chil is StructureDocumentTag)
		{
			return back;
		}
		Paragraph para = chil as Paragraph;
		// Between one and four items qualify when the first is a page field and the last is a
		// field end mark. For example, field, text, separator and end (four items) returns true,
		// while five items returns false.
		if (para.Items.Count > 0 && para.Items.Count <= 4)
		{
			Field field = para.Items[0] as Field;
			FieldMark fieldMark = para.Items[para.Items.Count - 1] as FieldMark;
			if (field != null && fieldMark != null
				&& field.Type == FieldType.FieldPage
				&& fieldMark.Type == FieldMarkType.FieldEnd)
			{
				back = true;
			}
		}
		return back;
	}
	void ProcessBody(DirectoryTree tree)
	{
		// The three Process methods differ only in the folder name they pass to ProcessPart.
		ProcessPart(tree, BookmarkStart.b("調ⴍᨏ⍑㹓㕕Ⱇⱙ㍛猝⅟㡡㭣舥⠧㩩⵫Ⅳ㑯⵱≳㙵㩷㹹㡻", 15));
	}
	void ProcessFootnotes(DirectoryTree tree)
	{
		ProcessPart(tree, BookmarkStart.b("調İ⹋⭍⹏㽑㩓ⱕ≗⥙ⵛ㍝≟㡡㍣Ⅵ⼧Ⱪじ₭ⵯ㙱㥳⠵⵷≹㝻", 7));
	}
	void ProcessHeaders(DirectoryTree tree)
	{
		ProcessPart(tree, BookmarkStart.b("調⤍⩏㉑㉓ⱕ⼗ⵙ㙛⠝≟␡ⵣ≥㭧奩⽫⵭えㅱひ≳㕵⍷㬹≻㉽", 5));
	}
	/// <summary>
	///  Write the entries of a folder and process the parts it lists
	/// </summary>
	void ProcessPart(DirectoryTree tree, string folderName)
	{
		// A null tree or a missing folder ends the call quietly; the folder's entries are written
		// before the count check, so an empty folder is still written.
		if (tree == null)
			return;
		VirtualFolder folder = tree.FindFolder(folderName);
		if (folder == null)
			return;
		WriteEntries(folder, BookmarkStart.b("", 1));
		if (folder.Entries().Count <= 0)
			return;
		ProcessParts(tree, folder);
	}
	/// <summary>
	///  Read the key lists of the folder's entries and copy the parts they name
	/// </summary>
	void ProcessParts(DirectoryTree tree, VirtualFolder folder)
	{
		XmlReader reader = null;
		Dictionary<string, DictionaryEntry> dic = null;
		foreach (string item in folder.Entries().Keys)
		{
			PackagePart2 value = folder.Entries()[item];
			// Entries with no stream or an empty one are skipped, and the position is reset to 0
			// so reading always starts at the beginning.
			if (value.GetStream() == null)
				continue;
			if (value.GetStream().Length <= 0)
				continue;
			value.GetStream().Position = 0;
			reader = XmlReader.Create(value.GetStream());
			// Each entry gets its own dictionary, so equal keys in different entries do not
			// collide.
			dic = new Dictionary<string, DictionaryEntry>();
			ReadEntries(reader, dic);
			if (dic.Count > 0)
				ReplaceInParts(tree, dic);
		}
	}
	/// <summary>
	///  Copy the parts named by the entries to the archive
	/// </summary>
	void ReplaceInParts(DirectoryTree tree, Dictionary<String, DictionaryEntry> dic)
	{
		PackagePart part = null;
		// Only the values are used. A target is copied only if the tree holds it and the archive
		// does not yet have it, so each part is added once.
		foreach (DictionaryEntry item in dic.Values)
		{
			string strId = (string)item.Key;
			string target = (string)item.Value;
			if (target.IndexOf(BookmarkStart.b("", 5)) == -1)
			{
				target = target.Replace(BookmarkStart.b("", 5), BookmarkStart.b("", 5));
				part = tree.FindPage(target);
				if (part != null && archive.IndexOfFile(target) < 0)
				{
					archive.AddFileToByteDictionary(target, part.GetStream() as MemoryStream, false, FileAttributes.Archive);
					// The first character of the extension is dropped and the rest lowercased, so
					// the comparison in RegisterReplacement ignores case.
					string extension = Path.GetExtension(target);
					if (!string.IsNullOrEmpty(extension) && extension.StartsWith(BookmarkStart.b("", 5)))
					{
						extension = extension.Substring(1);
						RegisterReplacement(extension.ToLower(), strId);
					}
				}
				if (target.IndexOf(BookmarkStart.b("", 5)) != -1)
				{
					isBreak = true;
					entryCount++;
				}
			}
		}
	}
	/// <summary>
	/// Register the replacement for a part name
	/// </summary>
	void RegisterReplacement(string idToTag, string strRelId)
	{
		// Guards run in order: the tag must equal one fixed name, a fixed key must be absent, and
		// the id must contain a fixed text. Only after all three pass is the tag added as a key.
		if (idToTag == null)
			return;
		if (idToTag != BookmarkStart.b("在まⰯ㑱㩳ぅ", 2))
			return;
		if (Substitutions().ContainsKey(BookmarkStart.b("ↅⵇ⡉≋", 2)))
			return;
		if (!strRelId.Contains(BookmarkStart.b("㍗ⱙある", 2)))
			return;
		Substitutions().Add(idToTag, BookmarkStart.b("㍗ⱙある", 2));
	}
	/// <summary>
	///  Read the entries of a key list into the dictionary
	/// </summary>
	void ReadEntries(XmlReader reader, Dictionary<string, DictionaryEntry> dic)
	{
		// If the root element is not the expected list, its content is consumed and nothing is
		// added.
		reader.MoveToContent();
		if (reader.LocalName != BookmarkStart.b("", 5))
		{
			reader.ReadInnerXml();
			return;
		}
		string key = null;
		string value = null;
		string id = null;
		// Each Read moves one node; a node adds an entry only when all three attributes are
		// present, and a repeated key makes Dictionary.Add throw ArgumentException.
		do
		{
			reader.Read();
			key = reader.GetAttribute(BookmarkStart.b("", 5));
			value = reader.GetAttribute(BookmarkStart.b("", 5));
			id = reader.GetAttribute(BookmarkStart.b("", 5));
			if (key != null && value != null && id != null)
			{
				DictionaryEntry entry = new DictionaryEntry(id, value);
				dic.Add(key, entry);
			}
		}
		while (reader.LocalName != BookmarkStart.b("", 5));
	}
	/// <summary>
	/// The whole tree is written as one folder, with a null name.
	/// </summary>
	void ProcessDocument(DirectoryTree tree)
	{
		if (tree == null)
			return;
		WriteEntries((VirtualFolder)tree, (string)null);
	}
}
