// Model members the .doc save driver DocExporter (DocumentExporter.2.2/.3.2/.4.2/.5.2/.6.2/.68) reads, named alike in its two
// other renderings (054 DocumentExporter.2.3-.7.2, 055 DocumentExporter*.cs / DocumentConverter*.cs) and held by no file;
// written from those callers and the files that set them (WT325 S32).
using System.Collections.Generic;
using WelriTec.Documents;

namespace WelriTec.Fields
{
	public partial class TextRange
	{
		private bool m_safeText = true;

		/// <summary>
		/// Whether the run's text can be written as it is: the .doc writers (DocumentExporter.3.2 WriteText, twins .3.3, .4.3,
		/// 055 DocumentExporter.5, DocumentConverter.3) then insert it in one piece, else they write it line by line (a line
		/// break in it starts a new paragraph). The text replacers (TextReplacer, RegexReplacer) clear it on the runs whose
		/// text they replaced.
		/// </summary>
		internal bool SafeText
		{
			get { return m_safeText; }
			set { m_safeText = value; }
		}
	}

	public partial class Field
	{
		/// <summary>
		/// The place in the document a hyperlink field also points to (its \l argument); the .doc writers (DocumentExporter.3.2
		/// BuildFieldText, twins .7.2, 055 DocumentExporter.7, DocumentConverter.6) put it after the target and switches when the
		/// field keeps no code of its own. Null when the hyperlink has none.
		/// </summary>
		internal string LocalReference { get; set; }

		/// <summary>
		/// The field's switches as they follow its argument in the field code: its formatting string, which the docx field
		/// writer (DocxPackageWriter.17.3) writes in the same place. Callers: the .doc writers' fields and form fields
		/// (DocumentExporter.3.2 ProcessField/ProcessFormField, twins .3.3, 055 DocumentExporter.3/.4, DocumentConverter.3).
		/// </summary>
		internal string ConvertSwitchesToString()
		{
			return FormattingString;
		}
	}

	public partial class TextBox
	{
		/// <summary>
		/// Makes <paramref name="body" /> the text of the box: the .doc writer (DocumentExporter.4.2 WriteBodyItems, twins .4.3,
		/// 055 DocumentExporter.4) writes a picture's embedded body as the body of a text box.
		/// </summary>
		internal void SetBody(Body body)
		{
			m_body = body;
		}
	}

	public partial class DocPicture
	{
		/// <summary>
		/// The id of the picture's shape: the .doc writers give it to the picture's shape record (DocumentExporter.3.2
		/// WritePicture, twins .3.3, 055 DocumentExporter.4), the XML writers number the pictures with it (DocumentXmlWriter.45,
		/// 055 WordprocessingXmlWriter, DocXmlWriter.2).
		/// </summary>
		internal int ShapeId { get; set; }
	}

	public partial class DocOleObject
	{
		private Field m_field;

		/// <summary>
		/// The field the object stands in (an EMBED field, a LINK field for a linked object), as the docx writer
		/// (DocxPackageWriter.27 ProcessOleObject) makes it for an embedded one; the .doc writer (DocumentExporter.4.2
		/// WriteOleObject, twins 055 DocumentExporter.5, DocumentConverter.5) writes it with the object's type as its value.
		/// </summary>
		internal Field Field
		{
			get
			{
				if (m_field == null)
				{
					m_field = new Field(Document);
				}
				m_field.Type = LinkType == OleLinkType.Link ? FieldType.FieldLink : FieldType.FieldEmbed;
				return m_field;
			}
		}
	}
}

namespace WelriTec
{
	public partial class BookmarkStart
	{
		/// <summary>
		/// Renames the bookmark start: the .doc writers (DocumentExporter.4.2 WriteBookmarkStart, twin .4.3) number the hidden
		/// bookmarks of the document again as they write them, start and end alike.
		/// </summary>
		internal void SetName(string name)
		{
			Name = name;
		}
	}

	public partial class BookmarkEnd
	{
		// Renames the bookmark end (DocumentExporter.4.2 WriteBookmarkEnd, twin .4.3), as BookmarkStart.SetName the start.
		internal void SetName(string name)
		{
			Name = name;
		}
	}

	public partial class Document
	{
		/// <summary>
		/// Whether the fields are to be updated: the .doc writer (DocumentExporter.4.2 WriteFieldMark, twins .4.3, 055
		/// DocumentExporter.5, DocumentConverter.4) then writes the result of a DOCVARIABLE field as field code. No built file sets it.
		/// </summary>
		internal bool IsUpdateFields { get; set; }
	}

	public partial class CustomDocumentProperties
	{
		/// <summary>
		/// A copy of the collection for the .doc writer (DocumentExporter.6.2 WriteDocumentProperties, which saves it through
		/// WordDocumentWriter.SetCustomProperties); the properties themselves are shared, the writer only reads them.
		/// </summary>
		internal CustomDocumentProperties Clone()
		{
			CustomDocumentProperties clone = new CustomDocumentProperties();
			foreach (KeyValuePair<string, DocumentProperty> entry in CustomHash)
			{
				clone.CustomHash.Add(entry.Key, entry.Value);
			}
			return clone;
		}
	}
}

namespace WelriTec.Formatting
{
	public partial class RowFormat
	{
		/// <summary>
		/// Whether the sprms the .doc reader kept for the row (Sprms) no longer describe it, so that the .doc writer
		/// (DocumentExporter.3.2 ProcessRow, twins .3.3, 055 DocumentConverter.3, DocumentExporter.4) builds the row's sprms from
		/// the model instead of copying them. No built file sets it.
		/// </summary>
		internal bool HasInvalidSprms { get; set; }
	}

	public partial class CharacterFormat
	{
		/// <summary>
		/// The index of a list level's picture bullet among the pictures the .doc writer saves (DocumentExporter.5.2, twins .5.3,
		/// 055 DocumentExporter.5, DocumentConverter.5 set it), and whether it has one; the list serializers write the index as
		/// the picture bullet id (key 480, ListsSerializator, ListStyleSerializer).
		/// </summary>
		internal int ListPictureIndex { get; set; }

		internal bool ListHasPicture { get; set; }
	}

	public partial class ListFormat
	{
		/// <summary>
		/// Whether the paragraph's list was removed so that it takes the list of its style again: the .doc writer
		/// (DocumentExporter.5.2 WriteListState, twins .7.2, 055 DocumentExporter.7, DocumentConverter.6) then drops the
		/// paragraph's list sprms instead of writing an empty list (IsEmptyList). No built file sets it.
		/// </summary>
		internal bool IsListRemoved { get; set; }
	}
}
