using System;
using WelriTec.Documents.XML;
using WelriTec.Formatting;
using WelriTec.Interface;

namespace WelriTec.Documents
{
	/// <summary>
	/// The state every style shares (name, id, base style, own character and paragraph format,
	/// visibility flags), written from the style kinds that derive from it and the callers that
	/// read it; the builtin table style loader is the other half of this class.
	/// </summary>
	public abstract partial class Style : DocumentSerializable, IStyle, ICloneable
	{
		private string m_name;

		private string m_styleId;

		private Style m_baseStyle;

		private string m_baseStyleName;

		private CharacterFormat m_chFormat;

		private ParagraphFormat m_paraFormat;

		private bool m_isSemiHidden;

		private bool m_unhideWhenUsed;

		private string m_linkStyle;

		private string m_nextStyle;

		private bool m_isCustomStyle;

		private bool m_isPrimaryStyle;

		private bool m_automaticallyUpdate;

		private StyleIdentifier? m_styleIdentifier;

		protected Style(Document doc)
			: base(doc)
		{
			m_chFormat = new CharacterFormat(doc);
			m_chFormat.SetOwner(this);
			m_paraFormat = new ParagraphFormat(doc);
			m_paraFormat.SetOwner(this);
		}

		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>
		/// The id the style is stored under; a style given no id is stored under its name without spaces.
		/// </summary>
		public string StyleId
		{
			get { return m_styleId ?? (m_name == null ? null : m_name.Replace(" ", string.Empty)); }
			set { m_styleId = value; }
		}

		public StyleType StyleType
		{
			get { return GetStyleType(); }
		}

		public abstract StyleType GetStyleType();

		public Style BaseStyle
		{
			get { return m_baseStyle; }
			internal set
			{
				m_baseStyle = value;
				m_baseStyleName = value != null ? value.Name : null;
				m_chFormat.BaseFormat = value != null ? value.CharacterFormat : null;
				m_paraFormat.BaseFormat = value != null ? value.ParagraphFormat : null;
			}
		}

		internal string BaseStyleName
		{
			get { return m_baseStyleName; }
		}

		public CharacterFormat CharacterFormat
		{
			get { return GetCharacterFormat(); }
		}

		public ParagraphFormat ParagraphFormat
		{
			get { return GetParagraphFormat(); }
		}

		/// <summary>
		/// The paragraph format of the style as the readers and writers name it.
		/// </summary>
		internal ParagraphFormat ParaPr
		{
			get { return GetParagraphFormat(); }
		}

		/// <summary>
		/// The character format of the style as the readers and writers name it.
		/// </summary>
		internal CharacterFormat RunPr
		{
			get { return GetCharacterFormat(); }
		}

		internal virtual CharacterFormat GetCharacterFormat()
		{
			return m_chFormat;
		}

		internal virtual ParagraphFormat GetParagraphFormat()
		{
			return m_paraFormat;
		}

		public bool IsSemiHidden
		{
			get { return m_isSemiHidden; }
			set { m_isSemiHidden = value; }
		}

		public bool UnhideWhenUsed
		{
			get { return m_unhideWhenUsed; }
			set { m_unhideWhenUsed = value; }
		}

		/// <summary>
		/// The name of the linked paragraph or character style (w:link), empty when none.
		/// </summary>
		public string LinkStyle
		{
			get { return m_linkStyle; }
			set { m_linkStyle = value; }
		}

		/// <summary>
		/// The name of the style for the paragraph that follows (w:next), empty when none.
		/// </summary>
		public string NextStyle
		{
			get { return m_nextStyle; }
			set { m_nextStyle = value; }
		}

		/// <summary>
		/// Whether the style is a user-defined one, not one of Word's built-in styles (w:customStyle).
		/// </summary>
		public bool IsCustomStyle
		{
			get { return m_isCustomStyle; }
			set { m_isCustomStyle = value; }
		}

		/// <summary>
		/// The built-in style this style is (its sti): the one StyleNameApplier set, else looked up by its name; User for a style the user defined.
		/// </summary>
		internal StyleIdentifier StyleIdentifier
		{
			get { return m_styleIdentifier ?? EmptyMarker.ParseStyleIdentifier(m_name); }
		}

		internal void SetStyleId(StyleIdentifier identifier)
		{
			m_styleIdentifier = identifier;
		}

		/// <summary>
		/// Whether the style is shown in the quick style gallery (w:qFormat).
		/// </summary>
		public bool IsPrimaryStyle
		{
			get { return m_isPrimaryStyle; }
			set { m_isPrimaryStyle = value; }
		}

		/// <summary>
		/// Whether direct formatting of a paragraph updates the style itself (w:autoRedefine).
		/// </summary>
		public bool AutomaticallyUpdate
		{
			get { return m_automaticallyUpdate; }
			set { m_automaticallyUpdate = value; }
		}

		/// <summary>
		/// Drops the base style (and its name): the readers call it for a paragraph style whose element names none.
		/// </summary>
		internal void ResetBaseStyle()
		{
			BaseStyle = null;
		}

		/// <summary>
		/// Takes the style of that name among the document's styles as the base style; a name not found
		/// clears the base style and keeps the name.
		/// </summary>
		public virtual void ApplyBaseStyle(string styleName)
		{
			Style baseStyle = Document != null ? Document.FindStyle(styleName) : null;
			if (baseStyle == this)
			{
				baseStyle = null;
			}
			BaseStyle = baseStyle;
			m_baseStyleName = styleName;
		}

		/// <summary>
		/// A new built-in style, not yet among the document's styles: a character style for the character
		/// identifiers, else a paragraph style, named and set up as the readers' CreateStyle helper does.
		/// </summary>
		public static Style CreateBuiltinStyle(StyleIdentifier identifier, Document doc)
		{
			Style style;
			switch (identifier)
			{
				case StyleIdentifier.FootnoteReference:
				case StyleIdentifier.CommentReference:
				case StyleIdentifier.LineNumber:
				case StyleIdentifier.PageNumber:
				case StyleIdentifier.EndnoteReference:
				case StyleIdentifier.DefaultParagraphFont:
				case StyleIdentifier.Hyperlink:
				case StyleIdentifier.FollowedHyperlink:
				case StyleIdentifier.Strong:
				case StyleIdentifier.Emphasis:
				case StyleIdentifier.HtmlAcronym:
				case StyleIdentifier.HtmlCite:
				case StyleIdentifier.HtmlCode:
				case StyleIdentifier.HtmlDefinition:
				case StyleIdentifier.HtmlKeyboard:
				case StyleIdentifier.HtmlSample:
				case StyleIdentifier.HtmlTypewriter:
				case StyleIdentifier.HtmlVariable:
				case StyleIdentifier.PlaceholderText:
				case StyleIdentifier.SubtleEmphasis:
				case StyleIdentifier.IntenseEmphasis:
				case StyleIdentifier.SubtleReference:
				case StyleIdentifier.IntenseReference:
				case StyleIdentifier.BookTitle:
					style = new CharacterStyle2(doc);
					break;
				default:
					style = new ParagraphStyle(doc, false);
					break;
			}
			style.ApplyBuiltinName(identifier);
			return style;
		}

		/// <summary>
		/// Names the style after the built-in identifier and gives it that style's id and index in the document.
		/// </summary>
		internal void ApplyBuiltinName(StyleIdentifier identifier)
		{
			string name = EmptyMarker.StyleIdentifierNameWithDefault(identifier, identifier.ToString());
			StyleNameApplier.ApplyStyleProperties(name, Document.Styles, false, this);
		}

		public virtual IStyle Clone()
		{
			return (IStyle)CloneImpl();
		}

		object ICloneable.Clone()
		{
			return CloneImpl();
		}

		/// <summary>
		/// A copy with its own character and paragraph format holding this style's values.
		/// </summary>
		protected virtual object CloneImpl()
		{
			Style clone = (Style)MemberwiseClone();
			clone.m_chFormat = new CharacterFormat(Document);
			clone.m_chFormat.ImportContainer(m_chFormat);
			clone.m_chFormat.SetOwner(clone);
			clone.m_paraFormat = new ParagraphFormat(Document);
			clone.m_paraFormat.ImportContainer(m_paraFormat);
			clone.m_paraFormat.SetOwner(clone);
			return clone;
		}

		internal override void Close()
		{
			base.Close();
			if (m_chFormat != null)
			{
				m_chFormat.Close();
				m_chFormat = null;
			}
			if (m_paraFormat != null)
			{
				m_paraFormat.Close();
				m_paraFormat = null;
			}
			m_baseStyle = null;
		}
	}
}
