using System;

namespace WelriTec.Formatting
{
	/// <summary>
	/// Who wrote a comment and when.
	/// </summary>
	public partial class CommentFormat : OwnerHolder
	{
		private string m_author = string.Empty;

		private string m_initial = string.Empty;

		private DateTime m_dateTime = DateTime.Now;

		private int m_commentId;

		public CommentFormat(Document doc)
			: base(doc)
		{
		}

		public string Author
		{
			get { return m_author; }
			set { m_author = value ?? string.Empty; }
		}

		public string Initial
		{
			get { return m_initial; }
			set { m_initial = value ?? string.Empty; }
		}

		public DateTime DateTime
		{
			get { return m_dateTime; }
			set { m_dateTime = value; }
		}

		public int CommentId
		{
			get { return m_commentId; }
			set { m_commentId = value; }
		}

		// Where a .doc annotation stands: the character position of its reference mark, the bookmark tag of the
		// commented range (-1 when it has none) and the range's ends relative to the reference mark.
		internal int Position { get; set; }

		internal int TagBkmk { get; set; } = -1;

		internal int BookmarkStartOffset { get; set; }

		internal int BookmarkEndOffset { get; set; }

		// The character position where the commented range starts.
		internal int StartTextPos
		{
			get { return Position + BookmarkStartOffset; }
		}
	}
}
