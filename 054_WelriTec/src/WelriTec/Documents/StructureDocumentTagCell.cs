using WelriTec.Formatting;

namespace WelriTec.Documents
{
	/// <summary>
	/// A content control around a table cell: the cell's content with the control's properties.
	/// </summary>
	public partial class StructureDocumentTagCell : TableCell
	{
		private SDTProperties m_sdtProperties;

		private CharacterFormat m_breakCharacterFormat;

		public StructureDocumentTagCell(TableRow owner)
			: base(owner.Document)
		{
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.StructureDocumentTagCell; }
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
			StructureDocumentTagCell clone = (StructureDocumentTagCell)base.CloneImpl();
			clone.m_sdtProperties = null;
			clone.m_breakCharacterFormat = null;
			return clone;
		}
	}
}
