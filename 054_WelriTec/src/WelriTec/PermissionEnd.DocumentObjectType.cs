// Written from its callers (the RTF writer RtfExporter.ShouldSkipParagraph/.BookmarksAndPermissions, the docx/WordML writers and the
// readers DocxReader.ReadBookmarkContainer, DocumentTraverser, CompoundFileHeader.HeaderFields.cs): the end mark of an editable range, twin of PermissionStart.
using WelriTec.Documents;

namespace WelriTec
{
	/// <summary>
	/// End of a range that some users may edit in a protected document; the permission start of the same id opens it.
	/// </summary>
	public partial class PermissionEnd : WelriTec.Fields.ParagraphBase
	{
		private string m_id;

		private EditingGroup m_editorGroup = EditingGroup.None;

		public PermissionEnd(Document doc, string id)
			: base(doc)
		{
			m_id = id;
		}

		public PermissionEnd(WelriTec.Interface.IDocument doc, string id)
			: this((Document)doc, id)
		{
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.PermissionEnd; }
		}

		public string Id
		{
			get { return m_id; }
		}

		/// <summary>
		/// The group that may edit the range.
		/// </summary>
		public EditingGroup EditorGroup
		{
			get { return m_editorGroup; }
			set { m_editorGroup = value; }
		}

		/// <summary>
		/// How the mark is displaced by custom XML.
		/// </summary>
		internal DisplacedByCustomXml DisplacedByCustomXml
		{
			get;
			set;
		}
	}
}
