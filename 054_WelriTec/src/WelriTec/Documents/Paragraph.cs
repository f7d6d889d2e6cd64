using System.Text;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

namespace WelriTec.Documents
{
	/// <summary>
	/// A paragraph: its items (text ranges, fields, pictures, breaks, ...), its format and the format of its
	/// paragraph mark.
	/// </summary>
	public partial class Paragraph : DocumentContainer, IParagraph
	{
		private ParagraphFormat m_format;

		private CharacterFormat m_breakCharFormat;

		private ListFormat m_listFormat;

		private string m_styleName;

		public Paragraph(Document doc)
			: base(doc)
		{
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.Paragraph; }
		}

		public ParagraphItemCollection Items
		{
			get { return (ParagraphItemCollection)ChildObjects; }
		}

		// The last item of the paragraph; null when it has none.
		internal ParagraphBase LastItem
		{
			get { return Items.LastItem as ParagraphBase; }
		}

		protected override DocumentObjectCollection CreateChildObjects()
		{
			return new ParagraphItemCollection(this);
		}

		public ParagraphFormat Format
		{
			get
			{
				if (m_format == null)
				{
					m_format = new ParagraphFormat(Document);
					m_format.SetOwner(this);
				}
				return m_format;
			}
		}

		/// <summary>
		/// The list the paragraph belongs to.
		/// </summary>
		public ListFormat ListFormat
		{
			get
			{
				if (m_listFormat == null)
				{
					m_listFormat = new ListFormat(this);
				}
				return m_listFormat;
			}
		}

		/// <summary>
		/// The character format of the paragraph mark; the items inherit unset values from it.
		/// </summary>
		public CharacterFormat BreakCharacterFormat
		{
			get
			{
				if (m_breakCharFormat == null)
				{
					m_breakCharFormat = new CharacterFormat(Document);
					m_breakCharFormat.SetOwner(this);
				}
				return m_breakCharFormat;
			}
		}

		/// <summary>
		/// The body the paragraph stands in, or null.
		/// </summary>
		public Body OwnerTextBody
		{
			get { return Owner as Body; }
		}

		/// <summary>
		/// The text of the text ranges; setting it replaces every item by one text range.
		/// </summary>
		public string Text
		{
			get
			{
				StringBuilder text = new StringBuilder();
				foreach (DocumentObject item in Items)
				{
					if (item is TextRange)
					{
						text.Append(((TextRange)item).Text);
					}
				}
				return text.ToString();
			}
			set
			{
				Items.Clear();
				AppendText(value);
			}
		}

		public string StyleName
		{
			get { return m_styleName; }
		}

		public void ApplyStyle(string styleName)
		{
			m_styleName = styleName;
		}

		/// <summary>
		/// The paragraph style named by StyleName; a paragraph without one takes the document's default paragraph style.
		/// </summary>
		public ParagraphStyle ParaStyle
		{
			get
			{
				if (Document == null)
				{
					return null;
				}
				if (m_styleName == null)
				{
					return Document.Styles.DefaultParaStyle;
				}
				return Document.Styles.FindByName(m_styleName, StyleType.ParagraphStyle) as ParagraphStyle;
			}
		}

		internal ParagraphStyle GetStyle()
		{
			return ParaStyle;
		}

		/// <summary>
		/// The section the paragraph belongs to, through its owners (cells, tables, headers and footers and their
		/// holder); null when it is in none.
		/// </summary>
		public Section GetOwnerSection()
		{
			OwnerHolder owner = OwnerBase;
			while (owner != null && !(owner is Section))
			{
				owner = owner.OwnerBase;
			}
			return (Section)owner;
		}

		// The same section, as the layout code (LayoutBlock, LayoutElement) calls it.
		internal Section GetSection()
		{
			return GetOwnerSection();
		}

		/// <summary>
		/// True when the paragraph is the last item of its section's body (it carries the section break).
		/// </summary>
		internal bool IsEndOfSection
		{
			get
			{
				Section section = GetOwnerSection();
				return section != null && OwnerTextBody == section.Body && OwnerTextBody.Items.LastItem == this;
			}
		}

		internal bool SectionEndMark
		{
			get { return IsEndOfSection; }
		}

		/// <summary>
		/// True for the paragraph a TOC field starts in; the readers set it when they meet the field.
		/// </summary>
		internal bool IsTOCPara { get; set; }

		/// <summary>
		/// True when the paragraph holds no items.
		/// </summary>
		internal bool IsEmptyParagraph
		{
			get { return Items.Count == 0; }
		}

		/// <summary>
		/// Whether the paragraph stands in a table cell.
		/// </summary>
		public bool IsInCell
		{
			get { return Owner is TableCell; }
		}

		/// <summary>
		/// Adds a text range with <paramref name="text" /> at the end of the paragraph.
		/// </summary>
		public TextRange AppendText(string text)
		{
			TextRange textRange = new TextRange(Document);
			textRange.Text = text;
			Items.Add(textRange);
			return textRange;
		}

		/// <summary>
		/// Adds a symbol of the given character code at the end of the paragraph.
		/// </summary>
		public Symbol AppendSymbol(byte characterCode)
		{
			Symbol symbol = new Symbol(Document);
			symbol.CharacterCode = characterCode;
			Items.Add(symbol);
			return symbol;
		}

		/// <summary>
		/// Adds a picture of <paramref name="image" /> at the end of the paragraph.
		/// </summary>
		public DocPicture AppendPicture(System.Drawing.Image image)
		{
			DocPicture picture = new DocPicture(Document);
			picture.LoadImage(image);
			Items.Add(picture);
			return picture;
		}

		/// <summary>
		/// Adds a break of the given kind at the end of the paragraph.
		/// </summary>
		public Break AppendBreak(BreakType breakType)
		{
			Break item = new Break(Document, breakType);
			Items.Add(item);
			return item;
		}

		/// <summary>
		/// Adds a comment at the end of the paragraph; <paramref name="text" /> becomes its one paragraph.
		/// </summary>
		public Comment AppendComment(string text)
		{
			Comment comment = new Comment(Document);
			comment.Body.AddParagraph().AppendText(text);
			Items.Add(comment);
			return comment;
		}

		/// <summary>
		/// Adds a footnote or endnote reference at the end of the paragraph; its text goes in the note's TextBody.
		/// </summary>
		public Footnote AppendFootnote(FootnoteType type)
		{
			Footnote footnote = new Footnote(Document, type);
			Items.Add(footnote);
			return footnote;
		}

		/// <summary>
		/// Adds a text box of the given size in points at the end of the paragraph.
		/// </summary>
		public TextBox AppendTextBox(float width, float height)
		{
			TextBox textBox = new TextBox(Document);
			textBox.Format.Width = width;
			textBox.Format.Height = height;
			Items.Add(textBox);
			return textBox;
		}

		/// <summary>
		/// Adds an embedded OLE object at the end of the paragraph: the file's bytes are its data and
		/// <paramref name="olePicture" /> is the picture that shows it.
		/// </summary>
		public DocOleObject AppendOleObject(string fileName, DocPicture olePicture, OleObjectType type)
		{
			DocOleObject oleObject = new DocOleObject(Document);
			oleObject.NativeData = System.IO.File.ReadAllBytes(fileName);
			oleObject.ProgId = OleObjectMapper.GetOleObjectProgId(type, false);
			oleObject.OleObjectType = type;
			oleObject.SetOlePicture(olePicture);
			Items.Add(oleObject);
			return oleObject;
		}

		/// <summary>
		/// Adds a field at the end of the paragraph: a form field named <paramref name="fieldName" /> for the form
		/// field types, a merge field of that name for a merge field, else a field with that code.
		/// </summary>
		public Field AppendField(string fieldName, FieldType fieldType)
		{
			Field field;
			switch (fieldType)
			{
				case FieldType.FieldFormTextInput:
					field = new TextFormField(Document);
					((WelriTec.Fields.FormField)field).Name = fieldName;
					break;
				case FieldType.FieldFormCheckBox:
					field = new CheckBoxFormField(Document);
					((WelriTec.Fields.FormField)field).Name = fieldName;
					break;
				case FieldType.FieldFormDropDown:
					field = new DropDownFormField(Document);
					((WelriTec.Fields.FormField)field).Name = fieldName;
					break;
				case FieldType.FieldMergeField:
					field = new MergeField(Document);
					((MergeField)field).FieldName = fieldName;
					field.Code = "MERGEFIELD " + fieldName;
					break;
				default:
					field = new Field(Document);
					field.Type = fieldType;
					field.Code = fieldName;
					break;
			}
			Items.Add(field);
			return field;
		}

		/// <summary>
		/// Adds a text form field named <paramref name="formFieldName" /> showing <paramref name="defaultText" />.
		/// </summary>
		public TextFormField AppendTextFormField(string formFieldName, string defaultText)
		{
			TextFormField field = (TextFormField)AppendField(formFieldName, FieldType.FieldFormTextInput);
			field.DefaultText = defaultText;
			return field;
		}

		public DropDownFormField AppendDropDownFormField(string formFieldName)
		{
			return (DropDownFormField)AppendField(formFieldName, FieldType.FieldFormDropDown);
		}

		public CheckBoxFormField AppendCheckBox(string checkBoxName, bool defaultCheckBoxValue)
		{
			CheckBoxFormField field = (CheckBoxFormField)AppendField(checkBoxName, FieldType.FieldFormCheckBox);
			field.DefaultCheckBoxValue = defaultCheckBoxValue;
			return field;
		}

		ITextRange IParagraph.AppendText(string text)
		{
			return AppendText(text);
		}

		protected override object CloneImpl()
		{
			Paragraph clone = (Paragraph)base.CloneImpl();
			clone.m_format = null;
			clone.m_breakCharFormat = null;
			clone.m_listFormat = null;
			if (m_format != null)
			{
				m_format.CopyPropertiesTo(clone.Format);
			}
			if (m_breakCharFormat != null)
			{
				m_breakCharFormat.CopyPropertiesTo(clone.BreakCharacterFormat);
			}
			if (m_listFormat != null)
			{
				m_listFormat.CopyPropertiesTo(clone.ListFormat);
			}
			return clone;
		}
	}
}
