using System.Text;
using WelriTec.Collections;
using WelriTec.Fields;

namespace WelriTec.Documents
{
	/// <summary>
	/// The content of an inline content control: paragraph items.
	/// </summary>
	public class SDTInlineContent : DocumentContainer
	{
		internal SDTInlineContent(DocumentObject owner)
			: base(owner.Document, owner)
		{
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.SDTInlineContent; }
		}

		public ParagraphItemCollection Items
		{
			get { return (ParagraphItemCollection)ChildObjects; }
		}

		// Paragraph items, as in a paragraph: the writers and the docx reader take them as a ParagraphItemCollection.
		protected override DocumentObjectCollection CreateChildObjects()
		{
			return new ParagraphItemCollection(this);
		}

		/// <summary>
		/// The paragraph the control stands in.
		/// </summary>
		public Paragraph OwnerParagraph
		{
			get
			{
				DocumentObject owner = Owner;
				while (owner != null && !(owner is Paragraph))
				{
					owner = owner.Owner;
				}
				return owner as Paragraph;
			}
		}

		/// <summary>
		/// The text of the text ranges in the control.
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
		}
	}
}
