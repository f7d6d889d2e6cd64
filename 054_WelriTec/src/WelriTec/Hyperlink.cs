// Hyperlink: a HYPERLINK field seen as a link (its kind, target, bookmark and picture), read from and written to the field code
// in the field-instruction syntax of ECMA-376 (HYPERLINK "target" \l "bookmark"); the HTML writer, docx reader/writer and layout use it.
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec.Documents;
using WelriTec.Fields;

namespace WelriTec
{
	public class Hyperlink
	{
		private readonly Field m_field;
		private HyperlinkType m_type;
		private string m_target;
		private string m_bookmarkName;
		private string m_toolTip;
		private DocPicture m_picture;

		/// <summary>
		/// The link of the field; a null field, or a code with no target and no bookmark, is a link of no kind.
		/// </summary>
		public Hyperlink(Field field)
		{
			m_field = field;
			m_type = HyperlinkType.None;
			if (field != null)
			{
				ParseCode(field.Code);
			}
		}

		public Field Field
		{
			get { return m_field; }
		}

		public HyperlinkType Type
		{
			get { return m_type; }
			set
			{
				m_type = value;
				UpdateCode();
			}
		}

		/// <summary>
		/// The target of a web or e-mail link; null for other kinds.
		/// </summary>
		public string Uri
		{
			get { return (m_type == HyperlinkType.WebLink || m_type == HyperlinkType.EMailLink) ? m_target : null; }
			set
			{
				m_target = value;
				UpdateCode();
			}
		}

		/// <summary>
		/// The target of a file link; null for other kinds.
		/// </summary>
		public string FilePath
		{
			get { return m_type == HyperlinkType.FileLink ? m_target : null; }
			set
			{
				m_target = value;
				UpdateCode();
			}
		}

		/// <summary>
		/// The bookmark the link goes to (the \l switch); null for other kinds.
		/// </summary>
		public string BookmarkName
		{
			get { return m_type == HyperlinkType.Bookmark ? m_bookmarkName : null; }
			set
			{
				m_bookmarkName = value;
				UpdateCode();
			}
		}

		/// <summary>
		/// The screen tip of the link (the \o switch); null when the code has none.
		/// </summary>
		public string ToolTip
		{
			get { return m_toolTip; }
		}

		public DocPicture PictureToDisplay
		{
			get { return m_picture; }
			set { m_picture = value; }
		}

		private void ParseCode(string code)
		{
			List<string> parts = SplitCode(code);
			int start = (parts.Count > 0 && string.Equals(parts[0], "HYPERLINK", StringComparison.OrdinalIgnoreCase)) ? 1 : 0;
			for (int i = start; i < parts.Count; i++)
			{
				string part = parts[i];
				if (part.Length > 1 && part[0] == '\\')
				{
					// \l bookmark, \o tooltip and \t target frame take an argument; \m and \n do not.
					char name = char.ToLowerInvariant(part[1]);
					if (name == 'l' && i + 1 < parts.Count)
					{
						m_bookmarkName = parts[++i];
					}
					else if (name == 'o' && i + 1 < parts.Count)
					{
						m_toolTip = parts[++i];
					}
					else if (name == 't' && i + 1 < parts.Count)
					{
						i++;
					}
					continue;
				}
				if (m_target == null)
				{
					m_target = part;
				}
			}
			m_type = KindOf(m_target, m_bookmarkName);
		}

		private static HyperlinkType KindOf(string target, string bookmarkName)
		{
			if (string.IsNullOrEmpty(target))
			{
				return string.IsNullOrEmpty(bookmarkName) ? HyperlinkType.None : HyperlinkType.Bookmark;
			}
			if (target.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase))
			{
				return HyperlinkType.EMailLink;
			}
			if (target.IndexOf("://", StringComparison.Ordinal) > 0 || target.StartsWith("www.", StringComparison.OrdinalIgnoreCase))
			{
				return HyperlinkType.WebLink;
			}
			return HyperlinkType.FileLink;
		}

		// Words of the field code; a quoted argument is one word without its quotes.
		private static List<string> SplitCode(string code)
		{
			List<string> parts = new List<string>();
			if (string.IsNullOrEmpty(code))
			{
				return parts;
			}
			StringBuilder word = new StringBuilder();
			bool quoted = false;
			bool hasWord = false;
			foreach (char c in code)
			{
				if (c == '"')
				{
					quoted = !quoted;
					hasWord = true;
				}
				else if (!quoted && char.IsWhiteSpace(c))
				{
					if (hasWord)
					{
						parts.Add(word.ToString());
						word.Length = 0;
						hasWord = false;
					}
				}
				else
				{
					word.Append(c);
					hasWord = true;
				}
			}
			if (hasWord)
			{
				parts.Add(word.ToString());
			}
			return parts;
		}

		// The code of the field after a change: the target for a web, e-mail or file link, the \l switch for a bookmark.
		private void UpdateCode()
		{
			if (m_field == null)
			{
				return;
			}
			if (m_type == HyperlinkType.Bookmark)
			{
				m_field.Code = "HYPERLINK \\l \"" + m_bookmarkName + "\"";
			}
			else if (m_type != HyperlinkType.None)
			{
				m_field.Code = "HYPERLINK \"" + m_target + "\"";
			}
		}
	}
}
