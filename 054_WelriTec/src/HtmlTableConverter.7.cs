/*
 * Turns nested markup elements into document structure by keeping parallel stacks of styles,
 * frames, list elements, hyperlink fields and saved table state, pushing on entry and popping on
 * exit. ProcessElement pushes a style context, a frame and several flags, and CloseElementScope
 * pops them in matching order, so every element entry must be paired with an exit.
 * ApplyParagraphStyle swaps the current style only while one node is processed and then restores
 * the previous one. Anchors become a hyperlink field (field, separator, child content, field end),
 * optionally wrapped in bookmark start and end marks.
 */
using System;
using WelriTec.Collections;
using WelriTec;
using System.Collections.Generic;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System.Drawing;
using System.Xml;

internal partial class HtmlTableConverter : ConverterBase, IDisposable
{
    /// <summary>
    /// Pushes the previous current style (possibly null) onto contextStack and makes the given
    /// style current while the node is processed, then pops it back. The elementStack count taken
    /// beforehand tells PopLevels whether processing left that stack unchanged.
    /// </summary>
    private void ApplyParagraphStyle(CssPropertyReader style, float fontSize, BuiltinStyle builtinStyle, System.Xml.XmlNode node, bool inheritFlag, bool stateFlag)
    {
      style.SetInheritFlag(inheritFlag);
      // The passed state flag is used only while the style is still in its default state;
      // otherwise the style keeps its own value.
      style.SetStateFlag(style.IsDefaultState() ? stateFlag : style.GetStateFlag());
      // A non-positive size leaves the style's size alone, and only block-level styles take it.
      if ((double) fontSize > 0.0 && style.IsBlockLevel())
        style.SetSize(fontSize);
      style.Style = builtinStyle;
      Stack<CssPropertyReader> stack = this.contextStack;
      CssPropertyReader previous = this.currentStyle != null ? this.currentStyle : null;
      stack.Push(previous);
      this.currentStyle = style;
      int count = this.elementStack.Count;
      this.ProcessNode(node);
      this.currentStyle = this.contextStack.Pop();
      this.PopLevels(count == this.elementStack.Count);
      // Settings go on the paragraph the node produced; a negative space before or after is
      // treated as a request for automatic spacing.
      if (this.currentParagraph != null)
      {
        if (style.GetSpaceBefore() < 0f)
          this.currentParagraph.Format.BeforeAutoSpacing = true;
        if (style.GetSpaceAfter() < 0f)
          this.currentParagraph.Format.AfterAutoSpacing = true;
        this.currentParagraph.BreakCharacterFormat.Hidden = style.IsHidden();
      }
      // Clearing the paragraph makes the next content start a new paragraph.
      this.currentParagraph = null;
    }

    /// <summary>
    /// EnterElement and LeaveElement must be paired: indentLevel counts open elements, and
    /// isLastNode is cleared only when the count returns to zero.
    /// </summary>
    private void EnterElement(System.Xml.XmlNode node)
    {
      this.isLastNode = true;
      ++this.indentLevel;
      this.ProcessElement(node);
    }

    private void LeaveElement()
    {
      --this.indentLevel;
      if (this.indentLevel == 0)
        this.isLastNode = false;
      this.CloseElementScope();
    }

    private void ProcessElement(System.Xml.XmlNode node)
    {
      this.RegisterNode(node);
      bool nested = false;
      // One entry per element mirrors the top of autoFitStack, or false when that stack is empty;
      // CloseElementScope pops it.
      if (this.autoFitStack.Count > 0 && this.autoFitStack.Peek())
        this.pendingFlagStack.Push(true);
      else
        this.pendingFlagStack.Push(false);
      // Every element sets inHyperlinkField, so being true here means another element is still
      // open and this one becomes a nested frame. A copy of the outer style is kept for
      // CreateFrame's padding and for restoring on exit, and a non-empty paragraph is dropped so
      // nested content begins fresh.
      if (this.inHyperlinkField)
      {
        nested = true;
        this.parentElementStack.Push(this.currentStyle != null ? this.currentStyle.Copy() : null);
        if (this.currentParagraph != null && this.currentParagraph.Items.Count > 0)
          this.currentParagraph = null;
      }
      this.fieldFlagStack.Push(true);
      this.inHyperlinkField = true;
      // The alignment attribute is lowercased and falls back to Left.
      HorizontalAlignment alignment = this.ParseAlignment(this.GetAttributeValue(node, BookmarkStart.b("", 2)).ToLower(), HorizontalAlignment.Left);
      bool isLinked = false;
      // When the node carries its own style, the code takes the top of elementStack as that style
      // instead of pushing a level.
      bool hasOwnStyle = this.ParseStyleNode(node, ref isLinked);
      if (this.currentStyle != null && this.elementStack.Count > 0)
      {
        // The outer style's primary and secondary indexes are carried over to the element's style.
        short primary = this.currentStyle.GetPrimaryIndex();
        short secondary = this.currentStyle.GetSecondaryIndex();
        if (hasOwnStyle)
        {
          this.currentStyle = this.elementStack.Peek();
        }
        else
        {
          // Without its own style the element gets a new level whose borders, key 25 and indents
          // are reset, with the right indent set from the left padding.
          this.PushLevel();
          this.currentStyle = this.elementStack.Peek();
          this.currentStyle.Borders = new BorderFormat(null);
          this.currentStyle.SetRightIndent(this.currentStyle.GetPaddingLeft());
          this.currentStyle.RemoveKey(25);
          this.currentStyle.ClearIndents();
        }
        this.currentStyle.SetPrimaryIndex(primary);
        this.currentStyle.SetSecondaryIndex(secondary);
      }
      else if (hasOwnStyle)
      {
        this.currentStyle = this.elementStack.Peek();
      }
      else
      {
        this.PushLevel();
        this.currentStyle = this.elementStack.Peek();
        this.currentStyle.RemoveKey(25);
        this.currentStyle.ClearIndents();
      }
      // This push is matched by the pop at the start of CloseElementScope.
      this.contextStack.Push(this.currentStyle);
      this.currentStyle.IsLinked = isLinked;
      if (this.currentStyle == null && alignment != HorizontalAlignment.Left)
      {
        this.currentStyle = new CssPropertyReader();
        if (!this.currentStyle.HasKey(10))
          this.currentStyle.SetAlignment(alignment);
      }
      // A nested frame is added to its parent's children, a top-level one to the document's web
      // settings; pushing it lets deeper elements find their parent.
      BorderNode frame = this.CreateFrame(this.currentStyle, nested);
      if (nested)
        this.frameStack.Peek().GetChildren().Add(frame);
      else
        this.bodyRegions.Document.WebSettings.GetFrames().Add(frame);
      this.frameStack.Push(frame);
    }

    /// <summary>
    /// Frame margins come from the style: left is the left indent plus the parent's left padding
    /// (indent 10 and padding 5 give 15), and right comes from the first-line indent. The style's
    /// indents, borders and layout keys are then cleared so the enclosed paragraphs do not repeat
    /// them.
    /// </summary>
    private BorderNode CreateFrame(CssPropertyReader style, bool nested)
    {
      BorderNode frame = new BorderNode(this.bodyRegions.Document);
      frame.SetId(this.NextFrameId());
      if (nested)
        frame.SetParentId(this.frameStack.Peek().GetId());
      frame.GetMargins().Left = style.GetLeftIndent() + (this.parentElementStack.Count == 0 ? 0.0f : this.parentElementStack.Peek().GetPaddingLeft());
      frame.GetMargins().Top = style.GetSpaceBefore();
      frame.GetMargins().Right = style.GetFirstLineIndent();
      frame.GetMargins().Bottom = style.GetSpaceAfter();
      style.ClearIndents();
      this.ApplyBorders(style, frame.GetBorders());
      style.Borders = new BorderFormat(null);
      style.ClearLayoutKeys();
      return frame;
    }

    /// <summary>
    /// Pre-increments, so a counter at 0 yields 1 as the first id.
    /// </summary>
    private int NextFrameId()
    {
      return this.frameCounter = this.frameCounter + 1;
    }

    /// <summary>
    /// A width of -1 means unset, and the default width overrides every side: default -1 with top 2
    /// gives 2, and both -1 give 0. Each side's space comes from the matching padding.
    /// </summary>
    private void ApplyBorders(CssPropertyReader style, Borders borders)
    {
      borders.Top.LineWidth = style.Borders.DefaultWidth != -1.0 ? style.Borders.DefaultWidth : (style.Borders.TopWidth != -1.0 ? style.Borders.TopWidth : 0.0f);
      borders.Top.BorderType = style.Borders.TopStyle;
      borders.Top.Color = style.Borders.TopColor;
      borders.Top.Space = style.GetPaddingTop();
      borders.Right.LineWidth = style.Borders.DefaultWidth != -1.0 ? style.Borders.DefaultWidth : (style.Borders.RightWidth != -1.0 ? style.Borders.RightWidth : 0.0f);
      borders.Right.BorderType = style.Borders.RightStyle;
      borders.Right.Color = style.Borders.RightColor;
      borders.Right.Space = style.GetPaddingRight();
      borders.Bottom.LineWidth = style.Borders.DefaultWidth != -1.0 ? style.Borders.DefaultWidth : (style.Borders.BottomWidth != -1.0 ? style.Borders.BottomWidth : 0.0f);
      borders.Bottom.BorderType = style.Borders.BottomStyle;
      borders.Bottom.Color = style.Borders.BottomColor;
      borders.Bottom.Space = style.GetPaddingBottom();
      borders.Left.LineWidth = style.Borders.DefaultWidth != -1.0 ? style.Borders.DefaultWidth : (style.Borders.LeftWidth != -1.0 ? style.Borders.LeftWidth : 0.0f);
      borders.Left.BorderType = style.Borders.LeftStyle;
      borders.Left.Color = style.Borders.LeftColor;
      borders.Left.Space = style.GetPaddingLeft();
    }

    /// <summary>
    /// Pops in reverse of ProcessElement; fieldFlagStack and elementStack are popped without count
    /// checks, so a matching ProcessElement must come first. A linked element ending outside a
    /// table cell puts a page break after its last paragraph.
    /// </summary>
    private void CloseElementScope()
    {
      if (this.currentStyle != null && this.currentStyle.IsLinked && this.currentParagraph != null && !this.currentParagraph.IsInCell)
      {
        this.GetCurrentParagraph().Format.PageBreakAfter = true;
        this.isFlagPending = false;
      }
      this.currentStyle = this.contextStack.Count > 0 ? this.contextStack.Pop() : null;
      // A saved outer style from a nested element takes precedence over the popped context.
      if (this.parentElementStack.Count > 0)
        this.currentStyle = this.parentElementStack.Pop();
      this.fieldFlagStack.Pop();
      // The flag stays true while any outer element is still open.
      this.inHyperlinkField = this.fieldFlagStack.Count > 0;
      this.elementStack.Pop();
      if (this.frameStack.Count > 0)
        this.frameStack.Pop();
      if (this.pendingFlagStack.Count > 0)
        this.pendingFlagStack.Pop();
      this.currentParagraph = null;
    }

    /// <summary>
    /// When already inside a list, a copy of the current list element is saved before it is
    /// replaced. Tracked-change nodes get a copy of the top element style with list format reset;
    /// listFlagStack gets one entry per call.
    /// </summary>
    private void PushListElement(System.Xml.XmlNode node)
    {
      if (this.listNestingActive)
        this.listElementStack.Push(this.currentListElement != null ? this.currentListElement.Copy() : null);
      this.listNestingActive = true;
      bool tracked = this.IsTrackedChangeNode(node);
      if (tracked)
      {
        this.currentListElement = this.elementStack.Peek().Copy();
        this.ResetListFormat();
      }
      this.listFlagStack.Push(tracked);
    }

    private void PopListElement()
    {
      // Nesting stays active only while saved list elements remain.
      this.currentListElement = this.listElementStack.Count > 0 ? this.listElementStack.Pop() : null;
      this.listNestingActive = this.listElementStack.Count > 0;
      this.listFlagStack.Pop();
      this.currentParagraph = null;
    }

    /// <summary>
    /// Finishes the import of the current table before restoring the outer table, body regions and
    /// flag saved by SaveDocumentState; calls must pair in that order.
    /// </summary>
    private void RestoreDocumentState()
    {
      this.currentTable.CompleteImport();
      this.currentTable = this.tablesStack.Pop();
      this.bodyRegions = this.bodyRegionStack.Pop();
      this.hasOuterBodyRegion = this.savedFlagsStack.Pop();
      this.currentParagraph = null;
    }

    private void SaveDocumentState()
    {
      this.bodyRegionStack.Push(this.bodyRegions);
      this.tablesStack.Push(this.currentTable);
      this.savedFlagsStack.Push(this.hasOuterBodyRegion);
    }

    private void ProcessHyperlink(System.Xml.XmlNode node)
    {
      HyperlinkType hyperlinkType = HyperlinkType.None;
      string address = string.Empty;
      string bookmarkName = string.Empty;
      string alternateName = string.Empty;
      bool hasAddress = false;
      foreach (XmlAttribute xmlAttribute in node.Attributes)
      {
        // Attribute names are lowercased, so matching ignores case.
        string attributeName = xmlAttribute.Name.ToLower();
        if (attributeName == BookmarkStart.b("", 2))
        {
          address = xmlAttribute.Value;
          hasAddress = true;
        }
        else if (attributeName == BookmarkStart.b("", 2))
        {
          bookmarkName = xmlAttribute.Value;
        }
        else if (attributeName == BookmarkStart.b("", 2))
        {
          alternateName = xmlAttribute.Value;
        }
      }
      // If no link has targeted the element's own name but one targeted the alternate name, the
      // alternate is used so the bookmark matches that link.
      if (!this.seenBookmarkNames.Contains(bookmarkName) && this.seenBookmarkNames.Contains(alternateName))
        bookmarkName = alternateName;
      this.AppendBookmark(bookmarkName, true);
      // Bookmark targets lose their prefix and are recorded so later anchors with that name can
      // resolve to them.
      if (address.StartsWith(BookmarkStart.b("", 2)))
      {
        hyperlinkType = HyperlinkType.Bookmark;
        address = address.Replace(BookmarkStart.b("", 2), string.Empty);
        if (!this.seenBookmarkNames.Contains(address))
          this.seenBookmarkNames.Add(address);
      }
      else if (address.StartsWith(BookmarkStart.b("", 2)))
      {
        hyperlinkType = HyperlinkType.EMailLink;
      }
      else if (address.StartsWith(BookmarkStart.b("", 2)) || address.StartsWith(BookmarkStart.b("", 2)))
      {
        hyperlinkType = HyperlinkType.WebLink;
      }
      else
      {
        // Any address without a recognised prefix is treated as a file path appended to the base
        // path.
        hyperlinkType = HyperlinkType.FileLink;
        address = this.GetBasePath() + address;
      }
      // An anchor without children produces only bookmark marks, no field.
      if (node.HasChildNodes)
      {
        if (hasAddress)
          this.AppendHyperlink(address, hyperlinkType);
        this.ProcessNodes(node.ChildNodes);
        // The field is closed only if one is open, since AppendHyperlink runs only when an address
        // was given.
        if (this.fieldStack.Count > 0)
          this.AppendFieldEnd();
      }
      this.AppendBookmark(bookmarkName, false);
    }

    private void AppendBookmark(string name, bool isStart)
    {
      // Null or empty names add no bookmark mark.
      if (string.IsNullOrEmpty(name))
        return;
      if (isStart)
        this.GetCurrentParagraph().AppendBookmarkStart(name);
      else
        this.GetCurrentParagraph().AppendBookmarkEnd(name);
    }

    /// <summary>
    /// Adds the field and its separator to the current paragraph and leaves the field on fieldStack
    /// until AppendFieldEnd attaches its end mark. Web and mail links set the URI, file links the
    /// path, and bookmark links also get field code with the name wrapped in the same delimiter on
    /// both sides.
    /// </summary>
    private void AppendHyperlink(string address, HyperlinkType type)
    {
      Field field = new Field((IDocument) this.GetCurrentParagraph().Document);
      field.Type = FieldType.FieldHyperlink;
      this.fieldStack.Push(field);
      this.GetCurrentParagraph().Items.Add(field);
      FieldMark fieldMark = new FieldMark((IDocument) this.GetCurrentParagraph().Document, FieldMarkType.FieldSeparator);
      this.GetCurrentParagraph().Items.Add(fieldMark);
      field.Separator = fieldMark;
      Hyperlink hyperlink = new Hyperlink(field);
      hyperlink.Type = type;
      if (type == HyperlinkType.WebLink || type == HyperlinkType.EMailLink)
      {
        hyperlink.Uri = address;
      }
      else
      {
        if (type != HyperlinkType.FileLink)
        {
          if (type == HyperlinkType.Bookmark)
          {
            hyperlink.BookmarkName = address;
            string str = BookmarkStart.b("", 14);
            field.Code = str + address + str;
          }
        }
        else
          hyperlink.FilePath = address;
      }
    }

    private void AppendFieldEnd()
    {
      FieldMark fieldMark = new FieldMark((IDocument) this.GetCurrentParagraph().Document, FieldMarkType.FieldEnd);
      this.GetCurrentParagraph().Items.Add(fieldMark);
      this.fieldStack.Pop().End = fieldMark;
    }

    private void ApplyHyperlinkStyle(WelriTec.Interface.ITextRange textRange)
    {
      // Styling applies only to text inside an open hyperlink field.
      if (this.fieldStack.Count <= 0)
        return;
      // Adds the built-in Hyperlink style to the document on each call; if it is not a
      // CharacterStyle2, blue single-underlined text is used instead.
      CharacterStyle2 style = Style.CreateBuiltinStyle(BuiltinStyle.Hyperlink, StyleType.CharacterStyle, this.GetCurrentParagraph().Document) as CharacterStyle2;
      if (style != null)
      {
        this.GetCurrentParagraph().Document.Styles.Add(style);
        textRange.ApplyStyle(style.Name);
      }
      else
      {
        textRange.CharacterFormat.SetTextColor(Color.Blue);
        textRange.CharacterFormat.UnderlineStyle = WelriTec.Documents.UnderlineStyle.Single;
      }
    }
}
