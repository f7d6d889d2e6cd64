using WelriTec.Interface;

namespace WelriTec.Documents
{
	/// <summary>
	/// A paragraph style: a style with its own paragraph and character format.
	/// </summary>
	public class ParagraphStyle : Style, IParagraphStyle
	{
		public ParagraphStyle(IDocument doc)
			: base((Document)doc)
		{
		}

		/// <summary>
		/// The form the style readers use; they pass false for a style read from the file rather than a builtin one.
		/// </summary>
		internal ParagraphStyle(IDocument doc, bool isBuiltIn)
			: this(doc)
		{
			m_isBuiltIn = isBuiltIn;
		}

		private bool m_isBuiltIn;

		internal bool IsBuiltIn
		{
			get { return m_isBuiltIn; }
		}

		public override StyleType GetStyleType()
		{
			return StyleType.ParagraphStyle;
		}
	}
}
