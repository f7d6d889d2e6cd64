/*
 * Writes pieces of an exported document into a MemoryStream as properties. The pieces are the
 * entries of Parts(), the header and footer keys held in HeaderFooterMap(), and the names returned
 * by ActiveNames() and TrackedNames(), each passed to WriteProperty or WriteNamedProperty. Two
 * helpers map a tag to a fixed replacement chosen by the tag's leading prefix; one compares as
 * written and one compares after lowercasing. WriteHeadersAndFooters calls WriteHeaderFooter for
 * six header and footer types in a fixed order.
 */
using WelriTec;
using WelriTec.Documents;
using System;
using System.Collections.Generic;
using System.IO;

internal partial class DocumentExporter : IDisposable
{
	/// <summary>
	/// Tests the prefixes in order and returns the replacement for the first one that matches; a
	/// tag matching none gets the fallback on the last line. A null A_0 throws at the first
	/// StartsWith call.
	/// </summary>
	private string NormalizeTag(string A_0)
	{
		if (A_0.StartsWith(BookmarkStart.b("ᥞ", 13)))
		{
			return BookmarkStart.b("ᥕ", 13);
		}
		if (A_0.StartsWith(BookmarkStart.b("ᥚ", 13)))
		{
			return BookmarkStart.b("ᥔ", 13);
		}
		if (A_0.StartsWith(BookmarkStart.b("ᥒ", 13)))
		{
			return BookmarkStart.b("ᥑ", 13);
		}
		if (A_0.StartsWith(BookmarkStart.b("ᥘ", 13)))
		{
			return BookmarkStart.b("ᥖ", 13);
		}
		return BookmarkStart.b("", 13);
	}

	/// <summary>
	/// A_0 is lowercased again before every test using the current culture, and the first matching
	/// prefix decides the result. Several prefixes share the same replacement, and a tag matching
	/// none returns string.Empty.
	/// </summary>
	private string NormalizeTagIgnoreCase(string A_0)
	{
		if (A_0.ToLower().StartsWith(BookmarkStart.b("ᘍ", 17)))
		{
			return BookmarkStart.b("ᘐ", 17);
		}
		if (A_0.ToLower().StartsWith(BookmarkStart.b("ᘖ", 17)))
		{
			return BookmarkStart.b("ᘐ", 17);
		}
		if (A_0.ToLower().StartsWith(BookmarkStart.b("ᘞ", 17)))
		{
			return BookmarkStart.b("", 17);
		}
		if (A_0.ToLower().StartsWith(BookmarkStart.b("ᘤ", 17)))
		{
			return BookmarkStart.b("ᗮ", 17);
		}
		if (A_0.ToLower().StartsWith(BookmarkStart.b("ᘐ", 17)))
		{
			return BookmarkStart.b("ᘐ", 17);
		}
		if (A_0.ToLower().StartsWith(BookmarkStart.b("ᘮ", 17)))
		{
			return BookmarkStart.b("", 17);
		}
		return string.Empty;
	}

	private void WriteNameIndex(MemoryStream A_0)
	{
		int itemIndex = 10;
		foreach (string text in Parts())
		{
			string key = text;
			int value;
			// A null entry is written straight away because TryGetValue throws
			// ArgumentNullException on a null key.
			if (key == null)
			{
				WriteProperty(A_0, BookmarkStart.b("ᙫ", itemIndex), text);
				continue;
			}
			// The 13-entry lookup table is built only on the first call that reaches this point
			// and is kept in a static field, so later calls reuse it. Adding a key that is already
			// present would throw ArgumentException.
			if (KeywordTables.TokenTable043 == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
				dictionary.Add(BookmarkStart.b("ᙯ", itemIndex), 0);
				dictionary.Add(BookmarkStart.b("ᙺ", itemIndex), 1);
				dictionary.Add(BookmarkStart.b("ᙱ", itemIndex), 2);
				dictionary.Add(BookmarkStart.b("ᙰ", itemIndex), 3);
				dictionary.Add(BookmarkStart.b("ᙷ", itemIndex), 4);
				dictionary.Add(BookmarkStart.b("ᙶ", itemIndex), 5);
				dictionary.Add(BookmarkStart.b("ᙵ", itemIndex), 6);
				dictionary.Add(BookmarkStart.b("ᙴ", itemIndex), 7);
				dictionary.Add(BookmarkStart.b("ᙓ", itemIndex), 8);
				dictionary.Add(BookmarkStart.b("ᙒ", itemIndex), 9);
				dictionary.Add(BookmarkStart.b("ᙑ", itemIndex), 10);
				dictionary.Add(BookmarkStart.b("ᙐ", itemIndex), 11);
				dictionary.Add(BookmarkStart.b("ᙟ", itemIndex), 12);
				KeywordTables.TokenTable043 = dictionary;
			}
			// An entry that is not in the table is written under the same property name as an
			// entry that is.
			if (!KeywordTables.TokenTable043.TryGetValue(key, out value))
			{
				WriteProperty(A_0, BookmarkStart.b("ᙫ", itemIndex), text);
				continue;
			}
			switch (value)
			{
			case 0:
				WriteProperty(A_0, BookmarkStart.b("ᙫ", itemIndex), text);
				break;
			case 1:
				WriteProperty(A_0, BookmarkStart.b("ᙫ", itemIndex), text);
				break;
			case 2:
				WriteProperty(A_0, BookmarkStart.b("ᙫ", itemIndex), text);
				break;
			case 3:
				WriteProperty(A_0, BookmarkStart.b("ᙫ", itemIndex), text);
				break;
			case 4:
				WriteProperty(A_0, BookmarkStart.b("ᙫ", itemIndex), text);
				break;
			case 5:
				WriteProperty(A_0, BookmarkStart.b("ᙫ", itemIndex), text);
				break;
			case 6:
				WriteProperty(A_0, BookmarkStart.b("ᙫ", itemIndex), text);
				break;
			case 7:
				WriteProperty(A_0, BookmarkStart.b("ᙫ", itemIndex), text);
				break;
			case 8:
				WriteProperty(A_0, BookmarkStart.b("ᙫ", itemIndex), text);
				break;
			case 9:
				WriteProperty(A_0, BookmarkStart.b("ᙫ", itemIndex), text);
				break;
			case 10:
				WriteProperty(A_0, BookmarkStart.b("ᙫ", itemIndex), text);
				break;
			case 11:
				WriteProperty(A_0, BookmarkStart.b("ᙫ", itemIndex), text);
				break;
			case 12:
				WriteProperty(A_0, BookmarkStart.b("ᙫ", itemIndex), text);
				break;
			default:
				WriteProperty(A_0, BookmarkStart.b("ᙫ", itemIndex), text);
				break;
			}
		}
	}

	/// <summary>
	/// For each of the even, first-page and odd variants, the footer is written before the header.
	/// A type with no entry in HeaderFooterMap() writes nothing.
	/// </summary>
	private void WriteHeadersAndFooters(MemoryStream A_0)
	{
		WriteHeaderFooter(HeaderFooterType.FooterEven, A_0);
		WriteHeaderFooter(HeaderFooterType.HeaderEven, A_0);
		WriteHeaderFooter(HeaderFooterType.FooterFirstPage, A_0);
		WriteHeaderFooter(HeaderFooterType.HeaderFirstPage, A_0);
		WriteHeaderFooter(HeaderFooterType.FooterOdd, A_0);
		WriteHeaderFooter(HeaderFooterType.HeaderOdd, A_0);
	}

	private void WriteHeaderFooter(HeaderFooterType A_0, MemoryStream A_1)
	{
		int itemIndex = 5;
		if (!HeaderFooterMap().ContainsKey(A_0))
		{
			return;
		}
		// Each key gets a name made by stripping every occurrence of the delimiter and then
		// wrapping the result in that delimiter. With delimiter D, the key "aDb" becomes "DabD".
		foreach (string current in HeaderFooterMap()[A_0].Keys)
		{
			string startReplacementString2;
			string startReplacementString;
			// The three header types get one value and every other type, meaning the footers, gets
			// another. The name is built the same way in both branches.
			if (A_0 == HeaderFooterType.HeaderEven || A_0 == HeaderFooterType.HeaderFirstPage || A_0 == HeaderFooterType.HeaderOdd)
			{
				startReplacementString2 = BookmarkStart.b("ᥱ", itemIndex) + current.Replace(BookmarkStart.b("ᥱ", itemIndex), "") + BookmarkStart.b("ᥱ", itemIndex);
				startReplacementString = BookmarkStart.b("᥯", itemIndex);
			}
			else
			{
				startReplacementString2 = BookmarkStart.b("ᥱ", itemIndex) + current.Replace(BookmarkStart.b("ᥱ", itemIndex), "") + BookmarkStart.b("ᥱ", itemIndex);
				startReplacementString = BookmarkStart.b("ᥰ", itemIndex);
			}
			WriteNamedProperty(A_1, startReplacementString2, startReplacementString);
		}
	}

	private void WriteDocumentParts(MemoryStream A_0)
	{
		int itemIndex = 18;
		if (ActiveNames().Count > 0)
		{
			// The marker property comes before the active names and is skipped only when
			// hasEmbeddedField is set and Parts() contains the given entry.
			if (!hasEmbeddedField || !Parts().Contains(BookmarkStart.b("ᨤ", itemIndex)))
			{
				WriteProperty(A_0, BookmarkStart.b("ᘣ", itemIndex), BookmarkStart.b("ᘣ", itemIndex));
			}
			int count = ActiveNames().Count;
			for (int num = 0; num < count; num++)
			{
				WriteNamedProperty(A_0, ActiveNames()[num], BookmarkStart.b("ᘢ", itemIndex));
			}
		}
		if (TrackedNames().Count <= 0)
		{
			return;
		}
		// The same marker is written again here whenever the document has no macros, so it can
		// appear in both phases.
		if (!document.IsContainMacro)
		{
			WriteProperty(A_0, BookmarkStart.b("ᘣ", itemIndex), BookmarkStart.b("ᘣ", itemIndex));
		}
		int trackedCount = TrackedNames().Count;
		for (int num = 0; num < trackedCount; num++)
		{
			// Tracked names that end with the given suffix get a different value from all the
			// others.
			if (!TrackedNames()[num].EndsWith(BookmarkStart.b("ᨪ", itemIndex)))
			{
				WriteNamedProperty(A_0, TrackedNames()[num], BookmarkStart.b("ᨥ", itemIndex));
			}
			else
			{
				WriteNamedProperty(A_0, TrackedNames()[num], BookmarkStart.b("ᘥ", itemIndex));
			}
		}
	}
}
