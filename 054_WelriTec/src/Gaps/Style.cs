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
