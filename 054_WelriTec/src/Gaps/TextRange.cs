using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

namespace WelriTec.Fields
{
	/// <summary>
	/// A run of text with one character format.
	/// </summary>
	public class TextRange : ParagraphBase, ITextRange
	{
		private string m_text = string.Empty;

		public TextRange(Document doc)
			: base(doc)
		{
		}

		internal TextRange(Document doc, string text, CharacterFormat charFormat)
			: base(doc)
		{
			Text = text;
			ApplyCharacterFormat(charFormat);
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.TextRange; }
		}

		public string Text
		{
			get { return m_text; }
			set { m_text = value ?? string.Empty; }
		}

		public int TextLength
		{
			get { return m_text.Length; }
		}
	}
}
