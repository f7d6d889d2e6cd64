/*
 * Converts between plain text and Document objects in both directions. The ExportString and
 * ExportText(TextWriter, ...) paths walk each section in the same order: header, body, a section
 * separator, then footer. Paragraph, list, table and text-box output goes either into the
 * m_txtTotal string or to the writer, depending on m_ExportToString. The reader overloads split
 * incoming text into paragraphs of the target document, then store paragraph, word and character
 * counts in its built-in properties. List numbering counters are kept per list style and level in
 * ListLevels and reset as paragraphs restart or return to level 0.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.IO;
using WelriTec.Collections;
using System.Collections;
using System.Collections.Specialized;
using System.Xml;

namespace WelriTec
{
	internal class TextExportor
	{
		/// <summary>
		/// Destination for writer-mode output; it is only touched when m_ExportToString is false.
		/// </summary>
		private TextWriter fsw;
		/// <summary>
		/// Incremented once per exported section, so during the loop in ExportText it equals the
		/// index of the current section and tells the header/footer lookup where to start searching
		/// backwards.
		/// </summary>
		private int m_PageCount;
		private bool m_ExportToString;
		private Document pDoc;
		/// <summary>
		/// The final paragraph of the output, whose trailing paragraph mark is left out so the text
		/// does not end with an extra break.
		/// </summary>
		private Paragraph m_lastParagraph;
		/// <summary>
		/// Maps a list style name to a nested dictionary of level number to numbering counter;
		/// created lazily by ListLevels.
		/// </summary>
		private HybridDictionary m_listLevels;
		private string m_txtTotal = "";

		internal HybridDictionary ListLevels
		{
			get
			{
				if (m_listLevels == null)
				{
					m_listLevels = new HybridDictionary();
				}
				return m_listLevels;
			}
		}

		public string ExportString(Document doc)
		{
			// ExportText reads pDoc and m_ExportToString, so both must be set before the call; the
			// flag is cleared afterwards so later writer exports go to fsw again.
			this.pDoc = doc;
			this.m_ExportToString = true;
			ExportText();
			this.m_ExportToString = false;
			return this.m_txtTotal;
		}

		public void ExportText(TextWriter writer, Interface.IDocument doc)
		{
			this.fsw = writer;
			this.pDoc = doc as Document;
			this.ExportText();
		}

		public void ExportText(StreamReader streamReader, Interface.IDocument doc)
		{
			// The whole input is read first because the same string feeds both the paragraph split
			// and the counts in CountCharParaWord.
			string str = streamReader.ReadToEnd();
			string[] strArray = str.Split(BookmarkStart.b("", 8).ToCharArray());
			// AppendText below targets doc.LastParagraph, so a paragraph has to exist before the
			// first piece is appended.
			if (doc.LastParagraph == null)
			{
				if (doc.LastSection != null)
				{
					doc.LastSection.Body.AddParagraph();
				}
				else
				{
					doc.CreateMinialDocument();
				}
			}
			for (int i = 0; i < strArray.Length; i++)
			{
				string s = strArray[i].Trim(BookmarkStart.b("", 8).ToCharArray());
				if (s != string.Empty && s != BookmarkStart.b("", 8))
				{
					((Interface.IParagraph)doc.LastParagraph).AppendText(s);
					// A new paragraph is opened only when a non-empty piece follows. For pieces
					// "a","b","" the text "a" goes into the existing paragraph, one paragraph is
					// added for "b", and no empty paragraph is left at the end.
					if (i + 1 < strArray.Length && strArray[i + 1] != string.Empty)
					{
						doc.LastSection.Body.AddParagraph();
					}
				}
			}
			CountCharParaWord(str, strArray, doc);

		}

		/// <summary>
		/// Same import as the StreamReader overload, but it splits and trims on the characters of a
		/// different separator string.
		/// </summary>
		public void ExportText(TextReader textReader, Interface.IDocument doc)
		{
			string str = textReader.ReadToEnd();
			string[] strArray = str.Split(BookmarkStart.b("", 18).ToCharArray());
			if (doc.LastParagraph == null)
			{
				if (doc.LastSection != null)
				{
					doc.LastSection.Body.AddParagraph();
				}
				else
				{
					doc.CreateMinialDocument();
				}
			}
			for (int i = 0; i < strArray.Length; i++)
			{
				string s = strArray[i].Trim(BookmarkStart.b("", 18).ToCharArray());
				if (s != string.Empty && s != BookmarkStart.b("", 18))
				{
					((Interface.IParagraph)doc.LastParagraph).AppendText(s);
					if (i + 1 < strArray.Length && strArray[i + 1] != string.Empty)
					{
						doc.LastSection.Body.AddParagraph();
					}
				}
			}
			CountCharParaWord(str, strArray, doc);

		}
		private void CountCharParaWord(string s, string[] sr, WelriTec.Interface.IDocument doc)
		{
			// Starts with one paragraph per split piece and subtracts each empty or separator-only
			// piece. For example, three pieces with one of them empty give a ParagraphCount of 2.
			int paraCount = sr.Length;
			int wordCount = 0;
			foreach (string s2 in sr)
			{
				string sTemp = s2;

				if (sTemp == BookmarkStart.b("", 6) || sTemp == string.Empty)
				{
					paraCount--;
					continue;
				}
				// Words are the non-empty pieces left after splitting on the separator characters,
				// so runs of separators do not add extra words.
				foreach (string word in sTemp.Split(BookmarkStart.b("", 6).ToCharArray()))
				{
					if (word != string.Empty)
					{
						wordCount++;
					}
				}

			}

			s = s.Replace(BookmarkStart.b("", 6), string.Empty);
			s = s.Replace(BookmarkStart.b("", 6), string.Empty);
			s = s.Replace(BookmarkStart.b("", 6), string.Empty);
			doc.BuiltinDocumentProperties.ParagraphCount = paraCount;
			doc.BuiltinDocumentProperties.WordCount = wordCount;
			// The character count is taken from the full input after every separator occurrence
			// has been removed, not from the trimmed pieces.
			doc.BuiltinDocumentProperties.CharCount = s.Length;
		}

		protected void SaveDocument(Document doc)
		{
			return ;
		}

		protected void ExportBody(Interface.IBody body)
		{
			int count = body.ChildObjects.Count-1;
			BodyRegion bodyRegion=null;
			for (int i = 0; i <= count; i++)
			{
				bodyRegion = body.ChildObjects[i] as BodyRegion;
				// Children are read as BodyRegion; only tables and paragraphs produce output, and
				// any other type is passed over.
				DocumentObjectType docType = bodyRegion.DocumentObjectType;
				if(docType==DocumentObjectType.Table)
				{
				    ExportTable(bodyRegion as Interface.ITable);
				}
				else if(docType==DocumentObjectType.Paragraph)
				{
					// The reference comparison with m_lastParagraph marks the final paragraph of
					// the document so its paragraph mark is suppressed.
					ExportParagraph(bodyRegion as Interface.IParagraph, bodyRegion as Paragraph == m_lastParagraph);
				}
			}
		}

		protected void ExportParagraph(Interface.IParagraph paragraph, bool IsFootEnd)
		{
			// The list bullet or number is written first, so it appears before the paragraph's own
			// text.
			ExportParagraph(paragraph);
			int length = paragraph.Items.Count;
			Interface.IParagraphBase item = null;
			for (int i = 0; i < length; i++)
			{
				item = paragraph[i];
				DocumentObjectType docType = item.DocumentObjectType;
				if (docType == DocumentObjectType.TextRange)
				{
					ExportTextRange(item as Interface.ITextRange);
				}
				else if (docType == DocumentObjectType.TextBox)
				{
					// Text box content is exported inline, recursing through ExportBody at the
					// text box's position in the paragraph.
					ExportBody((item as TextBox).Body as Interface.IBody);
				}
                else if (docType == DocumentObjectType.Break)
				{
					// Only line breaks produce output, and they are written as a paragraph mark;
					// other break types are dropped.
					if ((item as Break).BreakType == BreakType.LineBreak)
					{
					   ExportParagraphMark();
				     }
				}

			}
			if (!IsFootEnd)
			{
				ExportParagraphMark();
			}
		}

		protected void ExportTable(Interface.ITable table)
		{
			
			// Cells are emitted row by row with no separator between them; each cell's paragraphs
			// still end with their own paragraph marks.
			foreach (TableRow r in table.Rows)
			{
				foreach (TableCell cell in r.Cells)
				{
					ExportBody(cell as Interface.IBody);
				}

			}
		}

		protected void ExportSectionProp(Interface.ISection section, bool IsLastSection)
		{
			// In string mode a separator is appended after every section, including the last. The
			// writer gets a blank line only between sections.
			if (m_ExportToString)
			{
				m_txtTotal += BookmarkStart.b("", 18);
			}
			else if (!IsLastSection)
			{
				fsw.WriteLine("");
			}
			m_PageCount++;
		}

		protected void ExportTextRange(Interface.ITextRange textRange)
		{
			if(m_ExportToString)
			{
				m_txtTotal += textRange.Text;
			}
			else
			{
				fsw.Write(textRange.Text);
			}
		}

		protected void ExportParagraph(Interface.IParagraph paragraph)
		{
			if (paragraph.ListFormat.CurrentListStyle != null)
			{
				if (paragraph.ListFormat.CurrentListStyle.ListType == Documents.ListType.Bulleted)
				{
					if (m_ExportToString)
					{
						m_txtTotal += BookmarkStart.b("", 4);
					}
					else
					{
						fsw.Write(BookmarkStart.b("", 4));
					}
				}
                else if (paragraph.ListFormat.CurrentListStyle.ListType != Documents.ListType.NoList)
				{
					// A restart resets every stored level of the style. Returning to level 0
					// resets only deeper levels that are not marked NoRestartByHigher.
					if (paragraph.ListFormat.IsRestartNumbering)
					{
						ResetListFormat(paragraph.ListFormat, true);
					}
					else if (paragraph.ListFormat.ListLevelNumber == 0)
					{
						ResetListFormat(paragraph.ListFormat, false);
					}

					if (m_ExportToString)
					{

                        // GetParaEleLetter supplies the number or letter text for the paragraph's
                        // current level, and the same separator used after bullets follows it.
                        m_txtTotal = m_txtTotal + pDoc.GetParaEleLetter(paragraph as Paragraph, paragraph.ListFormat, paragraph.ListFormat.CurrentListLevel) + BookmarkStart.b("", 4);

					}
					else
					{
                        fsw.Write(pDoc.GetParaEleLetter(paragraph as Paragraph, paragraph.ListFormat, paragraph.ListFormat.CurrentListLevel) + BookmarkStart.b("", 4));
					}
				}

			}
		}

		protected void ExportParagraphMark()
		{
			if (m_ExportToString)
			{
				m_txtTotal +=BookmarkStart.b("", 5);
			}
			else
			{
				fsw.WriteLine("");
			}
		}

		private void InitLastParagraph()
		{
			// If the last section's footer has content, the footer is exported last and holds the
			// final paragraph; otherwise the body's last paragraph is final.
			if (pDoc.LastSection.HeadersFooters.Footer.ChildObjects.Count> 0)
			{
				this.m_lastParagraph = pDoc.LastSection.HeadersFooters.Footer.LastParagraph as Paragraph;
			}
			else
			{
				m_lastParagraph = pDoc.LastParagraph;
			}
		}
		private void ExportText()
		{
			Section ps = null;
			int scount = pDoc.Sections.Count - 1;
			bool IsLastSection = false;
			InitLastParagraph();
			for (int si = 0; si <= scount; si++)
			{
				ps = pDoc.Sections[si];
				if (si == scount)
				{
					IsLastSection = true;
				}
				// The header and footer receive the same index: m_PageCount before
				// ExportSectionProp increments it, and m_PageCount - 1 after. For the first
				// section both are 0, which disables the linked-footer lookup.
				ExportBody(InitEvenHeaderStyle(ps, m_PageCount));
				ExportBody(ps.Body);
				ExportSectionProp(ps, IsLastSection);
				ExportBody(InitOddHeaderStyle(ps, m_PageCount - 1));
			}
		}
		private Interface.IBody InitOddHeaderStyle(Section ps, int HfCoCo)
		{

			HeaderFooterType myType;

			if (ps.PageSetup.DifferentFirstPageHeaderFooter)
			{
				myType = HeaderFooterType.FooterFirstPage;
			}
			else
			{
				myType = HeaderFooterType.FooterOdd;
			}

			// A footer linked to the previous section is replaced by the nearest earlier section's
			// footer of the same type that is not itself linked. The section being exported is
			// modified in place.
			if (ps.HeadersFooters[myType].LinkToPrevious && HfCoCo > 0)
			{
				int i = HfCoCo - 1;
				while (i >= 0)
				{
					Section ps1 = pDoc.Sections[i];
					HeaderFooter childHF = ps1.HeadersFooters[myType];
					if (myType == childHF.Type && childHF.LinkToPrevious)
					{
						i--;
						continue;
					}
					if (myType == childHF.Type)
					{
						ps.HeadersFooters[myType] = ps1.HeadersFooters[myType];
						break;
					}
				}
			}

			if (ps.PageSetup.DifferentFirstPageHeaderFooter)
			{
				// Only the footer matching DifferentFirstPageHeaderFooter is exported; even-page
				// footers are never written.
				return ps.HeadersFooters.FirstPageFooter;
			}
			return ps.HeadersFooters.Footer;
		}
		private Interface.IBody InitEvenHeaderStyle(Section ps, int HfCoCo)
		{

			HeaderFooterType myType;

			if (ps.PageSetup.DifferentFirstPageHeaderFooter)
			{
				myType = HeaderFooterType.HeaderFirstPage;
			}
			else
			{
				myType = HeaderFooterType.HeaderOdd;
			}

			// Same backward search as InitOddHeaderStyle, applied to the first-page or odd header.
			if (ps.HeadersFooters[myType].LinkToPrevious && HfCoCo > 0)
			{
				int i = HfCoCo - 1;
				while (i >= 0)
				{
					Section ps1 = pDoc.Sections[i];
					HeaderFooter childHF = ps1.HeadersFooters[myType];
					if (myType == childHF.Type && childHF.LinkToPrevious)
					{
						i--;
						continue;
					}
					if (myType == childHF.Type)
					{
						ps.HeadersFooters[myType] = ps1.HeadersFooters[myType];
						break;
					}
				}
			}

			if (ps.PageSetup.DifferentFirstPageHeaderFooter)
			{
				return ps.HeadersFooters.FirstPageHeader;
			}
			return ps.HeadersFooters.Header;
		}

		private int GetListLevelIndex(WelriTec.Formatting.ListFormat listFormat)
		{
			System.Collections.Specialized.HybridDictionary levelindex = null;
			int index;
			levelindex = ListLevels[listFormat.CustomStyleName] as System.Collections.Specialized.HybridDictionary;
			if (levelindex != null)
			{
				if (levelindex[listFormat.ListLevelNumber] != null)
				{
					index = (int)levelindex[listFormat.ListLevelNumber];
					levelindex[listFormat.ListLevelNumber] = index + 1;
					return index - 1;
				}
				else
				{
					WelriTec.Documents.ListLevel listLevel ;
					listLevel = listFormat.CurrentListStyle.Levels[listFormat.ListLevelNumber];
					levelindex[listFormat.ListLevelNumber] = (listLevel.StartAt + 1);
					return listLevel.StartAt - 1;
				}
			}
			else
			{
				HybridDictionary newSubList = new HybridDictionary();
				ListLevels.Add(listFormat.CustomStyleName, newSubList);

				WelriTec.Documents.ListLevel childListLevel;
				childListLevel = listFormat.CurrentListStyle.Levels[listFormat.ListLevelNumber];
				newSubList.Add(listFormat.ListLevelNumber, childListLevel.StartAt + 1);
				return childListLevel.StartAt - 1;
			}

		}

		private void ResetListFormat(WelriTec.Formatting.ListFormat listFormat, bool SameLevel)
		{
			HybridDictionary newlist = null;
			int na;
			// Nothing has been numbered yet, so there are no counters to reset.
			if (m_listLevels == null)
			{
				return;
			}
			newlist = ListLevels[listFormat.CustomStyleName] as HybridDictionary;
			if ( newlist != null )
			{
				ICollection levels = newlist.Keys;
				IEnumerator levelEnu = levels.GetEnumerator();
				int count = levels.Count;
				
				// The keys are copied into an array first because the loop below assigns into
				// newlist, and changing the dictionary while its key collection is being
				// enumerated would invalidate the enumerator.
				int[] levelArray = new int[count];
				int i = 0;
				while (levelEnu.MoveNext())
				{
					levelArray[i] = (int)levelEnu.Current ;
					i++;
				}

				for (na = 0; na <= levelArray.Length - 1; na++)
				{
					if (!SameLevel)
					{
						if (levelArray[na] == 0)
						{
							continue;
						}
						if (listFormat.CurrentListStyle.Levels[levelArray[na]].NoRestartByHigher)
						{
							continue;
						}
					}
					// Setting the counter back to the level's StartAt makes numbering for that
					// level begin again from its configured start value.
					newlist[levelArray[na]] = listFormat.CurrentListStyle.Levels[levelArray[na]].StartAt;

				}
			}
			return;

		}
	}
}			
