/*
 * Helpers for a partial document field writer: each maps a list pattern, page number style or
 * small index to a string or character, and each issues the next sequential id for footnotes,
 * endnotes, comments and bookmarks. Text is normalised to carriage-return breaks, with the '\a'
 * and '\b' characters removed. Ownership queries walk an object's Owner chain to find the
 * enclosing story or a floating container, and a paragraph's entry is filed into one of several
 * collections by that story. A backward sibling scan finds the unclosed field that precedes a
 * paragraph.
 */
using System;
using System.Collections;
using System.Globalization;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocumentFieldWriter
{
	private string FormatListNumber(WelriTec.Documents.ListPatternType patternType)
	{
		string result = string.Empty;
		switch (patternType)
		{
		case WelriTec.Documents.ListPatternType.Arabic:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.UpRoman:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.LowRoman:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.UpLetter:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.LowLetter:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.Ordinal:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.CardinalText:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.OrdinalText:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.IdeographDigital:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.JapaneseCounting:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.Aiueo:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.Iroha:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.JapaneseLegal:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.JapaneseDigitalTenThousand:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.DecimalEnclosedCircle:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.AiueoFullWidth:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.IrohaFullWidth:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.LeadingZero:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.Bullet:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.DecimalEnclosedFullstop:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.DecimalEnclosedCircleChinese:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.IdeographTraditional:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.IdeographZodiac:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.IdeographZodiacTraditional:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.TaiwaneseCounting:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.IdeographLegalTraditional:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.TaiwaneseCountingThousand:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.TaiwaneseDigital:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.ChineseCounting:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.ChineseLegalSimplified:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.ChineseCountingThousand:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.KoreanDigital:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.KoreanCounting:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.KoreanLegal:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.KoreanDigital2:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.Hebrew1:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		case WelriTec.Documents.ListPatternType.Special:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		// These seven patterns have no branch of their own and share the default result with any
		// unlisted pattern value.
		case WelriTec.Documents.ListPatternType.Chicago:
		case WelriTec.Documents.ListPatternType.DecimalFullWidth:
		case WelriTec.Documents.ListPatternType.DecimalHalfWidth:
		case WelriTec.Documents.ListPatternType.IdeographEnclosedCircle:
		case WelriTec.Documents.ListPatternType.ArabicAlpha:
		case WelriTec.Documents.ListPatternType.Hebrew2:
		case WelriTec.Documents.ListPatternType.ArabicAbjad:
		default:
			result = WelriTec.BookmarkStart.b(string.Empty, 7);
			break;
		}
		return result;
	}

	/// <summary>
	/// Indexes 1 through 8 map to the character whose code is one less, so 3 gives U+0002 and 8
	/// gives '\a' (U+0007); every other value, including 0, negatives and 9 or more, gives '\b'
	/// (U+0008).
	/// </summary>
	private char IndexToControlChar(int index)
	{
		switch (index)
		{
		case 1:
			return '\0';
		case 2:
			return '\u0001';
		case 3:
			return '\u0002';
		case 4:
			return '\u0003';
		case 5:
			return '\u0004';
		case 6:
			return '\u0005';
		case 7:
			return '\u0006';
		case 8:
			return '\a';
		default:
			return '\b';
		}
	}

	/// <summary>
	/// Without a document this returns the fixed text from b(string.Empty, 16); otherwise it
	/// returns the larger of document.boe() and document.Settings.zje() as invariant-culture
	/// digits.
	/// </summary>
	private string GetPageNumberText()
	{
		if (document != null)
		{
			int settingsValue = document.Settings.zje();
			int documentValue = document.boe();
			// On a tie the document value is returned, which is the same number; for example, a
			// settings value of 1 and a document value of 5 give "5".
			if (documentValue >= settingsValue)
			{
				return documentValue.ToString(CultureInfo.InvariantCulture);
			}
			return settingsValue.ToString(CultureInfo.InvariantCulture);
		}
		return WelriTec.BookmarkStart.b(string.Empty, 16);
	}

	private string ReplaceMarkers(string text)
	{
		text = text.Replace(WelriTec.BookmarkStart.b(string.Empty, 5), WelriTec.BookmarkStart.b(string.Empty, 5));
		text = text.Replace(WelriTec.BookmarkStart.b(string.Empty, 5), WelriTec.BookmarkStart.b(string.Empty, 5));
		text = text.Replace(WelriTec.BookmarkStart.b(string.Empty, 5), WelriTec.BookmarkStart.b(string.Empty, 5));
		text = text.Replace(WelriTec.BookmarkStart.b(string.Empty, 5), WelriTec.BookmarkStart.b(string.Empty, 5));
		text = text.Replace(WelriTec.BookmarkStart.b(string.Empty, 5), WelriTec.BookmarkStart.b(string.Empty, 5));
		text = text.Replace(WelriTec.BookmarkStart.b(string.Empty, 5), WelriTec.BookmarkStart.b(string.Empty, 5));
		text = text.Replace(WelriTec.BookmarkStart.b(string.Empty, 5), WelriTec.BookmarkStart.b(string.Empty, 5));
		text = text.Replace(WelriTec.BookmarkStart.b(string.Empty, 5), WelriTec.BookmarkStart.b(string.Empty, 5));
		text = text.Replace(WelriTec.BookmarkStart.b(string.Empty, 5), WelriTec.BookmarkStart.b(string.Empty, 5));
		return text;
	}

	/// <summary>
	/// The four named styles and every other style, including the default, each return a
	/// b(string.Empty, 15) call.
	/// </summary>
	private string FormatPageNumber(WelriTec.Documents.PageNumberStyle pageNumberStyle)
	{
		switch (pageNumberStyle)
		{
		case WelriTec.Documents.PageNumberStyle.RomanUpper:
			return WelriTec.BookmarkStart.b(string.Empty, 15);
		case WelriTec.Documents.PageNumberStyle.RomanLower:
			return WelriTec.BookmarkStart.b(string.Empty, 15);
		case WelriTec.Documents.PageNumberStyle.LetterUpper:
			return WelriTec.BookmarkStart.b(string.Empty, 15);
		case WelriTec.Documents.PageNumberStyle.LetterLower:
			return WelriTec.BookmarkStart.b(string.Empty, 15);
		default:
			return WelriTec.BookmarkStart.b(string.Empty, 15);
		}
	}

	/// <summary>
	/// Pre-increment returns the counter after it is raised, so a counter at 0 yields 1 and the
	/// value just returned is the one left stored. The endnote, comment and bookmark methods below
	/// work the same way with their own counters.
	/// </summary>
	private int NextFootnoteId()
	{
		return ++footnoteCounter;
	}

	private int NextEndnoteId()
	{
		return ++endnoteCounter;
	}

	private int NextCommentId()
	{
		return ++commentCounter;
	}

	private int NextBookmarkId()
	{
		return ++bookmarkCounter;
	}

	/// <summary>
	/// The order of replacements matters: the whole Environment.NewLine sequence is collapsed
	/// first, so on Windows "a\r\nb\nc" becomes "a\rb\rc"; converting lone '\n' first would turn
	/// "\r\n" into "\r\r".
	/// </summary>
	private string NormalizeLineBreaks(string text)
	{
		text = text.Replace(Environment.NewLine, '\r'.ToString());
		text = text.Replace('\n', '\r');
		// The '\a' and '\b' characters are stripped here; they are also the values
		// IndexToControlChar returns for index 8 and for out-of-range indexes.
		text = text.Replace('\a'.ToString(), string.Empty);
		return text.Replace('\b'.ToString(), string.Empty);
	}

	/// <summary>
	/// Only ancestors are tested, never the object itself; the first Section, HeaderFooter, Comment
	/// or Footnote above it is returned. If none exists, the topmost ancestor is returned, or the
	/// object itself when it has no owner. The argument must not be null.
	/// </summary>
	private DocumentObject GetOwningStory(DocumentObject documentObject)
	{
		DocumentObject current = documentObject;
		while (current.Owner != null)
		{
			current = current.Owner;
			if (current is Section)
			{
				return current;
			}
			if (current is HeaderFooter)
			{
				return current;
			}
			if (current is WelriTec.Fields.Comment)
			{
				return current;
			}
			if (current is WelriTec.Fields.Footnote)
			{
				return current;
			}
		}
		return current;
	}

	/// <summary>
	/// Unlike GetOwningStory, this walk does not stop at a Section, so it can find a TextBox,
	/// Footnote or HeaderFooter anywhere above the object. A Comment ancestor does not count, and
	/// an object with no owner gives false.
	/// </summary>
	private bool IsInsideFloatingContent(DocumentObject documentObject)
	{
		DocumentObject current = documentObject;
		while (current.Owner != null)
		{
			current = current.Owner;
			if (current is WelriTec.Fields.TextBox)
			{
				return true;
			}
			if (current is WelriTec.Fields.Footnote)
			{
				return true;
			}
			if (current is HeaderFooter)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The entry is routed by its owning story: a header or footer goes to AddHeaderFooterEntry, a
	/// comment to kmg(), and a footnote to kmh() or kmi(). Anything else, such as a section or the
	/// topmost owner, goes to kmf().
	/// </summary>
	private void AddToTypedCollection(WelriTec.Fields.ParagraphBase item, string key, DictionaryEntry entry)
	{
		DocumentObject documentObject = GetOwningStory(item);
		if (documentObject is HeaderFooter)
		{
			AddHeaderFooterEntry(key, (HeaderFooter)documentObject, entry);
			return;
		}
		if (documentObject is WelriTec.Fields.Comment)
		{
			kmg().Add(key, entry);
			return;
		}
		if (documentObject is WelriTec.Fields.Footnote)
		{
			WelriTec.Fields.Footnote footnote = (WelriTec.Fields.Footnote)documentObject;
			// Only the FootnoteType.Footnote type goes to kmh(); any other footnote type goes to
			// kmi().
			if (footnote.FootnoteType != FootnoteType.Footnote)
			{
				kmi().Add(key, entry);
				return;
			}
			kmh().Add(key, entry);
			return;
		}
		kmf().Add(key, entry);
	}

	/// <summary>
	/// This walks backward through previous siblings and returns the nearest Field, or a
	/// TableOfContent's TOCField, that has not already been closed by a FieldEnd mark lying between
	/// it and the item. It returns null when none is found.
	/// </summary>
	private ParagraphBase FindPreviousTocParagraph(ParagraphBase item)
	{
		int depth = 0;
		WelriTec.Interface.IDocumentObject documentObject = item.PreviousSibling;
		while (documentObject != null)
		{
			WelriTec.Fields.Field field = documentObject as WelriTec.Fields.Field;
			WelriTec.Fields.TableOfContent tableOfContent = documentObject as WelriTec.Fields.TableOfContent;
			WelriTec.Fields.FieldMark fieldMark = documentObject as WelriTec.Fields.FieldMark;
			if (field != null || tableOfContent != null)
			{
				if (depth == 0)
				{
					if (tableOfContent == null)
					{
						return field;
					}
					return tableOfContent.TOCField;
				}
				// A FieldEnd mark seen earlier in the backward walk closes this field, so the
				// field is skipped. For siblings [F1, F2, End, item], End raises depth to 1, F2
				// lowers it back to 0, and F1 is returned.
				depth--;
			}
			if (fieldMark != null && fieldMark.Type == FieldMarkType.FieldEnd)
			{
				depth++;
			}
			documentObject = documentObject.PreviousSibling;
		}
		return null;
	}
}
