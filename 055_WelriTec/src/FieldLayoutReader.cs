/*
 * Lays out a run of document content into a target rectangle, one child element at a time.
 * LayoutBlock first decides whether default layout applies by comparing the rectangle's top with
 * the first entry reached through chf().hbs() and with a margin top. It then loops: inline
 * children are fitted against layout areas that may move the rectangle, each child is handed on,
 * and the loop ends when no child remains or the state leaves Unknown. FindNextField reads the
 * node at CurrentIndex, tracking hyperlink fields, turning some unknown fields into text runs and,
 * in one case, moving CurrentIndex past a field's end mark.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Interface;

internal partial class FieldLayoutReader : LayoutElement
{
    #region 字段
    /// <summary>
    /// Position in SourceRange() read by FindNextField and PeekNextNode; a value below zero or at
    /// or past the count means "no node".
    /// </summary>
    protected int CurrentIndex;
    /// <summary>
    /// Checked when content runs out: a Paragraph whose ElementRange reports evb() can make the
    /// final state Breaked.
    /// </summary>
    private ContentNode currentNode;
    protected sprὡ ContentLayout;
    /// <summary>
    /// Only when true does LayoutBlock set the final state (Breaked or Fitted) on reaching the end
    /// of content.
    /// </summary>
    internal bool IsFirstInSection = false;
    /// <summary>
    /// Each thread sees its own list, which starts null on every thread and has to be assigned
    /// there before use.
    /// </summary>
    [ThreadStatic]
    internal static List<RectangleF> BoundsCache;
    [ThreadStatic]
    internal static List<TextWrappingStyle> WrappingStyleCache;
    internal double PaddingScale = 0.00;
    #endregion

    #region 获取字段
    /// <summary>
    /// Casts with as, so the result is null when cgv is not DocumentContent.
    /// </summary>
    protected DocumentContent SourceRange()
    {
        return cgv as DocumentContent;
    }
    #endregion

    #region 方法
    public FieldLayoutReader(DocumentContent content, LayoutContext context) : base(content, context)
    {
    }

    public override sprὡ LayoutBlock(RectangleF A_0)
    {
        bool defaultlayout = true;
        // With fewer than two entries these checks are skipped and defaultlayout stays true.
        if (chf().hbs() != null && chf().hbs().izq().Count >= 2)
        {
            RectangleF firstBounds = chf().hbs().izq()[0].cjq();
            if (firstBounds.Bottom == A_0.Top || chf().hbs().izu().Margins.Top == A_0.Top)
            {
                chf().hbs().ᜀ(true);
            }

            TableCell cell = null;
            if (cgv is TableCell)
            {
                cell = cgv as TableCell;
            }
            else if (cgv is ContainerNode && (cgv as ContainerNode).ᜁ() is TableCell)
            {
                cell = (cgv as ContainerNode).ᜁ() as TableCell;
            }

            bool startsAtTop = false;
            // Only outside a table cell and with more than one ᜡ() entry. Example: first bottom
            // 100 and A_0.Top 100 gives true; margin top 72 equal to A_0.Top with first bottom 50
            // also gives true, but with first bottom 80 it gives false.
            if (cell == null && chf().ᜡ().Count > 1)
            {
                RectangleF topBounds = chf().hbs().izq()[0].cjq();
                startsAtTop = topBounds.Bottom == A_0.Top
                    || (chf().hbs().izu().Margins.Top == A_0.Top
                        && chf().hbs().izu().Margins.Top > chf().hbs().izq()[0].cjq().Bottom);
            }

            if (startsAtTop)
            {
                defaultlayout = false;
                Paragraph para = null;
                if (cgv is Paragraph)
                {
                    para = cgv as Paragraph;
                }
                else if (cgv is ContainerNode && (cgv as ContainerNode).ᜁ() is Paragraph)
                {
                    para = (cgv as ContainerNode).ᜁ() as Paragraph;
                }
                if (cgv != null && para != null)
                {
                    // Even at the top, default layout comes back for a section-start paragraph
                    // (not a container), a paragraph in a cell, one with page break before, or one
                    // whose range reports ᜇ().
                    if ((para.IsStartOfSection && (cgv.ᜀ() as ElementRange).ᝂ() && !(cgv is ContainerNode))
                        || para.IsInCell
                        || para.Format.PageBreakBefore
                        || (((DocumentBase)para).ᜀ as ElementRange).ᜇ())
                    {
                        defaultlayout = true;
                    }
                }
            }
            else if (cell == null && chf().ᜡ().Count == 1)
            {
                Paragraph firstPara = cgv as Paragraph;
                if (firstPara != null && firstPara.IsStartOfSection && firstPara.Format.IsSpacingBeforeAuto)
                {
                    defaultlayout = false;
                }
            }
        }

        // Both base calls get the same flag, first with the rectangle and then with its location.
        base.ᜀ(A_0, defaultlayout);
        base.ᜀ(A_0.Location, defaultlayout);

        LayoutArea state = null;
        while (true)
        {
            LayoutElement obj2 = ᜃ();
            if (obj2 != null)
            {
                obj2.ᜀ(ᜣ());
            }
            // No further child: the final state is settled if needed, ᜄ() runs and cgw is
            // returned.
            if (obj2 == null)
            {
                if (IsFirstInSection)
                {
                    if (cgw.cjs() is Section && currentNode is Paragraph
                        && currentNode.ᜀ() is ElementRange && (currentNode.ᜀ() as ElementRange).evb())
                    {
                        cgt = Spire.Layouting.LayoutState.Breaked;
                    }
                    else if (cgw.cjs() is Paragraph && cgw.cjs().ᜀ() is ElementRange
                        && (cgw.cjs().ᜀ() as ElementRange).evb()
                        && (cgw.cjs().ᜀ() as ElementRange).ᜩ())
                    {
                        cgt = Spire.Layouting.LayoutState.Breaked;
                    }
                    else
                    {
                        cgt = Spire.Layouting.LayoutState.Fitted;
                    }
                }
                ᜄ();
                return cgw;
            }

            // These kinds flow with the text and go through area fitting; floating pictures and
            // shapes skip it.
            bool isInline = obj2.ᜥ() is TextRange
                || obj2.ᜥ() is FieldPart
                || obj2.ᜥ() is BookmarkStart
                || obj2.ᜥ() is BookmarkEnd
                || obj2.ᜥ() is Break
                || (obj2.ᜥ() is DocPicture && (obj2.ᜥ() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline)
                || (obj2.ᜥ() is ShapeObject && (obj2.ᜥ() as ShapeObject).TextWrappingStyle == TextWrappingStyle.Inline);

            if (isInline)
            {
                SizeF v = ᜈ(obj2);
                bool isGraphic = obj2.ᜥ() is DocPicture || obj2.ᜥ() is ShapeObject;
                // Example: with a 200-wide area, a 50-wide inline picture uses 50 while text uses
                // the full 200.
                float width = isGraphic ? v.Width : che().ᜆ().Width;
                Paragraph ownerPara = null;
                if (obj2.ᜥ() is ParagraphBase)
                {
                    ownerPara = (obj2.ᜥ() as ParagraphBase).OwnerParagraph;
                }

                RectangleF bounds = new RectangleF(che().ᜆ().Location, new SizeF(width, v.Height));
                state = chf().hbs().ᜀ(bounds, obj2.ᜥ());
                // Starts at the area's top Y and later takes the bottom of each area returned by
                // the loop below.
                float bottom = che().ᜆ().Location.Y;

                // While ᜀ asks for another try, the bounds move to the current location with their
                // size kept and a new area is requested.
                while (ᜀ(obj2, A_0, ref state))
                {
                    bounds = new RectangleF(che().ᜆ().Location, bounds.Size);
                    state = chf().hbs().ᜀ(bounds, obj2.ᜥ());
                }

                // Runs until the returned area is empty; an empty computed rectangle swaps in a
                // fresh LayoutArea and re-checks the condition on it.
                while (!state.ᜅ().IsEmpty)
                {
                    RectangleF rectangle = ᜀ(state, che().ᜆ(), A_0, ownerPara, isGraphic, bounds.Height, bottom);
                    if (rectangle.IsEmpty)
                    {
                        state = new LayoutArea();
                        continue;
                    }
                    base.ᜂ(rectangle);
                    // The target rectangle itself is replaced, so later children are laid out in
                    // the adjusted space.
                    A_0 = rectangle;
                    // Starting left of the area: graphics keep their measured width while text
                    // takes the rectangle's width; otherwise the bounds just move to the new
                    // location.
                    if (rectangle.Left < state.ᜅ().Left)
                    {
                        if (obj2.ᜥ() is DocPicture || obj2.ᜥ() is ShapeObject)
                        {
                            bounds = new RectangleF(rectangle.Location, new SizeF(width, bounds.Height));
                        }
                        else
                        {
                            bounds = new RectangleF(rectangle.Location, new SizeF(rectangle.Width, bounds.Height));
                        }
                    }
                    else
                    {
                        bounds = new RectangleF(rectangle.Location, bounds.Size);
                    }
                    bottom = state.ᜅ().Bottom;
                    state = chf().hbs().ᜀ(bounds, obj2.ᜥ());
                }
            }

            obj2.chd().ᜋ(chd().ᜍ());
            obj2.chf().ᜀ(che());
            ᜄ(obj2);
            ᜊ(obj2);
            // Any state other than Unknown ends layout right after this child.
            if (ᜢ() != Spire.Layouting.LayoutState.Unknown)
            {
                ᜄ();
                return cgw;
            }
        }
    }
    #endregion

    #region 辅助方法
    protected ContentNode FindNextField()
    {
        bool hasCurrent = CurrentIndex > -1 && CurrentIndex < SourceRange().ᜂ();
        ContentNode node = hasCurrent ? SourceRange().ᜀ(CurrentIndex) : null;
        Field field = node as Field;
        FieldMark mark = node as FieldMark;

        // The clone is kept in chf().hdh until the end mark that is its End is met, then cleared.
        if (field != null && field.Type == FieldType.FieldHyperlink)
        {
            chf().hdh = field.Clone() as Field;
        }
        else if (mark != null && mark.Type == FieldMarkType.FieldEnd && chf().hdh != null && chf().hdh.End == mark)
        {
            chf().hdh = null;
        }

        // An unknown field with code and no following FieldMark is shown as a new TextRange
        // holding the code text and format; CurrentIndex is not changed here.
        if (field != null && field.Type == FieldType.FieldUnknown && !string.IsNullOrEmpty(field.Code)
            && !(field.NextSibling is FieldMark))
        {
            TextRange codeRange = new TextRange(field.Document);
            codeRange.Text = field.Code;
            codeRange.ApplyCharacterFormat(field.CharacterFormat);
            codeRange.IsFieldToTextRange = true;
            codeRange.FieldOwner = field.Owner;
            if (((DocumentBase)field).ᜀ != null)
            {
                ((DocumentBase)codeRange).ᜀ = ((DocumentBase)field).ᜀ;
            }
            return codeRange;
        }

        // Scans forward from CurrentIndex + 1 to the first FieldMark. Example: begin at 3, end at
        // 6, count 10 sets CurrentIndex to 7 and returns node 7; with count 7 it returns null. If
        // that first mark is not an end, the begin mark itself is returned.
        if (mark != null && mark.Type == FieldMarkType.FieldBegin && !(mark.PreviousSibling is Field))
        {
            TextRange next = mark.NextSibling as TextRange;
            if (next != null && next.DocumentObjectType == DocumentObjectType.TextRange
                && ((DocumentBase)next).ᜀ != null && ((DocumentBase)next).ᜀ.ᜁ())
            {
                int position = CurrentIndex + 1;
                int count = SourceRange().ᜂ();
                FieldMark endMark = null;
                while (position < count)
                {
                    if (SourceRange().ᜀ(position) is FieldMark)
                    {
                        endMark = SourceRange().ᜀ(position) as FieldMark;
                        break;
                    }
                    position++;
                }
                if (endMark != null && endMark.Type == FieldMarkType.FieldEnd)
                {
                    CurrentIndex = position + 1;
                    if (CurrentIndex >= count)
                    {
                        return null;
                    }
                    return SourceRange().ᜀ(CurrentIndex);
                }
            }
        }

        // A non-inline OLE object is laid out through its picture instead of the object node.
        DocOleObject oleObject = node as DocOleObject;
        if (oleObject != null && oleObject.OlePicture != null
            && oleObject.OlePicture.TextWrappingStyle != TextWrappingStyle.Inline)
        {
            return oleObject.OlePicture;
        }
        return node;
    }

    private ContentNode PeekNextNode()
    {
        // Looks one place ahead without changing CurrentIndex; null past the end.
        bool hasNext = CurrentIndex + 1 > -1 && CurrentIndex + 1 < SourceRange().ᜂ();
        ContentNode node;
        if (hasNext)
        {
            node = SourceRange().ᜀ(CurrentIndex + 1);
        }
        else
        {
            node = null;
        }
        return node;
    }

    internal int GetIndex()
    {
        return CurrentIndex;
    }

    /// <summary>
    /// No range check; out-of-range values make the helpers return null.
    /// </summary>
    internal void SetIndex(int A_0)
    {
        CurrentIndex = A_0;
    }
    #endregion
}
