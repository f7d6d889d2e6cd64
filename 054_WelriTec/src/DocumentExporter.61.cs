/*
 * Builds two property parts for the export, each in its own MemoryStream, and hands each finished
 * stream to archive.ᜁ. SaveDocumentProperties and WriteCoreProperties each create a fresh stream,
 * replace the shared writer field and reload namespaceMap, so both fields hold the last part's
 * values afterwards. The helper methods write through that shared writer rather than their stream
 * argument, so they only make sense after one of the two part methods has set it. WriteProperty
 * removes written names from customUiProperties, so calling it before WriteCustomUiProperties
 * keeps those names from being written twice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;

internal partial class DocumentExporter : IDisposable
{
	/// <summary>
	/// Returns without output for a null or empty attributes map; otherwise each entry becomes one
	/// WriteNamedProperty call, key as name and value as format id, in the dictionary's enumeration
	/// order.
	/// </summary>
	private void WriteCustomDocumentProperties(MemoryStream stream)
	{
		if (attributes == null || attributes.Count <= 0)
		{
			return;
		}
		foreach (KeyValuePair<string, string> item in attributes)
		{
			WriteNamedProperty(stream, item.Key, item.Value);
		}
	}

	/// <summary>
	/// Passes remove: false because removing from customUiProperties while enumerating it in this
	/// foreach would throw InvalidOperationException.
	/// </summary>
	private void WriteCustomUiProperties(MemoryStream stream)
	{
		if (customUiProperties == null || customUiProperties.Count <= 0)
		{
			return;
		}
		foreach (KeyValuePair<string, string> item in customUiProperties)
		{
			WriteOrRemoveProperty(stream, item.Key, item.Value, remove: false);
		}
	}

	/// <summary>
	/// Uses remove: true, so the name is dropped from customUiProperties after it is written.
	/// </summary>
	private void WriteProperty(MemoryStream stream, string name, string id)
	{
		WriteOrRemoveProperty(stream, name, id, remove: true);
	}

	/// <summary>
	/// Writes the element and its two attributes first, then does the optional removal; a null
	/// customUiProperties map just skips the removal.
	/// </summary>
	private void WriteOrRemoveProperty(MemoryStream stream, string name, string id, bool remove)
	{
		int num = 10;
		writer.ᜅ(BookmarkStart.b("Bookmark", num));
		writer.ᜂ(BookmarkStart.b("_name", num), name);
		writer.ᜂ(BookmarkStart.b("_id", num), id);
		writer.ᜁ();
		if (remove && customUiProperties != null && customUiProperties.ContainsKey(name))
		{
			customUiProperties.Remove(name);
		}
	}

	/// <summary>
	/// The name gets a prefix and a substring replacement before being written, so name must not be
	/// null.
	/// </summary>
	private void WriteNamedProperty(MemoryStream stream, string name, string formatId)
	{
		int num = 13;
		writer.ᜅ(BookmarkStart.b("Prop", num));
		writer.ᜂ(BookmarkStart.b("_name", num), BookmarkStart.b("DivPrefix", num) + name.Replace(BookmarkStart.b("Space", num), BookmarkStart.b("SplitFlag", num)));
		writer.ᜂ(BookmarkStart.b("_fmtid", num), formatId);
		writer.ᜁ();
	}

	/// <summary>
	/// Writes three entries unconditionally, a fourth only when the document has custom properties,
	/// and a fifth only when CustomUIPartContainer is set, giving three to five entries.
	/// </summary>
	private void SaveDocumentProperties()
	{
		int num = 18;
		namespaceMap = document.DocxNameSpace.ᜃ()[BookmarkStart.b("BuiltInProperties", num)];
		MemoryStream memoryStream = new MemoryStream();
		writer = CreateWriter(memoryStream);
		// Restarts the id sequence so the NextIdName calls below are numbered from the start for
		// this part; their order decides which entry gets which id.
		ResetIdCounter();
		writer.ᜃ(BookmarkStart.b("vt", num), namespaceMap[BookmarkStart.b("vtNs", num)]);
		WriteSanitizedProperty(memoryStream, NextIdName(), BookmarkStart.b("variant", num), BookmarkStart.b("Custom", num));
		WriteSanitizedProperty(memoryStream, NextIdName(), BookmarkStart.b("propertyName", num), BookmarkStart.b("PropertyName", num));
		WriteSanitizedProperty(memoryStream, NextIdName(), BookmarkStart.b("propertyType", num), BookmarkStart.b("PropertyType", num));
		if (document.CustomDocumentProperties != null && document.CustomDocumentProperties.Count > 0)
		{
			WriteSanitizedProperty(memoryStream, NextIdName(), BookmarkStart.b("value", num), BookmarkStart.b("Value", num));
		}
		if (document.CustomUIPartContainer != null)
		{
			WriteSanitizedProperty(memoryStream, NextIdName(), BookmarkStart.b("attributes", num), BookmarkStart.b("Attr", num));
		}
		writer.ᜁ();
		writer.ᜅ();
		// The whole stream goes to the archive once all writer calls above are done; the writer
		// field still refers to this stream's writer afterwards.
		archive.ᜁ(BookmarkStart.b("RgPath", num), memoryStream, false, FileAttributes.Archive);
	}

	/// <summary>
	/// The value passes through four replacements in order and loses every vertical tab character;
	/// Replace runs before the IsNullOrEmpty test, so value must be non-null and that test only
	/// catches an empty string.
	/// </summary>
	private void WriteSanitizedProperty(Stream stream, string name, string formatId, string value)
	{
		int num = 14;
		writer.ᜅ(BookmarkStart.b("attribute", num));
		writer.ᜂ(BookmarkStart.b("_name", num), name);
		writer.ᜂ(BookmarkStart.b("_fmtid", num), formatId);
		writer.ᜂ(BookmarkStart.b("_pid", num), value.Replace(BookmarkStart.b("_lpwstr", num), BookmarkStart.b("_lpstr", num)).Replace('\v'.ToString(), string.Empty).Replace(BookmarkStart.b("_xstr", num), BookmarkStart.b("_bool", num))
			.Replace(BookmarkStart.b("_x000D_", num), BookmarkStart.b("\r", num)));
		if (formatId == BookmarkStart.b("", num) || value.StartsWith(BookmarkStart.b("attribute", num)) || value.StartsWith(BookmarkStart.b("variant", num)) || string.IsNullOrEmpty(value))
		{
			writer.ᜂ(BookmarkStart.b("", num), BookmarkStart.b("", num));
		}
		writer.ᜁ();
	}

	/// <summary>
	/// With null BuiltinDocumentProperties only the fixed namespace declarations are written;
	/// otherwise each property gets its own element only when it is set.
	/// </summary>
	private void WriteCoreProperties()
	{
		int num = 12;
		int revision = 0;
		namespaceMap = document.DocxNameSpace.ᜃ()[BookmarkStart.b("", num)];
		MemoryStream memoryStream = new MemoryStream();
		writer = CreateWriter(memoryStream);
		BuiltinDocumentProperties properties = document.BuiltinDocumentProperties;
		writer.ᜂ(BookmarkStart.b("vt", num), BookmarkStart.b("variant", num), namespaceMap[BookmarkStart.b("vtNs", num)]);
		writer.ᜀ(BookmarkStart.b("FileNameSpace", num), BookmarkStart.b("Path", num), null, namespaceMap[BookmarkStart.b("TxtNs", num)]);
		writer.ᜀ(BookmarkStart.b("GenDate", num), BookmarkStart.b("BookmarkName", num), null, namespaceMap[BookmarkStart.b("VariantNs", num)]);
		writer.ᜀ(BookmarkStart.b("", num), BookmarkStart.b("", num), null, namespaceMap[BookmarkStart.b("", num)]);
		writer.ᜀ(BookmarkStart.b("", num), BookmarkStart.b("", num), null, namespaceMap[BookmarkStart.b("", num)]);
		writer.ᜀ(BookmarkStart.b("", num), BookmarkStart.b("", num), null, namespaceMap[BookmarkStart.b("", num)]);
		if (properties != null)
		{
			// Title, Subject, Author and Category go through ToXmlName, while Keywords, Comments
			// and LastAuthor are written unchanged.
			if (properties.Title != null)
			{
				writer.ᜂ(BookmarkStart.b("Title", num), BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("TitleNs", num)]);
				writer.ᜂ(ToXmlName(properties.Title));
				writer.ᜁ();
			}
			if (properties.Subject != null)
			{
				writer.ᜂ(BookmarkStart.b("Subject", num), BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("TitleNs", num)]);
				writer.ᜂ(ToXmlName(properties.Subject));
				writer.ᜁ();
			}
			if (properties.Author != null)
			{
				writer.ᜂ(BookmarkStart.b("LastAuthor", num), BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("LastAuthorNs", num)]);
				writer.ᜂ(ToXmlName(properties.Author));
				writer.ᜁ();
			}
			if (properties.Keywords != null)
			{
				writer.ᜃ(BookmarkStart.b("Key", num), namespaceMap[BookmarkStart.b("KeyNs", num)]);
				writer.ᜂ(properties.Keywords);
				writer.ᜁ();
			}
			if (properties.Comments != null)
			{
				writer.ᜂ(BookmarkStart.b("Desc", num), BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("DescNs", num)]);
				writer.ᜂ(properties.Comments);
				writer.ᜁ();
			}
			if (properties.LastAuthor != null)
			{
				writer.ᜃ(BookmarkStart.b("Store", num), namespaceMap[BookmarkStart.b("StoreNs", num)]);
				writer.ᜂ(properties.LastAuthor);
				writer.ᜁ();
			}
			// DateTime.MinValue means no print date, so nothing is written; a set date is written
			// in UTC form by XmlConvert.
			if (properties.LastPrinted != DateTime.MinValue)
			{
				writer.ᜃ(BookmarkStart.b("LastTimePrinted", num), namespaceMap[BookmarkStart.b("LastPrintedNs", num)]);
				string printed = XmlConvert.ToString(properties.LastPrinted, XmlDateTimeSerializationMode.Utc);
				writer.ᜂ(printed);
				writer.ᜁ();
			}
			// A present revision defaults to 1 and is replaced by the parsed integer when parsing
			// succeeds. For example, "7" writes 7, while "abc" or "99999999999" throws
			// FormatException or OverflowException, which is swallowed, so 1 is written.
			if (properties.RevisionNumber != null)
			{
				writer.ᜃ(BookmarkStart.b("Rev", num), namespaceMap[BookmarkStart.b("RevNs", num)]);
				revision = 1;
				if (properties.RevisionNumber != BookmarkStart.b("", num))
				{
					try
					{
						revision = int.Parse(properties.RevisionNumber);
					}
					catch
					{
					}
				}
				writer.ᜂ(revision.ToString());
				writer.ᜁ();
			}
			string date = null;
			if (properties.CreateDate != DateTime.Now)
			{
				writer.ᜂ(BookmarkStart.b("CreateTime", num), BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("CreateNs", num)]);
				writer.ᜀ(BookmarkStart.b("RevTime", num), BookmarkStart.b("TypeNs", num), namespaceMap[BookmarkStart.b("TxtNs", num)], BookmarkStart.b("W3CDTF", num));
				date = XmlConvert.ToString(properties.CreateDate, XmlDateTimeSerializationMode.Utc);
				writer.ᜂ(date);
				writer.ᜁ();
			}
			// LastSaveDate only decides whether the element is written; the value written is the
			// current time converted to UTC.
			if (properties.LastSaveDate != DateTime.Now)
			{
				writer.ᜂ(BookmarkStart.b("LastSave", num), BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("LastModifyNs", num)]);
				writer.ᜀ(BookmarkStart.b("Modified", num), BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("TxtNs", num)], BookmarkStart.b("W3CDTF", num));
				date = XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.Utc);
				writer.ᜂ(date);
				writer.ᜁ();
			}
			if (properties.Category != null)
			{
				writer.ᜃ(BookmarkStart.b("Cat", num), namespaceMap[BookmarkStart.b("CatNs", num)]);
				writer.ᜂ(ToXmlName(properties.Category));
				writer.ᜁ();
			}
		}
		// Same closing sequence and archive hand-off as SaveDocumentProperties, so this part
		// replaces the shared writer and stream state the same way.
		writer.ᜁ();
		writer.ᜅ();
		archive.ᜁ(BookmarkStart.b("RgPath", num), memoryStream, false, FileAttributes.Archive);
	}
}
