using WelriTec.Collections;
using WelriTec.Documents;

namespace WelriTec
{
	/// <summary>
	/// A run of block content (paragraphs, tables): the text of a section, header, footer, cell, comment or text box.
	/// </summary>
	public partial class Body : DocumentContainer
	{
		public Body(Document doc)
			: base(doc)
		{
		}

		internal Body(DocumentObject owner)
			: base(owner.Document, owner)
		{
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.Body; }
		}

		/// <summary>
		/// The block items of the body, in order.
		/// </summary>
		public DocumentObjectCollection Items
		{
			get { return ChildObjects; }
		}

		/// <summary>
		/// The last paragraph directly in the body, or null.
		/// </summary>
		public Paragraph LastParagraph
		{
			get
			{
				for (int i = ChildObjects.Count - 1; i >= 0; i--)
				{
					if (ChildObjects[i] is Paragraph)
					{
						return (Paragraph)ChildObjects[i];
					}
				}
				return null;
			}
		}

		/// <summary>
		/// The paragraphs directly in the body.
		/// </summary>
		public ParagraphCollection Paragraphs
		{
			get { return new ParagraphCollection(this); }
		}

		/// <summary>
		/// The tables directly in the body.
		/// </summary>
		public TableCollection Tables
		{
			get { return new TableCollection(this); }
		}

		/// <summary>
		/// The form fields in the body's paragraphs and tables.
		/// </summary>
		public FormFieldCollection FormFields
		{
			get { return new FormFieldCollection(this); }
		}

		public Paragraph AddParagraph()
		{
			Paragraph paragraph = new Paragraph(Document);
			ChildObjects.Add(paragraph);
			return paragraph;
		}

		/// <summary>
		/// Appends an empty table (the readers fill its rows).
		/// </summary>
		public Table AddTable()
		{
			Table table = new Table(Document);
			ChildObjects.Add(table);
			return table;
		}
	}
}
