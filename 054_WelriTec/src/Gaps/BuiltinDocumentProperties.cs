using System;

namespace WelriTec
{
	/// <summary>
	/// The built-in properties of a document (summary and statistics).
	/// </summary>
	public class BuiltinDocumentProperties
	{
		private string m_title = string.Empty;
		private string m_subject = string.Empty;
		private string m_author = string.Empty;
		private string m_keywords = string.Empty;
		private string m_comments = string.Empty;
		private string m_template = string.Empty;
		private string m_lastAuthor = string.Empty;
		private string m_revisionNumber = string.Empty;
		private string m_applicationName = string.Empty;
		private string m_company = string.Empty;
		private string m_manager = string.Empty;
		private string m_category = string.Empty;
		private DateTime m_createDate;
		private DateTime m_lastPrinted;
		private DateTime m_lastSaveDate;
		private TimeSpan m_totalEditingTime;
		private int m_pageCount;
		private int m_wordCount;
		private int m_charCount;
		private int m_charCountWithSpace;
		private int m_linesCount;
		private int m_paragraphCount;
		private int m_bytesCount;
		private int m_docSecurity;
		private string m_thumbnail;
		private int m_hiddenCount;
		private int m_noteCount;
		private int m_slideCount;

		public BuiltinDocumentProperties()
		{
		}

		public string Title
		{
			get { return m_title; }
			set { m_title = value ?? string.Empty; }
		}

		public string Subject
		{
			get { return m_subject; }
			set { m_subject = value ?? string.Empty; }
		}

		public string Author
		{
			get { return m_author; }
			set { m_author = value ?? string.Empty; }
		}

		public string Keywords
		{
			get { return m_keywords; }
			set { m_keywords = value ?? string.Empty; }
		}

		public string Comments
		{
			get { return m_comments; }
			set { m_comments = value ?? string.Empty; }
		}

		public string Template
		{
			get { return m_template; }
			set { m_template = value ?? string.Empty; }
		}

		public string LastAuthor
		{
			get { return m_lastAuthor; }
			set { m_lastAuthor = value ?? string.Empty; }
		}

		public string RevisionNumber
		{
			get { return m_revisionNumber; }
			set { m_revisionNumber = value ?? string.Empty; }
		}

		public string ApplicationName
		{
			get { return m_applicationName; }
			set { m_applicationName = value ?? string.Empty; }
		}

		public string Company
		{
			get { return m_company; }
			set { m_company = value ?? string.Empty; }
		}

		public string Manager
		{
			get { return m_manager; }
			set { m_manager = value ?? string.Empty; }
		}

		public string Category
		{
			get { return m_category; }
			set { m_category = value ?? string.Empty; }
		}

		public DateTime CreateDate
		{
			get { return m_createDate; }
			set { m_createDate = value; }
		}

		public DateTime LastPrinted
		{
			get { return m_lastPrinted; }
			set { m_lastPrinted = value; }
		}

		public DateTime LastSaveDate
		{
			get { return m_lastSaveDate; }
			set { m_lastSaveDate = value; }
		}

		public TimeSpan TotalEditingTime
		{
			get { return m_totalEditingTime; }
			set { m_totalEditingTime = value; }
		}

		public int PageCount
		{
			get { return m_pageCount; }
			set { m_pageCount = value; }
		}

		public int WordCount
		{
			get { return m_wordCount; }
			set { m_wordCount = value; }
		}

		public int CharCount
		{
			get { return m_charCount; }
			set { m_charCount = value; }
		}

		public int CharCountWithSpace
		{
			get { return m_charCountWithSpace; }
			set { m_charCountWithSpace = value; }
		}

		public int LinesCount
		{
			get { return m_linesCount; }
			set { m_linesCount = value; }
		}

		public int ParagraphCount
		{
			get { return m_paragraphCount; }
			set { m_paragraphCount = value; }
		}

		public int BytesCount
		{
			get { return m_bytesCount; }
			set { m_bytesCount = value; }
		}

		public int DocSecurity
		{
			get { return m_docSecurity; }
			set { m_docSecurity = value; }
		}

		// The thumbnail (PIDSI_THUMBNAIL) as the property set stores it, or null.
		internal string Thumbnail
		{
			get { return m_thumbnail; }
			set { m_thumbnail = value; }
		}

		// The presentation counts of the document summary information (PIDDSI_HIDDENCOUNT, PIDDSI_NOTECOUNT, PIDDSI_SLIDECOUNT).
		internal int HiddenCount
		{
			get { return m_hiddenCount; }
			set { m_hiddenCount = value; }
		}

		internal int NoteCount
		{
			get { return m_noteCount; }
			set { m_noteCount = value; }
		}

		internal int SlideCount
		{
			get { return m_slideCount; }
			set { m_slideCount = value; }
		}
	}
}
