/*
 * Imports HTML block, cell, link and bookmark elements into the document model by keeping several
 * parallel stacks of style state, context boxes, flags and fields. Each opening method pushes onto
 * these stacks and its matching closing method pops them in reverse, so calls must be balanced:
 * ProcessElement2 with EndCurrentParagraph, BeginParagraph with EndBlock, PushTableContext with
 * PopTableContext, and AppendHyperlinkField with EndHyperlinkField. The style state object travels
 * down through ProcessNode and is restored afterwards. Setting currentParagraph to null at the end
 * of most methods makes the next content start a fresh paragraph.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class HtmlDocumentImporter : ContentWriterBase, IDisposable
{
    /// <summary>
    /// Makes the given style current while the node's children are processed, then restores the
    /// previous state. The StateStack depth is recorded first, so ExitContext learns whether the
    /// children left that stack at the same depth. Afterwards a negative value from smp() or soa()
    /// switches on automatic spacing before or after the last paragraph. That paragraph's break
    /// mark is hidden according to smi().
    /// </summary>
    private void ApplyParagraphFormat(CellStyleBuilder style, float spacing, BuiltinStyle builtinStyle, XmlNode node, bool firstFlag, bool overrideFlag)
    {
        style.smp(firstFlag);
        style.smc(style.sng() ? overrideFlag : style.snf());
        // Spacing is applied only when it is positive; zero or a negative value leaves the style
        // unchanged.
        if (spacing > 0f && style.snq())
        {
            style.sme(spacing);
        }

        style.slz = builtinStyle;
        this.stateStack.Push(this.currentState);
        this.currentState = style;
        int count = this.StateStack.Count;
        this.ProcessNode(node);
        this.currentState = this.stateStack.Pop();
        this.ExitContext(count == this.StateStack.Count);
        if (this.currentParagraph != null)
        {
            if (style.smp() < 0f)
            {
                this.currentParagraph.Format.BeforeAutoSpacing = true;
            }

            if (style.soa() < 0f)
            {
                this.currentParagraph.Format.AfterAutoSpacing = true;
            }

            this.currentParagraph.BreakCharacterFormat.Hidden = style.smi();
        }

        // Clearing the paragraph stops later content from being appended to the paragraph this
        // block produced.
        this.currentParagraph = null;
    }

    /// <summary>
    /// indentLevel counts the open suppressed elements, so IsTableStart stays true until the
    /// outermost one closes. For example, two nested elements raise it to 2; after one exit it is 1
    /// and the flag is still set.
    /// </summary>
    private void EnterSuppressedElement(XmlNode node)
    {
        this.IsTableStart = true;
        this.indentLevel++;
        this.ProcessElement2(node);
    }

    private void ExitSuppressedElement()
    {
        this.indentLevel--;
        if (this.indentLevel == 0)
        {
            this.IsTableStart = false;
        }

        this.EndCurrentParagraph();
    }

    /// <summary>
    /// Opens a boxed block and is paired with EndCurrentParagraph, which pops each stack pushed
    /// here. A box is nested when IsFirstRun is already set on entry, meaning another such block is
    /// still open. In that case the outer state is saved on CellStateStack and the new box is
    /// attached to the enclosing context. Otherwise the box goes into the document's web settings
    /// collection.
    /// </summary>
    private void ProcessElement2(XmlNode node)
    {
        this.RegisterAncestorNodes(node);
        bool nested = false;
        this.ParagraphFlagStack.Push(this.ElementOpenStack.Count > 0 && this.ElementOpenStack.Peek());
        if (this.IsFirstRun)
        {
            nested = true;
            // Saves the outer block's state so BuildCellEntry can add its smo() to the left margin
            // and EndCurrentParagraph can restore it.
            this.CellStateStack.Push((this.currentState != null) ? this.currentState.sod() : null);
            // A paragraph that already holds items belongs to the outer block, so it is dropped
            // and the nested content starts a new one.
            if (this.currentParagraph != null && this.currentParagraph.Items.Count > 0)
            {
                this.currentParagraph = null;
            }
        }

        this.CellFlagStack.Push(true);
        this.IsFirstRun = true;
        // The alignment attribute is lowercased before parsing; unrecognised values fall back to
        // Left.
        HorizontalAlignment alignment = this.ParseAlignment(this.GetAttributeValue(node, BookmarkStart.b("", 14)).ToLower(), HorizontalAlignment.Left);
        bool pageBreak = false;
        bool keepState = this.ApplyStyleAttributes(node, ref pageBreak);
        // The two values read from smx() and smy() before the state is replaced are written back
        // onto whichever state becomes current, so they survive the switch.
        if (this.currentState != null && this.StateStack.Count > 0)
        {
            short firstValue = this.currentState.smx();
            short secondValue = this.currentState.smy();
            if (keepState)
            {
                this.currentState = this.StateStack.Peek();
            }
            else
            {
                this.EnterContext();
                this.currentState = this.StateStack.Peek();
                this.currentState.sma = new BorderSet(null);
                this.currentState.smz(this.currentState.smo());
                this.currentState.smz(25);
                this.currentState.sny();
            }

            this.currentState.sme(firstValue);
            this.currentState.smr(secondValue);
        }
        else if (keepState)
        {
            this.currentState = this.StateStack.Peek();
        }
        else
        {
            this.EnterContext();
            this.currentState = this.StateStack.Peek();
            this.currentState.smz(25);
            this.currentState.sny();
        }

        // This push is the one EndCurrentParagraph undoes first.
        this.stateStack.Push(this.currentState);
        if (pageBreak)
        {
            this.currentState.slu = true;
            // A page break requested by the block's attributes is recorded on the state through
            // slu. EndCurrentParagraph then turns it into PageBreakAfter on the last paragraph.
            this.pageBreakPending = false;
        }
        else
        {
            this.currentState.slu = false;
        }

        // A state is created here only when none exists and a non-left alignment has to be stored.
        if (this.currentState == null && alignment != HorizontalAlignment.Left)
        {
            this.currentState = new CellStyleBuilder();
            if (!this.currentState.sme(10))
            {
                this.currentState.sme(alignment);
            }
        }

        BorderBox entry = this.BuildCellEntry(this.currentState, nested);
        if (nested)
        {
            this.ContextStack.Peek().ngb().agzs(entry);
        }
        else
        {
            this.bodyRegions.Document.WebSettings.nfd().agzs(entry);
        }

        this.ContextStack.Push(entry);
    }

    /// <summary>
    /// Builds the box for a block from the style's spacing values and borders. Each box gets a new
    /// id from NextId, and a nested box is given the parent box's border object through nfx. Once
    /// the borders are copied, they are replaced on the style with an empty set so that content
    /// inside the block does not draw them again.
    /// </summary>
    private BorderBox BuildCellEntry(CellStyleBuilder style, bool nested)
    {
        BorderBox entry = new BorderBox(this.bodyRegions.Document);
        entry.nfv(this.NextId());

        if (nested)
        {
            entry.nfx(this.ContextStack.Peek().nfy());
        }

        // The left value adds the enclosing block's smo() when a nested state is saved. For
        // example, an snx() of 10 inside a block whose saved smo() is 5 gives a Left of 15.
        entry.nfw().Left = style.snx() + ((this.CellStateStack.Count == 0) ? 0f : this.CellStateStack.Peek().smo());
        entry.nfw().Top = style.smp();
        entry.nfw().Right = style.snz();
        entry.nfw().Bottom = style.soa();

        style.sny();
        this.ApplyCellBorders(style, entry.nfx());

        style.sma = new BorderSet(null);

        style.smw();

        return entry;
    }

    /// <summary>
    /// Ids come from the shared ImageCounter, so boxes and any other users of that counter draw
    /// from one increasing sequence.
    /// </summary>
    private int NextId()
    {
        this.ImageCounter++;
        return this.ImageCounter;
    }

    /// <summary>
    /// For each side, the line width is DefaultWidth when it is not -1, otherwise that side's own
    /// width, and 0 when both are -1. For example, DefaultWidth -1 and TopWidth 1.5 give a top
    /// width of 1.5.
    /// </summary>
    private void ApplyCellBorders(CellStyleBuilder style, Borders borders)
    {
        borders.Top.LineWidth = ((style.sma.DefaultWidth != -1f) ? style.sma.DefaultWidth : ((style.sma.TopWidth != -1f) ? style.sma.TopWidth : 0f));
        borders.Top.BorderType = style.sma.TopStyle;
        borders.Top.Color = style.sma.TopColor;
        borders.Top.Space = style.smq();
        borders.Right.LineWidth = ((style.sma.DefaultWidth != -1f) ? style.sma.DefaultWidth : ((style.sma.RightWidth != -1f) ? style.sma.RightWidth : 0f));
        borders.Right.BorderType = style.sma.RightStyle;
        borders.Right.Color = style.sma.RightColor;
        borders.Right.Space = style.sme();
        borders.Left.LineWidth = ((style.sma.DefaultWidth != -1f) ? style.sma.DefaultWidth : ((style.sma.LeftWidth != -1f) ? style.sma.LeftWidth : 0f));
        borders.Left.BorderType = style.sma.LeftStyle;
        borders.Left.Color = style.sma.LeftColor;
        borders.Left.Space = style.smo();
        borders.Bottom.LineWidth = ((style.sma.DefaultWidth != -1f) ? style.sma.DefaultWidth : ((style.sma.BottomWidth != -1f) ? style.sma.BottomWidth : 0f));
        borders.Bottom.BorderType = style.sma.BottomStyle;
        borders.Bottom.Color = style.sma.BottomColor;
        borders.Bottom.Space = style.sms();
    }

    /// <summary>
    /// Closes a block opened by ProcessElement2. A pending page break is applied only when a
    /// paragraph exists outside a table cell.
    /// </summary>
    private void EndCurrentParagraph()
    {
        if (this.currentState != null && this.currentState.slu && this.currentParagraph != null && !this.currentParagraph.IsInCell)
        {
            this.GetOrCreateParagraph().Format.PageBreakAfter = true;
            this.pageBreakPending = false;
        }

        this.currentState = ((this.stateStack.Count > 0) ? this.stateStack.Pop() : null);
        // A saved outer block state takes precedence over the popped stateStack value.
        this.currentState = ((this.CellStateStack.Count > 0) ? this.CellStateStack.Pop() : this.currentState);
        this.CellFlagStack.Pop();
        // IsFirstRun stays true while any outer block is still open, so the next opened block
        // counts as nested.
        this.IsFirstRun = (this.CellFlagStack.Count > 0);
        this.StateStack.Pop();

        if (this.ContextStack.Count > 0)
        {
            this.ContextStack.Pop();
        }

        if (this.ParagraphFlagStack.Count > 0)
        {
            this.ParagraphFlagStack.Pop();
        }

        this.currentParagraph = null;
    }

    /// <summary>
    /// Opens a block whose run state comes from ReadFlag. When a block is already pending, the
    /// current RunState is saved first so that EndBlock can restore it for the outer block.
    /// </summary>
    private void BeginParagraph(XmlNode node)
    {
        bool flag = false;
        if (this.HasPendingParagraph)
        {
            this.ListStateStack.Push((this.RunState != null) ? this.RunState.sod() : null);
        }

        this.HasPendingParagraph = true;
        flag = this.ReadFlag(node);
        if (flag)
        {
            this.RunState = this.StateStack.Peek().sod();
            this.ApplyNextParagraphFormat();
        }

        this.ListFlagStack.Push(flag);
    }

    private void EndBlock()
    {
        // With no saved state, RunState becomes null, and HasPendingParagraph stays true only
        // while outer blocks remain.
        this.RunState = ((this.ListStateStack.Count > 0) ? this.ListStateStack.Pop() : null);
        this.HasPendingParagraph = (this.ListStateStack.Count > 0);
        this.ListFlagStack.Pop();
        this.currentParagraph = null;
    }

    /// <summary>
    /// The style of the table being closed is applied before the outer table, body regions and
    /// merge flag are restored in the reverse order of PushTableContext.
    /// </summary>
    private void PopTableContext()
    {
        this.currentTable.ApplyStyle();
        this.currentTable = this.TableStack.Pop();
        this.bodyRegions = this.BodyRegionsStack.Pop();
        this.HasPendingMerge = this.PreserveSpaceStack.Pop();
        this.currentParagraph = null;
    }

    private void PushTableContext()
    {
        this.BodyRegionsStack.Push(this.bodyRegions);
        this.TableStack.Push(this.currentTable);
        this.PreserveSpaceStack.Push(this.HasPendingMerge);
    }

    /// <summary>
    /// Attribute names are compared in lowercase, and unknown attributes are ignored along with
    /// target. The name attribute replaces hrefpath as the bookmark name only when hrefpath is not
    /// a known name and name is.
    /// </summary>
    private void ProcessHyperlink(XmlNode node)
    {
        HyperlinkType type = HyperlinkType.None;
        string text = string.Empty;
        string text2 = string.Empty;
        string text3 = string.Empty;
        bool flag = false;
        foreach (object obj in node.Attributes)
        {
            XmlAttribute xmlAttribute = (XmlAttribute)obj;
            string a;
            if ((a = xmlAttribute.Name.ToLower()) != null)
            {
                if (a == "href")
                {
                    text = xmlAttribute.Value;
                    flag = true;
                    continue;
                }

                if (a == "hrefpath")
                {
                    text2 = xmlAttribute.Value;
                    continue;
                }

                if (a == "target")
                {
                    continue;
                }

                if (a == "name")
                {
                    text3 = xmlAttribute.Value;
                    continue;
                }
            }
        }

        if (!this.StyleNames.Contains(text2) && this.StyleNames.Contains(text3))
        {
            text2 = text3;
        }

        // The bookmark start and end wrap all of the link's content, and AppendBookmark skips both
        // when the name is empty.
        this.AppendBookmark(text2, true);

        // The prefix tests select the link type. A bookmark target has its prefix removed and is
        // recorded in StyleNames. A target that matches no prefix becomes a file link relative to
        // GetBasePath().
        if (text.StartsWith(BookmarkStart.b("", 18)))
        {
            type = HyperlinkType.Bookmark;
            text = text.Replace(BookmarkStart.b("", 18), string.Empty);
            if (!this.StyleNames.Contains(text))
            {
                this.StyleNames.Add(text);
            }
        }
        else if (text.StartsWith(BookmarkStart.b("", 18)))
        {
            type = HyperlinkType.EMailLink;
        }
        else if (text.StartsWith(BookmarkStart.b("", 18)) || text.StartsWith(BookmarkStart.b("", 18)))
        {
            type = HyperlinkType.WebLink;
        }
        else
        {
            type = HyperlinkType.FileLink;
            text = this.GetBasePath() + text;
        }

        // A field is opened only for an href on a node with children; a link with no content
        // produces just the bookmarks.
        if (node.HasChildNodes)
        {
            if (flag)
            {
                this.AppendHyperlinkField(text, type);
            }

            this.ProcessNodes(node.ChildNodes);
            if (this.fieldStack.Count > 0)
            {
                this.EndHyperlinkField();
            }
        }

        this.AppendBookmark(text2, false);
    }

    private void AppendBookmark(string name, bool isStart)
    {
        if (!string.IsNullOrEmpty(name))
        {
            if (!isStart)
            {
                this.GetOrCreateParagraph().AppendBookmarkEnd(name);
                return;
            }

            this.GetOrCreateParagraph().AppendBookmarkStart(name);
        }
    }

    /// <summary>
    /// Adds the field start and separator to the current paragraph and pushes the field, so runs
    /// added before EndHyperlinkField become the displayed text between the separator and the end
    /// mark.
    /// </summary>
    private void AppendHyperlinkField(string target, HyperlinkType linkType)
    {
        Field field = new Field(this.GetOrCreateParagraph().Document);
        field.Type = FieldType.FieldHyperlink;
        this.fieldStack.Push(field);
        this.GetOrCreateParagraph().Items.Add(field);
        FieldMark fieldMark = new FieldMark(this.GetOrCreateParagraph().Document, FieldMarkType.FieldSeparator);
        this.GetOrCreateParagraph().Items.Add(fieldMark);
        field.Separator = fieldMark;
        Hyperlink hyperlink = new Hyperlink(field);
        hyperlink.Type = linkType;
        if (linkType == HyperlinkType.WebLink || linkType == HyperlinkType.EMailLink)
        {
            hyperlink.Uri = target;
        }
        else if (hyperlink.Type == HyperlinkType.Bookmark)
        {
            hyperlink.BookmarkName = target;
            // Only bookmark links get field code text, made by wrapping the target between two
            // copies of the same string.
            field.Code = BookmarkStart.b("", 1) + target + BookmarkStart.b("", 1);
        }
        else if (hyperlink.Type == HyperlinkType.FileLink)
        {
            hyperlink.FilePath = target;
        }
    }

    private void EndHyperlinkField()
    {
        FieldMark fieldMark = new FieldMark(this.GetOrCreateParagraph().Document, FieldMarkType.FieldEnd);
        this.GetOrCreateParagraph().Items.Add(fieldMark);
        this.fieldStack.Pop().End = fieldMark;
    }

    /// <summary>
    /// Styles text only while a field is open. When the built-in hyperlink style cannot be obtained
    /// as a character style, blue text with a single underline is used instead.
    /// </summary>
    private void ApplyHyperlinkStyle(ITextRange textRange)
    {
        if (this.fieldStack.Count > 0)
        {
            CharacterStyle2 style = WelriTec.Documents.Style.CreateBuiltinStyle(BuiltinStyle.Hyperlink, StyleType.CharacterStyle, this.GetOrCreateParagraph().Document) as CharacterStyle2;
            if (style == null)
            {
                textRange.CharacterFormat.ajpv(System.Drawing.Color.Blue);
                textRange.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;
            }
            else
            {
                this.GetOrCreateParagraph().Document.Styles.Add(style);
                textRange.ApplyStyle(style.Name);
            }
        }
    }
}
