// TableOfContent: the table-of-contents paragraph item the readers make for a TOC field (its field, the field's switches,
// and the heading levels its \o "first-last" switch names, which the layout checks headings against).
using System.Collections.Generic;
using WelriTec.Documents;
using WelriTec.Interface;

namespace WelriTec.Fields
{
	public partial class TableOfContent : ParagraphBase
	{
		private Field m_tocField;

		private string m_formattingString;

		private List<int> m_tocLevels = new List<int>();

		public TableOfContent(IDocument doc, string switches)
			: base((Document)doc)
		{
			m_formattingString = switches ?? string.Empty;
			m_tocField = new Field((Document)doc);
			m_tocField.Type = FieldType.FieldTOC;
			m_tocField.FormattingString = m_formattingString;
			UpdateLevels();
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.TOC; }
		}

		/// <summary>
		/// The TOC field the table stands for; it stands in the table's paragraph.
		/// </summary>
		public Field TOCField
		{
			get
			{
				if (m_tocField.OwnerBase != OwnerBase)
				{
					m_tocField.SetOwner(OwnerBase);
				}
				return m_tocField;
			}
		}

		/// <summary>
		/// The switches of the TOC field code.
		/// </summary>
		public string FormattingString
		{
			get { return m_formattingString; }
			set
			{
				m_formattingString = value ?? string.Empty;
				m_tocField.FormattingString = m_formattingString;
				UpdateLevels();
			}
		}

		/// <summary>
		/// The heading levels the \o switch names ("1-3" gives 1, 2, 3; \o without a range gives 1 to 9).
		/// </summary>
		public List<int> TOCLevels
		{
			get { return m_tocLevels; }
		}

		/// <summary>
		/// Reads the heading levels again from the \o switch of the field code.
		/// </summary>
		public void UpdateLevels()
		{
			m_tocLevels.Clear();
			string text = m_formattingString;
			int index = text.IndexOf("\\o");
			if (index < 0)
			{
				return;
			}
			int first = 1;
			int last = 9;
			int pos = index + 2;
			while (pos < text.Length && (text[pos] == ' ' || text[pos] == '"'))
			{
				pos++;
			}
			int dash = text.IndexOf('-', pos);
			int end = text.IndexOf('"', pos);
			if (dash > pos && (end < 0 || dash < end))
			{
				int a;
				int b;
				string to = end < 0 ? text.Substring(dash + 1) : text.Substring(dash + 1, end - dash - 1);
				if (int.TryParse(text.Substring(pos, dash - pos).Trim(), out a) && int.TryParse(to.Trim(), out b))
				{
					first = a;
					last = b;
				}
			}
			for (int level = first; level <= last; level++)
			{
				m_tocLevels.Add(level);
			}
		}

		protected override object CloneImpl()
		{
			TableOfContent clone = (TableOfContent)base.CloneImpl();
			clone.m_tocField = (Field)m_tocField.Clone();
			clone.m_tocLevels = new List<int>(m_tocLevels);
			return clone;
		}
	}
}
