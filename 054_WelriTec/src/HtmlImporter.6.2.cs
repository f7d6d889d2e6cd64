/*
 * Converts parsed HTML nodes into document paragraphs, breaks and nested frames while the importer
 * walks the XML tree. ProcessNode pushes state onto several shared stacks (ListStates,
 * ItalicStates, OpenElements, SavedElements, SectionStack), picks or creates the active
 * ElementContext and builds a CellFrame through CreateCellFrame and ApplyBorders. That frame is
 * attached to the frame on top of SectionStack or to the document's web settings, then pushed, so
 * nested calls find it as their parent. RegisterRowNode and UnwindToRow record a qualifying
 * ancestor and pop ElementStack back to it. ProcessBreakElement turns a break node into a
 * paragraph close, a line break or a page break, and InsertMatchMarkers wraps text between paired
 * regex matches with markers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class HtmlImporter : ConverterBase, IDisposable
{
	#region Import Methods
	/// <summary>
	/// Unanchored, so any node name that contains one of these words matches, e.g. "tbody" matches
	/// through "body".
	/// </summary>
	static Regex tagNameRegex = new Regex("body|span|style|div", RegexOptions.IgnoreCase);

	/// <summary>
	/// Walks up from the parent and stops at "body", at a stopRegex match, or at the first
	/// tagNameRegex match. The tag test runs before the stop test, so a name matching both counts
	/// as a tag. A matching ancestor not already in NodeById is stored under key NodeById.Count (0,
	/// 1, 2, ...), and the stack is then unwound to it.
	/// </summary>
	private void RegisterRowNode(XmlNode node)
	{
		Regex stopRegex = new Regex(ColumnCollection.b("", 6), RegexOptions.IgnoreCase);
		XmlNode currentNode = node.ParentNode;
		while (currentNode != null)
		{
			if (currentNode.Name.ToLower() == "body")
				return;
			if (tagNameRegex.IsMatch(currentNode.Name))
			{
				if (NodeById.ContainsValue(currentNode))
					return;
				NodeById.Add(NodeById.Count, currentNode);
				UnwindToRow(node, currentNode);
				return;
			}
			if (stopRegex.IsMatch(currentNode.Name))
				return;
			currentNode = currentNode.ParentNode;
		}
	}

	/// <summary>
	/// Pops one ElementStack entry per level between node and the ancestor, e.g. two pops for a
	/// grandparent. The ancestor must be on node's parent chain, or node reaches null and reading
	/// Name throws.
	/// </summary>
	private void UnwindToRow(XmlNode node, XmlNode currrentNode)
	{
		while (node != currrentNode)
		{
			ElementStack.Pop();
			node = node.ParentNode;
			string name = node.Name.ToLower();
			// Each level passed, the ancestor included, whose lowercased name matches restores
			// currentContext from SavedElements.
			if (name == ColumnCollection.b("", 3) || name == ColumnCollection.b("", 3))
				currentContext = SavedElements.Pop();
		}
	}

	private void ProcessBreakElement(XmlNode node)
	{
		// Breaks whose parent name matches are ignored, with no style parsed or popped.
		if (node.ParentNode != null &&
			(node.ParentNode.Name == ColumnCollection.b("", 3) || node.ParentNode.Name == ColumnCollection.b("", 3)))
			return;
		ParseStyleNode(node);
		Regex parentRegex = new Regex(ColumnCollection.b("", 3));
		XmlNode previous = FindPreviousMatchingSibling(node);
		XmlNode next = FindNextMatchingSibling(node);
		BreakType breakType = BreakType.LineBreak;
		// Either pending flag turns this break into a page break outside table cells; both flags
		// are cleared, so only one break uses them.
		if ((IsBoldText || IsFirstRow) && !(bodyRegions.Owner is TableCell))
		{
			breakType = BreakType.PageBreak;
			IsBoldText = false;
			IsFirstRow = false;
		}

		bool closeParagraph;
		bool appendBreak;
		// After a matching previous sibling, a line break closes the paragraph when nothing
		// matching or nothing at all follows; otherwise the break is appended.
		if (previous != null && previous.Name == ColumnCollection.b("", 3) && breakType == BreakType.LineBreak)
		{
			closeParagraph = next == null || next.Name == ColumnCollection.b("", 3);
			appendBreak = !closeParagraph;
		}
		else if (previous == null)
		{
			// With no previous sibling, the parent name decides when there is also no next
			// sibling; otherwise a matching next sibling closes only for line breaks.
			closeParagraph = next == null
				? parentRegex.IsMatch(node.ParentNode.Name)
				: next.Name == ColumnCollection.b("", 3) && breakType == BreakType.LineBreak;
			appendBreak = !closeParagraph;
		}
		else
		{
			// Remaining cases, including page breaks after a matching sibling, never close and
			// append unless the next sibling matches.
			closeParagraph = false;
			appendBreak = next == null || next.Name != ColumnCollection.b("", 3);
		}

		if (closeParagraph)
		{
			if (currentContext != null)
			{
				ApplyParagraphFormat();
			}
			else
			{
				// With no context, a clone of the current element is used only for formatting,
				// then cleared so later code still sees no context.
				currentContext = GetOrCreateCurrentElement().Clone();
				ApplyParagraphFormat();
				currentContext = null;
			}
		}
		else if (appendBreak)
		{
			GetOrCreateParagraph().AppendBreak(breakType);
		}
		// Runs on every path past the early return.
		PopStyle(true);
	}

	/// <summary>
	/// Returns text unchanged unless opening and closing matches are present in equal numbers.
	/// </summary>
	private string InsertMatchMarkers(string text)
	{
		string openPattern = ColumnCollection.b("", 7);
		string closePattern = ColumnCollection.b("", 7);
		MatchCollection openMatches = Regex.Matches(text, openPattern);
		MatchCollection closeMatches = Regex.Matches(text, closePattern);
		if (openMatches.Count <= 0 || openMatches.Count != closeMatches.Count)
			return text;

		List<MatchSpan> spans = new List<MatchSpan>();
		for (int i = 0; i < closeMatches.Count; i++)
		{
			Match closeMatch = closeMatches[i];
			// The first closing match adds a start span at 0 and its own end span, but only when
			// it is not at index 0, where it adds nothing.
			if (i == 0)
			{
				if (closeMatch.Index != 0)
				{
					MatchSpan startSpan = new MatchSpan();
					startSpan.SetIndex(0);
					startSpan.SetLength(0);
					startSpan.SetIsStart(true);
					spans.Add(startSpan);
					MatchSpan firstEnd = new MatchSpan();
					firstEnd.SetIndex(closeMatch.Index);
					firstEnd.SetLength(closeMatch.Length);
					firstEnd.SetIsStart(false);
					spans.Add(firstEnd);
				}
			}
			else
			{
				MatchSpan endSpan = new MatchSpan();
				endSpan.SetIndex(closeMatch.Index);
				endSpan.SetLength(closeMatch.Length);
				endSpan.SetIsStart(false);
				spans.Add(endSpan);
			}
		}

		for (int i = 0; i < openMatches.Count; i++)
		{
			Match openMatch = openMatches[i];
			// Every opening match but the last adds a start span; the last one does so only if
			// text follows it, also adding an end span at text.Length.
			if (i < openMatches.Count - 1)
			{
				MatchSpan openSpan = new MatchSpan();
				openSpan.SetIndex(openMatch.Index);
				openSpan.SetLength(openMatch.Length);
				openSpan.SetIsStart(true);
				spans.Add(openSpan);
			}
			else if (openMatch.Index + openMatch.Length < text.Length)
			{
				MatchSpan lastOpen = new MatchSpan();
				lastOpen.SetIndex(openMatch.Index);
				lastOpen.SetLength(openMatch.Length);
				lastOpen.SetIsStart(true);
				spans.Add(lastOpen);
				MatchSpan textEnd = new MatchSpan();
				textEnd.SetIndex(text.Length);
				textEnd.SetLength(0);
				textEnd.SetIsStart(false);
				spans.Add(textEnd);
			}
		}

		// With spans in index order, a start at index 0 emits a marker alone, a start copies text
		// through the end of its match before its marker, and an end copies text up to its match
		// before its marker. E.g. "aCbOc", closing C at 1 and opening O at 3, yields marker, "a",
		// marker, "CbO", marker, "c", marker.
		spans.Sort();
		StringBuilder builder = new StringBuilder();
		int position = 0;
		foreach (MatchSpan span in spans)
		{
			if (span.GetIndex() == 0 && span.GetIsStart())
			{
				builder.Append(ColumnCollection.b("", 7));
			}
			else if (span.GetIsStart())
			{
				builder.Append(text.Substring(position, span.GetIndex() + span.GetLength() - position));
				builder.Append(ColumnCollection.b("", 7));
				position = span.GetIndex() + span.GetLength();
			}
			else
			{
				builder.Append(text.Substring(position, span.GetIndex() - position));
				builder.Append(ColumnCollection.b("", 7));
				position = span.GetIndex();
			}
		}
		if (position < text.Length)
			builder.Append(text.Substring(position, text.Length - position));
		return builder.ToString();
	}

	private void ApplyParagraphStyle(ElementContext context, float fontSize, BuiltinStyle style, XmlNode node, bool isBold, bool isItalic)
	{
		context.SetIsBold(isBold);
		// Italic is replaced only for a dirty context, and font size only when positive and the
		// context already has one.
		context.SetIsItalic(context.GetIsDirty() ? isItalic : context.GetIsItalic());
		if (fontSize > 0f && context.HasFontSize())
			context.SetFontSize(fontSize);
		context.Style = style;

		SavedElements.Push(currentContext);
		currentContext = context;
		int count = ElementStack.Count;
		ProcessParagraph(node);
		currentContext = SavedElements.Pop();
		// PopStyle gets true only when ProcessParagraph left ElementStack at its starting depth.
		PopStyle(count == ElementStack.Count);

		if (currentParagraph != null)
		{
			// Negative spacing marks auto spacing.
			if (context.GetSpaceBefore() < 0f)
				currentParagraph.Format.IsSpacingBeforeAuto = true;
			if (context.GetSpaceAfter() < 0f)
				currentParagraph.Format.IsSpacingAfterAuto = true;
			currentParagraph.BreakCharacterFormat.Hidden = context.GetIsEnabled();
		}
		currentParagraph = null;
	}

	private void BeginTableRow(XmlNode node)
	{
		IsNewParagraph = true;
		ListLevel++;
		ProcessNode(node);
	}

	private void FinishTableRow()
	{
		// IsNewParagraph is cleared only when the outermost row ends, e.g. levels 2 to 1 keep it
		// set.
		ListLevel--;
		if (ListLevel == 0)
			IsNewParagraph = false;
		EndParagraphContext();
	}

	private void ProcessNode(XmlNode node)
	{
		RegisterRowNode(node);
		bool nested = false;
		// ListStates mirrors whether the top ParagraphStates entry is true, or false when that
		// stack is empty.
		if (ParagraphStates.Count > 0 && ParagraphStates.Peek())
			ListStates.Push(true);
		else
			ListStates.Push(false);

		// An already open item makes this frame nested; the outer context is saved (null kept as
		// null), and a non-empty paragraph is dropped so new content starts fresh.
		if (IsListItemOpen)
		{
			nested = true;
			OpenElements.Push(currentContext != null ? currentContext.Clone() : null);
			if (currentParagraph != null && currentParagraph.Items.Count > 0)
				currentParagraph = null;
		}

		ItalicStates.Push(true);
		IsListItemOpen = true;
		HorizontalAlignment alignment = ParseAlignment(GetAttributeValue(node, ColumnCollection.b("", 14)).ToLower(), HorizontalAlignment.Left);
		bool isEastAsian = false;
		bool keepContext = ParseNode(node, ref isEastAsian);

		if (currentContext != null && ElementStack.Count > 0)
		{
			// Offset and indent of the outgoing context are reapplied to the new top context.
			short offset = currentContext.GetOffset();
			short indent = currentContext.GetIndent();
			if (keepContext)
			{
				currentContext = ElementStack.Peek();
			}
			else
			{
				PushStyle();
				currentContext = ElementStack.Peek();
				currentContext.Borders = new BorderSettings(null);
				currentContext.SetRightMargin(currentContext.GetRubyFontSize());
				currentContext.RemoveKey(25);
				currentContext.ResetCellKeys();
			}
			currentContext.SetFirstLineIndent(offset);
			currentContext.SetLeftIndent(indent);
		}
		else if (keepContext)
		{
			currentContext = ElementStack.Peek();
		}
		else
		{
			PushStyle();
			currentContext = ElementStack.Peek();
			currentContext.RemoveKey(25);
			currentContext.ResetCellKeys();
		}

		SavedElements.Push(currentContext);
		if (isEastAsian)
		{
			currentContext.IsEastAsian = true;
			IsBoldText = false;
		}
		else
		{
			currentContext.IsEastAsian = false;
		}

		// A fresh context is made only when the stack top is null and alignment is not Left.
		if (currentContext == null && alignment != HorizontalAlignment.Left)
		{
			currentContext = new ElementContext();
			if (!currentContext.HasFlag(10))
				currentContext.SetAlignment(alignment);
		}

		CellFrame frame = CreateCellFrame(currentContext, nested);
		// The parent is peeked before this frame is pushed, so it is the enclosing frame.
		if (nested)
			SectionStack.Peek().GetChildFrames().AddFrame(frame);
		else
			bodyRegions.Document.WebSettings.GetFrames().AddFrame(frame);
		SectionStack.Push(frame);
	}

	private CellFrame CreateCellFrame(ElementContext context, bool nested)
	{
		CellFrame frame = new CellFrame(bodyRegions.Document);
		frame.SetId(NextCellId());
		if (nested)
			frame.SetParentId(SectionStack.Peek().GetId());
		// Adds the most recent OpenElements entry's GetRubyFontSize value, e.g. 10 plus 5 gives
		// 15.
		frame.GetMargins().Left = context.GetLeftMargin() + (OpenElements.Count == 0 ? 0f : OpenElements.Peek().GetRubyFontSize());
		frame.GetMargins().Top = context.GetSpaceBefore();
		frame.GetMargins().Right = context.GetPadding();
		frame.GetMargins().Bottom = context.GetSpaceAfter();
		// Borders are copied before being reset, so they go to the frame and not to the paragraph.
		context.ResetCellKeys();
		ApplyBorders(context, frame.GetBorders());
		context.Borders = new BorderSettings(null);
		context.ResetRowKeys();
		return frame;
	}

	private int NextCellId()
	{
		// Pre-increments FieldDepth and returns the new value, so starting from 0 the first id is
		// 1.
		return FieldDepth = FieldDepth + 1;
	}

	private void ApplyBorders(ElementContext context, Borders borders)
	{
		BorderSettings settings = context.Borders;
		// -1 means unset: AllWidth overrides a side width, which overrides 0, e.g. AllWidth -1 and
		// LeftWidth 2 give 2, both -1 give 0.
		borders.Left.LineWidth = settings.AllWidth != -1f ? settings.AllWidth : settings.LeftWidth != -1f ? settings.LeftWidth : 0f;
		borders.Left.BorderType = settings.LeftStyle;
		borders.Left.Color = settings.LeftColor;
		borders.Left.Space = context.GetRubyFontSize();

		borders.Top.LineWidth = settings.AllWidth != -1f ? settings.AllWidth : settings.TopWidth != -1f ? settings.TopWidth : 0f;
		borders.Top.BorderType = settings.TopStyle;
		borders.Top.Color = settings.TopColor;
		borders.Top.Space = context.GetRubyFontScale();

		borders.Right.LineWidth = settings.AllWidth != -1f ? settings.AllWidth : settings.RightWidth != -1f ? settings.RightWidth : 0f;
		borders.Right.BorderType = settings.RightStyle;
		borders.Right.Color = settings.RightColor;
		borders.Right.Space = context.GetRubyOffset();

		borders.Bottom.LineWidth = settings.AllWidth != -1f ? settings.AllWidth : settings.BottomWidth != -1f ? settings.BottomWidth : 0f;
		borders.Bottom.BorderType = settings.BottomStyle;
		borders.Bottom.Color = settings.BottomColor;
		borders.Bottom.Space = context.GetRubyTextSpacing();
	}
	#endregion
}
