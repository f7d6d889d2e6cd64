using WelriTec.Documents;
using WelriTec.Formatting;

namespace WelriTec.Fields
{
	/// <summary>
	/// A text box in a paragraph: a body of its own with a box format.
	/// </summary>
	public partial class TextBox : ParagraphBase
	{
		private TextBoxFormat m_format;

		private Body m_body;

		public TextBox(Document doc)
			: base(doc)
		{
			m_format = new TextBoxFormat(doc);
			m_format.SetOwner(this);
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.TextBox; }
		}

		/// <summary>
		/// The shape the text box was read from, or null.
		/// </summary>
		internal WelriTec.Fields.Shape.ShapeBase ShapeInfo { get; set; }

		public TextBoxFormat Format
		{
			get { return m_format; }
		}

		/// <summary>
		/// The text of the box.
		/// </summary>
		public Body Body
		{
			get
			{
				if (m_body == null)
				{
					m_body = new Body(this);
				}
				return m_body;
			}
		}

		protected override object CloneImpl()
		{
			TextBox clone = (TextBox)base.CloneImpl();
			clone.m_format = m_format.Clone(clone.Document);
			clone.m_format.SetOwner(clone);
			clone.m_body = null;
			if (m_body != null)
			{
				clone.m_body = (Body)m_body.Clone();
				clone.m_body.SetOwner(clone);
			}
			return clone;
		}
	}
}
