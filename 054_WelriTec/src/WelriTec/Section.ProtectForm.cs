// Written from its callers (SectionCodec, the .doc section reader and writer; also read by the docx and WordML section
// writers): form protection, the kept binary section properties and adding a text column.
namespace WelriTec
{
	public partial class Section
	{
		// A new section reads as a .doc section without sprmSFProtected (SectionCodec stores the flag negated), and the
		// docx writer writes w:formProt only when it is false.
		private bool m_protectForm = true;
		private byte[] m_dataArray;

		/// <summary>
		/// The section is protected while the document is protected for forms.
		/// </summary>
		public bool ProtectForm
		{
			get { return m_protectForm; }
			set { m_protectForm = value; }
		}

		/// <summary>
		/// The section properties read from a .doc that the model holds no value for, kept to be written back on save.
		/// </summary>
		internal byte[] DataArray
		{
			get { return m_dataArray; }
			set { m_dataArray = value; }
		}

		/// <summary>
		/// Adds a text column of <paramref name="width" /> and <paramref name="spacing" /> points after it.
		/// </summary>
		public Column AddColumn(float width, float spacing)
		{
			Column column = new Column(Document);
			column.Width = width;
			column.Space = spacing;
			Columns.Add(column);
			return column;
		}
	}
}
