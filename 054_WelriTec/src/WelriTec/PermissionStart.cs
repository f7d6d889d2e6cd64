using WelriTec.Documents;

namespace WelriTec
{
	/// <summary>
	/// Start of a range that some users may edit in a protected document.
	/// </summary>
	public partial class PermissionStart : WelriTec.Fields.ParagraphBase
	{
		private string m_id;

		private string m_editor;

		private EditingGroup m_editorGroup = EditingGroup.None;

		private int m_columnFirst = -1;

		private int m_columnLast = -1;

		public PermissionStart(Document doc, string id)
			: base(doc)
		{
			m_id = id;
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.PermissionStart; }
		}

		public string Id
		{
			get { return m_id; }
		}

		/// <summary>
		/// The user who may edit the range.
		/// </summary>
		public string Editor
		{
			get { return m_editor; }
			set { m_editor = value; }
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
		/// First table column of the range, or -1.
		/// </summary>
		public int ColumnFirst
		{
			get { return m_columnFirst; }
			set { m_columnFirst = value; }
		}

		public int ColumnLast
		{
			get { return m_columnLast; }
			set { m_columnLast = value; }
		}
	}
}
