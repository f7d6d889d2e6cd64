/*
 * Turns the items of one laid-out line into a drawing tree held by a PathBuilder, with page-level
 * link and scope bookkeeping kept through the IPageSource. BeginLine records the line, sets the
 * builder origin to the line position and creates fresh pending and deferred lists. Text-like
 * items are queued through AddItem and drawn by FlushPending in three passes: backgrounds, the
 * items themselves with consecutive same-link items grouped under one link node, then foregrounds.
 * Shapes, rules, end-of-line marks and some bookmarks call FlushPending first, so queued text is
 * emitted before them. EndRender flushes, appends deferred shapes after resetting the origin, and
 * clears the per-line state.
 */
using WelriTec.Documents;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

internal sealed class DocumentRenderer
{
	/// <summary>
	/// Every output element goes through this builder; each EnterNode here is matched by a PopNode,
	/// directly or through LeaveScope or CloseLink.
	/// </summary>
	private readonly PathBuilder pathBuilder;

	private readonly IPageSource pageSource;

	private readonly ObjectRenderer objectRenderer;

	private readonly BorderPainter borderPainter;

	/// <summary>
	/// When true, RenderGlyphRuns reverses the run list of items whose vmethod_11() is true and
	/// RenderRun leaves their text as given. When false, RenderRun passes such text through
	/// StringUtils.smethod_56 instead.
	/// </summary>
	private readonly bool isBidiReordered;

	private readonly sprダ fontProvider;

	/// <summary>
	/// Set by BeginLine and reset to null by EndRender; RenderBorder returns early while it is
	/// null.
	/// </summary>
	private LayoutEventArgs currentLine;

	/// <summary>
	/// Holds scope nodes of shapes not flagged by method_51() until EndRender adds them. It is null
	/// outside BeginLine/EndRender, and then RenderShape adds shapes directly.
	/// </summary>
	private ArrayList deferredShapes;

	/// <summary>
	/// Pen width of a strike line is this times method_99(true); a value of 12 gives 0.6.
	/// </summary>
	private const float LineWidthFactor = 0.05f;

	private const float StrikeoutOffsetFactor = 0.23f;

	private static readonly float[] DoubleStrikeOffsetFactors = new float[2]
	{
		0.18f,
		0.28f
	};

	/// <summary>
	/// Scales the converted glyph width into a negative spacing value for the substitute leader
	/// span built in RenderTabLeader.
	/// </summary>
	private const float LeaderSpacingFactor = -0.75f;

	/// <summary>
	/// RenderText moves embossed text by minus this amount and engraved text by plus it;
	/// RenderEmboss draws its two copies at these two offsets.
	/// </summary>
	internal const float EmbossOffset = 0.8f;

	/// <summary>
	/// Shadow copies are shifted by this fraction of the font's ᜍ() value; 10 gives an offset of
	/// 0.42.
	/// </summary>
	private const float ShadowOffsetFactor = 0.042f;

	/// <summary>
	/// Items queued for the current line. BeginLine creates the list, FlushPending empties it and
	/// EndRender sets it to null, so AddItem fails outside a BeginLine/EndRender pair.
	/// </summary>
	private ArrayList pendingItems;

	/// <summary>
	/// Set to false while OpenLink's group node is open, so CreateLink returns null for items
	/// inside the group and no second link is attached per item.
	/// </summary>
	private bool linksEnabled = true;

	/// <summary>
	/// The ObjectRenderer gets the same builder, so its output lands in the same tree; the
	/// BorderPainter is owned by this renderer alone.
	/// </summary>
	internal DocumentRenderer(PathBuilder builder, IPageSource source, sprダ fonts, bool bidiReordered)
	{
		pathBuilder = builder;
		pageSource = source;
		borderPainter = new BorderPainter(TextDirection2.Value1);
		objectRenderer = new ObjectRenderer(builder);
		isBidiReordered = bidiReordered;
		fontProvider = fonts;
	}

	internal void BeginLine(LayoutEventArgs line)
	{
		// Order matters: the options see the new line first, the origin is set so later
		// OffsetFromOrigin calls are relative to the line, and both lists exist before
		// AddLineNumber queues through AddItem.
		currentLine = line;
		pendingItems = new ArrayList();
		pathBuilder.GetOptions().method_99(currentLine);
		pathBuilder.SetOrigin(currentLine.vmethod_0());
		deferredShapes = new ArrayList();
		AddLineNumber();
	}

	internal void EndRender()
	{
		// Pending text is flushed first so it precedes the object renderer's output in the tree.
		FlushPending();
		pathBuilder.EnterNode(pageSource.imethod_17().imethod_0());
		objectRenderer.method_2();
		pathBuilder.PopNode();
		// The origin is reset before deferred shapes are added, because RenderShape has already
		// offset their positions.
		pathBuilder.SetOrigin(PointF.Empty);
		FlushDeferredShapes();
		// Unless the options' method_2() value reports ᜄ(), a rectangle covering the line's bounds
		// is added with that value.
		if (!pathBuilder.GetOptions().method_2().ᜄ())
		{
			pathBuilder.AddRectangle(new RectangleF(currentLine.vmethod_2(), currentLine.vmethod_4(), currentLine.vmethod_6(), currentLine.vmethod_7()), pathBuilder.GetOptions().method_2());
		}
		// After this, AddItem fails until the next BeginLine; FlushPending and RenderShape still
		// tolerate the null lists.
		currentLine = null;
		deferredShapes = null;
		pendingItems = null;
	}

	private void FlushDeferredShapes()
	{
		// Deferred shapes are added in the order RenderShape queued them, on top of the line's
		// text.
		foreach (spr䟛 item in deferredShapes)
		{
			pathBuilder.AddItem(item);
		}
	}

	private void AddLineNumber()
	{
		// Runs only when the vmethod_38() flag reached through method_52() is set and method_74()
		// is positive, and builds a PageNumberRun showing that number.
		TextField field = (TextField)(object)currentLine.class1243_0;
		if (!field.method_52().vmethod_3().vmethod_38() || field.method_74() <= 0)
		{
			return;
		}
		FieldOwner owner = (FieldOwner)(object)field.method_52().method_15();
		FieldFormat format = owner.method_40();
		PageNumberRun numberRun = new PageNumberRun(field.method_74().ToString());
		numberRun.method_74(NumberFormatter.smethod_5(format.method_0().method_44()));
		numberRun.vmethod_13(field);
		// When method_103() is true the number is placed after the field box plus the distance
		// from method_73(). Otherwise it is placed to the left of the origin: a distance of 18,
		// run width 10 and vmethod_18() of 0 put it at -28.
		if (owner.method_39().method_103())
		{
			numberRun.vmethod_19(field.vmethod_12().vmethod_22() + owner.method_39().method_73());
		}
		else
		{
			numberRun.vmethod_19(0f - owner.method_39().method_73() - numberRun.vmethod_22() - field.vmethod_18());
		}
		numberRun.vmethod_21(field.method_64() - numberRun.method_29() + numberRun.method_30());
		// Queued like any other text, so it is drawn with the line during FlushPending.
		AddItem(new LayoutText((GridItem)numberRun));
	}

	internal void AddItem(LayoutItem item)
	{
		pendingItems.Add(item);
	}

	internal void FlushPending()
	{
		// A null or empty queue returns without entering any node, so repeated calls are harmless.
		if (pendingItems == null || pendingItems.Count == 0)
		{
			return;
		}
		IStyleScope scope = pageSource.imethod_17();
		pathBuilder.EnterNode(scope.imethod_0());
		// All backgrounds are drawn before any text, so one item's shading or highlight never
		// covers a neighbour's glyphs.
		foreach (LayoutItem item in pendingItems)
		{
			RenderBackground(item, false);
		}
		pathBuilder.PopNode();
		// Text is drawn between the two passes, so strikeouts, objects and borders from the
		// foreground pass sit above it.
		RenderPendingItems();
		pathBuilder.EnterNode(scope.imethod_0());
		foreach (LayoutItem item2 in pendingItems)
		{
			RenderForeground(item2, true);
		}
		pathBuilder.PopNode();
		// Cleared so a later flush in the same line does not draw these items again.
		pendingItems.Clear();
	}

	private void RenderPendingItems()
	{
		// Consecutive items with equal link strings share one link node. For links "x", "x", none,
		// "x", the first opens a node, the second widens it, the third closes it and the fourth
		// opens a new one.
		string previousLink = null;
		spr䟎 linkNode = null;
		foreach (LayoutItem item in pendingItems)
		{
			if (item.method_7() != null)
			{
				if (item.method_7() != previousLink)
				{
					linkNode = OpenLink(item, linkNode);
				}
				else
				{
					ExtendLink(item, linkNode);
				}
			}
			else
			{
				CloseLink(linkNode);
				linkNode = null;
			}
			RenderItem(item);
			previousLink = item.method_7();
		}
		// Closes the group left open by the last item, if any.
		CloseLink(linkNode);
	}

	private spr䟎 OpenLink(LayoutItem item, spr䟎 previousNode)
	{
		// Closing first keeps at most one link node open at a time.
		CloseLink(previousNode);
		linksEnabled = false;
		spr䟎 linkNode = new spr䟎();
		// With links disabled in the options and method_9() false, an empty node is still entered
		// so CloseLink's PopNode stays balanced, but nothing is registered with the page source.
		if (!item.method_9() && pathBuilder.GetOptions().method_24().DisableLink)
		{
			pathBuilder.EnterNode(linkNode);
			return linkNode;
		}
		linkNode.ᜀ(new spr䟙(pathBuilder.OffsetRectangle(item.method_17()), item.method_7(), item.method_11()));
		pathBuilder.GetOptions().method_92(item, linkNode.ᜀ());
		// Registered with the page source here and released through imethod_16 in CloseLink.
		pageSource.imethod_15(linkNode.ᜀ());
		pathBuilder.EnterNode(linkNode);
		return linkNode;
	}

	private void CloseLink(spr䟎 linkNode)
	{
		// Accepts null so callers can close without checking whether a group is open.
		if (linkNode != null)
		{
			pathBuilder.PopNode();
			// imethod_16 is called only when OpenLink took the branch that attached an spr䟙 and
			// called imethod_15, keeping those calls paired.
			if (linkNode.ᜀ() != null)
			{
				pageSource.imethod_16();
			}
			linksEnabled = true;
		}
	}

	private void ExtendLink(LayoutItem item, spr䟎 linkNode)
	{
		if (linkNode.ᜀ() != null)
		{
			// The link area grows to cover each further item; [0,0,10,5] joined with [10,0,8,5]
			// gives [0,0,18,5].
			linkNode.ᜀ().ᜀ(RectangleF.Union(linkNode.ᜀ().ᜀ(), pathBuilder.OffsetRectangle(item.method_17())));
		}
	}

	private void RenderItem(LayoutItem item)
	{
		EnterItemScope(item);
		// The item's shading is pushed before drawing and cleared afterwards, inside the item's
		// own scope node.
		pathBuilder.AddShape(item.method_20().Shading);
		// Code 12803 goes to tab rendering; codes accepted by TextUtils.smethod_3 get a symbol
		// only when the options' method_28() is set.
		if (item.method_14() == 12803)
		{
			RenderTab((TabLeaderItem)(object)item);
		}
		else if (TextUtils.smethod_3(item.method_14()) && pathBuilder.GetOptions().method_28())
		{
			RenderSymbolItem(item);
		}
		else
		{
			RenderText(item);
		}
		pathBuilder.ClearShapes();
		LeaveScope();
	}

	private void EnterItemScope(LayoutItem item)
	{
		IStyleScope value = pageSource.imethod_6(item);
		pathBuilder.EnterNode(value.imethod_0());
	}

	private IStyleScope EnterShapeScope(LayoutShape shape)
	{
		IStyleScope scope = pageSource.imethod_5(shape);
		pathBuilder.EnterNode(scope.imethod_0());
		return scope;
	}

	private void LeaveScope()
	{
		pathBuilder.PopNode();
	}

	private void RenderSymbolItem(LayoutItem item)
	{
		// Several codes share one display string; any other code falls back to normal text
		// drawing.
		switch (item.method_14())
		{
		case 10782:
			RenderCenteredSymbol(item, DisplayStrings.string_22, item.method_13());
			break;
		case 10783:
			RenderCenteredSymbol(item, DisplayStrings.string_23, item.method_13());
			break;
		case 9747:
		case 10768:
		case 10769:
		case 10770:
			RenderCenteredSymbol(item, DisplayStrings.string_21, item.method_13());
			break;
		case 10754:
			RenderCenteredSymbol(item, DisplayStrings.string_20, item.method_13());
			break;
		default:
			RenderText(item);
			break;
		}
	}

	internal void DrawHorizontalRule(LineRule rule)
	{
		// Pending text is flushed so the rule follows it in the tree.
		FlushPending();
		RectangleF rectangleF = rule.method_0();
		// The line sits 58% of the way down the rule's box; top 100 and height 10 give y 105.8.
		float num = rectangleF.Top + rectangleF.Height * 0.58f;
		PointF pt = pathBuilder.OffsetFromOrigin(new PointF(rectangleF.X, num));
		PointF pt2 = pathBuilder.OffsetFromOrigin(new PointF(rectangleF.Right, num));
		spr䟞 line = spr䟞.ᜁ(pt, pt2);
		line.ᜀ(new spr䎰(Color.Black, 0.72f));
		pathBuilder.AddItem(line);
	}

	private void RenderTab(TabLeaderItem tab)
	{
		// A placeholder is drawn only when the page source's imethod_19() is set; the leader is
		// drawn in every case.
		if (pageSource.imethod_19())
		{
			RenderPlaceholder(tab);
		}
		if (pathBuilder.GetOptions().method_32())
		{
			spr䎠 symbolFont = GetFontProvider().imethod_0("Wingdings 3", 12f, FontStyle.Regular);
			// method_67().vmethod_51() chooses which of two symbol characters is drawn.
			string arrow = (tab.method_28().method_67().vmethod_51() ? "\uF021" : "\uF022");
			RenderCenteredSymbol(tab, arrow, symbolFont);
		}
		RenderTabLeader(tab);
	}

	internal void RenderEndOfLine(LineEnd lineEnd)
	{
		// A placeholder is drawn only for kinds whose underlying value is 0, 1, 3 or 4, which the
		// two unsigned range checks select.
		if (pageSource.imethod_19() && !lineEnd.method_43())
		{
			LineEndKind kind = lineEnd.method_42();
			if ((uint)kind <= 1u || (uint)(kind - 3) <= 1u)
			{
				FlushPending();
				EnterItemScope(lineEnd);
				RenderPlaceholder(lineEnd);
				LeaveScope();
			}
		}
		// The visible mark is drawn only when the options' method_30() is set or the line end's
		// method_43() is true.
		if (!pathBuilder.GetOptions().method_30() && !lineEnd.method_43())
		{
			return;
		}
		FlushPending();
		pathBuilder.AddShape(lineEnd.method_20().Shading);
		switch (lineEnd.method_42())
		{
		default:
			// Any kind not listed below stops rendering with an exception.
			throw new InvalidOperationException("Unknown end of line type.");
		case LineEndKind.const_0:
		{
			// A non-zero method_90() value selects the alternate arrow character.
			bool alternateArrow = (uint)((SectionRef)lineEnd.class1243_0).method_73().method_90() > 0u;
			RenderBreakArrow(lineEnd.vmethod_0(), alternateArrow);
			break;
		}
		case LineEndKind.const_1:
			RenderLabel(lineEnd.vmethod_0(), ".....Page Break.....");
			break;
		case LineEndKind.const_2:
			RenderLabel(lineEnd.vmethod_0(), ".....Column Break.....");
			break;
		case LineEndKind.const_4:
			RenderMark(lineEnd, "¤");
			break;
		case LineEndKind.const_5:
			RenderLabel(lineEnd.vmethod_0(), ":::::Section Break (Next Page):::::");
			break;
		case LineEndKind.const_6:
			RenderLabel(lineEnd.vmethod_0(), ":::::Section Break (Continuous):::::");
			break;
		case LineEndKind.const_7:
			RenderLabel(lineEnd.vmethod_0(), ":::::Section Break (Even Page):::::");
			break;
		case LineEndKind.const_8:
			RenderLabel(lineEnd.vmethod_0(), ":::::Section Break (Odd Page):::::");
			break;
		case LineEndKind.const_9:
			RenderLabel(lineEnd.vmethod_0(), ":::::End of Section:::::");
			break;
		case LineEndKind.const_3:
		case LineEndKind.const_10:
			RenderMark(lineEnd, "¶");
			break;
		}
		FindLastText(pathBuilder.GetCurrentNode());
		pathBuilder.ClearShapes();
	}

	private static spr䟔 FindLastText(spr䟑 node)
	{
		// Follows the last child down through nested nodes and returns the first spr䟔 found; an
		// empty node, or a last child of neither type, gives null.
		if (node.ᜏ() == 0)
		{
			return null;
		}
		spr䟔 textElement = node.ᜂ(node.ᜏ() - 1) as spr䟔;
		if (textElement != null)
		{
			return textElement;
		}
		spr䟑 childNode = node.ᜂ(node.ᜏ() - 1) as spr䟑;
		if (childNode != null)
		{
			return FindLastText(childNode);
		}
		return null;
	}

	internal void RenderShape(LayoutShape shape)
	{
		FlushPending();
		// The link is registered with the page source before the shape is built and released at
		// the end of the method.
		spr䟙 link = CreateLink(shape);
		if (link != null)
		{
			pageSource.imethod_15(link);
		}
		IStyleScope scope = EnterShapeScope(shape);
		RenderShapeBackground(shape);
		PointF pointF = shape.vmethod_0();
		spr䟎 shapeNode = shape.method_53(pathBuilder.GetOptions());
		// Shapes whose container's owner reports Choice422.Value1 are rotated by -90 degrees about
		// their centre, e.g. a 40×20 shape about (20,10).
		if (shape.method_28() is Class1276 && shape.method_28().method_9() != null && shape.method_28().method_9().vmethod_7() is GridTrack && ((GridTrack)shape.method_28().method_9().vmethod_7()).OwnerContainer().method_41() == Choice422.Value1)
		{
			shapeNode.ᜄ().ᜀ(-90f, new PointF(shape.vmethod_6() / 2f, shape.vmethod_7() / 2f), MatrixOrder.Append);
		}
		if (shape.method_48())
		{
			shapeNode.ᜀ(spr䟞.ᜂ(shape.vmethod_8()));
		}
		// Position is vmethod_0() plus the method_52() offset, raised by method_16(); (50,200)
		// with offset (2,3) and method_16() of 40 gives (52,163) before the builder offset.
		pointF = new PointF(pointF.X + shape.method_52().X, pointF.Y - shape.method_16() + shape.method_52().Y);
		if (spr䎮.ᜁ(shapeNode.ᜄ(), null))
		{
			shapeNode.ᜀ(new spr䎮());
		}
		pointF = pathBuilder.OffsetFromOrigin(pointF);
		shapeNode.ᜄ().ᜁ(pointF.X, pointF.Y, MatrixOrder.Append);
		shapeNode.ᜀ(link);
		if (shapeNode.ᜀ() != null)
		{
			// The link rectangle keeps only its size and starts at (0,0), in the node's own
			// coordinates after the translation above.
			shapeNode.ᜀ().ᜀ(new RectangleF(new PointF(0f, 0f), shapeNode.ᜀ().ᜀ().Size));
		}
		spr䟑 outerNode = shapeNode;
		// ShapeObject content is wrapped in an extra spr䟗 node rather than added directly.
		if (shape.method_45() is global::ShapeObject)
		{
			outerNode = new spr䟗(spr䟘.const_4);
			outerNode.ᜀ(shapeNode);
		}
		// Shapes not flagged by method_51() are queued as their scope node for EndRender when a
		// line is open; otherwise they are added now.
		if (deferredShapes != null && !shape.method_51())
		{
			spr䟑 scopeNode = scope.imethod_0();
			scopeNode.ᜀ(outerNode);
			deferredShapes.Add(scopeNode);
		}
		else
		{
			pathBuilder.AddItem(outerNode);
		}
		RenderShapeForeground(shape);
		LeaveScope();
		if (link != null)
		{
			pageSource.imethod_16();
		}
	}

	internal void RenderBookmark(BookmarkItem bookmark)
	{
		// When method_43() is true the anchor is added to the tree after a flush and passed to
		// method_90; otherwise it is created but only passed to method_91.
		if (bookmark.method_43())
		{
			FlushPending();
			spr䟋 anchor = new spr䟋(pathBuilder.OffsetFromOrigin(bookmark.vmethod_0()), bookmark.method_42());
			pathBuilder.AddItem(anchor);
			pathBuilder.GetOptions().method_90(bookmark, anchor);
		}
		else
		{
			spr䟋 anchor2 = new spr䟋(pathBuilder.OffsetFromOrigin(bookmark.vmethod_0()), bookmark.method_42());
			pathBuilder.GetOptions().method_91(bookmark, anchor2);
		}
	}

	internal void RenderFormField(FormFieldItem formField)
	{
		RenderHighlight(formField);
		PointF pointF = formField.vmethod_0();
		string str = formField.vmethod_21();
		pathBuilder.AddShape(formField.method_20().Shading);
		// The fill is read while the item's shading is pushed, then the shading is cleared.
		spr䎛 backColor = pathBuilder.GetFillBrush(((TextSpan)formField.class1243_0).method_73().method_34());
		pathBuilder.ClearShapes();
		spr䎛 color = spr䎛.ᜀ(formField.method_20().HighlightColor);
		spr䟓 field = null;
		switch (formField.vmethod_15())
		{
		case FormFieldType.TextInput:
			// Two constructors are used depending on StringUtils.smethod_16 of vmethod_18(). In
			// both, the box top is the item's Y minus its height.
			if (StringUtils.smethod_16(formField.vmethod_18()))
			{
				field = new spr䟥(str, new RectangleF(new PointF(pointF.X, pointF.Y - formField.vmethod_22().Height), formField.vmethod_22()), formField.vmethod_18(), formField.vmethod_17(), backColor, formField.vmethod_19());
				break;
			}
			field = new spr䟥(str, new RectangleF(new PointF(pointF.X, pointF.Y - formField.vmethod_22().Height), formField.vmethod_22()), formField.method_13(), formField.vmethod_22().Height, formField.vmethod_23(), formField.vmethod_17(), backColor, formField.vmethod_19());
			break;
		case FormFieldType.CheckBox:
		{
			// The check box is a square whose side is the field height.
			spr䟏 checkBox = new spr䟏(new RectangleF(pointF.X, pointF.Y - formField.vmethod_22().Height, formField.vmethod_22().Height, formField.vmethod_22().Height), str, backColor, color, new PointF(formField.vmethod_2(), formField.vmethod_4()));
			checkBox.ᜀ(formField.method_42());
			field = checkBox;
			break;
		}
		case FormFieldType.DropDown:
		{
			int num = formField.vmethod_20();
			ArrayList arrayList = formField.vmethod_24();
			// An empty option list gets one space entry, which changes the list returned by
			// vmethod_24().
			if (arrayList.Count <= 0)
			{
				arrayList.Add(" ");
			}
			// An out-of-range selection falls back to the first entry; index 5 with 3 options
			// becomes 0.
			if (0 > num || num >= arrayList.Count)
			{
				num = 0;
			}
			field = new spr䟐(new RectangleF(pointF, System.Drawing.Size.Empty), str, arrayList, num, backColor, color, formField.method_13(), new PointF(formField.vmethod_2(), formField.vmethod_4()), IsVerticalText(formField.method_28()));
			break;
		}
		default:
			throw new InvalidOperationException("Unknown form field type.");
		}
		field.ᜁ(formField.vmethod_16());
		pathBuilder.AddItem(field);
	}

	internal void RenderCheckBoxField(CheckBoxItem checkBox)
	{
		EnterItemScope(checkBox);
		RenderHighlight(checkBox);
		float size = checkBox.vmethod_6();
		// The top of the box is the converted value minus the box size, offset from the origin.
		PointF pointF = pathBuilder.OffsetFromOrigin(new PointF(checkBox.vmethod_2(), sprザ.smethod_64(checkBox.method_28().vmethod_90() + checkBox.method_28().method_30()) - size));
		// The frame is inset by 1.1 on each side; a size of 10 gives a 7.8 square.
		RectangleF rectangleF = new RectangleF
		{
			X = pointF.X + 1.1f,
			Y = pointF.Y + 1.1f,
			Width = checkBox.vmethod_6() - 2.2f,
			Height = checkBox.vmethod_6() - 2.2f
		};
		pathBuilder.AddShape(checkBox.method_20().Shading);
		FormFieldSource source = (FormFieldSource)(object)checkBox.class1243_0;
		Color color = pathBuilder.GetFillBrush(source.method_73().method_34()).ᜆ();
		pathBuilder.ClearShapes();
		spr䟞 frame = spr䟞.ᜀ(rectangleF, new spr䎰(color, 0.7f));
		pathBuilder.AddItem(frame);
		// When method_42() is true a cross is drawn from the two diagonals of the frame with a
		// thinner pen.
		if (checkBox.method_42())
		{
			spr䎰 pen = new spr䎰(color, 0.5f);
			spr䟞 cross = spr䟞.ᜁ(rectangleF.Location, new PointF(rectangleF.Right, rectangleF.Bottom));
			cross.ᜀ(pen);
			pathBuilder.AddItem(cross);
			spr䟞 cross2 = spr䟞.ᜁ(new PointF(rectangleF.Right, rectangleF.Top), new PointF(rectangleF.Left, rectangleF.Bottom));
			cross2.ᜀ(pen);
			pathBuilder.AddItem(cross2);
		}
		LeaveScope();
	}

	private void RenderText(LayoutItem item)
	{
		WelriTec.Formatting.CharacterFormat characterFormat = item.method_20();
		spr䎛 textColor = pathBuilder.CreateGradientBrush(item.method_20().TextColor, item.method_28().method_73().method_36().ᜆ());
		spr䎛 frontColor = GetFrontColor(item, textColor);
		spr䎛 backColor = GetBackColor(item, textColor);
		PointF pointF = pathBuilder.OffsetFromOrigin(item.vmethod_0());
		// Emboss shifts the text by -0.8 and engrave by +0.8; emboss wins when both are set.
		float num = (float)((!characterFormat.Emboss) ? (characterFormat.Engrave ? 0.8f : 0f) : (-0.8f));
		pointF = new PointF(pointF.X + num, pointF.Y + num);
		int num2 = ClampScale(characterFormat.TextScale);
		spr䎮 transform = null;
		// A transform is built only when the scale is not 100. The factor is scale/100, so 150
		// gives 1.5, and the outer calls use pointF.X to anchor the horizontal scaling on the text
		// origin.
		if (num2 != 100)
		{
			transform = new spr䎮();
			float num3 = (float)num2 / 100f;
			transform.ᜁ((0f - pointF.X) * num3, 0f, MatrixOrder.Prepend);
			transform.ᜀ(num3, 1f, MatrixOrder.Prepend);
			transform.ᜁ(pointF.X / num3, 0f, MatrixOrder.Prepend);
		}
		if (item.method_39(pathBuilder.GetOptions().method_28()))
		{
			RenderGlyphRuns(item, pointF, transform, backColor, frontColor);
		}
		else
		{
			RenderRun(item, pointF, transform, backColor, frontColor);
		}
	}

	private static int ClampScale(int scale)
	{
		// Zero or negative scales become 1, so the factor computed in RenderText is never zero.
		return Math.Max(1, scale);
	}

	private void RenderGlyphRuns(LayoutItem item, PointF origin, spr䎮 transform, spr䎛 backColor, spr䎛 frontColor)
	{
		// The shift that RenderText applied to the item origin is applied again to each run's own
		// X; every run shares the origin's Y.
		float num = origin.X - item.vmethod_0().X;
		ArrayList arrayList = item.method_40();
		if (isBidiReordered && item.vmethod_11())
		{
			// Reverses the list returned by method_40() in place.
			arrayList.Reverse();
		}
		foreach (LayoutItem run in arrayList)
		{
			float x = run.vmethod_0().X + num;
			PointF pointF = new PointF(x, origin.Y);
			RenderRun(run, pointF, transform, backColor, frontColor);
		}
	}

	private void RenderRun(LayoutItem item, PointF origin, spr䎮 transform, spr䎛 backColor, spr䎛 frontColor)
	{
		string text = ReplaceSpecialChars(item.method_6());
		if (text.Length > 1 && !isBidiReordered && item.vmethod_11())
		{
			text = StringUtils.smethod_56(text);
		}
		RenderTextEffects(item, origin, text, transform);
		// Effects are drawn before the main text so they sit beneath it in the tree.
		spr䟔 textElement = AddTextElement(item, backColor, frontColor, origin, 0f, text, transform, item.method_28().method_19());
		textElement.ᜀ(CreateLink(item));
		float num = currentLine.method_6();
		// A positive method_6() on the line clips the text to that width and the item's height.
		if (num > 0f)
		{
			textElement.ᜀ(spr䟞.ᜂ(new RectangleF(0f, 0f, num, item.vmethod_7())));
		}
		if (item.method_37())
		{
			textElement.ᜀ(Class1660.ᜃ());
		}
	}

	private void RenderPlaceholder(LayoutItem item)
	{
		string text = " ";
		// A single space in the item's font, registered like real text.
		spr䟔 textElement = new spr䟔(item.method_13(), spr䎙.ᜀ(), pathBuilder.OffsetFromOrigin(item.vmethod_0()), text, 0f);
		textElement.ᜀ(CreateLink(item));
		pathBuilder.AddItem(textElement);
		RegisterText(item, textElement, text);
	}

	private static spr䎛 GetBackColor(LayoutItem item, spr䎛 textColor)
	{
		WelriTec.Formatting.CharacterFormat characterFormat = item.method_20();
		spr䎛 result = spr䎛.ផ;
		// Without outline the fill is the text colour. With outline and shadow it is the cell
		// shading, or ថ when that reports ᜄ(). With outline only it is ផ.
		if (characterFormat.IsOutLine)
		{
			if (characterFormat.IsShadow)
			{
				result = GetCellShadingColor(item);
				if (result.ᜄ())
				{
					result = spr䎛.ថ;
				}
			}
		}
		else
		{
			result = textColor;
		}
		return result;
	}

	private static spr䎛 GetFrontColor(LayoutItem item, spr䎛 textColor)
	{
		// The front colour is the text colour only for outlined text, otherwise ផ.
		if (!item.method_20().IsOutLine)
		{
			return spr䎛.ផ;
		}
		return textColor;
	}

	private void RenderShadow(LayoutItem item, PointF origin, string text, spr䎮 transform)
	{
		spr䎛 color = GetShadowColor(item);
		float offset = GetShadowOffset(item.method_13().ᜍ());
		// Both colours are the shadow colour; a font value of 12 gives an offset of 0.504.
		AddTextElement(item, color, color, origin, offset, text, transform, null);
	}

	private void RenderEmboss(LayoutItem item, PointF origin, string text, spr䎮 transform)
	{
		spr䎛 baseColor = GetCellShadingColor(item);
		if (baseColor.ᜄ())
		{
			baseColor = spr䎛.ថ;
		}
		spr䎛 darkColor = Darken(baseColor);
		spr䎛 lightColor = Lighten(baseColor);
		// Engrave swaps the colours, so the lighter copy lands at +0.8 and the darker at -0.8.
		if (item.method_20().Engrave)
		{
			spr䎛 swap = lightColor;
			lightColor = darkColor;
			darkColor = swap;
		}
		AddTextElement(item, darkColor, GetFrontColor(item, darkColor), origin, 0.8f, text, transform, null);
		AddTextElement(item, lightColor, GetFrontColor(item, lightColor), origin, -0.8f, text, transform, null);
	}

	private spr䟔 AddTextElement(LayoutItem item, spr䎛 backColor, spr䎛 frontColor, PointF origin, float offset, string text, spr䎮 transform, spr䕄 wrapper)
	{
		spr䟔 textElement = new spr䟔(item.method_13(), backColor, frontColor, new PointF(origin.X + offset, origin.Y + offset), text, new SizeF(item.method_15(), item.vmethod_7()), (float)item.method_29(), IsVerticalText(item.method_28()));
		textElement.ᜀ(transform);
		// Only items with positive width are added and registered; a zero-width item returns an
		// element that is not in the tree.
		if (item.method_15() > 0f)
		{
			spr䟛 element = textElement;
			if (wrapper != null)
			{
				// Widths are computed only when the wrapper's ᜂ() is true; otherwise NaN is
				// passed.
				float precedingWidth = ((!wrapper.ᜂ()) ? float.NaN : GetPrecedingWidth(item.method_28()));
				float totalWidth = ((!wrapper.ᜂ()) ? float.NaN : GetTotalWidth(item.method_28()));
				element = wrapper.ᜁ(textElement, precedingWidth, totalWidth);
				textElement = element as spr䟔;
				// When the wrapper returns a container, the last text inside it is found and
				// registered instead.
				if (textElement == null)
				{
					textElement = FindLastText((spr䟑)element);
				}
			}
			pathBuilder.AddItem(element);
			RegisterText(item, textElement, text);
		}
		return textElement;
	}

	private static float GetPrecedingWidth(TextSpan span)
	{
		int num = 0;
		// Sums vmethod_74() over earlier spans of the chain; for spans of 100, 200 and 300 with
		// the middle one current, this gives 100 and GetTotalWidth gives 600, before conversion.
		for (TextSpan previous = FindPreviousSpan(span); previous != null; previous = FindPreviousSpan(previous))
		{
			num += previous.vmethod_74();
		}
		return sprザ.smethod_64(num);
	}

	private static float GetTotalWidth(TextSpan span)
	{
		int num = span.vmethod_74();
		for (TextSpan previous = FindPreviousSpan(span); previous != null; previous = FindPreviousSpan(previous))
		{
			num += previous.vmethod_74();
		}
		for (TextSpan next = FindNextSpan(span); next != null; next = FindNextSpan(next))
		{
			num += next.vmethod_74();
		}
		return sprザ.smethod_64(num);
	}

	private static TextSpan FindPreviousSpan(TextSpan span)
	{
		TextSpan candidate = span.method_71();
		// Spans failing TextUtils.smethod_2 are skipped; the chain ends at the first span whose
		// method_73() does not match under method_103.
		while (candidate != null && !TextUtils.smethod_2(candidate.vmethod_45()))
		{
			candidate = candidate.method_71();
		}
		if (candidate == null)
		{
			return null;
		}
		if (!candidate.method_73().method_103(span.method_73()))
		{
			return null;
		}
		return candidate;
	}

	private static TextSpan FindNextSpan(TextSpan span)
	{
		TextSpan candidate = span.method_69();
		while (candidate != null && !TextUtils.smethod_2(candidate.vmethod_45()))
		{
			candidate = candidate.method_69();
		}
		if (candidate == null)
		{
			return null;
		}
		if (!candidate.method_73().method_103(span.method_73()))
		{
			return null;
		}
		return candidate;
	}

	internal static spr䎛 Darken(spr䎛 color)
	{
		float num = 0.6f;
		// The first component is kept and the other three are scaled by 0.6 and truncated; 200
		// becomes 120.
		return spr䎛.ᜀ(color.ᜀ(), (int)((float)(int)color.ᜁ() * num), (int)((float)(int)color.ᜂ() * num), (int)((float)(int)color.ᜃ() * num));
	}

	internal static spr䎛 Lighten(spr䎛 color)
	{
		spr䎛 result = spr䎛.ᜏ;
		// Colours reporting ᜄ(), and greys with three equal channels, return ᜏ unchanged.
		if (!color.ᜄ() && (color.ᜁ() != color.ᜂ() || color.ᜂ() != color.ᜃ()))
		{
			HslColor hsl = new HslColor(color.ᜆ());
			// method_6() at or below 0.5 is raised by 20% and above it is lowered by 20%; 0.4
			// becomes 0.48 and 0.7 becomes 0.56.
			float num = ((hsl.method_6() <= 0.5) ? 1.2f : 0.8f);
			hsl.method_7(hsl.method_6() * (double)num);
			result = hsl.method_0();
		}
		return result;
	}

	internal static spr䎛 GetCellShadingColor(LayoutItem item)
	{
		// Only items whose container is a SlotNode have a shading colour; all others get ផ.
		if (item.class1243_0.vmethod_7() is SlotNode)
		{
			return ((SlotNode)item.class1243_0.vmethod_7()).method_25().method_60().method_20();
		}
		return spr䎛.ផ;
	}

	internal static spr䎛 GetShadowColor(LayoutItem item)
	{
		spr䎛 shadingColor = GetCellShadingColor(item);
		if (!shadingColor.ᜄ())
		{
			// Shading equal to the text colour gives ᜏ; any channel below 56 gives ថ, e.g.
			// (40,200,200); otherwise an opaque 192 grey is used.
			if (shadingColor.ᜉ() == item.method_20().TextColor.ToArgb())
			{
				return spr䎛.ᜏ;
			}
			if ((int)shadingColor.ᜁ() < 56 || (int)shadingColor.ᜂ() < 56 || (int)shadingColor.ᜃ() < 56)
			{
				return spr䎛.ថ;
			}
		}
		return spr䎛.ᜀ(255, 192, 192, 192);
	}

	internal static float GetShadowOffset(float fontSize)
	{
		return fontSize * ShadowOffsetFactor;
	}

	private string ReplaceSpecialChars(string text)
	{
		// Replacement happens only when the options' method_28() is set; a text equal to the
		// constant is returned as the display string directly.
		if (!pathBuilder.GetOptions().method_28())
		{
			return text;
		}
		if (text.Equals(RtfConstants.string_11))
		{
			return DisplayStrings.string_20;
		}
		return text.Replace(RtfConstants.string_11, DisplayStrings.string_20);
	}

	private void RenderCenteredSymbol(LayoutItem item, string symbol, spr䎠 font)
	{
		SizeF sizeF = font.ᜂ(symbol);
		// The symbol is centred in the item width; width 20 and symbol width 8 start it 6 units
		// in.
		PointF pointF = new PointF(item.vmethod_0().X + (item.method_15() - sizeF.Width) / 2f, item.vmethod_0().Y);
		spr䟔 textElement = new spr䟔(font, spr䎛.ᜏ, spr䎛.ផ, pathBuilder.OffsetFromOrigin(pointF), symbol, sizeF, 0f);
		textElement.ᜀ(CreateLink(item));
		RegisterText(item, textElement, symbol);
		pathBuilder.AddItem(textElement);
	}

	private spr䟙 CreateLink(LayoutItem item)
	{
		// Returns null inside an open link group, for items without a link, and when links are
		// disabled in the options and method_9() is false.
		if (item.method_7() != null && linksEnabled)
		{
			if (!item.method_9() && pathBuilder.GetOptions().method_24().DisableLink)
			{
				return null;
			}
			spr䟙 link = new spr䟙(pathBuilder.OffsetRectangle(item.method_17()), item.method_7(), item.method_11());
			pathBuilder.GetOptions().method_92(item, link);
			return link;
		}
		return null;
	}

	private void RenderMark(LayoutItem item, string mark)
	{
		spr䎠 font;
		// When FontNameChecker accepts the item's font name, the mark uses a fixed substitute font
		// at the same size and style.
		if (FontNameChecker.smethod_0(item.method_20().FontName))
		{
			font = GetFontProvider().imethod_0("Times New Roman", item.method_20().FontSize, item.method_20().FontStyle);
		}
		else
		{
			font = item.method_13();
		}
		RenderTextEffects(item, pathBuilder.OffsetFromOrigin(item.vmethod_0()), mark, null);
		spr䎛 color = pathBuilder.GetFillBrush(spr䎛.ᜀ(item.method_20().TextColor));
		spr䎛 textColor = GetFrontColor(item, color);
		spr䎛 backColor = GetBackColor(item, color);
		AddLabelText(item.vmethod_0(), mark, font, backColor, textColor, item.method_28().method_19());
	}

	private void RenderTextEffects(LayoutItem item, PointF origin, string text, spr䎮 transform)
	{
		// All effects are skipped when method_31() is true; emboss or engrave takes precedence
		// over shadow.
		if (item.method_28().method_73().method_101().method_31())
		{
			return;
		}
		if (!item.method_20().Emboss && !item.method_20().Engrave)
		{
			if (item.method_20().IsShadow)
			{
				RenderShadow(item, origin, text, transform);
			}
		}
		else
		{
			RenderEmboss(item, origin, text, transform);
		}
	}

	private void RenderLabel(PointF location, string label)
	{
		spr䎠 font = GetFontProvider().imethod_0("Arial", 8f, FontStyle.Regular);
		AddLabelText(location, label, font, spr䎛.ᜏ, spr䎛.ផ, null);
	}

	private void RenderBreakArrow(PointF location, bool alternateArrow)
	{
		string arrow = (alternateArrow ? "\uF02A" : "\uF038");
		spr䎠 font = GetFontProvider().imethod_0("Wingdings 3", 12f, FontStyle.Regular);
		AddLabelText(location, arrow, font, spr䎛.ᜏ, spr䎛.ផ, null);
	}

	private void AddLabelText(PointF location, string text, spr䎠 font, spr䎛 backColor, spr䎛 textColor, spr䕄 wrapper)
	{
		SizeF sizeF = font.ᜂ(text);
		spr䟔 textElement = new spr䟔(font, backColor, textColor, pathBuilder.OffsetFromOrigin(location), text, sizeF, 0f);
		// Without a wrapper the text element is added directly; a wrapper receives NaN widths.
		pathBuilder.AddItem((wrapper == null) ? ((spr䟛)textElement) : wrapper.ᜁ(textElement, float.NaN, float.NaN));
	}

	private void RenderTabLeader(TabLeaderItem tab)
	{
		// '\0' means no leader is drawn.
		char c = GetLeaderChar(tab.method_42());
		if (c == '\0')
		{
			return;
		}
		int tabWidth = tab.method_28().vmethod_74();
		int glyphWidth = tab.method_13().ᜄ(c);
		int unitWidth = tab.method_28().method_31(glyphWidth, 1);
		TextSpan leaderSpan = tab.method_28();
		// When the glyph measures zero units, a substitute tab span with negative spacing is built
		// from the original's format and measured again.
		if (unitWidth == 0)
		{
			leaderSpan = TabFactory.smethod_0(12803, null, Choice346.Value0, null);
			NumberFormatter formatter = NumberFormatter.smethod_4(tab.method_28().method_73());
			int value = MeasureUtils.smethod_1(glyphWidth, tab.method_28().vmethod_78());
			formatter.method_87((int)((float)value * LeaderSpacingFactor));
			formatter.method_89(false);
			leaderSpan.method_74(NumberFormatter.smethod_5(formatter));
			leaderSpan.vmethod_13(tab.method_28().vmethod_12());
			unitWidth = leaderSpan.method_31(glyphWidth, 1);
		}
		// Repeat count is tab width divided by unit width; width 1000 and unit 90 give 11
		// characters, and the remainder of 10 is converted and shifts the start to the right.
		int count = tabWidth / unitWidth;
		float offset = sprザ.smethod_64(tabWidth % unitWidth);
		string text = new string(c, count);
		LayoutText leaderText = new LayoutText(leaderSpan, text);
		leaderText.vmethod_1(new PointF(tab.vmethod_0().X + offset, tab.vmethod_0().Y));
		RenderText(leaderText);
	}

	private static char GetLeaderChar(TabLeader leader)
	{
		switch (leader)
		{
		default:
			return '\0';
		case TabLeader.Dotted:
			return '.';
		case TabLeader.Hyphenated:
			return '-';
		case TabLeader.Single:
			return '_';
		case TabLeader.Heavy:
			return '_';
		case TabLeader.MiddleDot:
			return '∙';
		}
	}

	private void RenderBackground(LayoutItem item, bool applyShading)
	{
		// Note anchors are placed at the item's X with Y 0.
		AddNoteAnchor(item);
		if (applyShading)
		{
			pathBuilder.AddShape(item.method_20().Shading);
		}
		RenderShading(item);
		RenderHighlight(item);
		RenderDecorations(item);
	}

	private void RenderShapeBackground(LayoutItem item)
	{
		// Shapes push their shading here, while text items get it in the foreground pass.
		RenderBackground(item, true);
	}

	private void AddNoteAnchor(LayoutItem item)
	{
		if (item.method_28() is NoteSpan noteSpan && (noteSpan.vmethod_56() == NoteKind.const_2 || noteSpan.vmethod_56() == NoteKind.const_3) && noteSpan.vmethod_9().method_46() && ((FieldHost)noteSpan.vmethod_7().method_15()).method_29() is NoteRef noteRef)
		{
			PointF pt = new PointF(item.vmethod_0().X, 0f);
			spr䟋 anchor = new spr䟋(pathBuilder.OffsetFromOrigin(pt), noteRef.method_124());
			pathBuilder.AddItem(anchor);
		}
	}

	private void RenderForeground(LayoutItem item, bool applyShading)
	{
		if (applyShading)
		{
			pathBuilder.AddShape(item.method_20().Shading);
		}
		if (item.vmethod_14())
		{
			// Strikeout is drawn only when vmethod_14() is true.
			RenderStrikeout(item);
		}
		objectRenderer.method_1(item);
		RenderBorder(item);
		pathBuilder.ClearShapes();
		// When the options' method_6() does not report ᜄ(), the box of every non-shape item is
		// outlined.
		if (!pathBuilder.GetOptions().method_6().ᜄ() && !(item is LayoutShape))
		{
			pathBuilder.AddRectangle(pathBuilder.OffsetRectangle(item.method_17()), pathBuilder.GetOptions().method_6());
		}
	}

	private void RenderShapeForeground(LayoutItem item)
	{
		RenderForeground(item, false);
	}

	private void RenderDecorations(LayoutItem item)
	{
	}

	private void RenderShading(LayoutItem item)
	{
		// Code 25604 uses the shading's own method_90() test; other items use the builder's
		// visibility check; nothing is drawn when method_43() is true.
		if (((item.method_14() != 25604) ? pathBuilder.IsShapeVisible(item.method_20().Shading) : item.method_20().Shading.method_90()) && !item.method_28().method_43())
		{
			ShadingRenderer.smethod_1(pathBuilder.OffsetRectangle(item.vmethod_12()), item.method_20().Shading, pathBuilder);
		}
	}

	private void RenderHighlight(LayoutItem item)
	{
		if (!item.method_20().HighlightColor.IsEmpty)
		{
			// Fills the item's vmethod_12() box with the highlight colour.
			spr䟞 highlight = spr䟞.ᜂ(pathBuilder.OffsetRectangle(item.vmethod_12()));
			highlight.ᜀ(new spr䎲(spr䎛.ᜀ(item.method_20().HighlightColor)));
			pathBuilder.AddItem(highlight);
		}
	}

	private void RenderStrikeout(LayoutItem item)
	{
		if (item.method_24())
		{
			return;
		}
		// Single strikeout takes precedence; double strike is drawn only when single is off.
		if (item.method_20().IsStrikeout)
		{
			float value = item.method_20().method_99(true) * StrikeoutOffsetFactor;
			float y = item.vmethod_0().Y - value;
			DrawStrikeLine(item, y);
			return;
		}
		if (!item.method_20().DoubleStrike)
		{
			return;
		}
		for (int i = 0; i < 2; i++)
		{
			float value2 = item.method_20().method_99(true) * DoubleStrikeOffsetFactors[i];
			float y2 = item.vmethod_0().Y - value2;
			DrawStrikeLine(item, y2);
		}
	}

	private void DrawStrikeLine(LayoutItem item, float y)
	{
		PointF pt = new PointF(item.vmethod_0().X, y);
		// The line runs from the item's X over method_25() units.
		PointF pointF = new PointF(item.vmethod_0().X + item.method_25(), y);
		float value = item.method_20().method_99(true) * LineWidthFactor;
		spr䟞 strike = spr䟞.ᜁ(pathBuilder.OffsetFromOrigin(pt), pathBuilder.OffsetFromOrigin(pointF));
		strike.ᜀ(new spr䎰(pathBuilder.GetFillBrush(spr䎛.ᜀ(item.method_20().TextColor)), value));
		// When method_31() is true the line goes through the span's method_19() wrapper instead of
		// being added directly.
		spr䟛 p = ((!item.method_28().method_73().method_101().method_31()) ? ((spr䟛)strike) : item.method_28().method_19().ᜁ(strike));
		pathBuilder.AddItem(p);
	}

	private void RenderBorder(LayoutItem item)
	{
		BorderSide border = new BorderSide(item.method_20().Border.BorderType, (int)item.method_20().Border.LineWidth, item.method_20().Border.Color);
		// Returns when method_11() is false, no line is open, or the span's method_42() is false.
		if (!border.method_11() || currentLine == null || !item.method_28().method_42())
		{
			return;
		}
		if (!borderPainter.method_25())
		{
			borderPainter.method_0();
		}
		RectangleF bounds = item.method_17();
		// The box is clipped to the line: Y -2 and height 30 in a 20-high line give Y 0 and height
		// 20.
		RectangleF clippedBounds = new RectangleF(bounds.X, Math.Max(0f, bounds.Y), bounds.Width, Math.Min(currentLine.vmethod_7(), bounds.Height));
		// The first two sides are drawn only when method_21() or method_22() is true; the other
		// two always take the border.
		borderPainter.method_1(pathBuilder.OffsetRectangle(clippedBounds), item.method_21() ? border : BorderSide.class1518_0, item.method_22() ? border : BorderSide.class1518_0, border, border);
		if (item.method_22())
		{
			borderPainter.method_15(pathBuilder);
		}
	}

	private void RegisterText(LayoutItem item, spr䟛 element, string text)
	{
		pathBuilder.GetOptions().method_100(item, element, text);
	}

	private static bool IsVerticalText(TextSpan span)
	{
		// Vertical means method_34() equals 1.
		return span.method_34() == 1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private sprダ GetFontProvider()
	{
		return fontProvider;
	}
}
