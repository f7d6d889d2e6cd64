/// <summary>
/// Holds a paragraph's format and its child writers, and turns them into a tree of content nodes.
/// CollectEntries lists the format and then each child as entries, and also serves as the
/// ElementBase action-entry hook. WriteParagraph may first wrap the output in an indentation node
/// that is shared through context.NodeCache. It then builds either a list structure (list, item,
/// label with a computed indent, content) when numbering is set, or a single block node. WriteStyle
/// writes defaults, then the referenced paragraph style, then the paragraph's own format, and each
/// child writes into the chosen node.
/// </summary>
internal class ParagraphWriter2 : ElementBase {
	private FontProperties format;

	/// <summary>
	/// Elements must be ContentWriter2 instances, because CollectEntries and WriteParagraph cast
	/// each one and would throw InvalidCastException on anything else.
	/// </summary>
	private System.Collections.ArrayList children = new System.Collections.ArrayList();

	internal ParagraphWriter2() {
	}

	public System.Collections.ArrayList Children {
		get {
			return children;
		}
		set {
			children = value;
		}
	}

	public FontProperties Format {
		get {
			return format;
		}
		set {
			format = value;
		}
	}

	/// <summary>
	/// A paragraph exposes no sub-items, so this always returns an empty array.
	/// </summary>
	public NodeItem[] GetSubItems() {
		return new NodeItem[0];
	}

	public ElementEntry[] CollectEntries() {
		System.Collections.ArrayList entries;

		ContentWriter2 child;
		System.Collections.IEnumerator enumerator;
		entries = new System.Collections.ArrayList();
		// The format entry always comes first, even when format is null, and is followed by one
		// entry per child in list order.
		entries.Add(new ElementEntry(LanvoDex.Actions.PdfNamedAction.b("", 18), this.format));
		enumerator = this.children.GetEnumerator();

		try {
			while (enumerator.MoveNext()) {
				child = (ContentWriter2)enumerator.Current;
				entries.Add(new ElementEntry(LanvoDex.Actions.PdfNamedAction.b("", 18), child));
			}
		}

		finally {
			if (enumerator is System.IDisposable)
				((System.IDisposable)enumerator).Dispose();
		}
		;
		return (ElementEntry[])entries.ToArray(typeof(ElementEntry));
	}

	ElementEntry[] ElementBase.BuildActionEntries() {
		return CollectEntries();
	}

	/// <summary>
	/// Follows the BasedOn chain through context.Styles until it reaches a style whose own
	/// paragraph format has a numbering id. For example, if A is based on B and B has the id, it
	/// returns the number from paragraphFormat's numbering and "B". If the chain ends without such
	/// a style, it returns a fixed first value and an empty second value.
	/// </summary>
	internal static string[] ResolveValues(ParagraphStyle style, FontProperties paragraphFormat, DocumentContext context) {
		if (style.ParagraphFormat != null && style.ParagraphFormat.Numbering != null && style.ParagraphFormat.Numbering.NumberingId != null)
			return new string[] { paragraphFormat.Numbering.NumberingId.Number.ToString(), style.Id };
		if (style.BasedOn == null)
			return new string[] { LanvoDex.Actions.PdfNamedAction.b("", 6), "" };
		return ResolveValues((ParagraphStyle)context.Styles[style.BasedOn.Value], paragraphFormat, context);
	}

	/// <summary>
	/// Layers are written from the most general to the most specific: defaults, then the named
	/// style, then the paragraph's direct format.
	/// </summary>
	private void WriteStyle(ContentNode node, DocumentContext context) {
		if (context.Defaults != null)
			context.Defaults.Write(node, context, LanvoDex.Actions.PdfNamedAction.b("", 6));
		ParagraphStyle style = null;
		if (this.format != null && this.format.StyleId != null)
			style = (ParagraphStyle)context.Styles[this.format.StyleId.Value];
		if (style != null)
			style.Write(node, context, LanvoDex.Actions.PdfNamedAction.b("", 6));
		if (this.format != null)
			this.format.Write(node, context);
	}

	internal void WriteParagraph(ContentNode parent, DocumentContext context) {
		// This dereferences format directly, so WriteParagraph needs a non-null format.
		if (this.format.Indentation != null) {
			ContentNode indentNode = new ContentNode(LanvoDex.Actions.PdfNamedAction.b("", 6));
			System.Text.StringBuilder key = new System.Text.StringBuilder();
			if (this.format.Indentation.Left != null) {
				NodeAttribute left = new NodeAttribute(LanvoDex.Actions.PdfNamedAction.b("", 6), FormatUtil.ToText(this.format.Indentation.Left.Points));
				indentNode.AddItem(left);
				key.Append(left.Value);
			}
			if (this.format.Indentation.Right != null) {
				NodeAttribute right = new NodeAttribute(LanvoDex.Actions.PdfNamedAction.b("", 6), FormatUtil.ToText(this.format.Indentation.Right.Points));
				indentNode.AddItem(right);
				key.Append(right.Value);
			}
			if (this.format.Indentation.Hanging != null) {
				NodeAttribute hanging = new NodeAttribute(LanvoDex.Actions.PdfNamedAction.b("", 6), FormatUtil.ToText(this.format.Indentation.Hanging.Value));
				indentNode.AddItem(hanging);
				key.Append(hanging.Value);
			}
			if (this.format.Indentation.FirstLine != null) {
				NodeAttribute firstLine = new NodeAttribute(LanvoDex.Actions.PdfNamedAction.b("", 6), FormatUtil.ToText(this.format.Indentation.FirstLine.Value));
				indentNode.AddItem(firstLine);
				key.Append(firstLine.Value);
			}
			// The key is the concatenated values of whichever indentation attributes are present,
			// so paragraphs with identical indentation produce the same key.
			string cacheKey = key.ToString();
			// A cached wrapper is reused unless the spacing rule is At_least. In that case nothing
			// new is added to the parent, and consecutive paragraphs land in one shared wrapper.
			// An At_least rule always forces a fresh wrapper.
			if (context.NodeCache.Contains(cacheKey) && (this.format.Spacing == null || this.format.Spacing.Rule != LineSpacing.WlineSpacingRuleValue.At_least)) {
				indentNode = (ContentNode)context.NodeCache[cacheKey];
			}
			else {
				indentNode.AddItem(new NodeAttribute(LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6)));
				parent.AddChild(ContentNode.GetRegistry(indentNode));
				context.NodeCache[cacheKey] = indentNode;
			}
			// From here on, all list or block output goes inside the indentation wrapper rather
			// than the original parent.
			parent = indentNode;
		}

		if (this.format.Numbering != null) {
			ContentNode listNode = new ContentNode(LanvoDex.Actions.PdfNamedAction.b("", 6));
			parent.AddChild(ContentNode.GetRegistry(listNode));
			ContentNode itemNode = new ContentNode(LanvoDex.Actions.PdfNamedAction.b("", 6));
			listNode.AddChild(ContentNode.GetRegistry(itemNode));
			this.WriteStyle(itemNode, context);
			ContentNode labelNode = new ContentNode(LanvoDex.Actions.PdfNamedAction.b("", 6));
			itemNode.AddChild(ContentNode.GetRegistry(labelNode));
			labelNode.AddItem(new NodeAttribute(LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6)));

			float indent;
			TabStop tab;
			// The label indent is chosen in this order: the default tab stop, then a List tab,
			// then a Clear tab, and finally the tab positions from the numbering definition.
			if (this.format.TabSettings != null && this.format.TabSettings.DefaultStop != null) {
				indent = this.format.TabSettings.DefaultStop.Points;
			}
			else if (this.format.TryGetTab(TabStop.WtabJCValue.List, out tab)) {
				indent = tab.Position.Points;
			}
			else if (this.format.TryGetTab(TabStop.WtabJCValue.Clear, out tab)) {
				indent = tab.Position.Points;
			}
			else {
				string styleId = null;
				if (this.format.StyleId != null) {
					ParagraphStyle paragraphStyle = (ParagraphStyle)context.Styles[this.format.StyleId.Value];
					if (paragraphStyle != null)
						styleId = ResolveValues(paragraphStyle, this.format, context)[1];
				}
				// Both values start at zero, so the indent is 0 when no matching level or List tab
				// is found.
				int level = 0;
				int twips = 0;
				if (this.format.Numbering != null && this.format.Numbering.NumberingId != null) {
					StyleRef instance = (StyleRef)context.NumberingInstances[this.format.Numbering.NumberingId.Number];
					if (this.format.Numbering.Level != null)
						level = this.format.Numbering.Level.Number;
					if (context.AbstractNumberings.Contains(instance.Target.Number)) {
						System.Collections.ArrayList levels = ((NumberingDefinition)context.AbstractNumberings[instance.Target.Number]).Levels;
						// Only the first level whose StartAt equals the paragraph's level is used.
						// Within it, the last List tab wins.
						foreach (ListLevel listLevel in levels) {
							if (listLevel.StartAt.Number != level)
								continue;
							TabStop[] levelTabs = listLevel.FontProps.Tabs;
							for (int index = 0; index < levelTabs.Length; index++) {
								if (levelTabs[index].Kind == TabStop.WtabJCValue.List)
									twips = levelTabs[index].Position.Twips;
							}
							break;
						}
					}
				}
				else if (this.format.StyleId != null && this.format.Numbering != null && this.format.Numbering.NumberingId != null) {
					StyleRef instance = (StyleRef)context.NumberingInstances[this.format.Numbering.NumberingId.Number];
					System.Collections.ArrayList levels = ((NumberingDefinition)context.AbstractNumberings[instance.Target.Number]).Levels;
					foreach (ListLevel listLevel in levels) {
						if (listLevel.FontIndex.Value != styleId)
							continue;
						TabStop[] levelTabs = listLevel.FontProps.Tabs;
						for (int index = 0; index < levelTabs.Length; index++) {
							if (levelTabs[index].Kind == TabStop.WtabJCValue.List)
								twips = levelTabs[index].Position.Twips;
						}
						break;
					}
				}
				// Converts twips to points at 20 per point using integer division. For example,
				// 730 twips gives 36, and the fraction is dropped.
				if (twips != 0)
					twips /= 20;
				indent = twips;
			}

			labelNode.AddItem(new NodeAttribute(LanvoDex.Actions.PdfNamedAction.b("", 6), FormatUtil.ToText(indent)));
			if (this.format.TabSettings != null)
				this.format.TabSettings.Write(labelNode, context, LanvoDex.Actions.PdfNamedAction.b("", 6));
			labelNode.AddItem(new NodeAttribute(LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Actions.PdfNamedAction.b("", 6)));
			ContentNode contentNode = new ContentNode(LanvoDex.Actions.PdfNamedAction.b("", 6));
			labelNode.AddChild(ContentNode.GetRegistry(contentNode));
			// Each child receives this writer, so it can consult the paragraph's format while
			// writing.
			foreach (ContentWriter2 child in this.Children)
				child.WriteContent(contentNode, context, this);
			// An empty paragraph still gets one empty child node, so the label's content node is
			// never childless.
			if (this.Children.Count == 0)
				contentNode.AddChild(ContentNode.GetRegistry(new ContentNode(LanvoDex.Actions.PdfNamedAction.b("", 6))));
		}
		else if (this.Children.Count > 0 || (this.format != null && this.format.Border != null)) {
			ContentNode blockNode = new ContentNode(LanvoDex.Actions.PdfNamedAction.b("", 6));
			parent.AddChild(ContentNode.GetRegistry(blockNode));
			this.WriteStyle(blockNode, context);
			foreach (ContentWriter2 child in this.Children)
				child.WriteContent(blockNode, context, this);
		}
	}
}
