/*
 * Turns a tree of XML nodes into document content. ConvertNode2 looks up each node's lower-cased
 * name in a shared table, built on first use, and sends it to a handler: children only, paragraph,
 * block, span, heading styles, table, image source, picture, line break or quote; names not in the
 * table go to ApplyElementFormatting. The block, span, quote and table handlers push state onto
 * stacks before the children are converted and pop it afterwards, so each opening call must be
 * matched by its closing call in the same order. Most handlers clear currentParagraph when they
 * finish, so the next content starts a new paragraph.
 */
using System;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using Spire.CompoundFile.Doc;
using WelriTec.Documents;

internal partial class BorderStyleParser
{
	private void ConvertNode2(XmlNode node)
	{
		string tagName = node.Name.ToLower();
		if (tagName != null)
		{
			// The table is filled once and stored in the static LookupTables.Mappings; it maps a
			// tag name to the case index 0–20 used by the switch below.
			if (LookupTables.Mappings == null)
			{
				Dictionary<string, int> capacity = new Dictionary<string, int>(21);
				capacity.Add(ClipboardData.b("", 0), 0);
				capacity.Add(ClipboardData.b("", 0), 1);
				capacity.Add(ClipboardData.b("", 0), 2);
				capacity.Add(ClipboardData.b("", 0), 3);
				capacity.Add(ClipboardData.b("", 0), 4);
				capacity.Add(ClipboardData.b("", 0), 5);
				capacity.Add(ClipboardData.b("", 0), 6);
				capacity.Add(ClipboardData.b("", 0), 7);
				capacity.Add(ClipboardData.b("", 0), 8);
				capacity.Add(ClipboardData.b("", 0), 9);
				capacity.Add(ClipboardData.b("", 0), 10);
				capacity.Add(ClipboardData.b("", 0), 11);
				capacity.Add(ClipboardData.b("", 0), 12);
				capacity.Add(ClipboardData.b("", 0), 13);
				capacity.Add(ClipboardData.b("", 0), 14);
				capacity.Add(ClipboardData.b("", 0), 15);
				capacity.Add(ClipboardData.b("", 0), 16);
				capacity.Add(ClipboardData.b("", 0), 17);
				capacity.Add(ClipboardData.b("", 0), 18);
				capacity.Add(ClipboardData.b("", 0), 19);
				capacity.Add(ClipboardData.b("", 0), 20);
				LookupTables.Mappings = capacity;
			}
			int tagIndex;
			// A name that is not in the table skips the switch and reaches ApplyElementFormatting
			// at the end of the method.
			if (LookupTables.Mappings.TryGetValue(tagName, out tagIndex))
			{
				ElementContext context;
				switch (tagIndex)
				{
					// Cases 0 and 1 add nothing of their own; only the node's children are
					// converted.
					case 0:
					case 1:
						ConvertNodes(node.ChildNodes);
						return;
					case 2:
					{
						string pattern = ClipboardData.b("", 0);
						string innerXml = node.InnerXml;
						// When the inner markup matches, a shallow clone gets the output of
						// TransformMarkup, and its children are converted in place of the original
						// node, which gets no further processing.
						if (Regex.IsMatch(innerXml, pattern))
						{
							XmlNode clone = node.CloneNode(false);
							clone.InnerXml = TransformMarkup(innerXml);
							foreach (XmlNode child in clone.ChildNodes)
							{
								ConvertNode2(child);
							}
							return;
						}
						string parentName = (node.ParentNode != null) ? node.ParentNode.Name.ToLower() : string.Empty;
						// The flag is read before any content is produced and handed to ExitScope
						// afterwards, so the scope opened for this node is closed exactly once on
						// every branch.
						bool flag = ReadFlag(node);
						// The parent's name picks the path: one parent name adds the element to
						// the current paragraph, another applies spacing rules and converts the
						// children, and any other parent starts a new paragraph first.
						if (parentName == ClipboardData.b("", 0))
						{
							ProcessElement(node);
						}
						else if (parentName == ClipboardData.b("", 0))
						{
							ApplySpacingRules(node);
							ConvertNodes(node.ChildNodes);
						}
						else
						{
							StartParagraph();
							ProcessElement(node);
						}
						if (currentParagraph != null)
						{
							// Copies the current element's character format onto the paragraph's
							// break character, so the paragraph mark matches its text.
							ApplyCharacterFormat(GetCurrentElement(), currentParagraph.BreakCharacterFormat);
						}
						ExitScope(flag);
						currentParagraph = null;
						return;
					}
					case 3:
					case 4:
					case 5:
					case 6:
					{
						bool flag = ReadFlag(node);
						ConvertNode(node);
						ExitScope(flag);
						currentParagraph = null;
						return;
					}
					// ConvertBlock and PopBlock bracket the children so that the block's
					// formatting holds only while they are converted.
					case 7:
						ConvertBlock(node);
						ConvertNodes(node.ChildNodes);
						PopBlock();
						return;
					case 8:
						BeginSpan(node);
						ConvertNodes(node.ChildNodes);
						EndSpan();
						return;
					// Cases 9 to 14 give bold text at 24, 18, 15, 12, 9 and 6.5 points with
					// Heading1 to Heading6; case 15 uses 12 points, not bold, with Heading7.
					case 9:
						context = CreateFormatSource(node);
						ApplyBlockStyle(context, 24f, BuiltinStyle.Heading1, node, true, false);
						return;
					case 10:
						context = CreateFormatSource(node);
						ApplyBlockStyle(context, 18f, BuiltinStyle.Heading2, node, true, false);
						return;
					case 11:
						context = CreateFormatSource(node);
						ApplyBlockStyle(context, 15f, BuiltinStyle.Heading3, node, true, false);
						return;
					case 12:
						context = CreateFormatSource(node);
						ApplyBlockStyle(context, 12f, BuiltinStyle.Heading4, node, true, false);
						return;
					case 13:
						context = CreateFormatSource(node);
						ApplyBlockStyle(context, 9f, BuiltinStyle.Heading5, node, true, false);
						return;
					case 14:
						context = CreateFormatSource(node);
						ApplyBlockStyle(context, 6.5f, BuiltinStyle.Heading6, node, true, false);
						return;
					case 15:
						context = CreateFormatSource(node);
						ApplyBlockStyle(context, 12f, BuiltinStyle.Heading7, node, false, false);
						return;
					case 16:
						// The outer table state is saved before the table is read and restored
						// afterwards, so a nested table leaves the enclosing one intact.
						SaveTableContext();
						ReadTableNode(node);
						RestoreTableContext();
						return;
					case 17:
						context = CreateFormatSource(node);
						LoadImageSource(node);
						// Cases 17 and 18 always pass true to ExitScope, while cases 2 to 6 pass
						// the value returned by ReadFlag.
						ExitScope(true);
						return;
					case 18:
						context = CreateFormatSource(node);
						context.StyleId = BuiltinStyle.Hyperlink;
						ImportPictureElement(node);
						ExitScope(true);
						return;
					case 19:
						CreateFormatSource(node);
						// The context returned by CreateFormatSource is discarded here; only a
						// line break is added to the current paragraph.
						GetCurrentParagraph().AppendBreak(BreakType.LineBreak);
						return;
					case 20:
						EnterQuote(node);
						ConvertNodes(node.ChildNodes);
						ExitQuote();
						return;
				}
			}
		}
		ApplyElementFormatting(node);
	}

	private string TransformMarkup(string text)
	{
		Regex headerRegex = new Regex(ClipboardData.b("", 1));
		Regex footerRegex = new Regex(ClipboardData.b("", 1));
		MatchCollection headerMc = headerRegex.Matches(text);
		MatchCollection footerMc = footerRegex.Matches(text);
		// Markup is rewritten only when there is at least one header match and the header and
		// footer counts are equal; otherwise the text is returned unchanged.
		if (headerMc.Count > 0 && headerMc.Count == footerMc.Count)
		{
			// A span with Value true gets a marker after the end of its match, and one with Value
			// false gets a marker before its start.
			List<MatchSpan> indexItemCollection = new List<MatchSpan>();
			int i = 0;
			for (int ec = footerMc.Count; i < ec; i++)
			{
				Match match = footerMc[i];
				// The first footer match is recorded only when it does not start at 0; it then
				// comes with an extra true span at 0 that adds a leading marker.
				if (i == 0)
				{
					if (match.Index != 0)
					{
						MatchSpan firstItem = new MatchSpan();
						firstItem.Index = 0;
						firstItem.Length = 0;
						firstItem.Value = true;
						indexItemCollection.Add(firstItem);
						MatchSpan secondItem = new MatchSpan();
						secondItem.Index = match.Index;
						secondItem.Length = match.Length;
						secondItem.Value = false;
						indexItemCollection.Add(secondItem);
					}
				}
				else
				{
					MatchSpan footerItem = new MatchSpan();
					footerItem.Index = match.Index;
					footerItem.Length = match.Length;
					footerItem.Value = false;
					indexItemCollection.Add(footerItem);
				}
			}
			int i2 = 0;
			for (int ec2 = headerMc.Count; i2 < ec2; i2++)
			{
				Match match2 = headerMc[i2];
				// Every header match except the last adds a span; the last one does so only if it
				// ends before the end of the text, and then an extra false span at text.Length
				// adds a trailing marker.
				if (i2 < ec2 - 1)
				{
					MatchSpan headerItem = new MatchSpan();
					headerItem.Index = match2.Index;
					headerItem.Length = match2.Length;
					headerItem.Value = true;
					indexItemCollection.Add(headerItem);
				}
				else if (match2.Index + match2.Length < text.Length)
				{
					MatchSpan lastItem = new MatchSpan();
					lastItem.Index = match2.Index;
					lastItem.Length = match2.Length;
					lastItem.Value = true;
					indexItemCollection.Add(lastItem);
					MatchSpan endItem = new MatchSpan();
					endItem.Index = text.Length;
					endItem.Length = 0;
					endItem.Value = false;
					indexItemCollection.Add(endItem);
				}
			}
			// The loop below needs spans in ascending Index order, because each Substring starts
			// at position; the order comes from MatchSpan's own comparison.
			indexItemCollection.Sort();
			StringBuilder stringBuilder = new StringBuilder();
			int position = 0;
			// Example: with position 0, a true span at Index 5 with Length 3 appends characters
			// 0–7 and a marker, then sets position to 8; a following false span at Index 12
			// appends characters 8–11 and a marker and sets position to 12, so the match itself is
			// copied later.
			foreach (MatchSpan indexItem in indexItemCollection)
			{
				// A true span at Index 0 appends only the marker and leaves position where it is.
				if (indexItem.Index == 0 && indexItem.Value)
				{
					stringBuilder.Append(ClipboardData.b("", 1));
				}
				else if (indexItem.Value)
				{
					stringBuilder.Append(text.Substring(position, indexItem.Index + indexItem.Length - position));
					stringBuilder.Append(ClipboardData.b("", 1));
					position = indexItem.Index + indexItem.Length;
				}
				else
				{
					stringBuilder.Append(text.Substring(position, indexItem.Index - position));
					stringBuilder.Append(ClipboardData.b("", 1));
					position = indexItem.Index;
				}
			}
			// Copies whatever text remains after the last span.
			if (position < text.Length)
			{
				stringBuilder.Append(text.Substring(position, text.Length - position));
			}
			return stringBuilder.ToString();
		}
		return text;
	}

	private void ApplyBlockStyle(ElementContext context, float fontSize, BuiltinStyle style, XmlNode node, bool bold, bool hidden)
	{
		context.Bold = bold;
		context.Hidden = hidden;
		// A font size of 0 or less leaves the context's existing size as it is.
		if (fontSize > 0f)
		{
			context.FontSize = fontSize;
		}
		context.StyleId = style;
		ConvertNode(node);
		ExitScope(true);
		currentParagraph = null;
	}

	private void EnterQuote(XmlNode node)
	{
		// indentLevel counts nested quotes; IsHidden is set on every entry but cleared only when
		// the outermost quote exits.
		IsHidden = true;
		indentLevel++;
		ConvertBlock(node);
	}

	private void ExitQuote()
	{
		indentLevel--;
		if (indentLevel == 0)
		{
			IsHidden = false;
		}
		PopBlock();
	}

	private void ConvertBlock(XmlNode node)
	{
		// When a block is already open, a copy of CurrentElement is pushed so PopBlock can restore
		// it, and a paragraph that already has items is dropped so the new block starts fresh.
		if (HasListItem)
		{
			ElementContext saved = (CurrentElement != null) ? CurrentElement.Clone() : null;
			ContainerStack.Push(saved);
			if (currentParagraph != null && currentParagraph.Items.Count > 0)
			{
				currentParagraph = null;
			}
		}
		HasListItem = true;
		HorizontalAlignment alignment = ParseHorizontalAlignment(GetAttributeValue(node, ClipboardData.b("", 6)).ToLower(), HorizontalAlignment.Left);
		bool pageBreak = false;
		bool hasStyle = ParseElementStyle(node, ref pageBreak);
		// When the node has its own style, CurrentElement becomes the top of ContextStack, and the
		// previous element's Scale and Position are carried over into Kerning and Stretch.
		if (hasStyle)
		{
			if (CurrentElement != null)
			{
				short scale = CurrentElement.Scale;
				short position = CurrentElement.Position;
				CurrentElement = ContextStack.Peek();
				CurrentElement.Kerning = scale;
				CurrentElement.Stretch = position;
			}
			else
			{
				CurrentElement = ContextStack.Peek();
			}
			if (pageBreak)
			{
				// IsCached marks a page break, which PopBlock turns into PageBreakAfter on the
				// paragraph.
				CurrentElement.IsCached = true;
				InPreformatted = false;
			}
			else
			{
				CurrentElement.IsCached = false;
			}
		}
		// Records whether PopBlock must pop ContextStack for this block.
		FlagStack.Push(hasStyle);
		// Alignment is applied only when value 10 is not already set; a new element is created
		// only for an alignment other than Left.
		if (CurrentElement != null && !CurrentElement.HasValue(10))
		{
			CurrentElement.SetAlignment(alignment);
			return;
		}
		if (CurrentElement == null && alignment != HorizontalAlignment.Left)
		{
			CurrentElement = new ElementContext();
			if (!CurrentElement.HasValue(10))
			{
				CurrentElement.SetAlignment(alignment);
			}
		}
	}

	private void PopBlock()
	{
		if (CurrentElement != null && CurrentElement.IsCached && currentParagraph != null)
		{
			GetCurrentParagraph().Format.PageBreakAfter = true;
			InPreformatted = false;
		}
		// Restores the element saved by the matching ConvertBlock; HasListItem stays true while
		// outer blocks remain open.
		CurrentElement = (ContainerStack.Count > 0) ? ContainerStack.Pop() : null;
		HasListItem = ContainerStack.Count > 0;
		if (FlagStack.Pop())
		{
			ContextStack.Pop();
		}
		currentParagraph = null;
	}

	private void BeginSpan(XmlNode node)
	{
		if (NeedsNewParagraph)
		{
			// As with blocks, an open span's utf is copied and pushed so that EndSpan can restore
			// it.
			ElementContext saved = (utf != null) ? utf.Clone() : null;
			InlineStack.Push(saved);
		}
		NeedsNewParagraph = true;
		bool flag = ReadFlag(node);
		if (flag)
		{
			utf = ContextStack.Peek().Clone();
			ApplySecondaryFormat();
		}
		InlineFlagStack.Push(flag);
	}

	private void EndSpan()
	{
		utf = (InlineStack.Count > 0) ? InlineStack.Pop() : null;
		NeedsNewParagraph = InlineStack.Count > 0;
		// The flag pushed by BeginSpan is popped to keep the stacks in step, but its value is not
		// used.
		InlineFlagStack.Pop();
		currentParagraph = null;
	}

	private void RestoreTableContext()
	{
		// Each value comes from its own stack, so restoring in a different order from
		// SaveTableContext still returns every value to its matching field.
		currentTable = TableStack.Pop();
		bodyRegions = use.Pop();
		IsInsideCell = PreserveSpaceStack.Pop();
		currentParagraph = null;
	}

	private void SaveTableContext()
	{
		use.Push(bodyRegions);
		TableStack.Push(currentTable);
		PreserveSpaceStack.Push(IsInsideCell);
	}
}
