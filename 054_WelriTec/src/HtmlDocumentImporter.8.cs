/*
 * Converts parts of an XML-parsed HTML tree into document content: horizontal rule shapes, element
 * child traversal, break elements, state unwinding driven by ancestors, and text segments marked
 * by regex matches. The methods share a stack of per-element formatting states (StateStack, read
 * through ResolveState) plus currentState and a second stack, stateStack. Entries are popped as
 * elements finish, so pushes and pops must stay balanced. Break handling and text-adjacency checks
 * look at the nearest matching siblings to decide between a break, a new paragraph, or nothing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class HtmlDocumentImporter : ContentWriterBase, IDisposable
{
	/// <summary>
	/// Applies the element's attributes and the current style to a horizontal rule shape.
	/// </summary>
	private void ApplyHorizontalRule(ShapeObject shape, XmlNode node)
	{
		// The flag is read before the attribute loop, and it also decides whether the alignment
		// defaults below run and whether the state is popped at the end.
		bool isRule = ReadFlag(node);

		// The state's colour becomes the fill only when flag 7 is set. The flag is then cleared so
		// the colour is applied once.
		if (ResolveState().sme(7))
		{
			shape.FillColor = ResolveState().snl();
			ResolveState().smz(7);
		}

		ApplyCharacterStyle(ResolveState(), shape.CharacterFormat);

		foreach (XmlAttribute attribute in node.Attributes)
		{
			string name = attribute.Name.ToLower();

			if (name == BookmarkStart.b("", 18))
			{
				string value = attribute.Value.ToLower();

				if (value == BookmarkStart.b("", 18))
				{
					shape.HorizontalRule.pks(ShapeHorizontalAlignment.Left);
				}
				else if (value == BookmarkStart.b("", 18))
				{
					shape.HorizontalRule.pks(ShapeHorizontalAlignment.Right);
				}
			}
			else if (name == BookmarkStart.b("", 18))
			{
				shape.HorizontalRule.pku(true);

				if (!shape.ShapePr.HasKey(4132))
				{
					shape.Height = 1.5;
				}
			}
			else if (name == BookmarkStart.b("", 18))
			{
				float height = 0f;

				if (float.TryParse(attribute.Value, out height))
				{
					// The parsed number is scaled by 0.75, so a value of 4 gives a height of 3.
					shape.Height = height * 0.75f;
				}
			}
			else if (name == BookmarkStart.b("", 18))
			{
				float percent = 0f;

				// A value ending in the suffix is parsed without it and set as a relative width.
				// Any other value goes through ConvertLength and becomes an absolute Width.
				if (attribute.Value.EndsWith(BookmarkStart.b("", 18))
					&& float.TryParse(attribute.Value.Replace(BookmarkStart.b("", 18), string.Empty), out percent))
				{
					shape.HorizontalRule.pkw((double)percent);
				}
				else
				{
					shape.Width = Convert.ToSingle(ConvertLength(attribute.Value));
				}
			}
		}

		if (!isRule)
		{
			return;
		}

		// The left check runs first, so when both sides qualify the rule is aligned left.
		if (ResolveState().snx() == 0f && !ResolveState().sme(14))
		{
			shape.HorizontalRule.pks(ShapeHorizontalAlignment.Left);
		}
		else if (ResolveState().snz() == 0f && !ResolveState().sme(12))
		{
			shape.HorizontalRule.pks(ShapeHorizontalAlignment.Right);
		}

		// A single default border whose colour equals the fill marks the rule. It also gets a
		// height of 1.5, unless property 4132 is already set.
		if (ResolveState().sma.DefaultStyle == BorderStyle.Single && ResolveState().sma.DefaultColor == shape.FillColor)
		{
			shape.HorizontalRule.pku(true);

			if (!shape.ShapePr.HasKey(4132))
			{
				shape.Height = 1.5;
			}
		}

		StateStack.Pop();
	}

	/// <summary>
	/// Imports the element and then its child nodes.
	/// </summary>
	private void ProcessChildNodes(XmlNode node, bool flag)
	{
		ImportElement(node);

		// The flag sets two state flags to opposite values.
		if (flag)
		{
			ResolveState().smb(true);
			ResolveState().smh(false);
		}
		else
		{
			ResolveState().smh(true);
			ResolveState().smb(false);
		}

		// The depth is taken after the element is imported. If the children leave the stack at
		// that depth, one state is popped here; if they changed the count, nothing is popped.
		int depth = StateStack.Count;
		ProcessNodes(node.ChildNodes);

		if (StateStack.Count > 0 && depth == StateStack.Count)
		{
			StateStack.Pop();
		}
	}

	/// <summary>
	/// Determines whether the node borders on text.
	/// </summary>
	private bool IsRelevantTextNode(XmlNode node)
	{
		// Three parent names count as text context without any sibling check. Otherwise the result
		// is true when either nearest matching sibling is a text node.
		if (node.ParentNode.Name.ToLower() == BookmarkStart.b("", 12)
			|| node.ParentNode.Name.ToLower() == BookmarkStart.b("", 12)
			|| node.ParentNode.Name.ToLower() == BookmarkStart.b("", 12))
		{
			return true;
		}

		if (FindPreviousMatchingSibling(node) != null && FindPreviousMatchingSibling(node).NodeType == XmlNodeType.Text)
		{
			return true;
		}

		if (FindNextMatchingSibling(node) == null)
		{
			return false;
		}

		return FindNextMatchingSibling(node).NodeType == XmlNodeType.Text;
	}

	/// <summary>
	/// Registers the nearest matching ancestor and unwinds the state up to it.
	/// </summary>
	private void RegisterAncestorNodes(XmlNode node)
	{
		// Ancestors are checked nearest first. The exact name ends the search before either
		// pattern is tried, a match on the first pattern registers that ancestor, and a match on
		// the second pattern stops the search.
		Regex matchPattern = new Regex(BookmarkStart.b("", 16), RegexOptions.IgnoreCase);
		Regex stopPattern = new Regex(BookmarkStart.b("", 16), RegexOptions.IgnoreCase);

		for (XmlNode ancestor = node.ParentNode; ancestor != null; ancestor = ancestor.ParentNode)
		{
			if (ancestor.Name.ToLower() == BookmarkStart.b("", 16))
			{
				return;
			}

			if (matchPattern.IsMatch(ancestor.Name))
			{
				// A new ancestor gets the next integer key, equal to the current count. An
				// ancestor that is already registered causes no unwinding.
				if (!NodesById.ContainsValue(ancestor))
				{
					NodesById.Add(NodesById.Count, ancestor);
					UnwindToAncestor(node, ancestor);
				}

				return;
			}

			if (stopPattern.IsMatch(ancestor.Name))
			{
				return;
			}
		}
	}

	/// <summary>
	/// Pops the state of every node between the node and the ancestor.
	/// </summary>
	private void UnwindToAncestor(XmlNode node, XmlNode ancestor)
	{
		// The ancestor must lie on the parent chain of node, or ParentNode eventually becomes
		// null. One state is popped per level climbed.
		while (node != ancestor)
		{
			StateStack.Pop();
			node = node.ParentNode;

			// For two element names, currentState is also restored from the second stack.
			if (node.Name.ToLower() == BookmarkStart.b("", 18) || node.Name.ToLower() == BookmarkStart.b("", 18))
			{
				currentState = stateStack.Pop();
			}
		}
	}

	/// <summary>
	/// Converts a break element into a line break, a page break or a new paragraph.
	/// </summary>
	private void ConvertBreakElement(XmlNode node)
	{
		if (node.ParentNode != null
			&& (node.ParentNode.Name == BookmarkStart.b("", 13) || node.ParentNode.Name == BookmarkStart.b("", 13)))
		{
			return;
		}

		ImportElement(node);
		Regex blockPattern = new Regex(BookmarkStart.b("", 13));
		XmlNode previous = FindPreviousMatchingSibling(node);
		XmlNode next = FindNextMatchingSibling(node);
		BreakType breakType = BreakType.LineBreak;

		// A page break needs either the pending flag or an open paragraph, each with its mode set
		// to Always. Both flags are reset, so the request is used once.
		if ((pageBreakPending && ResolveState().snc() == AlignmentMode.Always)
			|| (IsParagraphOpen && ResolveState().snd() == AlignmentMode.Always))
		{
			breakType = BreakType.PageBreak;
			pageBreakPending = false;
			IsParagraphOpen = false;
		}

		bool startsParagraph = false;

		// After a matching previous sibling, a line break is appended when a differently named
		// next sibling follows. Otherwise a paragraph is started.
		if (previous != null && previous.Name == BookmarkStart.b("", 13) && breakType == BreakType.LineBreak)
		{
			if (next != null && next.Name != BookmarkStart.b("", 13))
			{
				GetOrCreateParagraph().AppendBreak(breakType);
				ExitContext(true);
				return;
			}

			startsParagraph = true;
		}
		else if ((previous == null && next == null && blockPattern.IsMatch(node.ParentNode.Name))
			|| (previous == null && next != null && next.Name == BookmarkStart.b("", 13) && breakType == BreakType.LineBreak))
		{
			startsParagraph = true;
		}
		else if (previous != null && next != null && next.Name == BookmarkStart.b("", 13))
		{
			ExitContext(true);
			return;
		}
		else
		{
			Break lineBreak = GetOrCreateParagraph().AppendBreak(breakType);
			ApplyRunProperties(lineBreak.TextRange);
		}

		if (startsParagraph)
		{
			// StartParagraph needs currentState. When it is null, a state derived from the current
			// one is set temporarily and cleared afterwards.
			if (currentState != null)
			{
				StartParagraph();
			}
			else
			{
				currentState = ResolveState().sod();
				StartParagraph();
				currentState = null;
			}
		}

		ExitContext(true);
	}

	/// <summary>
	/// Marks the segments enclosed by matching opening and closing patterns.
	/// </summary>
	private string ReplaceMatchedSegments(string text)
	{
		string openPattern = BookmarkStart.b("", 11);
		string closePattern = BookmarkStart.b("", 11);
		MatchCollection openMatches = Regex.Matches(text, openPattern);
		MatchCollection closeMatches = Regex.Matches(text, closePattern);

		// Open and close matches must be nonzero and equal in count, or the text is returned
		// unchanged.
		if (openMatches.Count <= 0 || openMatches.Count != closeMatches.Count)
		{
			return text;
		}

		List<TextSpan> spans = new List<TextSpan>();

		for (int i = 0; i < closeMatches.Count; i++)
		{
			Match match = closeMatches[i];

			// If the first close match is not at index 0, an opening span at 0 is added before it.
			if (i == 0)
			{
				if (match.Index != 0)
				{
					TextSpan first = new TextSpan();
					first.sph(0);
					first.spj(0);
					first.sph(true);
					spans.Add(first);

					TextSpan close = new TextSpan();
					close.sph(match.Index);
					close.spj(match.Length);
					close.sph(false);
					spans.Add(close);
				}
			}
			else
			{
				TextSpan close = new TextSpan();
				close.sph(match.Index);
				close.spj(match.Length);
				close.sph(false);
				spans.Add(close);
			}
		}

		int count = openMatches.Count;

		for (int i = 0; i < count; i++)
		{
			Match match = openMatches[i];

			if (i < count - 1)
			{
				TextSpan open = new TextSpan();
				open.sph(match.Index);
				open.spj(match.Length);
				open.sph(true);
				spans.Add(open);
			}
			else if (match.Index + match.Length < text.Length)
			{
				TextSpan open = new TextSpan();
				open.sph(match.Index);
				open.spj(match.Length);
				open.sph(true);
				spans.Add(open);

				TextSpan last = new TextSpan();
				last.sph(text.Length);
				last.spj(0);
				last.sph(false);
				spans.Add(last);
			}
		}

		spans.Sort();
		StringBuilder result = new StringBuilder();
		int position = 0;

		// Example with length 10, an open match at 2 and a close match at 6, each one character
		// long: the spans are open 0, open 2, close 6 and close 10. The output is a marker, then
		// text[0..3) and a marker, then text[3..6) and a marker, then text[6..10) and a marker.
		foreach (TextSpan span in spans)
		{
			// An opening span at 0 inserts a marker without moving position.
			if (span.sph() == 0 && span.spi())
			{
				result.Append(BookmarkStart.b("", 11));
			}
			else if (span.spi())
			{
				result.Append(text.Substring(position, span.sph() + span.spj() - position));
				result.Append(BookmarkStart.b("", 11));
				position = span.sph() + span.spj();
			}
			else
			{
				// A closing span copies text only up to the match start, so the matched text
				// itself is kept in the next copy.
				result.Append(text.Substring(position, span.sph() - position));
				result.Append(BookmarkStart.b("", 11));
				position = span.sph();
			}
		}

		if (position < text.Length)
		{
			result.Append(text.Substring(position, text.Length - position));
		}

		return result.ToString();
	}
}
