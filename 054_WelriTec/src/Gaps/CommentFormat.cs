using System;

namespace WelriTec.Formatting
{
	/// <summary>
	/// Who wrote a comment and when.
	/// </summary>
	public class CommentFormat : OwnerHolder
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
	}
}
