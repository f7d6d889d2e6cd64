/*
 * Converts between plain text and the document model in both directions. GetText and Write walk
 * each section in order (header, body, section break, footer), recursing through paragraphs,
 * tables, content controls, shapes and text boxes. Every piece of text goes either into the
 * accumulated string or to a TextWriter, depending on the writeToString flag. The Read overloads
 * split incoming text into lines, append each non-empty line to the document's last paragraph, and
 * then store paragraph, word and character counts in the built-in properties. List counters are
 * kept per custom style name and list level, and are reset as numbered paragraphs are written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections.Specialized;
using System.Collections;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class TextConverter
	{
	/// <summary>
	/// Target for the streaming path; it is only written to while writeToString is false.
	/// </summary>
	private TextWriter writer;
	/// <summary>
	/// Counts the section breaks written so far; WriteSections uses it to pick which section's
	/// header or footer to resolve.
	/// </summary>
	private int sectionIndex;
	private bool writeToString;
	private Document document;
	/// <summary>
	/// The paragraph that is written last overall; WriteParagraph emits no trailing newline after
	/// it.
	/// </summary>
	private Paragraph lastParagraph;
	private HybridDictionary listCounters;
	/// <summary>
	/// Accumulates output while writeToString is true; GetText returns it.
	/// </summary>
	private string text = "";

	/// <summary>
	/// Created lazily on first access; ResetListNumbers checks the field directly so that it never
	/// creates it.
	/// </summary>
	internal HybridDictionary ListCounters
		{
		get
			{
			if (listCounters == null)
				{
				listCounters = new HybridDictionary();
				}
			return listCounters;
			}
		}

	public TextConverter()
		{
		}

	/// <summary>
	/// The flag is set only for the duration of the walk, so later Write calls go to the TextWriter
	/// again.
	/// </summary>
	public string GetText(Document doc)
		{
		this.document = doc;
		this.writeToString = true;
		WriteSections();
		this.writeToString = false;
		return text;
		}

	public void Write(TextWriter textWriter, IDocument doc)
		{
		this.writer = textWriter;
		this.document = doc as Document;
		WriteSections();
		}

	/// <summary>
	/// C# overload resolution sends StreamReader arguments here rather than to the TextReader
	/// overload; the two differ only in the argument passed to BookmarkStart.b for splitting and
	/// trimming.
	/// </summary>
	public void Read(StreamReader reader, IDocument doc)
		{
		string _text = reader.ReadToEnd();
		string[] _lines = _text.Split(BookmarkStart.b( "", 19).ToCharArray());
		// Makes sure a LastParagraph exists before the first AppendText, adding one to the last
		// section or building a minimal document.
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

		for (int _idx = 0; _idx < _lines.Length; _idx++)
			{
			// A line that is empty after trimming, or that equals the separator, is skipped and
			// adds no paragraph.
			string _curLine = _lines[_idx].Trim(BookmarkStart.b( "", 19).ToCharArray());
			if (_curLine == string.Empty || _curLine == BookmarkStart.b( "", 19))
				{
				continue;
				}

			doc.LastParagraph.AppendText(_curLine);
			// A new paragraph is started only when the next raw line is non-empty, so empty lines
			// do not create empty paragraphs.
			if (_idx + 1 < _lines.Length && _lines[_idx + 1] != string.Empty)
				{
				doc.LastSection.Body.AddParagraph();
				}
			}

		UpdateStatistics(_text, _lines, doc);
		}

	public void Read(TextReader reader, IDocument doc)
		{
		string _text = reader.ReadToEnd();
		string[] _lines = _text.Split(BookmarkStart.b( "", 17).ToCharArray());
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

		for (int _idx = 0; _idx < _lines.Length; _idx++)
			{
			string _curLine = _lines[_idx].Trim(BookmarkStart.b( "", 17).ToCharArray());
			if (_curLine == string.Empty || _curLine == BookmarkStart.b( "", 17))
				{
				continue;
				}

			doc.LastParagraph.AppendText(_curLine);
			if (_idx + 1 < _lines.Length && _lines[_idx + 1] != string.Empty)
				{
				doc.LastSection.Body.AddParagraph();
				}
			}

		UpdateStatistics(_text, _lines, doc);
		}

	/// <summary>
	/// The paragraph count starts at the number of split lines and drops by one for each line that
	/// is empty or equals the separator. The word count is the number of non-empty pieces in each
	/// remaining line; for example, pieces "x", "" and "y" count as 2 words.
	/// </summary>
	private void UpdateStatistics(string sourceText, string[] lines, IDocument doc)
		{
		int _countOfParagraphs = lines.Length;
		int _countOfWords = 0;
		string[] _sentenceWords;
		foreach (string _sentences in lines)
			{
			if (_sentences == BookmarkStart.b( "", 3) || _sentences == string.Empty)
				{
				_countOfParagraphs--;
				continue;
				}

			string[] _splittedText1 = _sentences.Split(BookmarkStart.b( "", 3).ToCharArray());
			_sentenceWords = _splittedText1;

			for (int _idx1 = 0; _idx1 < _sentenceWords.Length; _idx1++)
				{

				string _text1 = _sentenceWords[_idx1];
				if (_text1 != string.Empty)
					{
					_countOfWords++;
					}
				}
			}

		sourceText = sourceText.Replace(BookmarkStart.b( "", 3), string.Empty);
		sourceText = sourceText.Replace(BookmarkStart.b( "", 3), string.Empty);
		sourceText = sourceText.Replace(BookmarkStart.b("", 3), string.Empty);

		doc.BuiltinDocumentProperties.ParagraphCount = _countOfParagraphs;
		doc.BuiltinDocumentProperties.WordCount = _countOfWords;
		// The character count is the length of the source text after the separator occurrences are
		// removed.
		doc.BuiltinDocumentProperties.CharCount = sourceText.Length;
		}

	protected void WriteDocument(Document doc)
		{
		}

	/// <summary>
	/// Paragraphs are compared by reference with lastParagraph to decide on the trailing newline.
	/// Child types other than paragraphs, content controls and tables are skipped.
	/// </summary>
	protected void WriteBody(IBody body)
		{  
		int _lastIndex = body.ChildObjects.Count - 1;
		for (int _idx = 0; _idx <= _lastIndex; _idx++)
			{
			BodyRegion _current = body.ChildObjects[_idx] as BodyRegion;
			switch (_current.DocumentObjectType)
				{
				case DocumentObjectType.Paragraph:
					{
					bool _lastParaInDocument = false;
					if (_current as Paragraph == lastParagraph)
						{
						_lastParaInDocument = true;
						}

					WriteParagraph(_current as IParagraph, _lastParaInDocument);
					break;
					}
				case DocumentObjectType.StructureDocumentTag:
					{
					WriteBody((_current as StructureDocumentTag).SDTContent);
					break;
					}
				case DocumentObjectType.Table:
					WriteTable(_current as ITable);
					break;
				}
			}
		}


	protected void WriteParagraph(IParagraph paragraph, bool isLastParagraph)
		{
		WriteListText(paragraph);
		WriteItems(paragraph.Items);
		if (!isLastParagraph)
			{
			WriteNewLine();
			}
		}

	protected void WriteItems(ParagraphItemCollection items)
		{
		for (int _idx = 0; _idx < items.Count; _idx++)
			{
			WriteItem(items[_idx]);
			}
		}

	/// <summary>
	/// A shape with an internal text box writes only that box's body; a grouped shape recurses into
	/// its ParagraphBase children. Only line breaks produce output among breaks, and unlisted item
	/// types produce nothing.
	/// </summary>
	private void WriteItem(IParagraphBase item)
		{
		DocumentObjectType _type = item.DocumentObjectType;
		switch (_type)
			{
			case DocumentObjectType.Symbol:
				{
				WriteSymbol(item as Symbol);
				return;
				}
			case DocumentObjectType.Shape:
				{
				ShapeObject _shapeObject = item as ShapeObject;
				if (_shapeObject.HasInternalTextbox)
					{
					WriteBody(_shapeObject.InternerTextbox.Body);
					return;
					}

				if (_shapeObject.IsGroup)
					{
					foreach (DocumentObject _child in _shapeObject.ChildObjects)
						{
						if (_child is ParagraphBase)
							{
							WriteItem(_child as ParagraphBase);
							}
						}
					}
				return;
				}
			case DocumentObjectType.TextBox:
				{
				WriteBody((item as TextBox).Body);
				return;
				}
			case DocumentObjectType.ShapeGroup:
				{
				ShapeGroup _group = item as ShapeGroup;
				foreach (DocumentObject _shape in _group.ChildObjects)
					{
					if (!(_shape is ParagraphBase))
						{
						continue;
						}

					WriteItem(_shape as ParagraphBase);
					}
				return;
				}
			case DocumentObjectType.Break:
				{
				if ((item as Break).BreakType == BreakType.LineBreak)
					{
					WriteNewLine();
					}

				return;
				}
			case DocumentObjectType.StructureDocumentTagInline:
				{
				WriteItems((item as StructureDocumentTagInline).SDTContent.Items);
				return;
				}
			case DocumentObjectType.TextRange:
				{
				WriteTextRange(item as ITextRange);
				return;
				}
			}
		}

	/// <summary>
	/// Writes each cell's body in row order, with no separator added between cells or rows.
	/// </summary>
	protected void WriteTable(ITable table)
		{
		foreach (TableRow _row in table.Rows)
			{
			foreach (TableCell _cell in _row.Cells)
				{
				WriteBody(_cell);
				}
			}
		}

	/// <summary>
	/// In stream mode no line is written after the final section. sectionIndex is advanced in both
	/// modes.
	/// </summary>
	protected void WriteSectionBreak(ISection section, bool isLastSection)
		{
		if (writeToString)
			{
			text += BookmarkStart.b( "", 2);
			}
		else if (!isLastSection)
			{
			writer.WriteLine(string.Empty);
			}

		sectionIndex++;
		}

	protected void WriteTextRange(ITextRange textRange)
		{
		if (writeToString)
			{
			text += textRange.Text;
			return;
			}

		writer.Write(textRange.Text);
		}

	protected void WriteSymbol(Symbol symbol)
		{
		if (writeToString)
			{
			text += (Char)symbol.CharacterCode;
			return;
			}

		writer.Write((Char)symbol.CharacterCode);
		}

	/// <summary>
	/// Bulleted lists, or levels with a bullet pattern, write only the separator and no ListText.
	/// Numbered paragraphs first reset counters: a restart resets every level, and a level-0
	/// paragraph resets deeper levels.
	/// </summary>
	protected void WriteListText(IParagraph paragraph)
		{
		Paragraph _curPara = paragraph as Paragraph;
		ListFormat _listFormat = _curPara.GetListFormatForApplyStyle();
		if (_listFormat.CurrentListStyle == null)
			{
			return;
			}

		if (_listFormat.CurrentListStyle.ListType == ListType.Bulleted
			|| (_listFormat.CurrentListLevel != null && _listFormat.CurrentListLevel.PatternType == ListPatternType.Bullet))
			{
			if (writeToString)
				{
				text += BookmarkStart.b( "", 17);
				}
			else
				{
				writer.Write(BookmarkStart.b( "", 17));
				}
			return;
			}

		if (_listFormat.CurrentListStyle.ListType == ListType.NoList)
			{
			return;
			}

		if (_listFormat.IsRestartNumbering)
			{
			ResetListNumbers(_listFormat, true);
			}
		else if (_listFormat.ListLevelNumber == 0)
			{
			ResetListNumbers(_listFormat, false);
			}

		if (!writeToString)
			{
			writer.Write(_curPara.ListText + BookmarkStart.b( "", 17));
			}
		else
			{
			text += _curPara.ListText + BookmarkStart.b( "", 17);
			}
		}

	protected void WriteNewLine()
		{
		if (writeToString)
			{
			text += BookmarkStart.b( "", 8);
			}
		else
			{
			writer.WriteLine(string.Empty);
			}
		}

	/// <summary>
	/// If the last section's footer has content, that footer is written after the body, so its last
	/// paragraph is the final one in the output.
	/// </summary>
	private void FindLastParagraph()
		{
		if (document.LastSection.HeadersFooters.Footer.ChildObjects.Count > 0)
			{
			lastParagraph = document.LastSection.HeadersFooters.Footer.LastParagraph as Paragraph;
			}
		else
			{
			lastParagraph = document.LastParagraph;
			}
		}

	/// <summary>
	/// The header is resolved with sectionIndex before the break advances it, and the footer with
	/// sectionIndex - 1, so both refer to the same section. For example, on a new converter the
	/// first section uses index 0 for both.
	/// </summary>
	private void WriteSections()
		{
		Section _currentSection = null;
		int _lastSectionIndex = document.Sections.Count - 1;
		bool _isLastSection = false;
		FindLastParagraph();
		for (int _idx = 0; _idx <= _lastSectionIndex; _idx++)
			{
			_currentSection = document.Sections[_idx];

			_isLastSection = _idx == _lastSectionIndex;

			WriteBody(GetHeader(_currentSection, sectionIndex));

			WriteBody(_currentSection.Body);

			WriteSectionBreak(_currentSection, _isLastSection);

			WriteBody(GetFooter(_currentSection, sectionIndex - 1));
			}
		}

	/// <summary>
	/// Chooses the first-page footer when the section has a different first page, otherwise the odd
	/// footer. If that footer links to the previous one, it walks back to the nearest earlier
	/// section whose same-type footer is not linked.
	/// </summary>
	private IBody GetFooter(Section section, int index)
		{
		HeaderFooterType _type;
		IBody _resultBody;
		int _idx;
		Section _prevSection;
		HeaderFooter _prevHeaderFooter;

		if (section.PageSetup.DifferentFirstPageHeaderFooter)
			{
			_type = HeaderFooterType.FooterFirstPage;
			}
		else
			{
			_type = HeaderFooterType.FooterOdd;
			}

		if (_type == HeaderFooterType.FooterFirstPage)
			{
			_resultBody = section.HeadersFooters.FirstPageFooter;
			}
		else
			{
			_resultBody = section.HeadersFooters.Footer;
			}

		if (section.HeadersFooters[_type].LinkToPrevious && index > 0)
			{
			_idx = index - 1;
			while (_idx >= 0)
				{
				_prevSection = document.Sections[_idx];

				_prevHeaderFooter = _prevSection.HeadersFooters[_type];
				if (_prevHeaderFooter.Type != _type)
					{
					continue;
					}

				if (!_prevHeaderFooter.LinkToPrevious)
					{
					_resultBody = _prevSection.HeadersFooters[_type];
					break;
					}

				_idx--;
				}
			}

		return _resultBody;
		}

	/// <summary>
	/// Same resolution as GetFooter for headers. For example, if sections 1 and 2 both link,
	/// section 2 checks section 1 (linked, so it keeps going) and then section 0 (not linked), and
	/// uses section 0's header.
	/// </summary>
	private IBody GetHeader(Section section, int index)
		{
		HeaderFooterType _type;
		IBody _resultBody;
		int _idx;
		Section _prevSection;
		HeaderFooter _prevHeaderFooter;

		if (section.PageSetup.DifferentFirstPageHeaderFooter)
			{
			_type = HeaderFooterType.HeaderFirstPage;
			}
		else
			{
			_type = HeaderFooterType.HeaderOdd;
			}

		if (_type == HeaderFooterType.HeaderFirstPage)
			{
			_resultBody = section.HeadersFooters.FirstPageHeader;
			}
		else
			{
			_resultBody = section.HeadersFooters.Header;
			}

		if (section.HeadersFooters[_type].LinkToPrevious && index > 0)
			{
			_idx = index - 1;
			while (_idx >= 0)
				{
				_prevSection = document.Sections[_idx];

				_prevHeaderFooter = _prevSection.HeadersFooters[_type];
				if (_prevHeaderFooter.Type != _type)
					{
					continue;
					}

				if (!_prevHeaderFooter.LinkToPrevious)
					{
					_resultBody = _prevSection.HeadersFooters[_type];
					break;
					}

				_idx--;
				}
			}

		return _resultBody;
		}

	/// <summary>
	/// Counters are stored per CustomStyleName, then per level. The first call stores StartAt + 1
	/// and returns StartAt - 1. Each later call returns the stored value minus 1 and increments it.
	/// With StartAt 1, the calls return 0, 1, 2 and so on.
	/// </summary>
	private int GetListNumber(ListFormat listFormat)
		{
		if (ListCounters[listFormat.CustomStyleName] is HybridDictionary)
			{
			HybridDictionary _styleLists = ListCounters[listFormat.CustomStyleName] as HybridDictionary;
			if (_styleLists[listFormat.ListLevelNumber] != null)
				{
				int _n = (int)_styleLists[listFormat.ListLevelNumber];
				_styleLists[listFormat.ListLevelNumber] = _n + 1;
				return _n - 1;
				}
			else
				{
				ListLevel _ilevel = listFormat.CurrentListStyle.Levels[listFormat.ListLevelNumber];
				_styleLists.Add(listFormat.ListLevelNumber, _ilevel.StartAt + 1);
				return _ilevel.StartAt - 1;
				}
			}

		HybridDictionary _listDic = new HybridDictionary();
		ListCounters.Add(listFormat.CustomStyleName, _listDic);
		ListLevel _currentLevel = listFormat.CurrentListStyle.Levels[listFormat.ListLevelNumber];
		_listDic.Add(listFormat.ListLevelNumber, _currentLevel.StartAt + 1);
		return _currentLevel.StartAt - 1;
		}

	private void ResetListNumbers(ListFormat listFormat, bool resetAllLevels)
		{
		if (listCounters != null)
			{
			HybridDictionary _styleLists = ListCounters[listFormat.CustomStyleName] as HybridDictionary;
			if (_styleLists == null)
				{
				return;
				}

			// The keys are copied into an array first, because assigning to the dictionary while
			// enumerating its Keys collection would invalidate the enumerator.
			ICollection _keys = _styleLists.Keys;
			IEnumerator _kIt = _keys.GetEnumerator();
			int _karrSize = _keys.Count;
			int[] _iarr = new int[_karrSize];
			for (int _i = 0; _kIt.MoveNext(); )
				{
				_iarr[_i] = (int)_kIt.Current;
				++_i;
				}

			for (int _parIdx = 0; _parIdx < _iarr.Length; _parIdx++)
				{
				// A partial reset keeps level 0 and any level marked NoRestartByHigher; every
				// other tracked level goes back to its StartAt.
				if (!resetAllLevels)
					{
					if (_iarr[_parIdx] == 0)
						{
						continue;
						}

					if (listFormat.CurrentListStyle.Levels[_iarr[_parIdx]].NoRestartByHigher)
						{
						continue;
						}
					}

				_styleLists[_iarr[_parIdx]] = listFormat.CurrentListStyle.Levels[_iarr[_parIdx]].StartAt;
				}
			}
		}
	}
