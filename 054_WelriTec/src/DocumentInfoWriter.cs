/*
 * Writes a document's metadata as one markup part through a MarkupWriter2 that the
 * DocumentContext2 creates. WriteDocumentInfo registers a set of namespaces, writes a table block
 * and opens a root element. It then fills that element with the built-in properties followed by
 * the custom properties, and closes the element and the writer. Built-in text values that are
 * optional are written only when StringHelper.HasText accepts them. Custom properties are
 * converted to strings according to their value type. Because the writer is closed at the end,
 * each instance produces a single part.
 */
using System;
using System.IO;
using System.Text;
using WelriTec;

internal class DocumentInfoWriter
{
	/// <summary>
	/// Created once in the constructor and closed by WriteDocumentInfo, so it is not usable after
	/// that call.
	/// </summary>
	private readonly MarkupWriter2 writer;
	private readonly DocumentContext2 context;

	internal DocumentInfoWriter(DocumentContext2 context)
	{
		this.context = context;
		this.writer = context.CreateWriter(BookmarkStart.GetString("", 17));
	}

	internal void WriteDocumentInfo()
	{
		// The namespaces are registered before any element is started, so they are in place when
		// the root element is opened.
		this.writer.GetNamespaces().AddNamespace(BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18));
		this.writer.GetNamespaces().AddNamespace(BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18));
		this.writer.GetNamespaces().AddNamespace(BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18));
		this.writer.GetNamespaces().AddNamespace(BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18));
		this.writer.GetNamespaces().AddNamespace(BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18));
		this.writer.GetNamespaces().AddNamespace(BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18));
		this.writer.GetNamespaces().AddNamespace(BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18));
		this.writer.GetNamespaces().AddNamespace(BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18));
		this.writer.GetNamespaces().AddNamespace(BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18));
		this.writer.GetNamespaces().AddNamespace(BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18));
		this.writer.GetNamespaces().AddNamespace(BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18));
		this.writer.GetNamespaces().AddNamespace(BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18));
		this.writer.GetNamespaces().AddNamespace(BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18));
		this.writer.GetNamespaces().AddNamespace(BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18));
		this.writer.GetNamespaces().AddNamespace(BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18));
		this.writer.GetNamespaces().AddNamespace(BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18));
		this.writer.GetNamespaces().AddNamespace(BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18));
		this.writer.GetNamespaces().AddNamespace(BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18));
		this.writer.GetNamespaces().AddNamespace(BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18));
		this.writer.GetNamespaces().AddNamespace(BookmarkStart.GetString("", 18), BookmarkStart.GetString("", 18));
		this.writer.WriteTableBlock();
		this.writer.WriteStartElement(BookmarkStart.GetString("", 18));
		// Built-in properties come before custom ones, and both sit inside the single root element
		// that is opened above.
		this.WriteBuiltinProperties();
		this.WriteCustomProperties();
		this.writer.WriteEndElement(BookmarkStart.GetString("", 18));
		this.writer.Close();
	}

	private void WriteBuiltinProperties()
	{
		BuiltinDocumentProperties builtinDocumentProperties = this.context.GetDocument().BuiltinDocumentProperties;
		// The options select which of two fixed values goes into the first element.
		if (this.context.GetOptions().IsEnabled())
		{
			this.writer.WriteElementString(BookmarkStart.GetString("", 14), BookmarkStart.GetString("", 14));
		}
		else
		{
			this.writer.WriteElementString(BookmarkStart.GetString("", 14), BookmarkStart.GetString("", 14));
		}
		// Title, Author and LastAuthor are written even when empty. Comments, Subject and Keywords
		// are skipped unless they have text.
		this.writer.WriteElementString(BookmarkStart.GetString("", 14), builtinDocumentProperties.Title);
		if (StringHelper.HasText(builtinDocumentProperties.Comments))
		{
			this.writer.WriteElementString(BookmarkStart.GetString("", 14), builtinDocumentProperties.Comments);
		}
		if (StringHelper.HasText(builtinDocumentProperties.Subject))
		{
			this.writer.WriteElementString(BookmarkStart.GetString("", 14), builtinDocumentProperties.Subject);
		}
		if (StringHelper.HasText(builtinDocumentProperties.Keywords))
		{
			// Splits only on commas, with no trimming. For example, "a, b,,c" gives the four
			// elements "a", " b", "" and "c".
			string[] array = builtinDocumentProperties.Keywords.Split(',');
			for (int i = 0; i < array.Length; i++)
			{
				this.writer.WriteElementString(BookmarkStart.GetString("", 14), array[i]);
			}
		}
		this.writer.WriteElementString(BookmarkStart.GetString("", 14), builtinDocumentProperties.Author);
		// The dates are read through a second lookup of the same document's
		// BuiltinDocumentProperties.
		BuiltinDocumentProperties currentProperties = this.context.GetDocument().BuiltinDocumentProperties;
		this.writer.WriteElementString(BookmarkStart.GetString("", 14), ValueConverter2.FormatDateShort(currentProperties.CreateDate));
		this.writer.WriteElementString(BookmarkStart.GetString("", 14), builtinDocumentProperties.LastAuthor);
		this.writer.WriteElementString(BookmarkStart.GetString("", 14), ValueConverter2.FormatDateShort(currentProperties.LastSaveDate));
		this.writer.WriteElementString(BookmarkStart.GetString("", 14), ValueConverter2.FormatDateShort(currentProperties.LastPrinted));
		// The comparison uses the file name without its extension, lower-cased. For example, a
		// template path "C:\T\Report.dotx" is compared as "report", and a match suppresses the
		// output.
		if (StringHelper.HasText(builtinDocumentProperties.Template) && Path.GetFileNameWithoutExtension(builtinDocumentProperties.Template).ToLower() != BookmarkStart.GetString("", 14))
		{
			MarkupWriter2 markupWriter = this.writer;
			string text = BookmarkStart.GetString("", 14);
			// Four values alternate between fixed strings and the template path, which goes in the
			// second slot.
			object[] templateValues = new object[4];
			templateValues[0] = BookmarkStart.GetString("", 14);
			templateValues[1] = builtinDocumentProperties.Template;
			templateValues[2] = BookmarkStart.GetString("", 14);
			templateValues[3] = BookmarkStart.GetString("", 14);
			markupWriter.WriteProperties(text, templateValues);
		}
		this.writer.WriteElementString(BookmarkStart.GetString("", 14), builtinDocumentProperties.RevisionNumber);
		// The cast truncates the editing time to whole minutes, so 90.7 minutes becomes 90.
		string editingTime = DocumentInfoWriter.FormatEditingTime((int)builtinDocumentProperties.TotalEditingTime.TotalMinutes);
		if (StringHelper.HasText(editingTime))
		{
			this.writer.WriteElementString(BookmarkStart.GetString("", 14), editingTime);
		}
		MarkupWriter2 spr = this.writer;
		string text2 = BookmarkStart.GetString("", 14);
		// Twelve slots alternate between a fixed string and a count. The counts go in this order:
		// pages, paragraphs, lines, words, characters with spaces, and characters.
		object[] array2 = new object[12];
		array2[0] = BookmarkStart.GetString("", 14);
		array2[1] = builtinDocumentProperties.PageCount;
		array2[2] = BookmarkStart.GetString("", 14);
		array2[3] = builtinDocumentProperties.ParagraphCount;
		array2[4] = BookmarkStart.GetString("", 14);
		array2[5] = builtinDocumentProperties.LinesCount;
		array2[6] = BookmarkStart.GetString("", 14);
		array2[7] = builtinDocumentProperties.WordCount;
		array2[8] = BookmarkStart.GetString("", 14);
		array2[9] = builtinDocumentProperties.CharCountWithSpace;
		array2[10] = BookmarkStart.GetString("", 14);
		array2[11] = builtinDocumentProperties.CharCount;
		spr.WriteProperties(text2, array2);
	}

	/// <summary>
	/// Returns null when minutes is zero or negative, and the caller then writes no element.
	/// Otherwise it splits the total into hours and remaining minutes. For example, 135 gives 2
	/// hours and 15 minutes. When 120 is passed, the minutes part is 0, so minutesText stays empty.
	/// </summary>
	private static string FormatEditingTime(int minutes)
	{
		if (minutes <= 0)
		{
			return null;
		}
		long remainingMinutes = minutes % 60L;
		long hours = minutes / 60L;
		// The days part is never filled, so it is always passed to the final format as an empty
		// string.
		string daysText = "";
		string minutesText = remainingMinutes == 0L ? "" : string.Format(BookmarkStart.GetString("", 0), remainingMinutes);
		string hoursText = hours == 0L ? "" : string.Format(BookmarkStart.GetString("", 0), hours);
		// The pieces are combined in the order hours, minutes, days by one format string.
		return string.Format(BookmarkStart.GetString("", 0), hoursText, minutesText, daysText);
	}

	/// <summary>
	/// Reads the collection through the document on every pass of the loop and writes one element
	/// per property whose type is supported.
	/// </summary>
	private void WriteCustomProperties()
	{
		for (int i = 0; i < this.context.GetDocument().CustomDocumentProperties.Count; i++)
		{
			DocumentProperty customDocProps = this.context.GetDocument().CustomDocumentProperties[i];
			string value;
			switch (customDocProps.ValueType)
			{
			// Each cast assumes that Value matches ValueType. A mismatch throws
			// InvalidCastException and stops the whole write.
			case PropertyValueType.Boolean:
				value = ValueConverter2.FormatBoolean((bool)customDocProps.Value);
				break;
			case PropertyValueType.Date:
				value = ValueConverter2.FormatDateShort((DateTime)customDocProps.Value);
				break;
			case PropertyValueType.Double:
				value = ValueConverter2.FormatDoubleInvariant((double)customDocProps.Value);
				break;
			case PropertyValueType.Int:
				value = ValueConverter2.FormatIntegerInvariant((int)customDocProps.Value);
				break;
			case PropertyValueType.String:
				value = (string)customDocProps.Value;
				break;
			default:
				// Any other value type skips the property entirely, so no empty element is written
				// for it.
				continue;
			}
			string text = DocEnumConverter.GetPropertyValueTypeName(customDocProps.ValueType);
			// Each element carries the property name, then its type name, then the converted value
			// as text.
			this.writer.WriteStartElement(BookmarkStart.GetString("", 10));
			this.writer.WriteStringValue(BookmarkStart.GetString("", 10), customDocProps.Name);
			this.writer.WriteStringValue(BookmarkStart.GetString("", 10), text);
			this.writer.WriteString(value);
			this.writer.WriteEndElement(BookmarkStart.GetString("", 10));
		}
	}
}
