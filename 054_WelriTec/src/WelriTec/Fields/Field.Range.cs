// Written from its callers (the docx load DocxReader.AddBookmarks/.ReadRowLayout/.ProcessFields, the page renderer and the
// field result collectors): a field from its kind and code, the items a field spans, the local-link flag of a
// hyperlink, the code text with the codes of the fields nested in it, and the result of a date or time field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using WelriTec.Documents;
using WelriTec.Interface;

namespace WelriTec.Fields
{
	public partial class Field
	{
		private FieldItemRange m_range;

		/// <summary>
		/// A field of kind <paramref name="type" /> with the code <paramref name="code" /> (the callers build a field from its
		/// parts: the ruby EQ field, the .doc field builder).
		/// </summary>
		public Field(IDocument doc, FieldType type, string code)
			: this((Document)doc)
		{
			Type = type;
			Code = code;
		}

		/// <summary>
		/// The items (paragraphs, tables, paragraph items) the readers gather while the field is open (IsFieldRange).
		/// </summary>
		internal FieldItemRange Range
		{
			get
			{
				if (m_range == null)
				{
					m_range = new FieldItemRange();
				}
				return m_range;
			}
		}

		/// <summary>
		/// A hyperlink whose target is a place in the document (the \l switch, a w:hyperlink with w:anchor), not a URL.
		/// </summary>
		internal bool IsLocal { get; set; }

		/// <summary>
		/// The field's code followed by the codes of the fields nested in it (each in braces), as they stand between the
		/// field and its separator (or its end) in its paragraph.
		/// </summary>
		internal string GetFieldCodeText()
		{
			StringBuilder text = new StringBuilder(Code);
			Paragraph paragraph = OwnerParagraph;
			if (paragraph == null)
			{
				return text.ToString();
			}
			for (int i = paragraph.Items.IndexOf(this) + 1; i < paragraph.Items.Count; i++)
			{
				ParagraphBase item = paragraph.Items[i];
				if (item == Separator || item == End)
				{
					break;
				}
				if (item is Field)
				{
					text.Append('{').Append((item as Field).Code).Append('}');
				}
			}
			return text.ToString();
		}

		/// <summary>
		/// The whole code of a field whose kind was not known when it began: its code, and the text of the text ranges
		/// that follow it in <paramref name="paragraph" /> up to its separator (or its end).
		/// </summary>
		internal string FindFieldCode(Paragraph paragraph)
		{
			StringBuilder text = new StringBuilder(Code);
			for (int i = paragraph.Items.IndexOf(this) + 1; i < paragraph.Items.Count; i++)
			{
				ParagraphBase item = paragraph.Items[i];
				if (item == Separator || item == End || item is FieldMark)
				{
					break;
				}
				if (item is TextRange && !(item is Field))
				{
					text.Append((item as TextRange).Text);
				}
			}
			return text.ToString();
		}

		/// <summary>
		/// Sets the result of a DATE or TIME field to the current date or time, in the picture of its \@ switch
		/// (ECMA-376 17.16.4.1; AM/PM and am/pm as .NET's tt) or else the short date (time) pattern.
		/// </summary>
		internal void RefreshResult()
		{
			if (Type != FieldType.FieldDate && Type != FieldType.FieldTime)
			{
				return;
			}
			string picture = null;
			string switches = FormattingString;
			int at = switches.IndexOf("\\@");
			if (at >= 0)
			{
				picture = switches.Substring(at + 2).Trim();
				if (picture.StartsWith("\""))
				{
					int close = picture.IndexOf('"', 1);
					picture = close > 0 ? picture.Substring(1, close - 1) : picture.Substring(1);
				}
				else
				{
					int space = picture.IndexOf(' ');
					picture = space > 0 ? picture.Substring(0, space) : picture;
				}
				picture = picture.Replace("AM/PM", "tt").Replace("am/pm", "tt");
			}
			if (string.IsNullOrEmpty(picture))
			{
				picture = Type == FieldType.FieldDate ? "d" : "t";
			}
			Text = DateTime.Now.ToString(picture);
		}
	}
}

/// <summary>
/// The items a field spans, in the order the readers add them; the last one is the item the field ends in.
/// </summary>
internal class FieldItemRange : IEnumerable
{
	private readonly List<IDocumentObject> items = new List<IDocumentObject>();

	internal int Count
	{
		get { return items.Count; }
	}

	internal List<IDocumentObject> GetItems()
	{
		return items;
	}

	// The readers' names for the same list.
	internal List<IDocumentObject> GetItemList()
	{
		return items;
	}

	internal List<IDocumentObject> ᜅ()
	{
		return items;
	}

	/// <summary>The item the field ends in (a paragraph item, or the paragraph of its end mark); null when empty.</summary>
	internal IDocumentObject GetLastItem()
	{
		return items.Count > 0 ? items[items.Count - 1] : null;
	}

	internal IDocumentObject jda()
	{
		return GetLastItem();
	}

	internal IDocumentObject mrj()
	{
		return GetLastItem();
	}

	public IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}
}
