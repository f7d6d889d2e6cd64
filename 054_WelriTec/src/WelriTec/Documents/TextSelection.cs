using System.Collections.Generic;
using WelriTec.Fields;

namespace WelriTec.Documents
{
	/// <summary>
	/// A run of text in a paragraph, from one character offset of the paragraph's text up to another (the end
	/// offset is not included); what a find returns.
	/// </summary>
	public class TextSelection
	{
		private readonly Paragraph m_paragraph;

		private readonly int m_startIndex;

		private readonly int m_endIndex;

		public TextSelection(Paragraph paragraph, int startIndex, int endIndex)
		{
			m_paragraph = paragraph;
			m_startIndex = startIndex;
			m_endIndex = endIndex;
		}

		public Paragraph OwnerParagraph
		{
			get { return m_paragraph; }
		}

		public int StartIndex
		{
			get { return m_startIndex; }
		}

		public int EndIndex
		{
			get { return m_endIndex; }
		}

		public string SelectedText
		{
			get { return m_paragraph.Text.Substring(m_startIndex, m_endIndex - m_startIndex); }
		}

		/// <summary>
		/// Makes the selected text one text range (splitting the ranges at the selection's ends and joining the
		/// ones inside, with the format of the first) and returns it; null for an empty selection.
		/// </summary>
		public TextRange GetAsOneRange()
		{
			List<TextRange> inside = SplitAtEnds();
			if (inside.Count == 0)
			{
				return null;
			}
			TextRange first = inside[0];
			for (int i = 1; i < inside.Count; i++)
			{
				first.Text += inside[i].Text;
				m_paragraph.Items.Remove(inside[i]);
			}
			return first;
		}

		/// <summary>
		/// Takes the selected text out of the paragraph.
		/// </summary>
		public void RemoveText()
		{
			foreach (TextRange range in SplitAtEnds())
			{
				m_paragraph.Items.Remove(range);
			}
		}

		/// <summary>
		/// Splits the text ranges at the start and end offsets and returns the ranges that lie between them.
		/// </summary>
		private List<TextRange> SplitAtEnds()
		{
			List<TextRange> inside = new List<TextRange>();
			int offset = 0;
			for (int i = 0; i < m_paragraph.Items.Count && offset < m_endIndex; i++)
			{
				TextRange range = m_paragraph.Items[i] as TextRange;
				if (range == null)
				{
					continue;
				}
				int length = range.Text.Length;
				int rangeStart = offset;
				offset += length;
				if (offset <= m_startIndex || length == 0)
				{
					continue;
				}
				if (rangeStart < m_startIndex)
				{
					SplitAt(range, i, m_startIndex - rangeStart);
					offset = m_startIndex;
					continue;
				}
				if (offset > m_endIndex)
				{
					SplitAt(range, i, m_endIndex - rangeStart);
					offset = m_endIndex;
				}
				inside.Add(range);
			}
			return inside;
		}

		/// <summary>
		/// Cuts <paramref name="range" /> (item <paramref name="index" />) after <paramref name="at" /> characters;
		/// the rest goes into a new range with the same format right after it.
		/// </summary>
		private void SplitAt(TextRange range, int index, int at)
		{
			TextRange tail = (TextRange)range.Clone();
			tail.Text = range.Text.Substring(at);
			range.Text = range.Text.Substring(0, at);
			m_paragraph.Items.Insert(index + 1, tail);
		}
	}
}
