/*
 * Converts a paragraph's or style's format attributes into one paragraph-properties element in an
 * ODT export. The entry point resets a shared WriterState and fills it from the node's attribute
 * collection, which ReadAttributes reads a second time if a list override is found. It then opens
 * the element only if some value needs writing, writes the collected values as attributes, and
 * checks the previous paragraph for page breaks. Tab stops and list details are written last, and
 * the element is closed if anything left it open. The paused and suppressed flags, set by the
 * caller before a call, change page-break and page-number output.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class AttributeWriter
{
	/// <summary>
	/// Supplies the content writer, the document, its settings and the current section for every
	/// write.
	/// </summary>
	private readonly OdtExportContext context;

	/// <summary>
	/// When set, forces the element open and changes the break-before value; it also blocks the
	/// page starting number in ReadSectionStart.
	/// </summary>
	private bool suppressed;

	/// <summary>
	/// When set, forces the element open and always gives the first break-before value; it also
	/// blocks the page starting number.
	/// </summary>
	private bool paused;

	/// <summary>
	/// Per-call scratch values shared by all helpers; WriteNodeCore replaces it on each call, so
	/// nothing carries from one node to the next.
	/// </summary>
	private WriterState state;

	internal bool IsSuppressed
	{
		get
		{
			return suppressed;
		}
		set
		{
			suppressed = value;
		}
	}

	internal bool IsPaused
	{
		get
		{
			return paused;
		}
		set
		{
			paused = value;
		}
	}

	internal AttributeWriter(OdtExportContext exportContext)
	{
		context = exportContext;
		paused = false;
		suppressed = false;
	}

	/// <summary>
	/// Writes a node's attributes as a non-style entry; styles go through WriteNodeCore with
	/// isStyle set.
	/// </summary>
	internal void WriteNode(DocumentNode node, FormatBase attributes)
	{
		WriteNodeCore(node, attributes, false);
	}

	internal void WriteNodeCore(DocumentNode node, FormatBase attributes, bool isStyle)
	{
		OdtContentWriter writer = context.GetWriter();
		// A fresh state must exist before ReadAttributes, which only adds to it; PropertyCount
		// starts from the new state's value.
		state = new WriterState();
		ReadAttributes(node, attributes, isStyle);
		if (state.ListOverride != null)
		{
			// The override's format is read into the same state, so its values overwrite or add to
			// those from the node, and PropertyCount keeps growing.
			ReadAttributes(node, (FormatBase)state.ListOverride.GetFormat(), isStyle);
		}
		bool isNormalStyle = false;
		if (context.GetDocument().Settings.UseNormalStyleDefaults && node is WelriTec.Documents.Style && (node as WelriTec.Documents.Style).StyleIdentifier == StyleIdentifier.Normal)
		{
			isNormalStyle = true;
		}
		// PropertyCount counts only values that produce output, so a node with nothing to write
		// and no forcing flag opens no element here.
		bool elementOpen = state.PropertyCount > 0 || IsPaused || IsSuppressed || state.WidowControl || isNormalStyle || isStyle;
		if (elementOpen)
		{
			writer.WriteStartElement(BookmarkStart.GetString("䝢ٜ", 17));
			writer.WriteAttribute(BookmarkStart.GetString("丽\u0e60", 17), state.AutoSpace);
			writer.WriteAttribute(BookmarkStart.GetString("丽\u0e60", 17), state.TextAlign);
			writer.WriteAttribute(BookmarkStart.GetString("丽\u0e60", 17), state.TextAlignLast);
			object sectionBreak = null;
			if (node is WelriTec.Documents.Paragraph)
			{
				// Only paragraphs read section attribute 2350; any other node leaves it null,
				// which counts as no section break.
				sectionBreak = context.GetCurrentSection().SectPr.GetAttrValue(2350);
			}
			bool hasSectionBreak = false;
			if (sectionBreak != null)
			{
				// A stored value above zero counts as a section break, for example 2 gives true
				// and 0 gives false.
				hasSectionBreak = (int)sectionBreak > 0;
			}
			// The paused case wins over any break-before read from attribute 1060; the suppressed
			// case keeps a read value unless it must be replaced for lack of a section break.
			if (IsPaused || (IsSuppressed && !hasSectionBreak))
			{
				state.BreakBefore = BookmarkStart.GetString("䜾؈", 17);
			}
			else if (IsSuppressed && state.BreakBefore == null)
			{
				state.BreakBefore = BookmarkStart.GetString("Ƈȡྤ", 17);
			}
			writer.WriteAttribute(BookmarkStart.GetString("䜽ڈ", 17), state.BreakBefore);
			writer.WriteAttribute(BookmarkStart.GetString("䜽ڈ", 17), state.VerticalAlign);
			writer.WriteAttribute(BookmarkStart.GetString("䜽ڈ", 17), state.TextIndent);
			// The at-least rule writes under a different attribute name than every other rule,
			// with the same formatted value.
			if (state.LineSpacingRule == LineSpacingRule.AtLeast)
			{
				writer.WriteAttribute(BookmarkStart.GetString("丿\u0e60", 17), state.LineSpacing);
			}
			else
			{
				writer.WriteAttribute(BookmarkStart.GetString("⍀ᩂ䱃", 17), state.LineSpacing);
			}
			// The box writes the margins, borders and padding collected in ReadAttributes,
			// ReadBorders and ReadCellSpacing.
			state.Box.Write(writer);
			writer.WriteAttribute(BookmarkStart.GetString("䜽ڈ", 17), state.KeepTogether);
			writer.WriteAttribute(BookmarkStart.GetString("䜽ڈ", 17), state.KeepWithNext);
			if (state.WidowControl || isNormalStyle)
			{
				writer.WriteAttribute(BookmarkStart.GetString("丿\u0e60", 17), BookmarkStart.GetString("丿\u0e60", 17));
				writer.WriteAttribute(BookmarkStart.GetString("丿\u0e60", 17), BookmarkStart.GetString("丿\u0e60", 17));
			}
			else
			{
				writer.WriteAttribute(BookmarkStart.GetString("丿\u0e60", 17), BookmarkStart.GetString("丿\u0e60", 17));
				writer.WriteAttribute(BookmarkStart.GetString("丿\u0e60", 17), BookmarkStart.GetString("丿\u0e60", 17));
			}
			writer.WriteAttribute(BookmarkStart.GetString("丿\u0e60", 17), state.Hyphenation);
			writer.WriteAttribute(BookmarkStart.GetString("丿\u0e60", 17), state.MasterPage);
			writer.WriteAttribute(BookmarkStart.GetString("丿\u0e60", 17), state.PageLayout);
			writer.WriteAttribute(BookmarkStart.GetString("丿\u0e60", 17), state.PunctuationWrap);
			writer.WriteAttribute(BookmarkStart.GetString("丿\u0e60", 17), state.LineNumbering);
			writer.WriteAttribute(BookmarkStart.GetString("丿\u0e60", 17), state.SnapToGrid);
			writer.WriteAttribute(BookmarkStart.GetString("丿\u0e60", 17), state.TextBaseline);
			// Only styles write the document's default tab stop, and not for 0 or 1134; it is
			// divided by 20 before formatting, so 720 becomes 36 points.
			if (isStyle && context.GetDocument().Settings.DefaultTabStop != 0f && context.GetDocument().Settings.DefaultTabStop != 1134f)
			{
				writer.WriteAttribute(BookmarkStart.GetString("丿\u0e60", 17), ArrowStyleFactory.FormatPoints((double)(context.GetDocument().Settings.DefaultTabStop / 20f)));
			}
			// The page starting number goes out once per section: on the first section in export
			// mode 1, or when the context reports a new section.
			if ((context.GetExportMode() == 1 && context.GetCurrentSection().PreviousSibling == null) || context.IsNewSection())
			{
				if (context.GetCurrentSection().SectPr.HasPageStartingNumber())
				{
					writer.WriteIntAttribute(BookmarkStart.GetString("䜧ٺ", 17), context.GetCurrentSection().SectPr.GetPageStartingNumber());
				}
			}
		}
		// When no break-before was set, a page break inside the previous paragraph is carried onto
		// this one.
		if (state.BreakBefore == null && node is WelriTec.Documents.Paragraph paragraph)
		{
			WelriTec.Documents.Paragraph previous = paragraph.PreviousSibling as WelriTec.Documents.Paragraph;
			if (previous != null)
			{
				DocumentObject documentObject = null;
				// The children are walked only when the previous paragraph holds more than one
				// child object; with one or none the loop below does not run.
				if (previous.ChildObjects.Count > 1)
				{
					documentObject = previous.FirstChild;
				}
				while (documentObject != null)
				{
					if (documentObject is WelriTec.Break && ((WelriTec.Break)documentObject).BreakType == BreakType.PageBreak)
					{
						// With no open element, a separate self-contained element holds the break,
						// so no attribute is written into a closed element.
						if (!elementOpen)
						{
							writer.WriteStartElement(BookmarkStart.GetString("亪\u1af0ＳঅພΛΪᐩ㰮ङள箹蚧䫳۱⟸\ueff4亪᫲盰撲㥴음\ueff4亪᫲数慤洠", 17));
							writer.WriteAttribute(BookmarkStart.GetString("亪个䣬殮ًߐ଒塭୸礸㙺⍼ෞ", 17), BookmarkStart.GetString("㷪୬䟮瀰\u09ebᩡษ", 17));
							writer.WriteEndElement(BookmarkStart.GetString("亪个䣬殮ًߐ଒塭୸礸㙺⍼ෞ＿", 17));
						}
						else if (state.BreakBefore == null)
						{
							writer.WriteAttribute(BookmarkStart.GetString("⤪ᯬ⧮呰卲㍴乶呸࿺", 17), BookmarkStart.GetString("⍪㡬㹮ឰ－ᗳᣵⅷ䧺", 17));
							// Setting BreakBefore here stops later page breaks in the same
							// paragraph from writing the attribute again.
							state.BreakBefore = BookmarkStart.GetString("⤪ᯬ⧮呰卲㍴乶呸࿺", 17);
						}
					}
					documentObject = documentObject.NextSibling as DocumentObject;
				}
			}
		}
		// WriteTabs is always called because it comes first in the OR; its result and elementOpen
		// together tell WriteListInfo whether an element is already open, and a true result means
		// one must be closed.
		if (WriteListInfo(node, WriteTabs(node, elementOpen) || elementOpen))
		{
			writer.WriteEndElement(BookmarkStart.GetString("䝢ٜ", 17));
		}
	}

	/// <summary>
	/// Returns the open state unchanged when no list values were read; otherwise writes the list
	/// element and returns true, since an element is now open.
	/// </summary>
	private bool WriteListInfo(DocumentNode node, bool elementOpen)
	{
		if (state.ListId == null && state.ListLevel == null)
		{
			return elementOpen;
		}
		if (!elementOpen)
		{
			context.GetWriter().WriteStartElement(BookmarkStart.GetString("截Ӭ뼮ḰڲōБ塳枵䐷嬹\ue034Α", 16));
		}
		string startValue = null;
		if (node is WelriTec.Documents.Paragraph paragraph)
		{
			// The start value is the total text length of the paragraph's children, with at least
			// 1: texts of 3 and 4 characters give "7", an empty paragraph gives "1".
			int length = 0;
			foreach (TextRange textRange in paragraph.ChildObjects)
			{
				length += textRange.Text.Length;
			}
			startValue = (length > 0 ? length : 1).ToString();
		}
		OdtContentWriter writer = context.GetWriter();
		writer.WriteElement(BookmarkStart.GetString("截Ӭ뼮ḰڲōБ塳枵䐷嬹\ue034Α", 16), new object[]
		{
			BookmarkStart.GetString("截Ӭ뼮ḰڲōБ塳枵䐷嬹\ue034Α", 16),
			state.ListId ?? BookmarkStart.GetString("截Ӭ뼮ḰڲōБ塳枵䐷嬹\ue034Α", 16),
			BookmarkStart.GetString("截Ӭ뼮ḰڲōБ塳枵䐷嬹\ue034Α", 16),
			state.ListLevel,
			BookmarkStart.GetString("截Ӭ뼮ḰڲōБ塳枵䐷嬹\ue034Α", 16),
			startValue
		});
		return true;
	}

	/// <summary>
	/// Merges the paragraph's own tabs with its style's tabs in position order and writes each one
	/// through WriteTab; returns true only if at least one tab was written.
	/// </summary>
	private bool WriteTabs(DocumentNode node, bool elementOpen)
	{
		WelriTec.Documents.Paragraph paragraph = node as WelriTec.Documents.Paragraph;
		TabCollection tabCollection = state.Tabs;
		if (tabCollection == null || tabCollection.Count == 0)
		{
			return false;
		}
		OdtContentWriter writer = context.GetWriter();
		bool isFirst = true;
		TabCollection styleTabs = null;
		// Style tabs are merged only when the paragraph has a style and no tabs of its own in its
		// format.
		if (paragraph != null && paragraph.ParaStyle != null && paragraph.Format.Tabs == null)
		{
			styleTabs = paragraph.ParaStyle.ParaPr.Tabs;
		}
		// A zero left indent is replaced by the style's left indent, since WriteTab writes each
		// position relative to state.LeftIndent.
		if (paragraph != null && state.LeftIndent == 0f && paragraph.ParaStyle != null)
		{
			state.LeftIndent = paragraph.ParaStyle.ParaPr.LeftIndent;
		}
		int styleIndex = 0;
		// Both lists are walked in step by whole-number position, so both should be in ascending
		// order. With style tabs at 10, 30, 50 and own tabs at 30, 40 the output is 10, 30, 40,
		// 50: the style tab at 30 is skipped because a tab of its own has the same position.
		for (int i = 0; i < tabCollection.Count; i++)
		{
			Tab tab = tabCollection[i];
			if (styleTabs != null)
			{
				while (styleIndex < styleTabs.Count)
				{
					Tab styleTab = styleTabs[styleIndex];
					int stylePosition = (int)styleTab.Position;
					int position = (int)tab.Position;
					if (stylePosition > position)
					{
						break;
					}
					if (stylePosition < position)
					{
						isFirst = WriteTab(styleTab, isFirst, elementOpen);
					}
					styleIndex++;
				}
			}
			isFirst = WriteTab(tab, isFirst, elementOpen);
		}
		// Style tabs beyond the last own tab are written after the loop.
		if (styleTabs != null)
		{
			while (styleIndex < styleTabs.Count)
			{
				isFirst = WriteTab(styleTabs[styleIndex++], isFirst, elementOpen);
			}
		}
		if (isFirst)
		{
			return false;
		}
		writer.WriteEndElement(BookmarkStart.GetString("亪", 1));
		return true;
	}

	/// <summary>
	/// Skips any tab whose justification has no mapped type, returning isFirst unchanged; the first
	/// tab that is written opens the containers, so later tabs only add their own element.
	/// </summary>
	private bool WriteTab(Tab tab, bool isFirst, bool elementOpen)
	{
		if (EnumMapper.ToTabType(tab.Justification) == null)
		{
			return isFirst;
		}
		OdtContentWriter writer = context.GetWriter();
		if (isFirst)
		{
			if (!elementOpen)
			{
				writer.WriteStartElement(BookmarkStart.GetString("䝢٤䍦ݨߪବ࡮䕰\u0cb2\u0cb3琵蕷ਹ", 8));
			}
			writer.WriteStartElement(BookmarkStart.GetString("䝢٤䍦ݨߪବ࡮䕰\u0cb2\u0cb3琵蕷䌹辻ଽ步縹紷\ue001熩焫ਭ੯", 8));
		}
		writer.WriteElement(BookmarkStart.GetString("瀪酬㵮᭰喲㝴ୖ琷!ਹ", 8), new object[]
		{
			BookmarkStart.GetString("瀪酬㵮᭰喲㝴ୖ琷!ਹ", 8),
			EnumMapper.ToTabType(tab.Justification),
			BookmarkStart.GetString("瀪酬㵮᭰喲㝴ୖ琷!ਹ", 8),
			EnumMapper.ToLeaderStyle(tab.TabLeader),
			BookmarkStart.GetString("瀪酬㵮᭰喲㝴ࡶᕸ᥺़呾ṹޚ", 8),
			EnumMapper.ToLeaderText(tab.TabLeader),
			BookmarkStart.GetString("瀪酬㵮᭰喲㝴ࡶᕸ᥺़呾ṹޚ", 8),
			(tab.Justification != TabJustification.Decimal) ? null : BookmarkStart.GetString("瀪酬㵮᭰喲㝴ࡶᕸ᥺़呾ṹޚ", 8),
			BookmarkStart.GetString("瀪酬㵮᭰喲㝴ࡶᕸ᥺़呾ṹޚ", 8),
			ArrowStyleFactory.FormatValue((object)(tab.Position - state.LeftIndent))
		});
		return false;
	}

	/// <summary>
	/// Walks every non-null key in the attribute collection and turns it into state values.
	/// PropertyCount goes up once per value and back down for keys that write nothing into the
	/// element, so its final value decides whether WriteNodeCore opens one.
	/// </summary>
	private void ReadAttributes(DocumentNode node, FormatBase attributes, bool isStyle)
	{
		FormatBase attrCollection = GetAttributes(node, attributes, isStyle);
		// Clears the box's modified flag before margins and borders are read for this pass.
		state.Box.IsModified = false;
		ParagraphFormat paragraphFormat = null;
		if (node is WelriTec.Documents.Paragraph)
		{
			paragraphFormat = ((WelriTec.Documents.Paragraph)node).Format;
		}
		else if (node is WelriTec.Documents.Style)
		{
			paragraphFormat = ((WelriTec.Documents.Style)node).ParaPr;
		}
		if (isStyle)
		{
			// Styles always get these two values, whatever the attributes say.
			state.AutoSpace = BookmarkStart.GetString("\u0b53", 7);
			state.LineNumbering = BookmarkStart.GetString("\u0b53", 7);
		}
		HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left;
		bool hasAlignment = false;
		for (int i = 0; i < attrCollection.Count; i++)
		{
			int key = attrCollection.GetKeyAt(i);
			object value = attrCollection.GetValueAt(i);
			if (value == null)
			{
				continue;
			}
			state.PropertyCount++;
			switch (key)
			{
			case 20:
			{
				Borders borders = value as Borders;
				if (!borders.Left.IsDefault)
				{
					state.Box.Left.Border = borders.Left;
					state.Box.Left.Padding = ArrowStyleFactory.FormatPoints((double)borders.Left.Space);
				}
				if (!borders.Right.IsDefault)
				{
					state.Box.Right.Border = borders.Right;
					state.Box.Right.Padding = ArrowStyleFactory.FormatPoints((double)borders.Right.Space);
				}
				if (!borders.Top.IsDefault)
				{
					state.Box.Top.Border = borders.Top;
					state.Box.Top.Padding = ArrowStyleFactory.FormatPoints((double)borders.Top.Space);
				}
				if (!borders.Bottom.IsDefault)
				{
					state.Box.Bottom.Border = borders.Bottom;
					state.Box.Bottom.Padding = ArrowStyleFactory.FormatPoints((double)borders.Bottom.Space);
				}
				// A default border set gives no output, so it is not counted even if one side was
				// copied above.
				if (borders.IsDefault)
				{
					state.PropertyCount--;
				}
				break;
			}
			// Alignment is only recorded here; ReadAlignment turns it into text and fixes the
			// count after the loop.
			case 1020:
				hasAlignment = true;
				horizontalAlignment = (HorizontalAlignment)value;
				break;
			case 1040:
				if ((bool)value)
				{
					state.KeepWithNext = BookmarkStart.GetString("AbUa", 7);
				}
				else
				{
					state.KeepWithNext = BookmarkStart.GetString("ApUap", 7);
				}
				break;
			case 1050:
				if ((bool)value)
				{
					state.KeepTogether = BookmarkStart.GetString("AbUa", 7);
				}
				else
				{
					state.KeepTogether = BookmarkStart.GetString("ApUap", 7);
				}
				break;
			case 1060:
				state.BreakBefore = (bool)value ? BookmarkStart.GetString("AbUa", 7) : BookmarkStart.GetString("ApUap", 7);
				break;
			// A true value writes nothing and is not counted; only false sets line numbering.
			case 1090:
				if ((bool)value)
				{
					state.PropertyCount--;
				}
				else
				{
					state.LineNumbering = BookmarkStart.GetString("AbUa", 7);
				}
				break;
			case 1130:
				if ((bool)value)
				{
					state.MasterPage = BookmarkStart.GetString("AbUa", 7);
				}
				else
				{
					state.MasterPage = BookmarkStart.GetString("ApUap", 7);
				}
				break;
			case 1140:
			{
				// Tabs are kept for WriteTabs but never counted, because they are written as child
				// elements, not attributes.
				TabCollection tabs = (TabCollection)value;
				if (tabs.Count != 0)
				{
					state.Tabs = tabs;
				}
				state.PropertyCount--;
				break;
			}
			case 1150:
				// For list paragraphs whose list format sets the same key, the list value takes
				// over and this margin is skipped; the same rule applies to key 1160 below.
				if (node is WelriTec.Documents.Paragraph && ((WelriTec.Documents.Paragraph)node).IsList && ((WelriTec.Documents.Paragraph)node).ListFormat.GetAttrValue(1150) != null)
				{
					state.PropertyCount--;
				}
				else
				{
					state.Box.Right.Margin = ArrowStyleFactory.FormatPoints((double)(float)value);
					MarkCellSpacing(node);
				}
				break;
			case 1160:
				if (node is WelriTec.Documents.Paragraph && ((WelriTec.Documents.Paragraph)node).IsList && ((WelriTec.Documents.Paragraph)node).ListFormat.GetAttrValue(1160) != null)
				{
					state.PropertyCount--;
				}
				else
				{
					state.Box.Left.Margin = ArrowStyleFactory.FormatPoints((double)(float)value);
					MarkCellSpacing(node);
				}
				// The left indent is stored even when the margin is skipped, since tab positions
				// are written relative to it.
				state.LeftIndent = (float)value;
				break;
			case 1170:
				state.TextIndent = ArrowStyleFactory.FormatPoints((double)(float)value);
				break;
			case 1200:
				state.Box.Top.Margin = ArrowStyleFactory.FormatPoints((double)(float)value);
				break;
			case 1210:
				state.BeforeAutoSpacing = (bool)value;
				state.PropertyCount--;
				break;
			case 1220:
			{
				// Paragraphs compare this value with the next paragraph's key 1200; any other node
				// just uses it as the bottom margin.
				float afterSpacing = (float)value;
				WelriTec.Documents.Paragraph paragraph = node as WelriTec.Documents.Paragraph;
				if (paragraph == null)
				{
					state.Box.Bottom.Margin = ArrowStyleFactory.FormatPoints((double)afterSpacing);
					break;
				}
				object nextBeforeSpacing = null;
				WelriTec.Documents.Paragraph next = paragraph.NextSibling as WelriTec.Documents.Paragraph;
				if (next != null)
				{
					nextBeforeSpacing = next.Format.GetAttrValue(1200);
					if (nextBeforeSpacing != null && next.Format.BeforeAutoSpacing)
					{
						// If the next paragraph uses automatic before-spacing, its value counts as
						// 14 points.
						nextBeforeSpacing = 14f;
					}
				}
				state.Box.Bottom.Margin = ArrowStyleFactory.FormatPoints((double)afterSpacing);
				// The margin is always set, but the count drops when the next paragraph's
				// before-spacing is larger: after 6 with next before 12 is not counted, while
				// after 12 with next before 6 is counted and flagged for cell spacing.
				if (nextBeforeSpacing != null && !((float)nextBeforeSpacing <= afterSpacing))
				{
					state.PropertyCount--;
				}
				else
				{
					MarkCellSpacing(node);
				}
				break;
			}
			case 1230:
				state.AfterAutoSpacing = (bool)value;
				state.PropertyCount--;
				break;
			case 1240:
				state.AutoSpace = (bool)value ? BookmarkStart.GetString("AbUa", 7) : BookmarkStart.GetString("ApUap", 7);
				break;
			case 1260:
				if ((bool)value)
				{
					state.PunctuationWrap = BookmarkStart.GetString("AbUa", 7);
				}
				else
				{
					state.PunctuationWrap = BookmarkStart.GetString("ApUap", 7);
				}
				break;
			case 1280:
				state.OutlineLevel = (byte)value;
				break;
			case 1410:
				if ((bool)value)
				{
					state.SnapToGrid = BookmarkStart.GetString("AbUa", 7);
				}
				else
				{
					state.PropertyCount--;
				}
				break;
			case 1450:
				state.ListId = ((int)value).ToString();
				state.PropertyCount--;
				break;
			case 1460:
				state.VerticalAlign = ArrowStyleFactory.FormatAlignment((AlignmentCode)value);
				if (state.VerticalAlign == null)
				{
					state.PropertyCount--;
				}
				break;
			case 1470:
				state.WidowControl = (bool)value;
				break;
			case 1500:
				// The level is kept only when key 1450 also has a value in the same collection;
				// otherwise it is dropped.
				if (attrCollection.HasValue(1450))
				{
					state.ListLevel = ArrowStyleFactory.FormatValue(value);
				}
				state.PropertyCount--;
				break;
			case 1510:
				state.TextBaseline = EnumMapper.ToBaselineValue((WelriTec.Fields.Shape.BaselineAlignment)value);
				if (state.TextBaseline == null)
				{
					state.PropertyCount--;
				}
				break;
			case 1560:
				if ((bool)value)
				{
					state.Hyphenation = BookmarkStart.GetString("AbUa", 7);
				}
				else
				{
					state.Hyphenation = BookmarkStart.GetString("ApUap", 7);
				}
				break;
			case 1650:
			{
				// The sign is discarded, so -12 and 12 give the same line spacing.
				float lineSpacing = Math.Abs((float)value);
				if (attrCollection.HasKey(1655))
				{
					LineSpacingRule lineSpacingRule = (LineSpacingRule)attrCollection.GetAttrValue(1655);
					state.LineSpacingRule = lineSpacingRule;
					// With a rule present, only paragraphs without key 1330 and styles get a
					// formatted value; other nodes keep the rule without a spacing value.
					bool hasGridKey = node is WelriTec.Documents.Paragraph && ((WelriTec.Documents.Paragraph)node).Format.HasKey(1330);
					if (!hasGridKey && (node is WelriTec.Documents.Paragraph || node is WelriTec.Documents.Style))
					{
						state.LineSpacing = ArrowStyleFactory.FormatLineSpacing(lineSpacing, lineSpacingRule);
					}
				}
				else
				{
					state.LineSpacing = ArrowStyleFactory.FormatPoints((double)lineSpacing);
				}
				break;
			}
			case 10010:
				// The override is read in a second pass by WriteNodeCore after this loop ends.
				state.ListOverride = (ListOverride)value;
				state.PropertyCount--;
				break;
			default:
				state.PropertyCount--;
				break;
			}
		}
		ReadSectionStart(node);
		ReadAlignment(node, paragraphFormat, horizontalAlignment, hasAlignment);
		// Automatic before-spacing removes the top margin on a paragraph with no previous sibling
		// and sets it to 14 points elsewhere; the bottom margin below follows the same rule with
		// the next sibling.
		if (state.BeforeAutoSpacing && state.Box.Top.Margin != null)
		{
			if (node is WelriTec.Documents.Paragraph && ((WelriTec.Documents.Paragraph)node).PreviousSibling == null)
			{
				state.Box.Top.Margin = null;
				state.PropertyCount--;
			}
			else
			{
				state.Box.Top.Margin = ArrowStyleFactory.FormatPoints(14d);
			}
		}
		if (state.AfterAutoSpacing && state.Box.Bottom.Margin != null)
		{
			if (node is WelriTec.Documents.Paragraph && ((WelriTec.Documents.Paragraph)node).NextSibling == null)
			{
				state.Box.Bottom.Margin = null;
				state.PropertyCount--;
			}
			else
			{
				state.Box.Bottom.Margin = ArrowStyleFactory.FormatPoints(14d);
			}
		}
		// These helpers run last because they only fill values the attribute loop left unset.
		ReadWidowControl(node, paragraphFormat);
		ReadBorders(node, paragraphFormat);
		ReadCellSpacing(node, paragraphFormat);
	}

	/// <summary>
	/// Applies only to paragraphs whose owner text body is a table cell; fills missing margins and
	/// line spacing from the paragraph format and always adds one to the count.
	/// </summary>
	private void ReadCellSpacing(DocumentNode node, ParagraphFormat format)
	{
		if (!(node is WelriTec.Documents.Paragraph) || !(((WelriTec.Documents.Paragraph)node).OwnerTextBody is WelriTec.TableCell) || format == null)
		{
			return;
		}
		if (state.Box.Top.Margin == null)
		{
			state.Box.Top.Margin = ArrowStyleFactory.FormatPoints((double)format.BeforeSpacing);
		}
		if (state.Box.Bottom.Margin == null)
		{
			state.Box.Bottom.Margin = ArrowStyleFactory.FormatPoints((double)format.AfterSpacing);
		}
		if (state.LineSpacing == null)
		{
			state.LineSpacingRule = format.LineSpacingRule;
			state.LineSpacing = ArrowStyleFactory.FormatLineSpacing(format.LineSpacing, format.LineSpacingRule);
		}
		state.PropertyCount++;
	}

	private void ReadWidowControl(DocumentNode node, ParagraphFormat format)
	{
		// Widow control is taken from the format only when the paragraph's own format lacks key
		// 1470, so an explicit value read in the loop is kept.
		if (node is WelriTec.Documents.Paragraph && !((WelriTec.Documents.Paragraph)node).Format.HasKey(1470))
		{
			state.WidowControl = format.IsWidowControl;
		}
	}

	/// <summary>
	/// Fills each side lacking a border or padding from the format's borders, then completes the
	/// box so it holds a full set before writing.
	/// </summary>
	private void ReadBorders(DocumentNode node, ParagraphFormat format)
	{
		if ((state.Box.Top.Border == null || state.Box.Top.Padding == null) && format != null)
		{
			state.Box.Top.Border = format.Borders.Top;
			state.Box.Top.Padding = ArrowStyleFactory.FormatPoints((double)format.Borders.Top.Space);
		}
		if ((state.Box.Bottom.Border == null || state.Box.Bottom.Padding == null) && format != null)
		{
			state.Box.Bottom.Border = format.Borders.Bottom;
			state.Box.Bottom.Padding = ArrowStyleFactory.FormatPoints((double)format.Borders.Bottom.Space);
		}
		if ((state.Box.Left.Border == null || state.Box.Left.Padding == null) && format != null)
		{
			state.Box.Left.Border = format.Borders.Left;
			state.Box.Left.Padding = ArrowStyleFactory.FormatPoints((double)format.Borders.Left.Space);
		}
		if ((state.Box.Right.Border == null || state.Box.Right.Padding == null) && format != null)
		{
			state.Box.Right.Border = format.Borders.Right;
			state.Box.Right.Padding = ArrowStyleFactory.FormatPoints((double)format.Borders.Right.Space);
		}
		state.Box.Complete(false, false);
	}

	/// <summary>
	/// Tells the context that cell spacing is present when the paragraph sits in a table cell.
	/// </summary>
	private void MarkCellSpacing(DocumentNode node)
	{
		if (node is WelriTec.Documents.Paragraph && ((WelriTec.Documents.Paragraph)node).IsInCell)
		{
			context.SetHasCellSpacing(true);
		}
	}

	/// <summary>
	/// Only the first paragraph of its section body gets master-page and page-number values, taken
	/// from section attributes 2180, 2110 and the page starting number.
	/// </summary>
	private void ReadSectionStart(DocumentNode node)
	{
		if (!(node is WelriTec.Documents.Paragraph paragraph))
		{
			return;
		}
		Section section = paragraph.GetOwnerSection();
		if (section == null)
		{
			return;
		}
		SectionProperties sectionProperties = section.SectPr;
		object pageLayout = sectionProperties.GetAttrValue(2180);
		object sectionValue = sectionProperties.GetAttrValue(2110);
		if (section.Body.Paragraphs.Count > 0 && paragraph == section.Body.Paragraphs[0])
		{
			if (pageLayout != null || sectionValue != null)
			{
				state.MasterPage = BookmarkStart.GetString("叽䰱㞷", 17);
			}
			if (sectionProperties.HasPageStartingNumber() && !paused && !suppressed)
			{
				state.PageNumber = NumberUtil.FormatInteger(sectionProperties.GetPageStartingNumber());
				state.PropertyCount++;
			}
		}
		// Once the master page is set to the section constant, the page layout comes from section
		// attribute 2180 as an integer, or the same constant when 2180 is absent.
		if (state.MasterPage == BookmarkStart.GetString("叽䰱㞷", 17) && !StringUtil.HasText(state.PageLayout))
		{
			object layoutValue = sectionProperties.GetAttrValue(2180);
			if (layoutValue != null)
			{
				state.PageLayout = NumberUtil.FormatInteger((int)layoutValue);
			}
			else
			{
				state.PageLayout = BookmarkStart.GetString("叽䰱㞷", 17);
			}
			state.PropertyCount++;
		}
	}

	/// <summary>
	/// Builds text-align from the read alignment, adding a cell's text orientation and vertical
	/// alignment for paragraphs inside a table cell.
	/// </summary>
	private void ReadAlignment(DocumentNode node, ParagraphFormat format, HorizontalAlignment alignment, bool hasAlignment)
	{
		WelriTec.Fields.Shape.TextOrientation textOrientation = WelriTec.Fields.Shape.TextOrientation.Horizontal;
		WelriTec.Documents.VerticalAlignment verticalAlignment = WelriTec.Documents.VerticalAlignment.Top;
		if (node is WelriTec.Documents.Paragraph paragraph && paragraph.IsInCell)
		{
			WelriTec.TableCell cell = (WelriTec.TableCell)paragraph.OwnerTextBody;
			textOrientation = (WelriTec.Fields.Shape.TextOrientation)cell.CellFormat.GetInheritedValue(3050);
			verticalAlignment = cell.CellFormat.VerticalAlignment;
		}
		string text = EnumMapper.ToTextAlign(hasAlignment, alignment, textOrientation, verticalAlignment);
		if (StringUtil.HasText(text))
		{
			state.TextAlign = text;
		}
		if (format != null && alignment == HorizontalAlignment.Distribute)
		{
			state.TextAlignLast = BookmarkStart.GetString("\u0b4cğꆐ⠒㜔匶肸尺鸼ν", 1);
		}
		// Fixes the count for alignment: a counted alignment that maps to no text is taken back,
		// and text produced without an alignment key is added, so text-align is counted once
		// exactly when it is written.
		if (!StringUtil.HasText(state.TextAlign))
		{
			if (hasAlignment)
			{
				state.PropertyCount--;
			}
		}
		else if (!hasAlignment)
		{
			state.PropertyCount++;
		}
	}

	/// <summary>
	/// Returns the given collection, or a CharacterFormat copy of it when the context says the node
	/// and style flag need one; the attribute loop reads from whichever is returned.
	/// </summary>
	private FormatBase GetAttributes(DocumentNode node, FormatBase attributes, bool isStyle)
	{
		FormatBase attrCollection = attributes;
		if (OdtExportContext.NeedsAttributeCopy(node, isStyle))
		{
			attrCollection = new CharacterFormat();
			attributes.CopyTo(attrCollection);
		}
		return attrCollection;
	}
}
