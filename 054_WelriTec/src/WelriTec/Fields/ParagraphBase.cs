using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

namespace WelriTec.Fields
{
	/// <summary>
	/// Base of the items of a paragraph (text ranges, fields, pictures, breaks, ...): the paragraph that holds the
	/// item and the item's character format.
	/// </summary>
	public abstract partial class ParagraphBase : DocumentObject, IParagraphBase
	{
		private protected CharacterFormat m_charFormat;

		private string m_styleName;

		protected ParagraphBase(Document doc)
			: base(doc)
		{
		}

		protected ParagraphBase(Document doc, OwnerHolder owner)
			: base(doc, owner)
		{
		}

		/// <summary>
		/// The paragraph the item stands in, or null.
		/// </summary>
		public Paragraph OwnerParagraph
		{
			get { return Owner as Paragraph; }
		}

		/// <summary>
		/// The character format of the item; unset values come from the paragraph mark's format.
		/// </summary>
		public CharacterFormat CharacterFormat
		{
			get
			{
				if (m_charFormat == null)
				{
					m_charFormat = new CharacterFormat(Document);
					m_charFormat.SetOwner(this);
				}
				if (m_charFormat.BaseFormat == null && OwnerParagraph != null)
				{
					m_charFormat.BaseFormat = OwnerParagraph.BreakCharacterFormat;
				}
				return m_charFormat;
			}
		}

		public string StyleName
		{
			get { return m_styleName; }
		}

		public void ApplyStyle(string styleName)
		{
			m_styleName = styleName;
		}

		/// <summary>
		/// Takes over the values set on <paramref name="charFormat" />.
		/// </summary>
		public void ApplyCharacterFormat(CharacterFormat charFormat)
		{
			if (charFormat != null)
			{
				charFormat.CopyPropertiesTo(CharacterFormat);
			}
		}

		protected override object CloneImpl()
		{
			ParagraphBase clone = (ParagraphBase)base.CloneImpl();
			if (m_charFormat != null)
			{
				clone.m_charFormat = new CharacterFormat(Document);
				clone.m_charFormat.SetOwner(clone);
				m_charFormat.CopyPropertiesTo(clone.m_charFormat);
			}
			return clone;
		}

		/// <summary>
		/// Set on the marks and picture of a field the package writers write in another form, so they skip them as items.
		/// </summary>
		internal bool SkipDocxItem { get; set; }
	}
}
