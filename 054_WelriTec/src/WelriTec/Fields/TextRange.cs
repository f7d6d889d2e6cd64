using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

namespace WelriTec.Fields
{
	/// <summary>
	/// A run of text with one character format.
	/// </summary>
	public partial class TextRange : ParagraphBase, ITextRange
	{
		private string m_text = string.Empty;

		public TextRange(Document doc)
			: base(doc)
		{
		}

		/// <summary>
		/// For the run the layout stands in for an empty paragraph: that paragraph (the run itself is in no paragraph); else null.
		/// </summary>
		internal Paragraph OwnerEmptyParagraph { get; set; }

		/// <summary>
		/// True once the layout has split the run over lines.
		/// </summary>
		internal bool HasBeenSplitted { get; set; }

		/// <summary>
		/// The part of the run's text still to be laid out while the layout splits the run over lines (TextSegment cuts
		/// from it; the header-row repeat copies the full text into it).
		/// </summary>
		internal string TextToSplit { get; set; }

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
