/*
 * Converts a parsed HTML node tree into document paragraphs by sending each element to a handler
 * chosen through a name-to-kind table, with names missing from the table handled as inline
 * formatting. Handlers recurse through ConvertNodes and ImportNode and share importer state:
 * currentParagraph, currentState, the savedStates stack and the formatStack, TableStateStack,
 * ListStateStack and FieldStack stacks. Many branches note formatStack.Count before converting
 * children and compare it afterwards, so pops run only when the children left the stack at the
 * expected height. ApplyParagraphFormat2 opens a paragraph and copies chosen keys of the current
 * state onto its format.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class HtmlDocumentImporter
{
	/// <summary>
	/// Static and filled on the first ImportNode call, so every importer instance shares one table;
	/// each key is a lower-cased element name mapped to a switch case from 0 to 36.
	/// </summary>
	private static Dictionary<string, int> elementKinds;

	/// <summary>
	/// Appends a new paragraph to bodyRegions, applies format and style, and then, only when
	/// ShouldFlush is set and a current state exists, copies the state's keyed values onto the new
	/// paragraph.
	/// </summary>
	private void ApplyParagraphFormat2()
	{
		currentParagraph = new Paragraph(bodyRegions.Document);
		bodyRegions.Add(currentParagraph);
		if (PeekDivContext() != null)
		{
			// The div id is set only when no paragraph flag is stacked, no span flag is stacked,
			// or the top span flag is true.
			if (ParagraphFlagStack.Count == 0 || SpanFlagStack.Count == 0 || SpanFlagStack.Peek())
			{
				currentParagraph.Format.DivId = PeekDivContext().Id();
			}
		}
		ApplyParagraphFormat();
		ApplyParagraphStyle();
		if (!ShouldFlush || currentState == null)
		{
			return;
		}
		ParagraphFormat format = currentParagraph.Format;
		if (currentState.HasKey(7))
		{
			format.BackColor = currentState.BackColor();
		}
		if (currentState.HasKey(12))
		{
			format.LeftIndent = currentState.LeftIndent();
		}
		// This runs after the key 12 assignment and adds to its result: a LeftIndent of 10 with
		// SpaceBefore 5 gives 15.
		if (currentState.HasKey(25))
		{
			format.LeftIndent += currentState.SpaceBefore();
		}
		if (currentState.HasKey(27))
		{
			format.IsBidi = currentState.KeepWithNext();
		}
		if (currentState.HasKey(10))
		{
			format.HorizontalAlignment = currentState.Alignment();
		}
	}

	/// <summary>
	/// If formatting cannot be applied before the children are converted, it is tried once more
	/// after ConvertNodes.
	/// </summary>
	private void ImportBlockElement(XmlNode node)
	{
		bool applied = TryApplyNodeFormat(node);
		ConvertNodes(node.ChildNodes);
		if (!applied)
		{
			TryApplyNodeFormat(node);
		}
		ApplyParagraphStyle();
	}

	/// <summary>
	/// When the parent's lower-cased name matches, the result is true only if every earlier sibling
	/// has that same name, compared without lower-casing. Otherwise the final comparison repeats
	/// the test that just failed, so the result is false.
	/// </summary>
	private bool IsLeadingNode(XmlNode node)
	{
		if (node.ParentNode.Name.ToLower() == ColumnCollection.b("", 13))
		{
			while (node.PreviousSibling != null)
			{
				if (node.PreviousSibling.Name != ColumnCollection.b("", 13))
				{
					return false;
				}
				node = node.PreviousSibling;
			}
			return true;
		}
		return node.ParentNode.Name.ToLower() == ColumnCollection.b("", 13);
	}

	private void ImportNode(XmlNode node)
	{
		string name = node.Name.ToLower();
		int depth = 0;
		if (elementKinds == null)
		{
			Dictionary<string, int> kinds = new Dictionary<string, int>(37);
			kinds.Add(ColumnCollection.b("", 18), 0);
			kinds.Add(ColumnCollection.b("", 18), 1);
			kinds.Add(ColumnCollection.b("", 18), 2);
			kinds.Add(ColumnCollection.b("", 18), 3);
			kinds.Add(ColumnCollection.b("", 18), 4);
			kinds.Add(ColumnCollection.b("", 18), 5);
			kinds.Add(ColumnCollection.b("", 18), 6);
			kinds.Add(ColumnCollection.b("", 18), 7);
			kinds.Add(ColumnCollection.b("", 18), 8);
			kinds.Add(ColumnCollection.b("", 18), 9);
			kinds.Add(ColumnCollection.b("", 18), 10);
			kinds.Add(ColumnCollection.b("", 18), 11);
			kinds.Add(ColumnCollection.b("", 18), 12);
			kinds.Add(ColumnCollection.b("", 18), 13);
			kinds.Add(ColumnCollection.b("", 18), 14);
			kinds.Add(ColumnCollection.b("", 18), 15);
			kinds.Add(ColumnCollection.b("", 18), 16);
			kinds.Add(ColumnCollection.b("", 18), 17);
			kinds.Add(ColumnCollection.b("", 18), 18);
			kinds.Add(ColumnCollection.b("", 18), 19);
			kinds.Add(ColumnCollection.b("", 18), 20);
			kinds.Add(ColumnCollection.b("", 18), 21);
			kinds.Add(ColumnCollection.b("", 18), 22);
			kinds.Add(ColumnCollection.b("", 18), 23);
			kinds.Add(ColumnCollection.b("", 18), 24);
			kinds.Add(ColumnCollection.b("", 18), 25);
			kinds.Add(ColumnCollection.b("", 18), 26);
			kinds.Add(ColumnCollection.b("", 18), 27);
			kinds.Add(ColumnCollection.b("", 18), 28);
			kinds.Add(ColumnCollection.b("", 18), 29);
			kinds.Add(ColumnCollection.b("", 18), 30);
			kinds.Add(ColumnCollection.b("", 18), 31);
			kinds.Add(ColumnCollection.b("", 18), 32);
			kinds.Add(ColumnCollection.b("", 18), 33);
			kinds.Add(ColumnCollection.b("", 18), 34);
			kinds.Add(ColumnCollection.b("", 18), 35);
			kinds.Add(ColumnCollection.b("", 18), 36);
			elementKinds = kinds;
		}
		int kind;
		// Names missing from the table take the same path as the default case.
		if (!elementKinds.TryGetValue(name, out kind))
		{
			ApplyInlineFormatting(node);
			return;
		}
		switch (kind)
		{
			case 0:
			case 1:
				ConvertNodes(node.ChildNodes);
				return;
			case 2:
			{
				string pattern = ColumnCollection.b("", 18);
				string inner = node.InnerXml;
				MarkContainerNode(node);
				depth = formatStack.Count;
				// Matching inner XML is rewritten through ReplaceMatchedSpans into a shallow
				// clone, and the clone's children are imported in place of the original's.
				if (Regex.IsMatch(inner, pattern))
				{
					XmlNode container = node.CloneNode(false);
					container.InnerXml = ReplaceMatchedSpans(inner);
					PushListState();
					ElementState outerState = currentState;
					savedStates.Push(GetOrCreateState());
					foreach (XmlNode child in container.ChildNodes)
					{
						ImportNode(child);
					}
					// If the children did not leave exactly one more formatStack entry than
					// before, currentState is reset to the top saved state without popping it, and
					// the pushes made above stay in place.
					if (depth + 1 != formatStack.Count)
					{
						currentState = savedStates.Count > 0 ? savedStates.Peek() : null;
						return;
					}
					PopListLevel(true);
					savedStates.Pop();
					currentState = outerState;
					return;
				}
				ElementState parentState = currentState;
				// The open paragraph is dropped unless the innermost table flag is true, so inside
				// a table body the block keeps writing to the current paragraph.
				if (TableStateStack.Count == 0 || !TableStateStack.Peek())
				{
					currentParagraph = null;
				}
				string parentName = node.ParentNode != null ? node.ParentNode.Name.ToLower() : string.Empty;
				bool imported = TryImportNode(node);
				// Values matching neither keep-with-next string leave the state unchanged.
				foreach (XmlAttribute attr in node.Attributes)
				{
					string attrName = attr.LocalName.ToLower();
					if (attrName == ColumnCollection.b("", 18))
					{
						GetOrCreateState().Alignment(ParseHorizontalAlignment(attr.Value));
					}
					else if (attrName == ColumnCollection.b("", 18))
					{
						if (attr.Value.ToLower() == ColumnCollection.b("", 18))
						{
							GetOrCreateState().KeepWithNext(true);
						}
						else if (attr.Value.ToLower() == ColumnCollection.b("", 18))
						{
							GetOrCreateState().KeepWithNext(false);
						}
					}
				}
				if (!imported)
				{
					PushListState();
					GetOrCreateState().Borders = new BorderFormat(null);
					GetOrCreateState().ClearSpacing();
					GetOrCreateState().ClearPadding();
				}
				// Children receive a clone of the state with spacing and padding cleared, so this
				// block's margins are not applied again to nested blocks.
				savedStates.Push(GetOrCreateState().Clone());
				savedStates.Peek().ClearSpacing();
				savedStates.Peek().ClearPadding();
				// The parent's name selects one of three paths: import straight into the current
				// paragraph, apply the node's format and convert the children without a new
				// paragraph, or open a new paragraph first.
				if (parentName == ColumnCollection.b("", 18))
				{
					ImportBlockElement(node);
				}
				else if (parentName == ColumnCollection.b("", 18))
				{
					TryApplyNodeFormat(node);
					ConvertNodes(node.ChildNodes);
				}
				else
				{
					ApplyParagraphFormat2();
					ImportBlockElement(node);
				}
				if (depth + 1 != formatStack.Count)
				{
					currentState = savedStates.Count > 0 ? savedStates.Peek() : null;
					return;
				}
				// Keys 11 and 13 not being set mean before and after spacing fall back to
				// automatic.
				if (!GetOrCreateState().HasKey(11) && currentParagraph != null)
				{
					currentParagraph.Format.IsSpacingBeforeAuto = true;
				}
				if (!GetOrCreateState().HasKey(13) && currentParagraph != null)
				{
					currentParagraph.Format.IsSpacingAfterAuto = true;
				}
				if (currentParagraph != null)
				{
					CopyCharacterFormat(GetOrCreateState(), currentParagraph.BreakCharacterFormat);
				}
				PopListLevel(true);
				savedStates.Pop();
				currentState = parentState;
				currentParagraph = null;
				return;
			}
			case 3:
			case 4:
			case 5:
			case 6:
			{
				bool imported = TryImportNode(node);
				depth = formatStack.Count;
				TableStateStack.Push(true);
				ImportBlockNode(node);
				// The list level is popped only when TryImportNode succeeded and the children left
				// formatStack at its starting height.
				PopListLevel(imported && depth == formatStack.Count);
				TableStateStack.Pop();
				currentParagraph = null;
				return;
			}
			case 7:
				// An empty current paragraph is reused, and one that already holds content is
				// dropped so that a new one is started.
				if (currentParagraph != null && currentParagraph.ChildObjects.Count > 0)
				{
					currentParagraph = null;
				}
				ProcessElement(node);
				ConvertNodes(node.ChildNodes);
				EndFrame();
				return;
			case 8:
				MarkContainerNode(node);
				currentParagraph = null;
				ProcessNode2(node);
				depth = formatStack.Count;
				ConvertNodes(node.ChildNodes);
				// ListStateStack is popped only on the path where the top flag is false or the
				// stack height changed; otherwise PopActiveFrame runs.
				if (ListStateStack.Peek() && depth == formatStack.Count)
				{
					PopActiveFrame();
					return;
				}
				ListStateStack.Pop();
				return;
			case 9:
				// Levels 1 to 6 use sizes 24, 18, 15, 12, 9 and 6.5 with the fifth argument true;
				// case 15 uses 12 with that argument false.
				ApplyParagraphStyle(ImportAttributes(node), 24f, BuiltinStyle.Heading1, node, true, false);
				return;
			case 10:
				ApplyParagraphStyle(ImportAttributes(node), 18f, BuiltinStyle.Heading2, node, true, false);
				return;
			case 11:
				ApplyParagraphStyle(ImportAttributes(node), 15f, BuiltinStyle.Heading3, node, true, false);
				return;
			case 12:
				ApplyParagraphStyle(ImportAttributes(node), 12f, BuiltinStyle.Heading4, node, true, false);
				return;
			case 13:
				ApplyParagraphStyle(ImportAttributes(node), 9f, BuiltinStyle.Heading5, node, true, false);
				return;
			case 14:
				ApplyParagraphStyle(ImportAttributes(node), 6.5f, BuiltinStyle.Heading6, node, true, false);
				return;
			case 15:
				ApplyParagraphStyle(ImportAttributes(node), 12f, BuiltinStyle.Heading7, node, false, false);
				return;
			case 16:
				// FieldStack.Count is read again on each pass of this loop, which calls
				// EndHyperlinkField before the table's state is saved and it is converted.
				for (int index = 0; index < FieldStack.Count; index++)
				{
					EndHyperlinkField();
				}
				SaveState();
				ConvertTable(node);
				return;
			case 17:
				ProcessRowElement(node);
				return;
			case 18:
			case 19:
				ProcessTableRow(node);
				return;
			case 20:
			case 21:
			case 22:
				ProcessNestedTable(node);
				return;
			case 23:
				ReadChildRows(node);
				return;
			case 24:
				ReadAttributeList(node);
				return;
			case 25:
				ConvertCaption(node);
				return;
			case 26:
				ImportAttributes(node);
				ImportImage(node);
				PopListLevel(true);
				return;
			case 27:
				ImportAttributes(node);
				depth = formatStack.Count;
				ReadHyperlink(node);
				PopListLevel(depth == formatStack.Count);
				return;
			case 28:
				ProcessNode(node);
				return;
			case 29:
				EnterNestedElement(node);
				ConvertNodes(node.ChildNodes);
				LeaveNestedElement();
				return;
			case 30:
				// A fresh DocumentBuilder is active only while the children are converted, after
				// which one formatStack entry is popped if any remain, whatever its height.
				IsContextActive = true;
				ActiveContext = new DocumentBuilder(bodyRegions.Document);
				ImportAttributes(node);
				ConvertNodes(node.ChildNodes);
				if (formatStack.Count > 0)
				{
					formatStack.Pop();
				}
				IsContextActive = false;
				ActiveContext = null;
				return;
			case 31:
				// The element and all its children are skipped.
				return;
			case 32:
				IsRegionActive = true;
				ImportAttributes(node);
				depth = formatStack.Count;
				ConvertNodes(node.ChildNodes);
				// Unlike case 30, this pops only when the children left formatStack at the height
				// recorded after ImportAttributes.
				if (formatStack.Count > 0 && depth == formatStack.Count)
				{
					formatStack.Pop();
				}
				IsRegionActive = false;
				return;
			case 33:
				ProcessElement(node, true);
				return;
			case 34:
				// Cases 34 and 36 become locked or protected regions only when the document has
				// HTMLTrackChanges set and the node is inside a text container; otherwise they are
				// treated as inline formatting.
				if (bodyRegions.Document.HTMLTrackChanges && IsInsideTextContainer(node))
				{
					ProcessElement(node, true);
					return;
				}
				ApplyInlineFormatting(node);
				return;
			case 35:
				ProcessElement(node, false);
				return;
			case 36:
				if (bodyRegions.Document.HTMLTrackChanges && IsInsideTextContainer(node))
				{
					ProcessElement(node, false);
					return;
				}
				ApplyInlineFormatting(node);
				return;
			default:
				ApplyInlineFormatting(node);
				return;
		}
	}

	/// <summary>
	/// With locked true the state is marked Locked and not Protected, and with false the reverse,
	/// before the children are converted.
	/// </summary>
	private void ProcessElement(XmlNode node, bool locked)
	{
		ImportAttributes(node);
		if (locked)
		{
			GetOrCreateState().Locked(true);
			GetOrCreateState().Protected(false);
		}
		else
		{
			GetOrCreateState().Protected(true);
			GetOrCreateState().Locked(false);
		}
		int depth = formatStack.Count;
		ConvertNodes(node.ChildNodes);
		// One formatStack entry is popped only if the children left the count where it stood after
		// ImportAttributes.
		if (formatStack.Count > 0 && depth == formatStack.Count)
		{
			formatStack.Pop();
		}
	}
}
