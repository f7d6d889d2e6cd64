using WelriTec.Documents;

namespace WelriTec.Fields
{
	/// <summary>
	/// A symbol character in a paragraph: a character code in a symbol font.
	/// </summary>
	public partial class Symbol : ParagraphBase
	{
		private byte m_characterCode;

		private byte m_charCodeExt;

		private string m_fontName = string.Empty;

		public Symbol(Document doc)
			: base(doc)
		{
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.Symbol; }
		}

		/// <summary>
		/// Low byte of the character code.
		/// </summary>
		public byte CharacterCode
		{
			get { return m_characterCode; }
			set { m_characterCode = value; }
		}

		/// <summary>
		/// High byte of the character code (0xF0 for the private-use range symbol fonts use).
		/// </summary>
		public byte CharCodeExt
		{
			get { return m_charCodeExt; }
			set { m_charCodeExt = value; }
		}

		public string FontName
		{
			get { return m_fontName; }
			set { m_fontName = value ?? string.Empty; }
		}

		/// <summary>
		/// The character the symbol stands for.
		/// </summary>
		public string Text
		{
			get { return ((char)((m_charCodeExt << 8) | m_characterCode)).ToString(); }
		}
	}
}
