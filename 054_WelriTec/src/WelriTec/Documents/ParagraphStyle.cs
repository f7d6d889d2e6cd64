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

		/// <summary>
		/// The built-in paragraph style of that identifier (the RTF reader's Normal), named after it.
		/// </summary>
		internal ParagraphStyle(IDocument doc, StyleIdentifier identifier)
			: this(doc)
		{
			ApplyBuiltinName(identifier);
		}

		/// <summary>
		/// The style this one is based on, as the paragraph style it is (the HTML writer and the layouters walk it).
		/// </summary>
		public new ParagraphStyle BaseStyle
		{
			get { return base.BaseStyle as ParagraphStyle; }
		}

		private bool m_isBuiltIn;

		internal bool IsBuiltIn
		{
			get { return m_isBuiltIn; }
		}

		private WelriTec.Formatting.ListFormat m_listFormat;

		/// <summary>
		/// The list the paragraphs of this style belong to.
		/// </summary>
		public WelriTec.Formatting.ListFormat ListFormat
		{
			get
			{
				if (m_listFormat == null)
				{
					m_listFormat = new WelriTec.Formatting.ListFormat(Document);
					m_listFormat.SetOwner(this);
				}
				return m_listFormat;
			}
		}

		private int m_listIndex = -1;

		private int m_listLevel;

		/// <summary>
		/// The list (override) id the writers gave the style when a paragraph's list went into it; -1 while none has.
		/// </summary>
		internal int ListIndex
		{
			get { return m_listIndex; }
			set { m_listIndex = value; }
		}

		/// <summary>
		/// The list level that goes with ListIndex.
		/// </summary>
		internal int ListLevel
		{
			get { return m_listLevel; }
			set { m_listLevel = value; }
		}

		protected override object CloneImpl()
		{
			ParagraphStyle clone = (ParagraphStyle)base.CloneImpl();
			clone.m_listFormat = null;
			if (m_listFormat != null)
			{
				clone.ListFormat.ImportContainer(m_listFormat);
			}
			return clone;
		}

		public override StyleType GetStyleType()
		{
			return StyleType.ParagraphStyle;
		}
	}
}
