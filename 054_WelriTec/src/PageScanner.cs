/*
 * Runs a regular expression over document content and returns the matches as text selections. One
 * path takes the matches in a paragraph's own text, then descends into text-box bodies and inline
 * structured tags, recursing through nested tags; a firstOnly flag stops the walk at the first
 * hit. A second path walks a body's tables and paragraphs in order, registering each visited
 * paragraph in a per-instance list, then matches against the joined text of all registered
 * paragraphs so a hit can span paragraph boundaries. CreateSelections maps that one match back
 * onto per-paragraph pieces, and the list is emptied only when such a search succeeds.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec.Documents;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Fields;

class PageScanner
{
    /// <summary>
    /// Paragraphs registered by FindInParagraph, in visit order; FindAcrossParagraphs joins their
    /// texts and clears the list only after it returns selections, so a failed search leaves them
    /// for the next call.
    /// </summary>
    private List<Paragraph> paragraphs;
    /// <summary>
    /// One instance per thread, so each thread keeps its own registered paragraph list.
    /// </summary>
    [System.ThreadStatic]
    public static PageScanner CurrentInstance;
    /// <summary>
    /// Creates the thread's instance on first use and returns the same one afterwards.
    /// </summary>
    public static PageScanner GetCurrentInstance()
    {
        if(CurrentInstance == null)
        {
            CurrentInstance = new PageScanner();
        }
        return CurrentInstance;
    }
    /// <summary>
    /// Lazily creates the list so callers never see null.
    /// </summary>
    internal List<Paragraph> GetParagraphs()
    {
        if(paragraphs == null)
        {
            paragraphs = new List<Paragraph>();
        }
        return paragraphs;
    }
    /// <summary>
    /// Collects matches in the paragraph's own text first, then appends matches from its text boxes
    /// and inline tags; with firstOnly the nested search is skipped when the text already matched.
    /// </summary>
    public TextSelectionList FindMatches(Paragraph paragraph, Regex regex, bool firstOnly)
    {
		string value = paragraph.Text;
		MatchCollection matchCollection = regex.Matches(value);
		TextSelectionList result = new TextSelectionList();
		if (matchCollection.Count > 0)
		{
			foreach (Match item in matchCollection)
			{
				int index = item.Index;
				// End is exclusive, so a match of length 3 at index 5 becomes the selection (5,
				// 8).
				int end = item.Index + item.Length;
				TextSelection textSelection = new TextSelection(paragraph, index, end);
				// Sets dte on each selection to the list it is added to.
				textSelection.dte = result;
				result.Add(textSelection);
				if (firstOnly)
				{
					break;
				}
			}
		}
		FindInParagraphItems(paragraph, regex, firstOnly, result);
		return result;
	}
    /// <summary>
    /// Adds to result in place; the count checks before and inside the loop are what end a
    /// firstOnly search after the first selection found at any depth.
    /// </summary>
    private static void FindInParagraphItems(Paragraph paragraph, Regex regex, bool firstOnly, TextSelectionList result)
    {
        if (result.Count > 0 && firstOnly)
        {
            return;
        }
        foreach (ParagraphBase item in paragraph.Items)
        {
            if (firstOnly && result.Count > 0)
            {
                break;
            }
            // Items with text-box bodies are searched through those bodies; only items without any
            // are tested as inline tags.
            List<Body> list = TextFinder.GetTextBoxBodies(item);
            if (list.Count > 0)
            {
                foreach (Body item2 in list)
                {
                    if (firstOnly)
                    {
                        // Returns a single selection or null; the break leaves the body loop, and
                        // the outer count check then leaves the item loop.
                        TextSelection textSelection = item2.aub(regex);
                        if (textSelection != null)
                        {
                            result.Add(textSelection);
                            break;
                        }
                        continue;
                    }
                    // Without firstOnly every body is searched and all of its results are
                    // appended.
                    TextSelectionList found = item2.auc(regex);
                    if (found != null && found.Count > 0)
                    {
                        result.AddRange(found);
                    }
                }
            }
            else if (item is StructureDocumentTagInline)
            {
                // Recursion through FindMatchesInSdt and FindInSdtItems handles tags nested at any
                // depth.
                TextSelectionList found = FindMatchesInSdt(((item as StructureDocumentTagInline).SDTContent), regex, firstOnly);
                if (found != null && found.Count > 0)
                {
                    result.AddRange(found);
                }
            }
            list.Clear();
            list = null;
        }
    }
    /// <summary>
    /// Same steps as FindMatches, applied to the text and items of an inline tag's content.
    /// </summary>
    private static TextSelectionList FindMatchesInSdt(SDTInlineContent content, Regex regex, bool firstOnly)
    {
		string value = content.Text;
		MatchCollection matchCollection = regex.Matches(value);
		TextSelectionList result = new TextSelectionList();
		if (matchCollection.Count > 0)
		{
			foreach (Match item in matchCollection)
			{
				int index = item.Index;
				int end = item.Index + item.Length;
				TextSelection textSelection = new TextSelection(content, index, end);
				textSelection.dte = result;
				result.Add(textSelection);
				if (firstOnly)
				{
					break;
				}
			}
		}
		FindInSdtItems(content, regex, firstOnly, result);
		return result;
	}
    private static void FindInSdtItems(SDTInlineContent content, Regex regex, bool firstOnly, TextSelectionList result)
    {
        if (result.Count > 0 && firstOnly)
        {
            return;
        }
        foreach (ParagraphBase item in content.Items)
        {
            if (firstOnly && result.Count > 0)
            {
                break;
            }
            List<Body> list = TextFinder.GetTextBoxBodies(item);
            if (list.Count > 0)
            {
                foreach (Body item2 in list)
                {
                    if (firstOnly)
                    {
                        TextSelection textSelection = item2.aub(regex);
                        if (textSelection != null)
                        {
                            result.Add(textSelection);
                            break;
                        }
                        continue;
                    }
                    TextSelectionList found = item2.auc(regex);
                    if (found != null && found.Count > 0)
                    {
                        result.AddRange(found);
                    }
                }
            }
            else if (item is StructureDocumentTagInline)
            {
                TextSelectionList found = FindMatchesInSdt(((item as StructureDocumentTagInline).SDTContent), regex, firstOnly);
                if (found != null && found.Count > 0)
                {
                    result.AddRange(found);
                }
            }
            list.Clear();
            list = null;
        }
    }
    /// <summary>
    /// Returns null for an empty body; otherwise searches every item, inclusive of the last.
    /// </summary>
    public TextSelection[] FindInBody(Body body, Regex regex)
    {
        if (body.Items.Count == 0)
        {
            return null;
        }
        return FindInBodyRange(body, regex, 0, body.Items.Count - 1);
    }
    /// <summary>
    /// Stops at the first table or paragraph that yields selections; indexes are inclusive.
    /// </summary>
    public TextSelection[] FindInBodyRange(Body body, Regex regex, int startIndex, int endIndex)
    {
        TextSelection[] array = null;
        Paragraph paragraph = null;
        Table table = null;
        for (int i = startIndex; i <= endIndex; i++)
        {
            if (body.Items[i] is Table)
            {
                table = body.Items[i] as Table;
                array = FindInTable(table, regex);
                if (array != null)
                {
                    break;
                }
                continue;
            }
            if (body.Items[i] is Paragraph)
            {
                paragraph = (body.Items[i] as Paragraph);
                // Registers the paragraph and searches only bodies inside its items; its own text
                // is reached through FindAcrossParagraphs.
                array = FindInParagraph(paragraph, regex, 0, paragraph.Items.Count - 1);
                if (array != null)
                {
                    break;
                }
                // Checked after every paragraph so a match is returned as soon as the joined text
                // of the paragraphs registered so far contains it.
                array = FindAcrossParagraphs(regex);
                if (array != null)
                {
                    break;
                }
            }
        }
        // Covers ranges with no paragraph, where the loop never ran the joined search.
        if (array == null)
        {
            array = FindAcrossParagraphs(regex);
        }
        return array;
    }
	/// <summary>
	/// Adds the paragraph once even when visited again, so its text is not duplicated in the joined
	/// string.
	/// </summary>
	internal TextSelection[] FindInParagraph(Paragraph paragraph, Regex regex, int startIndex, int endIndex)
	{
		if (!GetParagraphs().Contains(paragraph))
		{
			GetParagraphs().Add(paragraph);
		}
		TextSelectionList result = null;
		for (int i = startIndex; i <= endIndex; i++)
		{
			ParagraphBase item = paragraph[i];
			List<Body> list = TextFinder.GetTextBoxBodies(item);
			if (list.Count > 0)
			{
				foreach (Body item2 in list)
				{
					// Each text-box body is searched from its first item through FindInBody, which
					// registers its paragraphs in the same shared list.
					TextSelection[] array = FindInBody(item2, regex);
					if (array != null)
					{
						if (result == null)
						{
							result = new TextSelectionList();
						}
						result.AddRange(array);
					}
				}
			}
			list.Clear();
			list = null;
		}
		if (result != null && result.Count > 0)
		{
			return result.ToArray();
		}
		return null;
	}
	/// <summary>
	/// Only the first match in the joined text is used, so at most one span of selections is
	/// returned.
	/// </summary>
	internal TextSelection[] FindAcrossParagraphs(Regex regex)
	{
		if (paragraphs == null || paragraphs.Count == 0)
		{
			return null;
		}
		string text = string.Empty;
		Paragraph paragraph = null;
		Match match = null;
		// Texts are concatenated with no separator, so match indexes are offsets into that joined
		// string.
		StringBuilder stringBuilder = new StringBuilder();
		int count = paragraphs.Count;
		for (int i = 0; i != count; i++)
		{
			paragraph = paragraphs[i];
			stringBuilder.Append(paragraph.Text);
		}
		text = stringBuilder.ToString();
		match = regex.Match(text);
		if (!match.Success)
		{
			return null;
		}
		int start = match.Index;
		int end = start + match.Length;
		TextSelectionList selections;
		// A match covering the whole text of a single collected paragraph selects that paragraph
		// whole; with more paragraphs the match is split by CreateSelections.
		if (start == 0 && end == text.Length && paragraphs.Count == 1)
		{
			selections = new TextSelectionList();
			foreach (Paragraph item in paragraphs)
			{
				if (match.Length == item.Text.Length)
				{
					selections.Add(new TextSelection(item, 0, item.Text.Length));
				}
			}
		}
		else
		{
			selections = CreateSelections(paragraphs, match);
		}
		// Returns null when no piece was produced, leaving the registered paragraphs in place.
		if (selections == null || selections.Count <= 0)
		{
			return null;
		}
		// Clearing here starts the next search with a fresh paragraph list.
		paragraphs.Clear();
		return selections.ToArray();
	}
	/// <summary>
	/// Scans cells row by row and returns the first cell's result that is not null.
	/// </summary>
	internal TextSelection[] FindInTable(Table table, Regex regex)
	{
		TextSelection[] array = null;
		foreach (TableRow row in table.Rows)
		{
			foreach (TableCell cell in row.Cells)
			{
				array = FindInBody(cell, regex);
				if (array != null)
				{
					return array;
				}
			}
		}
		return array;
	}
	/// <summary>
	/// Walks the paragraphs keeping the joined length before and after each, so prevLength and
	/// totalLength bound that paragraph's slice of the match offsets.
	/// </summary>
	private TextSelectionList CreateSelections(List<Paragraph> paragraphList, Match match)
	{
		int index = match.Index;
		int matchEnd = index + match.Length;
		string text = string.Empty;
		int totalLength = 0;
		int prevLength = 0;
		TextSelectionList selections = null;
		foreach (Paragraph item in paragraphList)
		{
			int start = -1;
			int end = -1;
			prevLength = text.Length;
			text += item.Text;
			totalLength = text.Length;
			// A match starting exactly at a paragraph boundary satisfies this in both paragraphs;
			// the new list drops the first. With texts "ab" and "cd" and a match over "cd", index
			// 2: paragraph one gets start 2, adds nothing because start is not below 2, and
			// paragraph two replaces the list and adds (0,2).
			if (prevLength <= index && index <= totalLength)
			{
				selections = new TextSelectionList();
				start = index - prevLength;
			}
			// The upper bound is the joined length. With texts "ab" and "cd" and a match
			// over "bc", index 1 and end 3: paragraph one gives start 1 and selection (1,2), and
			// paragraph two gives end 1 and selection (0,1).
			if (prevLength <= matchEnd && matchEnd <= totalLength)
			{
				end = matchEnd - prevLength;
			}
			if (start == -1)
			{
				if (end == -1)
				{
					// A paragraph lying wholly inside the match is selected whole; with texts "a",
					// "bc" and "d" and a match over all four characters, "bc" gives (0,2) between
					// (0,1) and (0,1).
					if (prevLength > index && totalLength < matchEnd && item.Text != string.Empty)
					{
						selections.Add(new TextSelection(item, 0, item.Text.Length));
					}
					continue;
				}
				// The match ends in this paragraph, so its leading part is the last piece.
				if (end <= item.Text.Length)
				{
					selections.Add(new TextSelection(item, 0, end));
					break;
				}
				continue;
			}
			// The match starts here and continues into later paragraphs, so this piece runs to the
			// end of the text.
			if (end == -1)
			{
				if (start < item.Text.Length)
				{
					selections.Add(new TextSelection(item, start, item.Text.Length));
				}
				continue;
			}
			// Start and end fall in the same paragraph, so this single piece completes the list.
			selections.Add(new TextSelection(item, start, end));
			break;
		}
		return selections;
	}
}
