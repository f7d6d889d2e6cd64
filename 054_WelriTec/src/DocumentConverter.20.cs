/*
 * Applies shape keywords to the shape being converted and to the converter's parsing state.
 * ApplyShapeAttribute turns the keyword into a case number through a lookup table built on first
 * use. A switch then sets wrap style, wrap side, origins, position, size or alignment on
 * currentShape, or sets skip, anchor, style and lock flags. Several cases depend on earlier ones:
 * Width and Height use the Left and Top already set, the origin fallbacks honor flags that case 5
 * clears, and the behind-text value is read only once the wrap style is known.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentConverter
{
    /// <summary>
    /// Built once and shared by every converter instance; maps each keyword string to a case number
    /// in the switch below.
    /// </summary>
    private static Dictionary<string, int> shapeKeywordIndices;

    private void ApplyShapeAttribute(string destination, string keyword, string parameter)
    {
        if (keyword == null)
        {
            return;
        }

        // The table is filled on the first call only; its 26 entries map to case numbers 0 through
        // 25.
        if (shapeKeywordIndices == null)
        {
            Dictionary<string, int> indices = new Dictionary<string, int>(26);
            indices.Add(BookmarkStart.b("", 3), 0);
            indices.Add(BookmarkStart.b("", 3), 1);
            indices.Add(BookmarkStart.b("", 3), 2);
            indices.Add(BookmarkStart.b("", 3), 3);
            indices.Add(BookmarkStart.b("", 3), 4);
            indices.Add(BookmarkStart.b("", 3), 5);
            indices.Add(BookmarkStart.b("", 3), 6);
            indices.Add(BookmarkStart.b("", 3), 7);
            indices.Add(BookmarkStart.b("", 3), 8);
            indices.Add(BookmarkStart.b("", 3), 9);
            indices.Add(BookmarkStart.b("", 3), 10);
            indices.Add(BookmarkStart.b("", 3), 11);
            indices.Add(BookmarkStart.b("", 3), 12);
            indices.Add(BookmarkStart.b("", 3), 13);
            indices.Add(BookmarkStart.b("", 3), 14);
            indices.Add(BookmarkStart.b("", 3), 15);
            indices.Add(BookmarkStart.b("", 3), 16);
            indices.Add(BookmarkStart.b("", 3), 17);
            indices.Add(BookmarkStart.b("", 3), 18);
            indices.Add(BookmarkStart.b("", 3), 19);
            indices.Add(BookmarkStart.b("", 3), 20);
            indices.Add(BookmarkStart.b("", 3), 21);
            indices.Add(BookmarkStart.b("", 3), 22);
            indices.Add(BookmarkStart.b("", 3), 23);
            indices.Add(BookmarkStart.b("", 3), 24);
            indices.Add(BookmarkStart.b("", 3), 25);
            shapeKeywordIndices = indices;
        }

        int index;
        // A keyword not in the table leaves the shape and all converter state unchanged.
        if (!shapeKeywordIndices.TryGetValue(keyword, out index))
        {
            return;
        }

        switch (index)
        {
            case 0:
                IsSkipping = true;
                break;
            case 1:
                // The outer body, paragraph, a copy of the color table and the pending-paragraph
                // flag are pushed onto stacks rather than discarded. Text parsed afterward lands
                // in the text box body, with an empty color table and no current paragraph.
                isInTextbox = true;
                innerTextBox = currentShape.InternerTextbox;
                BodyContextStack.Push(currentBody);
                currentBody = innerTextBox.Body;
                ParagraphStack.Push(currentParagraph);
                ColorTableStack.Push(CloneLevelMap(ColorTable));
                ColorTable.Clear();
                currentParagraph = null;
                FlagStack.Push(hasPendingParagraph);
                hasPendingParagraph = false;
                break;
            case 2:
                hasDeferredAnchor = true;
                break;
            case 3:
                // Convert.ToInt32 turns a null parameter into 0, which matches none of these
                // cases, so the wrap style is kept; values outside 1 to 5 are likewise ignored.
                switch (Convert.ToInt32(parameter))
                {
                    case 1:
                        currentShape.TextWrappingStyle = TextWrappingStyle.TopAndBottom;
                        break;
                    case 2:
                        currentShape.TextWrappingStyle = TextWrappingStyle.Square;
                        break;
                    case 3:
                        currentShape.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                        break;
                    case 4:
                        currentShape.TextWrappingStyle = TextWrappingStyle.Tight;
                        break;
                    case 5:
                        currentShape.TextWrappingStyle = TextWrappingStyle.Through;
                        break;
                }
                break;
            case 4:
                // Here 0 selects Both, so a null parameter also selects Both; values above 3
                // change nothing.
                switch (Convert.ToInt32(parameter))
                {
                    case 0:
                        currentShape.TextWrappingType = TextWrappingType.Both;
                        break;
                    case 1:
                        currentShape.TextWrappingType = TextWrappingType.Left;
                        break;
                    case 2:
                        currentShape.TextWrappingType = TextWrappingType.Right;
                        break;
                    case 3:
                        currentShape.TextWrappingType = TextWrappingType.Largest;
                        break;
                }
                break;
            case 5:
                // Clearing both flags starts a fresh origin decision, so cases 10 and 14 can apply
                // their Page fallback again.
                verticalOriginChanged = false;
                horizontalOriginChanged = false;
                break;
            case 6:
                // int.Parse throws on a null or non-numeric parameter; any nonzero number sets the
                // flag.
                currentShape.IsHeaderAutoShape = int.Parse(parameter) != 0;
                break;
            case 7:
                currentShape.VerticalOrigin = VerticalOrigin.Paragraph;
                verticalOriginChanged = true;
                break;
            case 8:
                currentShape.VerticalOrigin = VerticalOrigin.Margin;
                verticalOriginChanged = true;
                break;
            case 9:
                currentShape.VerticalOrigin = VerticalOrigin.Page;
                verticalOriginChanged = true;
                break;
            case 10:
                // Page is only a fallback: if case 7, 8 or 9 has chosen an origin since the last
                // reset, that choice is kept.
                if (!verticalOriginChanged)
                {
                    currentShape.VerticalOrigin = VerticalOrigin.Page;
                }
                break;
            case 11:
                currentShape.HorizontalOrigin = HorizontalOrigin.Page;
                horizontalOriginChanged = true;
                break;
            case 12:
                currentShape.HorizontalOrigin = HorizontalOrigin.Margin;
                horizontalOriginChanged = true;
                break;
            case 13:
                currentShape.HorizontalOrigin = HorizontalOrigin.Column;
                horizontalOriginChanged = true;
                break;
            case 14:
                // Same fallback rule for the horizontal origin, guarded by cases 11 to 13.
                if (!horizontalOriginChanged)
                {
                    currentShape.HorizontalOrigin = HorizontalOrigin.Page;
                }
                break;
            case 15:
                currentShape.Left = (double)ParseTwips(parameter);
                break;
            case 16:
                currentShape.Top = (double)ParseTwips(parameter);
                break;
            case 17:
                // The parameter is an end coordinate, so width is its distance from Left. With
                // Left at 100 and ParseTwips returning 350, Width becomes 250. Left must be set
                // first, or the subtraction uses its earlier value.
                currentShape.Width = ParseTwips(parameter) - currentShape.Left;
                break;
            case 18:
                // Height is derived the same way from Top, which must be set first.
                currentShape.Height = ParseTwips(parameter) - currentShape.Top;
                break;
            case 19:
                // BehindText is read only when the wrap style is already InFrontOfText, so it
                // depends on case 3 with parameter 3 arriving earlier; only the value 1 sets it
                // true.
                if (currentShape.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
                {
                    currentShape.BehindText = Convert.ToInt32(parameter) == 1;
                }
                break;
            case 20:
                currentShape.VerticalAlignment = ShapeVerticalAlignment.Top;
                break;
            case 21:
                currentShape.VerticalAlignment = ShapeVerticalAlignment.Center;
                break;
            case 22:
                currentShape.VerticalAlignment = ShapeVerticalAlignment.Bottom;
                break;
            case 23:
                isPendingStyle = true;
                break;
            case 24:
                // Locking also cancels any pending style set by case 23.
                isLocked = true;
                isPendingStyle = false;
                break;
            case 25:
                // The top of ShapeNameStack is replaced rather than pushed over, so the stack
                // depth stays the same. The lock flag, pending style, text and destination are
                // cleared together.
                ShapeNameStack.Pop();
                ShapeNameStack.Push(BookmarkStart.b("", 3));
                isLocked = false;
                isPendingStyle = false;
                PendingText = string.Empty;
                PendingDestination = string.Empty;
                break;
        }
    }
}
