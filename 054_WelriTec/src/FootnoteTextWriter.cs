/*
 * Writes the content of a TextRange through a Utf8RtfWriter taken from the DocumentAdapter.
 * ProcessTextRange may write each character as its own run; otherwise it first splits the range at
 * a separator into a new following paragraph and then walks regex matches of the rest, writing
 * plain text, footnote marks and other marks. Runs are bracketed by ApplyRunFormatting, which
 * records the insert and delete revision flags and calls jha, and by ResetRevisionState, which
 * calls jhc and clears them. WriteText reads m_revised and m_suppressed, so it relies on that
 * order, while m_suppressed and m_ft change only through their setters.
 */
using System;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

/// <summary>
/// 写入文本范围及脚注信息
/// </summary>
/// <remarks>Writes text ranges and footnote information</remarks>
internal class FootnoteTextWriter
{
	private const int BM_NUM_RUNFORCEREVISION = 1;
	private const int BM_NUM_RUNREVISED = 2;
	private const int BM_NUM_RUNTABCHAR = 3;
	private const int BM_NUM_RUNFOREIGNFONT = 4;
	private const int BM_NUM_InsertFootnoteRefMarkForAlign = 5;
	private const int BM_NUM_FNINSERT = 6;
	private const int BM_NUM_FNDELETE = 7;
	private const int BM_NUM_HYPERLINK = 8;
	private const int BM_NUM_SYMBOL = 9;
	private const int BM_NUM_SYMBOL_MERGEFORMAT = 10;

	// Fields
	private bool m_preserveSpaces;
	private bool m_suppressed;
	/// <summary>
	/// m_forceInsertRevision and m_revised are copied from the run's CharacterFormat by
	/// ApplyRunFormatting and set back to false by ResetRevisionState.
	/// </summary>
	private bool m_forceInsertRevision;
	private bool m_revised;
	private FootnoteType m_ft;

	/// <summary>
	/// 文档适配器
	/// </summary>
	/// <remarks>The document adapter</remarks>
	private readonly DocumentAdapter m_doc;

	/// <summary>
	/// 文档写入器
	/// </summary>
	/// <remarks>Document writer</remarks>
	private readonly Utf8RtfWriter m_writer;

	/// <summary>
	/// 用于拆分文本的正则表达式
	/// </summary>
	/// <remarks>Regular expression that splits the text into parts</remarks>
	private static readonly Regex m_regexTextReplace = new Regex(BookmarkStart.b("F\u04A6\u0CA8ӪԬ\u0B2E\u2C30괲벴졶퉸꡺㕼䑾䥀\u3002䱄㉆㨈㉊⬌倎倐࢒", 12), RegexOptions.Compiled | RegexOptions.Singleline);

	internal FootnoteTextWriter(DocumentAdapter adapter)
	{
		m_doc = adapter;
		// Direct cast: an adapter whose writer is not a Utf8RtfWriter throws InvalidCastException
		// here.
		m_writer = (Utf8RtfWriter)adapter.__n6f4b6612125fb3a0daecd279();
	}

	/// <summary>
	/// 写文本内容
	/// </summary>
	/// <param name="trg">文本范围</param>
	/// <param name="preserveSpaces">为true时，首尾含空格的文本写入保留空格的属性</param>
	internal void ProcessTextRange(TextRange trg, bool preserveSpaces)
	{
		// The flag stays set on the instance, so it also applies to later calls that reach
		// WriteText.
		this.m_preserveSpaces = preserveSpaces;
		ProcessTextRange(trg);
	}

	/// <summary>
	/// 写文本内容
	/// </summary>
	/// <param name="trg">文本范围</param>
	private void ProcessTextRange(TextRange trg)
	{
		var strText = trg.Text;
		if (!StringHelper.nns(strText))
		{
			return;
		}

		// Text whose first character is \x0001 produces no output at all.
		if (strText[0] == '\x0001')
		{
			return;
		}

		// One run per character: each pass opens a run, writes the font name and the character
		// code through FormatIntegerPadEight, and closes the run; for example, two characters with
		// codes 97 and 98 give two runs.
		if (CharacterClassifier.ryr(strText[0]) && trg.CharacterFormat.HasKey(230))
		{
			for (int i = 0; i < strText.Length; i++)
			{
				ApplyRunFormatting(trg);
				m_writer.WriteProperties(BookmarkStart.b("", 17), new object[]
				{
					BookmarkStart.b("", 17),
					trg.CharacterFormat.FontNameNonFarEast,
					BookmarkStart.b("", 17),
					ValueConverter2.FormatIntegerPadEight((int)strText[i])
				});
				ResetRevisionState();
			}
			return;
		}

		// The remainder starts one character after the found index, so the separator counts as a
		// single character: with the separator at index 2, head is characters 0 to 1 and remainder
		// starts at index 3.
		int footnoteSplitIdx = strText.IndexOf(BookmarkStart.b("", 17));
		if (footnoteSplitIdx != -1 && trg.OwnerParagraph != null)
		{
			string head = strText.Substring(0, footnoteSplitIdx);
			string remainder = strText.Substring(footnoteSplitIdx + 1);
			// Shortens the range in the document itself, so this call writes only the head.
			trg.Text = head;
			strText = head;
			Paragraph par = new Paragraph(m_doc.__n4523540f1504cd17100c4835());
			TextRange tempTextRange = new TextRange((IDocument)m_doc.__n4523540f1504cd17100c4835());
			Paragraph insertIntoPara = trg.OwnerParagraph;
			// The owner paragraph must sit in a Body; otherwise body is null and the Insert below
			// throws.
			var body = trg.OwnerParagraph.Owner as Body;
			// The new paragraph copies the owner paragraph's format, list format, style and break
			// character format.
			par.Format.ImportContainer(insertIntoPara.Format);
			par.Format.jcs(insertIntoPara.Format);
			par.ListFormat.ImportContainer(insertIntoPara.ListFormat);
			if (insertIntoPara.StyleName != null)
			{
				par.ApplyStyle(insertIntoPara.StyleName);
			}

			par.BreakCharacterFormat.ImportContainer(insertIntoPara.BreakCharacterFormat);
			par.BreakCharacterFormat.jcs(insertIntoPara.BreakCharacterFormat);
			int insertIndex = insertIntoPara.apa() + 1;
			body.ChildObjects.Insert(insertIndex, par);
			tempTextRange.Text = remainder;
			tempTextRange.CharacterFormat.ImportContainer(trg.CharacterFormat);
			tempTextRange.CharacterFormat.jcs(trg.CharacterFormat);
			// The remainder run goes first, at index 0, ahead of the items moved from after trg.
			par.Items.Insert(0, tempTextRange);
			MoveItems(par, insertIntoPara, trg.apa() + 1);
		}

		ApplyRunFormatting(trg);
		// Groups are tested in a fixed order, group 10 first and groups 9 and 8 last, and each
		// match uses only the first non-empty group in that order; group 7 matches write nothing.
		MatchCollection mcCollection = m_regexTextReplace.Matches(strText);
		foreach (Match m in mcCollection)
		{
			if (StringHelper.nns(m.Groups[10].Value))
			{
				WriteText(m.Groups[10].Value);
				continue;
			}

			if (StringHelper.nns(m.Groups[1].Value))
			{
				WriteFootnoteInfo();
				continue;
			}

			if (StringHelper.nns(m.Groups[2].Value))
			{
				m_writer.jhg(BookmarkStart.b("", 17));
				continue;
			}

			if (StringHelper.nns(m.Groups[3].Value))
			{
				m_writer.jhg(BookmarkStart.b("", 17));
				continue;
			}

			if (StringHelper.nns(m.Groups[4].Value))
			{
				m_writer.jhg(BookmarkStart.b("", 17));
				continue;
			}

			if (StringHelper.nns(m.Groups[5].Value))
			{
				WriteFloatingStartAnchor();
				continue;
			}

			if (StringHelper.nns(m.Groups[6].Value))
			{
				m_writer.jhg(BookmarkStart.b("", 17));
				continue;
			}

			if (StringHelper.nns(m.Groups[7].Value))
			{
				continue;
			}

			if (StringHelper.nns(m.Groups[9].Value))
			{
				// Unless the text starts with Delimiters.utx, the current run is closed and
				// reopened with the same formatting before the jhg call, which also clears and
				// then re-reads the revision flags.
				if (!strText.StartsWith(Delimiters.utx))
				{
					ResetRevisionState();
					ApplyRunFormatting(trg);
				}
				m_writer.jhg(BookmarkStart.b("", 17));
				continue;
			}

			if (StringHelper.nns(m.Groups[8].Value))
			{
				if (!strText.StartsWith(Delimiters.uto))
				{
					ResetRevisionState();
					ApplyRunFormatting(trg);
				}
				m_writer.jhg(BookmarkStart.b("", 17));
			}
		}

		// Closes the run opened before the match loop.
		ResetRevisionState();
	}

	/// <summary>
	/// 将源段落中从指定位置起的子对象移入目标段落
	/// </summary>
	/// <remarks>Moves the child objects of the source paragraph from the given index into the target paragraph</remarks>
	private void MoveItems(Paragraph target, Paragraph source, int startIndex)
	{
		// count is fixed before the loop and every pass reads index startIndex, so each pass must
		// take that item out of source for the next one to move up.
		int count = source.Items.Count - startIndex;
		for (int i = 0; i < count; i++)
		{
			IDocumentObject item = source.ChildObjects[startIndex];
			// Fields other than MergeField, and form fields, are moved through the inner lists.
			// They then get aok on the target and a StartPos equal to the previous child's EndPos,
			// or 0 when they are the only child; for example, a previous child ending at 12 gives
			// StartPos 12.
			if ((item is Field && !(item is MergeField)) || item is FormField)
			{
				target.ChildObjects.InnerList.Add(item);
				source.ChildObjects.InnerList.RemoveAt(startIndex);
				target.LastChild.aok(target);
				ParagraphBase moved = item as ParagraphBase;
				int startPos = 0;
				if (target.ChildObjects.Count > 1)
				{
					startPos = (target.ChildObjects.InnerList[target.ChildObjects.InnerList.Count - 2] as ParagraphBase).EndPos;
				}
				moved.StartPos = startPos;
			}
			else
			{
				target.ChildObjects.Add(item);
			}
		}
	}

	private void ApplyRunFormatting(ParagraphBase pb)
	{
		// pb must also implement IRunAttrSource or the cast throws; hyperlink conversion is off
		// here.
		ApplyRunFormatting(pb.CharacterFormat, (IRunAttrSource)pb, false);
	}

	internal bool ApplyRunFormatting(CharacterFormat charFormat, IRunAttrSource reader, bool convertHyperlink)
	{
		int attrIndex = 2;
		m_forceInsertRevision = charFormat.HasInsertRevision;
		m_revised = charFormat.HasDeleteRevision;
		string tag;
		if (m_writer.IsNested())
		{
			tag = BookmarkStart.b("", attrIndex);
		}
		else
		{
			tag = BookmarkStart.b("", attrIndex);
		}

		m_writer.jha(tag);
		// Returns whatever WriteRunFormat returns; the run opened by jha stays open until
		// ResetRevisionState.
		return RunFormatWriter.WriteRunFormat(charFormat, reader, convertHyperlink, (DocumentSession)m_doc);
	}

	/// <summary>
	/// 结束当前Run并清除修订标记
	/// </summary>
	/// <remarks>Closes the current run and clears the revision flags</remarks>
	internal void ResetRevisionState()
	{
		int attrIndex = 3;
		string tag;
		if (m_writer.IsNested())
		{
			tag = BookmarkStart.b("", attrIndex);
		}
		else
		{
			tag = BookmarkStart.b("", attrIndex);
		}

		// Both revision flags end false whatever they were before.
		m_writer.jhc(tag);
		if (m_forceInsertRevision)
		{
			m_forceInsertRevision = false;
		}

		if (m_revised)
		{
			m_revised = false;
		}
	}

	/// <summary>
	/// 写脚注信息
	/// </summary>
	/// <remarks>The foot note information</remarks>
	private void WriteFootnoteInfo()
	{
		int attrIndex = 10;
		string tag = null;
		switch (m_ft)
		{
			case FootnoteType.Footnote:
				tag = BookmarkStart.b("", attrIndex);
				break;
			default:
				tag = BookmarkStart.b("", attrIndex);
				break;
		}

		m_writer.jhg(tag);
	}

	/// <summary>
	/// 向文档写入器写入文本
	/// </summary>
	/// <param name="strText">要写入的文本</param>
	/// <remarks>Text to the document to write the input device</remarks>
	private void WriteText(string strText)
	{
		int attrIndex = 7;
		if (!StringHelper.nns(strText))
		{
			return;
		}

		string tag;
		if (m_suppressed)
		{
			if (m_revised)
			{
				tag = BookmarkStart.b("", attrIndex);
			}
			else
			{
				tag = BookmarkStart.b("", attrIndex);
			}
		}
		else if (m_revised)
		{
			tag = BookmarkStart.b("", attrIndex);
		}
		else if (m_writer.IsNested())
		{
			tag = BookmarkStart.b("", attrIndex);
		}
		else
		{
			tag = BookmarkStart.b("", attrIndex);
		}

		m_writer.jha(tag);
		// Trim(' ') removes only spaces, so a leading or trailing tab does not count: " a" trims
		// to length 1 against 2 and gets the extra property when m_preserveSpaces is set.
		if (strText.Trim(' ').Length != strText.Length && m_preserveSpaces)
		{
			m_writer.jhf(BookmarkStart.b("", attrIndex), BookmarkStart.b("", attrIndex));
		}

		m_writer.jhh(strText);
		m_writer.jhb();
	}

	private void WriteFloatingStartAnchor()
	{
		int attrIndex = 16;
		m_writer.jhg(BookmarkStart.b("", attrIndex));
	}

	/// <summary>
	/// 写入换行符
	/// </summary>
	/// <remarks>Writes a line break</remarks>
	/// <param name="ch">要写入的字符</param>
	/// <param name="clearType">换行清除方式</param>
	private void WriteBreak(char ch, BreakClearType clearType)
	{
		int attrIndex = 2;
		string clearValue = null;
		// clearValue stays null unless ch is \x000B with a clear type other than None.
		if (ch == '\x000B' && clearType != BreakClearType.None)
		{
			clearValue = ValueConverter.wwv(clearType);
		}

		// A \x000B with no clear type is handled by a single jhg call and skips the properties
		// below.
		if (ch == '\x000B' && clearType == BreakClearType.None)
		{
			m_writer.jhg(BookmarkStart.b("", attrIndex));
			return;
		}

		m_writer.WriteProperties(BookmarkStart.b("", attrIndex), new object[]
		{
			BookmarkStart.b("", attrIndex),
			ValueConverter.wwv(BreakType.LineBreak, false),
			BookmarkStart.b("", attrIndex),
			clearValue
		});
	}

	internal bool GetSuppressed()
	{
		return m_suppressed;
	}

	internal void SetSuppressed(bool value)
	{
		m_suppressed = value;
	}

	internal FootnoteType GetFootnoteKind()
	{
		return m_ft;
	}

	internal void SetFootnoteKind(FootnoteType value)
	{
		m_ft = value;
	}
}
