/*
 * Part of an HTML importer that walks an XmlNode tree and turns it into paragraphs, breaks and
 * nested containers of a document. Formatting flows through formatStack, whose top becomes
 * currentState, while savedStates saves and restores currentState around nested imports and
 * UnwindTo pops both when leaving header-like ancestors. ProcessElement opens one ContainerState
 * per element, attaching it to the document's web settings or, when nested, to the container on
 * top of divContexts. EnterNestedElement and LeaveNestedElement must be called in pairs so
 * indentLevel returns to zero. ReplaceMatchedSpans rewrites marker tags in raw text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields.Shapes;
using WelriTec.Fields;
using System.Xml;

internal partial class HtmlDocumentImporter : HtmlImporterBase, IDisposable
{
	#region 字段
	/// <summary>
	/// Element states in nesting order; ProcessElement reads its top as the current state, and
	/// UnwindTo pops one entry per ancestor level it climbs.
	/// </summary>
	Stack<ElementState> formatStack;

	BodyRegionCollection bodyRegions;

	/// <summary>
	/// Together with hasNestedStyle, turns the next break in ProcessNode into a page break (outside
	/// table cells) and is then cleared, so the promotion happens once.
	/// </summary>
	bool hasPendingParagraph = false;
	bool hasNestedStyle = false;

	private Paragraph currentParagraph = null;
	/// <summary>
	/// Set by every ProcessElement call; if it is already set on entry, the new element is treated
	/// as nested inside an open container.
	/// </summary>
	bool ShouldFlush = false;

	private Stack<bool> flagStack = null;
	private ElementState currentState = null;
	/// <summary>
	/// Holds the previous currentState while a nested block is imported; also popped by UnwindTo at
	/// li or body levels.
	/// </summary>
	private Stack<ElementState> savedStates = null;
	private Stack<ElementState> floatStates = null;
	private Stack<bool> floatFlags = null;
	private Stack<bool> ParagraphFlagStack = null;
	private Stack<bool> SpanFlagStack = null;


	bool inNestedBlock = false;
	int indentLevel = 0;
	/// <summary>
	/// Open containers, innermost on top; the top is the parent of the next nested container.
	/// </summary>
	private Stack<ContainerState> divContexts = null;

	/// <summary>
	/// Source of container ids through NextId.
	/// </summary>
	int divDepth = 0;

	/// <summary>
	/// Keyed by insertion count (0, 1, 2, ...), so ContainsValue is what keeps a node from being
	/// recorded twice.
	/// </summary>
	private Dictionary<int, XmlNode> visitedNodes = null;

	#endregion

	/// <summary>
	/// True when the parent is p, li or div (any case), or when the nearest matching sibling on
	/// either side is a text node; the parent must not be null.
	/// </summary>
	private bool IsInsideTextContainer(XmlNode A_0)
	{
		string parentName = A_0.ParentNode.Name.ToLower();
		if (parentName == "p" || parentName == "li" || parentName == "div")
		{
			return true;
		}

		XmlNode previous = FindPreviousMatchingSibling(A_0);
		if (previous != null && previous.NodeType == XmlNodeType.Text)
		{
			return true;
		}

		XmlNode next = this.FindNextMatchingSibling(A_0);
		return next != null && next.NodeType == XmlNodeType.Text;
	}

	private void MarkContainerNode(XmlNode A_0)
	{
		// Climbs ancestors up to, but not including, the nearest div; the first whose name
		// contains header or footer or starts with h plus a digit (such as "h2") ends the walk,
		// and an unseen one triggers UnwindTo.
		Regex oRegex = new Regex("header|footer|^[Hh]\\d", RegexOptions.IgnoreCase);

		XmlNode node;
		Regex oRegex2 = new Regex("header|footer|^[Hh]\\d", RegexOptions.IgnoreCase);
		node = A_0.ParentNode;
		while (node != null && node.Name.ToLower() != "div")
		{
			if (oRegex.IsMatch(node.Name))
			{
				if (!visitedNodes.ContainsValue(node))
				{
					visitedNodes.Add(visitedNodes.Count, node);
					this.UnwindTo(A_0, node);
				}
				return;
			}
			if (oRegex2.IsMatch(node.Name))
			{
				return;
			}
			node = node.ParentNode;
		}
	}

	/// <summary>
	/// Pops one formatStack entry per level climbed; for A_0 three levels below A_1, three entries
	/// are popped. A_1 must be an ancestor of A_0, or the climb reaches a null parent.
	/// </summary>
	private void UnwindTo(XmlNode A_0, XmlNode A_1)
	{
		while (A_0 != A_1)
		{
			this.formatStack.Pop();
			A_0 = A_0.ParentNode;
			if (A_0.Name.ToLower() == "li" || A_0.Name.ToLower() == "body")
			{
				this.currentState = this.savedStates.Pop();
			}
		}
	}


	/// <summary>
	/// Chooses between appending a break and flushing paragraph formatting, based on whether
	/// neighbouring siblings are br elements; children of ul or ol are ignored.
	/// </summary>
	private void ProcessNode(XmlNode A_0)
	{
		if ((A_0.ParentNode != null) && ((A_0.ParentNode.Name == "ul") || (A_0.ParentNode.Name == "ol")))
		{
			return;
		}

		this.ImportAttributes(A_0);


		Regex oRegex = new Regex("ˉ");
		XmlNode oNode = FindPreviousMatchingSibling(A_0);
		XmlNode oNode2 = this.FindNextMatchingSibling(A_0);
		BreakType type = BreakType.LineBreak;

		if ((this.hasNestedStyle || this.hasPendingParagraph) && !(this.bodyRegions.Owner is TableCell))
		{
			type = BreakType.PageBreak;
			this.hasNestedStyle = false;
			this.hasPendingParagraph = false;
		}

		bool flush = false;
		// A br before and a non-br after: append the break and stop early. A br before with
		// nothing or another br after: flush instead.
		if ((oNode != null) && (oNode.Name == "br") && (type == BreakType.LineBreak))
		{
			if ((oNode2 != null) && (oNode2.Name != "br"))
			{
				this.GetOrCreateParagraph().AppendBreak(type);
				this.PopListLevel(true);
				return;
			}
			flush = true;
		}
		else if (oNode == null)
		{
			// With no previous sibling, a missing next sibling makes the parent name decide;
			// otherwise flush only when the next sibling is br and the break is a line break.
			flush = (oNode2 == null) ? oRegex.IsMatch(A_0.ParentNode.Name) : ((oNode2.Name == "br") && (type == BreakType.LineBreak));
		}

		if (flush)
		{
			if (this.currentState != null)
			{
				this.ApplyParagraphFormat2();
			}
			else
			{
				// Uses a temporary clone so the format call has a state, then resets to null so it
				// does not outlive this call.
				this.currentState = this.GetOrCreateState().Clone();
				this.ApplyParagraphFormat2();
				this.currentState = null;
			}
		}
		else if ((oNode == null) || (oNode2 == null) || (oNode2.Name != "br"))
		{
			this.GetOrCreateParagraph().AppendBreak(type);
		}

		this.PopListLevel(true);
	}


	#region seper private function

	/// <summary>
	/// Acts only when there is at least one PREPRETEXT match and as many POSTPOSTEXT matches;
	/// otherwise returns the input unchanged. Original text is kept, with a bare PREPRETEXT tag
	/// inserted after each PREPRETEXT match and a bare POSTPOSTEXT tag before each POSTPOSTEXT
	/// match.
	/// </summary>
	private string ReplaceMatchedSpans(string A_0)
	{
		string pattern = "<PREPRETEXT[^>]*>.*?</PREPRETEXT>";
		string str2 = "<POSTPOSTEXT[^>]*>.*?</POSTPOSTEXT>";
		MatchCollection matchs = System.Text.RegularExpressions.Regex.Matches(A_0, pattern);
		MatchCollection matchs2 = System.Text.RegularExpressions.Regex.Matches(A_0, str2);
		if (matchs.Count <= 0 || matchs.Count != matchs2.Count)
		{
			return A_0;
		}

		List<TextSpan> list = new List<TextSpan>();
		TextSpan item = null;
		Match match = null;
		for (int i = 0; i < matchs2.Count; i++)
		{
			match = matchs2[i];
			if (i == 0)
			{
				// When the first POSTPOSTEXT does not start the string, a zero-length opening at 0
				// emits a PREPRETEXT tag at the very start.
				if (match.Index == 0)
				{
					continue;
				}
				TextSpan info3 = new TextSpan();
				info3.SetStart(0);
				info3.SetLength(0);
				info3.SetOpening(true);
				list.Add(info3);
			}

			item = new TextSpan();
			item.SetStart(match.Index);
			item.SetLength(match.Length);
			item.SetOpening(false);
			list.Add(item);
		}
		for (int k = 0; k < matchs.Count; k++)
		{
			Match match2 = matchs[k];
			bool isLast = k == matchs.Count - 1;
			// A last PREPRETEXT that reaches the end of the string is skipped; otherwise a closing
			// at the string end is added after it.
			if (isLast && match2.Index + match2.Length >= A_0.Length)
			{
				continue;
			}
			item = new TextSpan();
			item.SetStart(match2.Index);
			item.SetLength(match2.Length);
			item.SetOpening(true);
			list.Add(item);
			if (isLast)
			{
				item = new TextSpan();
				item.SetStart(A_0.Length);
				item.SetLength(0);
				item.SetOpening(false);
				list.Add(item);
			}
		}
		// Order comes from TextSpan's own comparison, which the emit loop relies on.
		list.Sort();
		StringBuilder result = new StringBuilder();
		int startIndex = 0;
		foreach (TextSpan info4 in list)
		{
			if (info4.Start() == 0 && info4.IsOpening())
			{
				result.Append("<PREPRETEXT>");
			}
			else if (info4.IsOpening())
			{
				string text = A_0.Substring(startIndex, info4.Start() + info4.Length() - startIndex);
				result.Append(text);
				result.Append("<PREPRETEXT>");
				startIndex = info4.Start() + info4.Length();
			}
			else
			{
				string pattern2 = A_0.Substring(startIndex, info4.Start() - startIndex);
				result.Append(pattern2);
				result.Append("<POSTPOSTEXT>");
				startIndex = info4.Start();
			}
		}
		if (startIndex < A_0.Length)
		{
			result.Append(A_0.Substring(startIndex, A_0.Length - startIndex));
		}
		return result.ToString();
	}

	/// <summary>
	/// Sets bold, strike, style id, and font size only when positive and the state still has its
	/// default size; then makes A_0 current while A_3 is imported and restores the previous state.
	/// </summary>
	private void ApplyParagraphStyle(ElementState A_0, float A_1, BuiltinStyle A_2, XmlNode A_3, bool A_4, bool A_5)
	{
		A_0.Bold(A_4);

		A_0.StrikeThrough(A_0.IsPendingStrikeReset() ? A_5 : A_0.StrikeThrough());

		if (A_1 > 0 && A_0.IsSizeDefault())
		{
			A_0.FontSize(A_1);
		}

		A_0.BuiltinStyleId = A_2;

		Stack<ElementState> oPrgTopStack = this.savedStates;

		oPrgTopStack.Push(this.currentState);
		this.currentState = A_0;

		int iPrgCount = this.formatStack.Count;
		this.ImportBlockNode(A_3);

		this.currentState = this.savedStates.Pop();

		// True is passed only when the import left formatStack at its original depth.
		this.PopListLevel(iPrgCount == this.formatStack.Count);

		if (this.currentParagraph != null)
		{
			// Negative Scaling or Spacing mark automatic spacing before or after on the last
			// paragraph; currentParagraph is then cleared so later content starts a new paragraph.
			if (A_0.Scaling() < 0)
			{
				this.currentParagraph.Format.IsSpacingBeforeAuto = true;
			}

			if (A_0.Spacing() < 0)
			{
				this.currentParagraph.Format.IsSpacingAfterAuto = true;
			}

			this.currentParagraph.BreakCharacterFormat.Hidden = A_0.Visible();
		}

		this.currentParagraph = null;
	}

	private void EnterNestedElement(XmlNode A_0)
	{
		this.inNestedBlock = true;
		this.indentLevel++;

		this.ProcessElement(A_0);
	}

	private void LeaveNestedElement()
	{
		this.indentLevel--;

		if (this.indentLevel == 0)
		{
			this.inNestedBlock = false;
		}

		this.EndFrame();
	}

	private void ProcessElement(XmlNode A_0)
	{
		bool flag2;
		short num;
		short num2;

		this.MarkContainerNode(A_0);

		flag2 = false;

		ContainerState obaHAlignmentHashtable;

		// Records the top of ParagraphFlagStack, or false when it is empty.
		this.SpanFlagStack.Push(this.ParagraphFlagStack.Count > 0 && this.ParagraphFlagStack.Peek());

		if (this.ShouldFlush)
		{
			flag2 = true;
			this.floatStates.Push(this.currentState != null ? this.currentState.Clone() : null);
			// A non-empty open paragraph is dropped so the nested element's content starts fresh.
			if (this.currentParagraph != null && this.currentParagraph.Items.Count > 0)
			{
				this.currentParagraph = null;
			}
		}

		this.floatFlags.Push(true);
		this.ShouldFlush = true;

		HorizontalAlignment horizAlign = this.ParseHorizontalAlignment(this.GetAttributeValue(A_0, "align").ToLower(), HorizontalAlignment.Left);

		bool pFlag = false;
		bool bConteniueFlag = this.ApplyNodeStyle(A_0, ref pFlag);

		// The previous state's Columns and ColumnSpacing values are carried onto the new top state
		// as LinesPerPage and CharsPerLine.
		if (this.currentState != null && this.formatStack.Count > 0)
		{
			num = this.currentState.Columns();
			num2 = this.currentState.ColumnSpacing();
			if (bConteniueFlag)
			{
				this.currentState = this.formatStack.Peek();
			}
			else
			{
				// When ApplyNodeStyle returns false, a list state is pushed and its borders, key
				// 25 and spacing are reset, with first-line indent taken from SpaceBefore.
				this.PushListState();
				this.currentState = this.formatStack.Peek();
				this.currentState.Borders = new BorderFormat(null);
				this.currentState.FirstLineIndent(this.currentState.SpaceBefore());
				this.currentState.RemoveValue(25);
				this.currentState.ClearSpacing();
			}
			this.currentState.LinesPerPage(num);
			this.currentState.CharsPerLine(num2);
		}
		else if (bConteniueFlag)
		{
			this.currentState = this.formatStack.Peek();
		}
		else
		{
			this.PushListState();
			this.currentState = this.formatStack.Peek();
			this.currentState.RemoveValue(25);
			this.currentState.ClearSpacing();
		}

		this.savedStates.Push(this.currentState);

		if (pFlag)
		{
			this.currentState.IsRightToLeft = true;
			this.hasNestedStyle = false;
		}
		else
		{
			this.currentState.IsRightToLeft = false;
		}

		if (this.currentState == null && horizAlign != HorizontalAlignment.Left)
		{
			this.currentState = new ElementState();
			if (!this.currentState.HasKey(10))
			{
				this.currentState.Alignment(horizAlign);
			}
		}

		obaHAlignmentHashtable = this.BuildBorderStyle(this.currentState, flag2);

		// Nested containers become children of the enclosing one; others go straight to the
		// document's web settings.
		if (flag2)
		{
			this.divContexts.Peek().GetChildren().Add(obaHAlignmentHashtable);
		}
		else
		{
			this.bodyRegions.Document.WebSettings.GetContainers().Add(obaHAlignmentHashtable);
		}
		this.divContexts.Push(obaHAlignmentHashtable);
	}

	/// <summary>
	/// Moves margins and borders from the state onto a new container, then clears them on the
	/// state. Left adds the outer saved state's SpaceBefore: LeftIndent 10 with outer SpaceBefore 5
	/// gives Left 15.
	/// </summary>
	private ContainerState BuildBorderStyle(ElementState A_0, bool flag)
	{
		int iItemCount;

		iItemCount = this.NextId();
		ContainerState divIter = new ContainerState(this.bodyRegions.Document);
		divIter.SetId(iItemCount);

		if (flag == true)
		{
			divIter.SetParentId(this.divContexts.Peek().GetId());
		}

		divIter.GetMargins().Left = A_0.LeftIndent() + (this.floatStates.Count == 0 ? 0f : this.floatStates.Peek().SpaceBefore());
		divIter.GetMargins().Top = A_0.Scaling();
		divIter.GetMargins().Right = A_0.RightIndent();
		divIter.GetMargins().Bottom = A_0.Spacing();

		A_0.ClearSpacing();
		this.ApplyBorders(A_0, divIter.GetBorders());

		A_0.Borders = new BorderFormat(null);
		A_0.ClearPadding();

		return divIter;
	}


	/// <summary>
	/// Pre-increments, so the first id is 1, then 2.
	/// </summary>
	private int NextId()
	{
		return this.divDepth = this.divDepth + 1;
	}

	#endregion seper private function
}
