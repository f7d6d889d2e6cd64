using WelriTec.Collections;
using WelriTec.Formatting;

namespace WelriTec.Documents
{
	/// <summary>
	/// A block content control: paragraphs and tables inside a control with its properties.
	/// </summary>
	public partial class StructureDocumentTag : DocumentObject
	{
		private SDTProperties m_sdtProperties;

		private Body m_sdtContent;

		private CharacterFormat m_breakCharacterFormat;

		public StructureDocumentTag(Document doc)
			: base(doc)
		{
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.StructureDocumentTag; }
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

		/// <summary>
		/// The content of the control.
		/// </summary>
		public Body SDTContent
		{
			get
			{
				if (m_sdtContent == null)
				{
					m_sdtContent = new SDTContent(this);
				}
				return m_sdtContent;
			}
		}

		public override DocumentObjectCollection ChildObjects
		{
			get { return SDTContent.ChildObjects; }
		}

		/// <summary>
		/// The format of the mark that ends the control.
		/// </summary>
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
			StructureDocumentTag clone = (StructureDocumentTag)base.CloneImpl();
			clone.m_sdtProperties = null;
			clone.m_breakCharacterFormat = null;
			clone.m_sdtContent = null;
			if (m_sdtContent != null)
			{
				clone.m_sdtContent = (Body)m_sdtContent.Clone();
				clone.m_sdtContent.SetOwner(clone);
			}
			return clone;
		}
	}
}
