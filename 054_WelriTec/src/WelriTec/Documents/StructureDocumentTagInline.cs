using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Formatting;

namespace WelriTec.Documents
{
	/// <summary>
	/// An inline content control: paragraph items inside a control with its properties.
	/// </summary>
	public partial class StructureDocumentTagInline : ParagraphBase
	{
		private SDTProperties m_sdtProperties;

		private SDTInlineContent m_sdtContent;

		private CharacterFormat m_breakCharacterFormat;

		public StructureDocumentTagInline(Document doc)
			: base(doc)
		{
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.StructureDocumentTagInline; }
		}

		public SDTProperties SDTProperties
		{
			get
			{
				if (m_sdtProperties == null)
				{
					m_sdtProperties = new SDTProperties(this);
				}
				return m_sdtProperties;
			}
		}

		public SDTInlineContent SDTContent
		{
			get
			{
				if (m_sdtContent == null)
				{
					m_sdtContent = new SDTInlineContent(this);
				}
				return m_sdtContent;
			}
		}

		public override DocumentObjectCollection ChildObjects
		{
			get { return SDTContent.ChildObjects; }
		}

		public CharacterFormat BreakCharacterFormat
		{
			get
			{
				if (m_breakCharacterFormat == null)
				{
					m_breakCharacterFormat = new CharacterFormat(Document);
					m_breakCharacterFormat.SetOwner(this);
				}
				return m_breakCharacterFormat;
			}
		}

		protected override object CloneImpl()
		{
			StructureDocumentTagInline clone = (StructureDocumentTagInline)base.CloneImpl();
			clone.m_sdtProperties = null;
			clone.m_breakCharacterFormat = null;
			clone.m_sdtContent = null;
			if (m_sdtContent != null)
			{
				clone.m_sdtContent = (SDTInlineContent)m_sdtContent.Clone();
				clone.m_sdtContent.SetOwner(clone);
			}
			return clone;
		}
	}
}
