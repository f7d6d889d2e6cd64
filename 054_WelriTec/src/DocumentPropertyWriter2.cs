/*
 * Serializes a document's built-in and custom properties into a single part, using a part writer
 * created once in the constructor and shared by every write method. WriteProperties registers the
 * namespaces, starts the document and a root element, writes the built-in properties and then the
 * custom ones inside that root, and finally closes the writer. Custom properties are turned into
 * text by value type, and types outside the handled set are left out.
 */
using System;
using WelriTec;
using LanvoDex;
using Spire.License;
using System.IO;
using System.Security;
using System.Windows.Forms;
using System.Drawing.Imaging;
using LanvoDex.Security;
using System.Windows;
using System.Drawing.Drawing2D;
using System.Web;

internal class DocumentPropertyWriter2
{
	private readonly ContentWriter2 writer;

	private readonly DocumentContext3 context;

	internal DocumentPropertyWriter2(DocumentContext3 context)
	{
		this.context = context;
		// The writer is created here once, and WriteProperties closes it after the root element
		// ends.
		writer = context.CreatePartWriter("");
	}

	internal void WriteProperties()
	{
		// All namespace registrations happen before WriteStartDocument and before the root element
		// is opened.
		writer.GetNamespaces().Add("", "");
		writer.GetNamespaces().Add("", "");
		writer.GetNamespaces().Add("", "");
		writer.GetNamespaces().Add("", "");
		writer.GetNamespaces().Add("", "");
		writer.GetNamespaces().Add("", "");
		writer.GetNamespaces().Add("", "");
		writer.GetNamespaces().Add("", "");
		writer.GetNamespaces().Add("", "");
		writer.GetNamespaces().Add("", "");
		writer.GetNamespaces().Add("", "");
		writer.GetNamespaces().Add("", "");
		writer.GetNamespaces().Add("", "");
		writer.GetNamespaces().Add("", "");
		writer.GetNamespaces().Add("", "");
		writer.GetNamespaces().Add("", "");
		writer.GetNamespaces().Add("", "");
		writer.GetNamespaces().Add("", "");
		writer.GetNamespaces().Add("", "");
		writer.GetNamespaces().Add("", "");
		writer.WriteStartDocument();
		writer.WriteStartElement("");
		// Built-in properties come before custom ones, and both sit inside the root element opened
		// just above.
		WriteBuiltinProperties();
		WriteCustomProperties();
		writer.WriteEndElement("");
		writer.Close();
	}

	private void WriteBuiltinProperties()
	{
		BuiltinDocumentProperties builtinDocumentProperties = context.GetDocument().BuiltinDocumentProperties;
		// The text of this first element is one of two fixed values, chosen by whether the
		// settings report enabled.
		if (!context.GetSettings().IsEnabled())
		{
			writer.WriteElementText("", "");
		}
		else
		{
			writer.WriteElementText("", "");
		}
		// Title, Author, LastAuthor, the three dates and RevisionNumber are always written, while
		// Comments, Subject and Keywords are written only when non-empty.
		writer.WriteElementText("", builtinDocumentProperties.Title);
		if (Utilities.IsNonEmptyString(builtinDocumentProperties.Comments))
		{
			writer.WriteElementText("", builtinDocumentProperties.Comments);
		}
		if (Utilities.IsNonEmptyString(builtinDocumentProperties.Subject))
		{
			writer.WriteElementText("", builtinDocumentProperties.Subject);
		}
		if (Utilities.IsNonEmptyString(builtinDocumentProperties.Keywords))
		{
			// Each comma-separated piece becomes its own element with no trimming, so "a, b"
			// yields "a" and " b", and ",," yields empty pieces.
			string[] array = builtinDocumentProperties.Keywords.Split(new char[1]
			{
				','
			});
			for (int i = 0; i < array.Length; i++)
			{
				writer.WriteElementText("", array[i]);
			}
		}
		writer.WriteElementText("", builtinDocumentProperties.Author);
		// The same property set is read again from the document, and the three dates come from
		// this second read.
		BuiltinDocumentProperties currentProperties = context.GetDocument().BuiltinDocumentProperties;
		writer.WriteElementText("", NumberParser.FormatDateTime(currentProperties.CreateDate));
		writer.WriteElementText("", builtinDocumentProperties.LastAuthor);
		writer.WriteElementText("", NumberParser.FormatDateTime(currentProperties.LastSaveDate));
		writer.WriteElementText("", NumberParser.FormatDateTime(currentProperties.LastPrinted));
		// Template is written only when it is non-empty and its lowercased file name without
		// extension differs from a fixed comparison string.
		if (Utilities.IsNonEmptyString(builtinDocumentProperties.Template) && Path.GetFileNameWithoutExtension(builtinDocumentProperties.Template).ToLower() != "")
		{
			writer.WriteElementWithAttributes("", new object[4]
			{
				"",
				builtinDocumentProperties.Template,
				"",
				""
			});
		}
		writer.WriteElementText("", builtinDocumentProperties.RevisionNumber);
		// Editing time is truncated to whole minutes, so 90.7 minutes gives 90, and the element is
		// omitted when the result is null.
		string editingTime = FormatEditingTime((int)builtinDocumentProperties.TotalEditingTime.TotalMinutes);
		if (Utilities.IsNonEmptyString(editingTime))
		{
			writer.WriteElementText("", editingTime);
		}
		// All six statistics go into one element as name/value attribute pairs.
		writer.WriteElementWithAttributes("", new object[12]
		{
			"",
			builtinDocumentProperties.PageCount,
			"",
			builtinDocumentProperties.ParagraphCount,
			"",
			builtinDocumentProperties.LinesCount,
			"",
			builtinDocumentProperties.WordCount,
			"",
			builtinDocumentProperties.CharCountWithSpace,
			"",
			builtinDocumentProperties.CharCount
		});
	}

	/// <summary>
	/// Returns null for zero or negative input, otherwise splits the minutes into hours and
	/// leftover minutes (125 gives 2 and 5), and drops any zero part; seconds is fixed at zero, so
	/// its text is always empty.
	/// </summary>
	private static string FormatEditingTime(int totalMinutes)
	{
		if (totalMinutes <= 0)
		{
			return null;
		}
		long seconds = 0L;
		long minutes = totalMinutes % 60;
		long hours = totalMinutes / 60;
		string secondsText = ((seconds == 0L) ? "" : string.Format("", seconds));
		string minutesText = ((minutes != 0) ? string.Format("", minutes) : "");
		string hoursText = ((hours != 0) ? string.Format("", hours) : "");
		return string.Format("", hoursText, minutesText, secondsText);
	}

	private void WriteCustomProperties()
	{
		// Count and the indexer are read from the document again on each iteration.
		for (int i = 0; i < context.GetDocument().CustomDocumentProperties.Count; i++)
		{
			DocumentProperty documentProperty = context.GetDocument().CustomDocumentProperties[i];
			PropertyValueType valueType = documentProperty.ValueType;
			string text;
			switch (valueType)
			{
			case PropertyValueType.String:
				text = (string)documentProperty.Value;
				break;
			case PropertyValueType.Boolean:
				text = NumberParser.FormatBoolean((bool)documentProperty.Value);
				break;
			case PropertyValueType.Date:
				text = NumberParser.FormatDateTime((DateTime)documentProperty.Value);
				break;
			case PropertyValueType.Int:
				text = NumberParser.FormatInt((int)documentProperty.Value);
				break;
			case PropertyValueType.Double:
				text = NumberParser.FormatDouble((double)documentProperty.Value);
				break;
			// A property whose value type is not one of the five handled cases is skipped, and
			// nothing is written for it.
			default:
				continue;
			}
			// Each handled property becomes one element carrying its name and type-name
			// attributes, with the formatted value as text.
			string typeName = DocEnumConverter2.FormatPropertyValueType(documentProperty.ValueType);
			writer.WriteStartElement("");
			writer.WriteAttribute("", documentProperty.Name);
			writer.WriteAttribute("", typeName);
			writer.WriteText(text);
			writer.WriteEndElement("");
		}
	}
}
