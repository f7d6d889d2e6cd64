/*
 * Helper predicates and one bounds adjustment used while laying out a document body. Several
 * methods inspect the paragraph held by LayoutedNode and walk its WidgetCollection to decide
 * whether it is empty of visible content, holds particular breaks or fields, or is entirely hidden
 * text. Others classify items by wrapping style, find the enclosing paragraph through the Owner
 * chain, or test the widget in LayoutContext against table-cell rules. AlignParagraphLines treats
 * the last child of LayoutContext as a tab stop and shifts LayoutedNode's bounds horizontally. The
 * class keeps no fields of its own and works only through the inherited LayoutContext and
 * LayoutedNode.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Collections;
using System.Drawing;

internal class BodyLayoutPass : LayoutBase2
{

    /// <summary>
    /// Returns true only for paragraph-level items whose wrapping style is Inline. A FieldWrapper
    /// is first replaced by its inner object, so a wrapped inline picture also counts. Anything
    /// that is not IParagraphBase gives false, and so does a DocOleObject without an OlePicture.
    /// </summary>
    private bool IsNotWrapped(IHasIdentity item)
    {
        if (item is FieldWrapper)
        {
            item = (item as FieldWrapper).GetInnerObject();
        }
        if (!(item is IParagraphBase))
        {
            return false;
        }
        if (item is DocPicture && (item as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline)
        {
            return true;
        }
        if (item is TextBox && (item as TextBox).Format.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            return true;
        }
        if (item is ShapeObject && (item as ShapeObject).TextWrappingStyle == TextWrappingStyle.Inline)
        {
            return true;
        }
        if (item is ShapeContainer && (item as ShapeContainer).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            return true;
        }
        if (item is DocOleObject)
        {
            if ((item as DocOleObject).OlePicture != null && (item as DocOleObject).OlePicture.TextWrappingStyle == TextWrappingStyle.Inline)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Converts a paragraph item to a TextRange, but updates text only for TextRange and
    /// FieldWrapper items. For a Symbol, text keeps its incoming value, and any other item gives
    /// null. For a FieldWrapper the result is its inner object cast to TextRange, which is null
    /// when that object is not a TextRange, while text still receives the field text.
    /// </summary>
    private TextRange ExtractTextRange(IHasIdentity item, ref string text)
    {
        TextRange result;
        if (item is TextRange)
        {
            result = (item as TextRange);
            text = result.Text;
        }
        else if (item is Symbol)
        {
            result = (item as Symbol).ToTextRange();
        }
        else if (item is FieldWrapper)
        {
            result = ((item as FieldWrapper).GetInnerObject() as TextRange);
            text = (item as FieldWrapper).GetFieldText();
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Returns the direct owner when it is a Paragraph. Otherwise it climbs the Owner chain until a
    /// Paragraph is found, and returns null if the chain ends first.
    /// </summary>
    internal Paragraph FindOwningParagraph(DocumentObject item)
    {
        Paragraph result = item.Owner as Paragraph;
        if (result == null)
        {
            DocumentObject documentObject = item.Owner;
            while (documentObject != null && !(documentObject is Paragraph))
            {
                documentObject = documentObject.Owner;
            }
            result = (documentObject as Paragraph);
        }
        return result;
    }

    /// <summary>
    /// True only when the widget is a TableCell aligned to the top with no positive top padding,
    /// and either the row height is not fixed or its exact height is at most 1 in magnitude. For
    /// example, an Exactly row of height -0.5 becomes 0.5 and passes, while a height of 2 fails.
    /// </summary>
    private bool CheckCellHeightRule()
    {
        if (!(LayoutContext.GetWidget() is TableCell))
        {
            return false;
        }
        if ((LayoutContext.GetWidget() as TableCell).CellFormat.VerticalAlignment != VerticalAlignment.Top)
        {
            return false;
        }
        if (!(LayoutContext.GetWidget().Identity().GetPaddings().GetTop() <= 0.0))
        {
            return false;
        }
        if ((LayoutContext.GetWidget() as TableCell).OwnerRow.HeightType != TableRowHeightType.Exactly)
        {
            return true;
        }
        float num = (LayoutContext.GetWidget() as TableCell).OwnerRow.Height;
        if (num < 0f)
        {
            num = -num;
        }
        return num <= 1f;
    }

    /// <summary>
    /// Returns true only when the paragraph is not in a cell and its format reports no-wrap. A
    /// wrapping paragraph gives false whatever its location.
    /// </summary>
    internal bool IsPlainCellParagraph(Paragraph paragraph)
    {
        bool result = true;
        if (paragraph.IsInCell)
        {
            result = false;
        }
        bool flag = false;
        if (paragraph != null)
        {
            if (((paragraph as IHasIdentity).Identity() as ParagraphFormat2).IsNoWrap())
            {
                flag = true;
            }
        }
        if (!flag)
        {
            return false;
        }
        return result;
    }

    /// <summary>
    /// True only for a frame table whose OwnerTextBody is not a TableCell. A table that is not a
    /// frame gives false even at top level.
    /// </summary>
    internal bool IsTopLevelTable(Table table)
    {
        bool result = true;
        if (table.OwnerTextBody is TableCell)
        {
            result = false;
        }
        if (!table.IsFrame)
        {
            return false;
        }
        return result;
    }

    /// <summary>
    /// True if the paragraph is inside a cell or its format is no-wrap; a null paragraph gives
    /// false.
    /// </summary>
    internal bool HasCellAncestor(Paragraph paragraph)
    {
        if (paragraph != null)
        {
            bool flag = false;
            if (paragraph.IsInCell)
            {
                flag = true;
            }
            bool result = false;
            if (((paragraph as IHasIdentity).Identity() as ParagraphFormat2).IsNoWrap())
            {
                result = true;
            }
            if (flag)
            {
                return true;
            }
            return result;
        }
        return false;
    }

    /// <summary>
    /// Treats the node as empty when it has no widget or no children. It is also empty when its
    /// children are only bookmark starts or ends, field marks, and text ranges that are blank after
    /// Trim. Any other child ends the scan with false.
    /// </summary>
    internal bool IsRangeEmptyOfContent()
    {
        if (LayoutedNode.GetWidget() == null)
        {
            return true;
        }
        if (LayoutedNode.GetChildren().Count <= 0)
        {
            return true;
        }
        for (int i = 0; i < LayoutedNode.GetChildren().Count; i++)
        {
            object widget = LayoutedNode.GetChildren().GetChild(i).GetWidget();
            if (widget is BookmarkStart || widget is BookmarkEnd || widget is FieldMark)
            {
                continue;
            }
            if (widget is TextRange && (widget as TextRange).Text.Trim() == string.Empty)
            {
                continue;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Requires the node to have at least one child, but scans the paragraph's own WidgetCollection
    /// rather than the node's children. Returns true on the first item that is a TextRange whose
    /// DocumentObjectType is TextRange. It also returns true when the collection holds exactly one
    /// item and that item is a column Break.
    /// </summary>
    internal bool ContainsColumnBreak()
    {
        if (!(LayoutedNode.GetWidget() is Paragraph))
        {
            return false;
        }
        if (LayoutedNode.GetChildren().Count <= 0)
        {
            return false;
        }
        Paragraph paragraph = LayoutedNode.GetWidget() as Paragraph;
        IDocumentObjectCollection widgetCollection = paragraph.WidgetCollection;
        IEnumerator enumerator = widgetCollection.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;
                if (current is TextRange && (current as TextRange).DocumentObjectType == DocumentObjectType.TextRange)
                {
                    return true;
                }
                if (widgetCollection.Count == 1 && current is Break && (current as Break).BreakType == BreakType.ColumnBreak)
                {
                    return true;
                }
            }
        }
        finally
        {
            // Disposes the enumerator when it implements IDisposable, as a foreach loop would.
            if (enumerator is IDisposable)
            {
                (enumerator as IDisposable).Dispose();
            }
        }
        return false;
    }

    /// <summary>
    /// True when some IfField in this paragraph, of object type Field, has an End owned by this
    /// same paragraph. Fields with no End are skipped.
    /// </summary>
    internal bool ContainsIfFieldEndingHere()
    {
        if (!(LayoutedNode.GetWidget() is Paragraph))
        {
            return false;
        }
        if (LayoutedNode.GetChildren().Count <= 0)
        {
            return false;
        }
        Paragraph paragraph = LayoutedNode.GetWidget() as Paragraph;
        IDocumentObjectCollection widgetCollection = paragraph.WidgetCollection;
        IEnumerator enumerator = widgetCollection.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;
                if (!(current is IfField))
                {
                    continue;
                }
                if ((current as IfField).DocumentObjectType != DocumentObjectType.Field)
                {
                    continue;
                }
                if ((current as IfField).End == null)
                {
                    continue;
                }
                if ((current as IfField).End.Owner == paragraph)
                {
                    return true;
                }
            }
        }
        finally
        {
            if (enumerator is IDisposable)
            {
                (enumerator as IDisposable).Dispose();
            }
        }
        return false;
    }

    /// <summary>
    /// Counts the paragraph's text ranges and how many of them are hidden, and returns true when
    /// the two counts match. A paragraph with no text ranges, such as one holding only a picture,
    /// gives 0 == 0 and so true, provided the node has children.
    /// </summary>
    internal bool AllTextHidden()
    {
        if (!(LayoutedNode.GetWidget() is Paragraph))
        {
            return false;
        }
        if (LayoutedNode.GetChildren().Count <= 0)
        {
            return false;
        }
        Paragraph paragraph = LayoutedNode.GetWidget() as Paragraph;
        IDocumentObjectCollection widgetCollection = paragraph.WidgetCollection;
        int num = 0;
        int num2 = 0;
        IEnumerator enumerator = widgetCollection.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;
                if (current is TextRange)
                {
                    if ((current as TextRange).CharacterFormat.Hidden)
                    {
                        num++;
                    }
                    num2++;
                }
            }
        }
        finally
        {
            if (enumerator is IDisposable)
            {
                (enumerator as IDisposable).Dispose();
            }
        }
        return num == num2;
    }

    /// <summary>
    /// Uses the identity of the last child of LayoutContext as a TabStopLayout. The node is left
    /// unchanged when that tab stop is absent or its justification is none or left. Align is called
    /// with the node's X, and the offset is then reduced by the full width for inside or by half
    /// the width for center. For example, Align returning 100 with a centered width of 40 gives an
    /// offset of 80.
    /// </summary>
    private void AlignParagraphLines()
    {
        if (LayoutContext.GetChildren().Count <= 0)
        {
            return;
        }
        TabStopLayout tabStopLayout = LayoutContext.GetChildren().GetChild(LayoutContext.GetChildren().Count - 1).GetWidget().Identity() as TabStopLayout;
        if (tabStopLayout == null || LayoutedNode == null)
        {
            return;
        }
        if (tabStopLayout.CurrentJustification() == CpuTier.none || tabStopLayout.CurrentJustification() == CpuTier.left)
        {
            return;
        }
        RectangleF rectangleF = LayoutedNode.GetBounds();
        float num = (float)tabStopLayout.Align(rectangleF.X, null);
        CpuTier cpuTier = tabStopLayout.CurrentJustification();
        switch (cpuTier)
        {
            case CpuTier.center:
                num -= rectangleF.Width / 2f;
                break;
            case CpuTier.left:
            case CpuTier.inside:
                num -= rectangleF.Width;
                break;
        }
        // Only a positive offset is applied, so the node never moves left; the bounds are written
        // back even when unchanged.
        if (num > 0f)
        {
            rectangleF.X += num;
        }
        LayoutedNode.SetBounds(rectangleF);
    }
}
