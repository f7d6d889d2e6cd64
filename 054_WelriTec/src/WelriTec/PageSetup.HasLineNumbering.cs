// Written from its callers (the docx section writer DocxPackageWriter.WriteGridSettings and the docx section reader
// DocxReader.ReadPageNumberStyle; its twins DocumentXmlWriter.56, the WordML and .doc readers use it alike): whether the section numbers its
// lines, set when a reader meets the line numbering element.
namespace WelriTec
{
	public partial class PageSetup
	{
		private bool m_hasLineNumbering;

		/// <summary>
		/// The section numbers its lines (the writers write the line numbering element when this is set or any of its values is).
		/// </summary>
		public bool HasLineNumbering
		{
			get { return m_hasLineNumbering; }
			set { m_hasLineNumbering = value; }
		}
	}
}
