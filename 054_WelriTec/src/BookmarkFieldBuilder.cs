/*
 * Turns a parsed HYPERLINK field code into a bookmark hyperlink field, then places the field, a
 * separator mark and an end mark into the paragraph returned by fph().
 */
using System;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal class BookmarkFieldBuilder
{
	#region Constructor
	private BookmarkFieldBuilder()
	{
	}
	#endregion

	#region Methods
	/// <summary>
	/// Export hyperlink field in special format.
	/// </summary>
	internal static void Build(sprῧ exporter)
	{
		DocumentObject documentObject = null;
		Field field = null;
		string text = "";
		string str = "";
		string token;
		spr᳨ fieldAnajyzer = exporter.ᜏ();
		// The ᜪ() result is kept after HYPERLINK as target text and after \l as the bookmark name;
		// after \o and \t it is called and dropped.
		while (fieldAnajyzer.ᜧ())
		{
			if ((token = fieldAnajyzer.ᜭ()) == null)
			{
				continue;
			}
			if (token == "HYPERLINK")
			{
				text = fieldAnajyzer.ᜪ();
			}
			else if (token == "\\l")
			{
				str = fieldAnajyzer.ᜪ();
			}
			else if (token == "\\o")
			{
				fieldAnajyzer.ᜪ();
			}
			else if (token == "\\t")
			{
				fieldAnajyzer.ᜪ();
			}
		}
		// Recorded so the field can later be inserted directly after this child.
		documentObject = exporter.fph().LastChild;
		field = new Field(exporter.__n72e339a6c48df2d7f70e5ceb());
		field.Type = FieldType.FieldHyperlink;
		Hyperlink hyperlink = new Hyperlink(field);
		hyperlink.Type = HyperlinkType.Bookmark;
		// Stays the empty string when no \l token was seen.
		hyperlink.BookmarkName = str;
		if (!string.IsNullOrEmpty(text))
		{
			// Inner quotes are doubled: a"b gives "a""b", and Code becomes HYPERLINK"a""b" with no
			// space.
			field.m_fieldValue = "\"" + text.Replace("\"", "\"\"") + "\"";
			field.Code = "HYPERLINK" + field.m_fieldValue;
		}
		ParagraphUtils.ᜆ(exporter);
		int index = (exporter.fph() as Paragraph).ChildObjects.IndexOf(documentObject);
		(exporter.fph() as Paragraph).ChildObjects.Insert(index + 1, field);
		index = (exporter.fph() as Paragraph).ChildObjects.IndexOf(field);
		FieldMark fieldMark2 = new FieldMark(exporter.__n72e339a6c48df2d7f70e5ceb(), FieldMarkType.FieldSeparator);
		(exporter.fph() as Paragraph).ChildObjects.Insert(index + 1, fieldMark2);
		field.Separator = fieldMark2;
		FieldMark fieldMark3 = new FieldMark(exporter.__n72e339a6c48df2d7f70e5ceb(), FieldMarkType.FieldEnd);
		exporter.ᜀ(exporter.fph(), fieldMark3, exporter.fph().LastChild);
		field.End = fieldMark3;
	}
	#endregion
}
