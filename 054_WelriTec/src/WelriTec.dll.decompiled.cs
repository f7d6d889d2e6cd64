/*
 * Writes document metadata as XML parts of an archive, and turns list and tab settings into export
 * names or numeric ids. WriteCustomProperties and WriteBuiltinProperties each rebind the shared
 * namespaceMap and writer fields. Each then writes one element tree into a new MemoryStream,
 * closes the writer and passes the stream to archive.AddPart, so one must finish before the other
 * begins. GetListIndex and RegisterListStyle share nextListId and the nested dictionary from
 * TextRuns(). That dictionary maps a list index to the ids already given to each LFO style name,
 * so asking again for the same pair returns the id given the first time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentExporter : IDisposable
{
	/// <summary>
	/// Writes one root element, then one child element per valid custom property carrying its name
	/// and a running id, with a typed value element inside.
	/// </summary>
	private void WriteCustomProperties()
	{
		int key = 15;
		namespaceMap = document.DocxNameSpace.GetNamespaces()["ds"];
		MemoryStream memoryStream = new MemoryStream();
		writer = CreateWriter(memoryStream);
		CustomDocumentProperties customDocumentProperties = document.CustomDocumentProperties;
		writer.WriteStartElement(BookmarkStart.DecodeString("", key), namespaceMap["ds"]);
		writer.WriteAttributeString(BookmarkStart.DecodeString("", key), BookmarkStart.DecodeString("", key), (string)null, namespaceMap["ds"]);
		// The id is increased before it is written, so the first written property gets 2 and the
		// second gets 3; skipped properties use up no id.
		int propertyId = 1;
		string text = string.Empty;
		if (customDocumentProperties != null)
		{
			foreach (string propertyName in customDocumentProperties.CustomHash.Keys)
			{
				text = propertyName;
				// A property that fails PropertyValueChecker.IsValid is left out entirely: it gets
				// no element and no id.
				if (!PropertyValueChecker.IsValid(customDocumentProperties.CustomHash[text]))
				{
					continue;
				}
				writer.WriteStartElement(BookmarkStart.DecodeString("", key));
				writer.WriteAttributeString(BookmarkStart.DecodeString("", key), BookmarkStart.DecodeString("", key));
				string name = string.Empty;
				name = propertyName;
				writer.WriteAttributeString(BookmarkStart.DecodeString("", key), name);
				propertyId++;
				writer.WriteAttributeString(BookmarkStart.DecodeString("", key), propertyId.ToString());
				DocumentProperty property = customDocumentProperties.GetProperty(propertyName);
				Spire.CompoundFile.Doc.PropertyType propertyType = property.PropertyType;
				// Each listed type gets its own value element; a type not listed here still gets a
				// property element, but with no value inside it.
				switch (propertyType)
				{
				case Spire.CompoundFile.Doc.PropertyType.Int:
					writer.WriteStartElement(BookmarkStart.DecodeString("", key), namespaceMap["ds"]);
					writer.WriteString(XmlConvert.ToString(property.Integer));
					writer.WriteEndElement();
					break;
				case Spire.CompoundFile.Doc.PropertyType.AsciiString:
					writer.WriteStartElement(BookmarkStart.DecodeString("", key), namespaceMap["ds"]);
					// Text values pass through ToXmlName, so characters that are not valid in a
					// name token end up escaped.
					writer.WriteString(ToXmlName(property.Text));
					writer.WriteEndElement();
					break;
				case Spire.CompoundFile.Doc.PropertyType.String:
					writer.WriteStartElement(BookmarkStart.DecodeString("", key), namespaceMap["ds"]);
					writer.WriteString(ToXmlName(property.Text));
					writer.WriteEndElement();
					break;
				case Spire.CompoundFile.Doc.PropertyType.DateTime:
				{
					writer.WriteStartElement(BookmarkStart.DecodeString("", key), namespaceMap["ds"]);
					string value = string.Empty;
					// Dates are written through XmlConvert in UTC mode, so the stored text does
					// not depend on the local time zone.
					value = XmlConvert.ToString(property.ToDateTime(), XmlDateTimeSerializationMode.Utc);
					writer.WriteString(value);
					writer.WriteEndElement();
					break;
				}
				case Spire.CompoundFile.Doc.PropertyType.Int32:
					writer.WriteStartElement(BookmarkStart.DecodeString("", key), namespaceMap["ds"]);
					writer.WriteString(XmlConvert.ToString(property.Int32));
					writer.WriteEndElement();
					break;
				case Spire.CompoundFile.Doc.PropertyType.Double:
					writer.WriteStartElement(BookmarkStart.DecodeString("", key), namespaceMap["ds"]);
					writer.WriteString(XmlConvert.ToString(property.Double));
					writer.WriteEndElement();
					break;
				case Spire.CompoundFile.Doc.PropertyType.Bool:
					writer.WriteStartElement(BookmarkStart.DecodeString("", key), namespaceMap["ds"]);
					writer.WriteString(XmlConvert.ToString(property.Boolean));
					writer.WriteEndElement();
					break;
				}
				// Closes the property element opened at the top of the loop body.
				writer.WriteEndElement();
			}
		}
		// Closes the root element; with no properties object the part holds only the root and its
		// attribute.
		writer.WriteEndElement();
		// Closing the writer before AddPart makes sure all output is in memoryStream when the
		// archive takes it.
		writer.Close();
		archive.AddPart(BookmarkStart.DecodeString("", key), memoryStream, true, FileAttributes.Archive);
	}

	/// <summary>
	/// Returns an empty string for null or empty input; otherwise it encodes with EncodeNmToken and
	/// then applies one fixed string replacement.
	/// </summary>
	private string ToXmlName(string text)
	{
		int key = 10;
		string result;
		if (!string.IsNullOrEmpty(text))
		{
			// EncodeNmToken escapes invalid characters as _xHHHH_ sequences; for example, "a b"
			// becomes "a_x0020_b".
			result = XmlConvert.EncodeNmToken(text);
		}
		else
		{
			// Using an empty string here instead of null keeps the Replace call below from
			// throwing.
			result = string.Empty;
		}
		text = result;
		text = text.Replace(BookmarkStart.DecodeString("", key), BookmarkStart.DecodeString("", key));
		return text;
	}

	/// <summary>
	/// Writes the built-in properties part, leaving out any value that is still at its unset
	/// marker: null for strings, MinValue for numbers and times.
	/// </summary>
	private void WriteBuiltinProperties()
	{
		int key = 14;
		namespaceMap = document.DocxNameSpace.GetNamespaces()["cp"];
		MemoryStream memoryStream = new MemoryStream();
		BuiltinDocumentProperties buiIn = document.BuiltinDocumentProperties;
		writer = CreateWriter(memoryStream);
		writer.WriteStartElement(BookmarkStart.DecodeString("", key), namespaceMap["cp"]);
		writer.WriteAttributeString(BookmarkStart.DecodeString("", key), BookmarkStart.DecodeString("", key), (string)null, namespaceMap["cp"]);
		if (buiIn != null)
		{
			if (buiIn.Template != null)
			{
				writer.WriteStartElement(BookmarkStart.DecodeString("", key));
				writer.WriteString(buiIn.Template);
				writer.WriteEndElement();
			}
			if (buiIn.TotalEditingTime != TimeSpan.MinValue)
			{
				writer.WriteStartElement(BookmarkStart.DecodeString("", key));
				// Editing time is written in minutes and may be fractional; for example, 90
				// seconds gives 1.5.
				writer.WriteString(buiIn.TotalEditingTime.TotalMinutes.ToString());
				writer.WriteEndElement();
			}
			if (buiIn.PageCount != int.MinValue)
			{
				writer.WriteStartElement(BookmarkStart.DecodeString("", key));
				writer.WriteString(buiIn.PageCount.ToString());
				writer.WriteEndElement();
			}
			if (buiIn.WordCount != int.MinValue)
			{
				writer.WriteStartElement(BookmarkStart.DecodeString("", key));
				writer.WriteString(buiIn.WordCount.ToString());
				writer.WriteEndElement();
			}
			if (buiIn.CharCount != int.MinValue)
			{
				writer.WriteStartElement(BookmarkStart.DecodeString("", key));
				writer.WriteString(buiIn.CharCount.ToString());
				writer.WriteEndElement();
			}
			if (buiIn.CharCountWithSpace != int.MinValue)
			{
				writer.WriteStartElement(BookmarkStart.DecodeString("", key));
				writer.WriteString(buiIn.CharCountWithSpace.ToString());
				writer.WriteEndElement();
			}
			if (buiIn.ApplicationName != null)
			{
				writer.WriteStartElement(BookmarkStart.DecodeString("", key));
				writer.WriteString(buiIn.ApplicationName);
				writer.WriteEndElement();
			}
			if (buiIn.DocSecurity != int.MinValue)
			{
				writer.WriteStartElement(BookmarkStart.DecodeString("", key));
				writer.WriteString(buiIn.DocSecurity.ToString());
				writer.WriteEndElement();
			}
			if (buiIn.LinesCount != int.MinValue)
			{
				writer.WriteStartElement(BookmarkStart.DecodeString("", key));
				writer.WriteString(buiIn.LinesCount.ToString());
				writer.WriteEndElement();
			}
			if (buiIn.ParagraphCount != int.MinValue)
			{
				writer.WriteStartElement(BookmarkStart.DecodeString("", key));
				writer.WriteString(buiIn.ParagraphCount.ToString());
				writer.WriteEndElement();
			}
			if (buiIn.Manager != null)
			{
				writer.WriteStartElement(BookmarkStart.DecodeString("", key));
				writer.WriteString(buiIn.Manager);
				writer.WriteEndElement();
			}
			if (buiIn.Company != null)
			{
				writer.WriteStartElement(BookmarkStart.DecodeString("", key));
				writer.WriteString(buiIn.Company);
				writer.WriteEndElement();
			}
			// Written whenever a built-in properties object exists: the text from
			// GetDocumentStatistics() followed by a fixed suffix.
			writer.WriteStartElement(BookmarkStart.DecodeString("", key));
			writer.WriteString(GetDocumentStatistics() + BookmarkStart.DecodeString("", key));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
		writer.Close();
		archive.AddPart(BookmarkStart.DecodeString("", key), memoryStream, true, FileAttributes.Archive);
	}

	/// <summary>
	/// A few fixed name and type pairs are always exported; any other style is exported only when
	/// its StyleDocId is 0.
	/// </summary>
	private bool IsExportableStyle(WelriTec.Documents.Style style)
	{
		int key = 7;
		string name = style.Name;
		if (name == BookmarkStart.DecodeString("", key) && style.StyleType == WelriTec.Documents.StyleType.ParagraphStyle)
		{
			return true;
		}
		if (name == BookmarkStart.DecodeString("", key) && style.StyleType == WelriTec.Documents.StyleType.CharacterStyle)
		{
			return true;
		}
		if ((name == BookmarkStart.DecodeString("", key) || name == BookmarkStart.DecodeString("", key)) && style.StyleType == WelriTec.Documents.StyleType.TableStyle)
		{
			return true;
		}
		// This case tests TypeCode, unlike the earlier cases, which test StyleType.
		if (name == BookmarkStart.DecodeString("", key) && style.TypeCode == WelriTec.Core.Biff_Records.WordStyleType.ListStyle)
		{
			return true;
		}
		return style.StyleDocId == 0;
	}

	/// <summary>
	/// Maps a tab leader to its export name; any value not listed returns the default name.
	/// </summary>
	private string GetTabLeaderName(WelriTec.Documents.TabLeader tabLeader)
	{
		int key = 2;
		switch (tabLeader)
		{
		case WelriTec.Documents.TabLeader.Dotted:
			return BookmarkStart.DecodeString("", key);
		case WelriTec.Documents.TabLeader.Hyphenated:
			return BookmarkStart.DecodeString("", key);
		case WelriTec.Documents.TabLeader.Single:
			return BookmarkStart.DecodeString("", key);
		case WelriTec.Documents.TabLeader.Heavy:
			return BookmarkStart.DecodeString("", key);
		case WelriTec.Documents.TabLeader.MiddleDot:
			return BookmarkStart.DecodeString("", key);
		default:
			return BookmarkStart.DecodeString("", key);
		}
	}

	/// <summary>
	/// Maps a tab alignment to its export name; any value not listed returns the default name.
	/// </summary>
	private string GetTabJustificationName(WelriTec.Documents.TabJustification tabJustification)
	{
		int key = 2;
		switch (tabJustification)
		{
		case WelriTec.Documents.TabJustification.Left:
			return BookmarkStart.DecodeString("", key);
		case WelriTec.Documents.TabJustification.Centered:
			return BookmarkStart.DecodeString("", key);
		case WelriTec.Documents.TabJustification.Right:
			return BookmarkStart.DecodeString("", key);
		case WelriTec.Documents.TabJustification.Decimal:
			return BookmarkStart.DecodeString("", key);
		case WelriTec.Documents.TabJustification.Bar:
			return BookmarkStart.DecodeString("", key);
		case WelriTec.Documents.TabJustification.List:
			return BookmarkStart.DecodeString("", key);
		default:
			return BookmarkStart.DecodeString("", key);
		}
	}

	/// <summary>
	/// Returns a list id. Without an LFO style name the result is the 1-based position of the
	/// matching list style. With one, the result is an id kept per list index and style name,
	/// issued above the range of plain list ids.
	/// </summary>
	internal int GetListIndex(ListFormat listFormat)
	{
		int index = 0;
		if (listFormat.LFOStyleName == string.Empty || listFormat.CurrentListStyle.Name != string.Empty)
		{
			// The index becomes the position of the style whose name equals CustomStyleName; if
			// none matches, it ends up equal to the number of list styles.
			foreach (ListStyle listStyle in listFormat.Document.ListStyles)
			{
				if (listStyle.Name == listFormat.CustomStyleName)
				{
					break;
				}
				index++;
			}
		}
		if (listFormat.LFOStyleName == null)
		{
			// Converts the 0-based position into a 1-based id; for example, the third style gives
			// 3.
			index++;
			return index;
		}
		if (nextListId == 0)
		{
			// Set only once, so LFO ids start just past the plain ids; with 3 list styles, the
			// first LFO id is 4.
			nextListId = listFormat.Document.ListStyles.Count + 1;
		}
		if (!TextRuns().ContainsKey(index))
		{
			index = RegisterListStyle(index, listFormat.LFOStyleName);
			return index;
		}
		Dictionary<int, string> dictionary = TextRuns()[index];
		bool found = false;
		// Reuses the id already stored for this LFO style name, so the same name under the same
		// index always maps to one id.
		foreach (int current in dictionary.Keys)
		{
			if (dictionary[current] == listFormat.LFOStyleName)
			{
				index = current;
				found = true;
				break;
			}
		}
		if (!found)
		{
			index = RegisterListStyle(index, listFormat.LFOStyleName);
		}
		return index;
	}

	/// <summary>
	/// Creates the inner dictionary when first needed, stores the next id against the style name,
	/// and returns that id before advancing the counter.
	/// </summary>
	private int RegisterListStyle(int listIndex, string styleName)
	{
		if (!TextRuns().ContainsKey(listIndex))
		{
			TextRuns().Add(listIndex, new Dictionary<int, string>());
		}
		TextRuns()[listIndex].Add(nextListId, styleName);
		int result = nextListId;
		// Advancing after every registration keeps ids unique across all list indices, so the Add
		// above never meets a duplicate key.
		nextListId++;
		return result;
	}
}
