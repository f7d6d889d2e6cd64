/*
 * Turns parsed property keywords into page setup, floating-frame and shape settings on the
 * document being built. ApplyPageSetup copies values from layout onto the current section's page
 * setup, skipping margins that are absent or negative and page sizes that are not positive.
 * ApplyFrameProperty and ApplyShapeProperty each look a keyword up in a static keyword-to-index
 * table, filled on first use, and switch on the index to write to listState or to shape. The two
 * share isVerticalOriginFixed and isHorizontalOriginFixed, so an explicit origin keyword is not
 * overwritten by a later default one. hasPendingBreak gates every frame keyword, and
 * ApplyShapeProperty can turn that gate on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class ListFormatter : IDisposable
{
    /// <summary>
    /// Pushes the layout's page values into the current section, fetching it again through
    /// GetCurrentSection for each property rather than holding it in a local.
    /// </summary>
    private void ApplyPageSetup()
    {
        // Each margin follows the same rule: a missing value or a negative one leaves the
        // section's margin as it was, while zero is a valid value and is applied.
        float? num = layout.GetBottomMargin();
        if (num.HasValue && num.Value >= 0f)
        {
            MarginsF margins = GetCurrentSection().PageSetup.Margins;
            margins.Bottom = num.Value;
        }
        num = layout.GetLeftMargin();
        if (num.HasValue && num.Value >= 0f)
        {
            MarginsF margins2 = GetCurrentSection().PageSetup.Margins;
            margins2.Left = num.Value;
        }
        num = layout.GetRightMargin();
        if (num.HasValue && num.Value >= 0f)
        {
            MarginsF margins3 = GetCurrentSection().PageSetup.Margins;
            margins3.Right = num.Value;
        }
        num = layout.GetTopMargin();
        if (num.HasValue && num.Value >= 0f)
        {
            MarginsF margins4 = GetCurrentSection().PageSetup.Margins;
            margins4.Top = num.Value;
        }
        // The gutter follows the margin rule, so a gutter of -1 is skipped and a gutter of 0 is
        // written.
        float? num2 = layout.GetGutter();
        if (num2.HasValue && num2.Value >= 0f)
        {
            MarginsF margins5 = GetCurrentSection().PageSetup.Margins;
            margins5.Gutter = num2.Value;
        }
        // GutterAtTop has no guard, so it is always written, even when the gutter width itself was
        // skipped above.
        GetCurrentSection().PageSetup.GutterAtTop = layout.GutterAtTop;
        // Both sides must be positive, so a layout size of 612 by 0 leaves the section's existing
        // page size unchanged.
        if (layout.PageSize.Width > 0f && layout.PageSize.Height > 0f)
        {
            GetCurrentSection().PageSetup.PageSize = layout.PageSize;
        }
        // These four values are copied with no range check, so zero or negative distances from the
        // layout reach the page setup unchanged.
        GetCurrentSection().PageSetup.HeaderDistance = layout.HeaderDistance;
        GetCurrentSection().PageSetup.FooterDistance = layout.FooterDistance;
        GetCurrentSection().PageSetup.DefaultTabWidth = layout.DefaultTabWidth;
        GetCurrentSection().PageSetup.VerticalAlignment = layout.VerticalAlignment;
        // Orientation is only ever written as landscape, and only when the layout's own size is
        // wider than tall: 792 by 612 applies it, 612 by 792 does not, and a portrait layout never
        // changes the section's orientation here.
        if (layout.Orientation == PageOrientation.Landscape && layout.PageSize.Width > layout.PageSize.Height)
        {
            GetCurrentSection().PageSetup.Orientation = layout.Orientation;
        }
    }

    /// <summary>
    /// Applies one frame keyword and its value to listState, but only while hasPendingBreak is set.
    /// Numeric values are parsed per keyword with System.Convert, long.Parse or ParseTwipsToPoints.
    /// </summary>
    private void ApplyFrameProperty(string group, string keyword, string value)
    {
        // While no break is pending, every frame keyword is dropped, including the ones that would
        // set or clear the flag.
        if (!hasPendingBreak)
        {
            return;
        }
        if (keyword == null)
        {
            return;
        }
        // The table is built once, on the first call, mapping 36 keys to the indices 0 to 35 used
        // by the switch below; Dictionary.Add throws ArgumentException if two keys are equal.
        if (LookupTables.ahyl == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(36);
            dictionary.Add(BookmarkStart.b("", 2), 0);
            dictionary.Add(BookmarkStart.b("", 2), 1);
            dictionary.Add(BookmarkStart.b("", 2), 2);
            dictionary.Add(BookmarkStart.b("", 2), 3);
            dictionary.Add(BookmarkStart.b("", 2), 4);
            dictionary.Add(BookmarkStart.b("", 2), 5);
            dictionary.Add(BookmarkStart.b("", 2), 6);
            dictionary.Add(BookmarkStart.b("", 2), 7);
            dictionary.Add(BookmarkStart.b("", 2), 8);
            dictionary.Add(BookmarkStart.b("", 2), 9);
            dictionary.Add(BookmarkStart.b("", 2), 10);
            dictionary.Add(BookmarkStart.b("", 2), 11);
            dictionary.Add(BookmarkStart.b("", 2), 12);
            dictionary.Add(BookmarkStart.b("", 2), 13);
            dictionary.Add(BookmarkStart.b("", 2), 14);
            dictionary.Add(BookmarkStart.b("", 2), 15);
            dictionary.Add(BookmarkStart.b("", 2), 16);
            dictionary.Add(BookmarkStart.b("", 2), 17);
            dictionary.Add(BookmarkStart.b("", 2), 18);
            dictionary.Add(BookmarkStart.b("", 2), 19);
            dictionary.Add(BookmarkStart.b("", 2), 20);
            dictionary.Add(BookmarkStart.b("", 2), 21);
            dictionary.Add(BookmarkStart.b("", 2), 22);
            dictionary.Add(BookmarkStart.b("", 2), 23);
            dictionary.Add(BookmarkStart.b("", 2), 24);
            dictionary.Add(BookmarkStart.b("", 2), 25);
            dictionary.Add(BookmarkStart.b("", 2), 26);
            dictionary.Add(BookmarkStart.b("", 2), 27);
            dictionary.Add(BookmarkStart.b("", 2), 28);
            dictionary.Add(BookmarkStart.b("", 2), 29);
            dictionary.Add(BookmarkStart.b("", 2), 30);
            dictionary.Add(BookmarkStart.b("", 2), 31);
            dictionary.Add(BookmarkStart.b("", 2), 32);
            dictionary.Add(BookmarkStart.b("", 2), 33);
            dictionary.Add(BookmarkStart.b("", 2), 34);
            dictionary.Add(BookmarkStart.b("", 2), 35);
            LookupTables.ahyl = dictionary;
        }
        // A keyword missing from the table is ignored without error.
        if (!LookupTables.ahyl.TryGetValue(keyword, out int index))
        {
            return;
        }
        switch (index)
        {
            // Indices 0 and 1 end the pending state, so every later frame keyword is ignored until
            // hasPendingBreak is set again, for example by index 2 in ApplyShapeProperty.
            case 0:
                hasPendingBreak = false;
                break;
            case 1:
                hasPendingBreak = false;
                break;
            // The guard at the top already requires hasPendingBreak to be true, so this assignment
            // leaves it unchanged.
            case 2:
                hasPendingBreak = true;
                break;
            // Convert.ToSingle returns 0 for a null string and throws FormatException for text
            // that is not a number, parsing with the current culture.
            case 3:
                listState.SetHorizontalScale(System.Convert.ToSingle(value));
                break;
            case 4:
                listState.SetVerticalScale(System.Convert.ToSingle(value));
                break;
            // Sizes and distances all go through ParseTwipsToPoints, so they share its parsing and
            // unit handling.
            case 5:
                listState.SetHeight(ParseTwipsToPoints(value));
                break;
            case 6:
                listState.SetWidth(ParseTwipsToPoints(value));
                break;
            case 7:
                listState.DistanceTop = ParseTwipsToPoints(value);
                break;
            case 8:
                listState.DistanceBottom = ParseTwipsToPoints(value);
                break;
            case 9:
                listState.DistanceLeft = ParseTwipsToPoints(value);
                break;
            case 10:
                listState.DistanceRight = ParseTwipsToPoints(value);
                break;
            case 11:
                listState.LayoutFlags = System.Convert.ToInt32(value);
                break;
            case 12:
                listState.ZOrder = System.Convert.ToInt32(value);
                break;
            // Unlike the Convert calls, long.Parse throws ArgumentNullException when value is null
            // instead of yielding 0.
            case 13:
                listState.ShapeId = long.Parse(value);
                break;
            case 14:
                {
                    // Only the codes 1 to 5 are mapped; 0 or any other code leaves the previous
                    // wrapping style in place.
                    int num = System.Convert.ToInt32(value);
                    switch (num)
                    {
                        case 1:
                            listState.WrappingStyle = TextWrappingStyle.TopAndBottom;
                            break;
                        case 2:
                            listState.WrappingStyle = TextWrappingStyle.Square;
                            break;
                        case 3:
                            listState.WrappingStyle = TextWrappingStyle.InFrontOfText;
                            break;
                        case 4:
                            listState.WrappingStyle = TextWrappingStyle.Tight;
                            break;
                        case 5:
                            listState.WrappingStyle = TextWrappingStyle.Through;
                            break;
                    }
                    break;
                }
            case 15:
                {
                    // Codes 0 to 3 are mapped; any other number leaves WrappingType unchanged.
                    int num = System.Convert.ToInt32(value);
                    switch (num)
                    {
                        case 0:
                            listState.WrappingType = TextWrappingType.Both;
                            break;
                        case 1:
                            listState.WrappingType = TextWrappingType.Left;
                            break;
                        case 2:
                            listState.WrappingType = TextWrappingType.Right;
                            break;
                        case 3:
                            listState.WrappingType = TextWrappingType.Largest;
                            break;
                    }
                    break;
                }
            // Clears both fixed-origin flags so the next default-origin keyword can take effect
            // again.
            case 16:
                isVerticalOriginFixed = false;
                isHorizontalOriginFixed = false;
                break;
            case 17:
                // An explicit origin also sets the fixed flag, which blocks the default keyword at
                // index 20.
                listState.VerticalOrigin = VerticalOrigin.Paragraph;
                isVerticalOriginFixed = true;
                break;
            case 18:
                listState.VerticalOrigin = VerticalOrigin.Margin;
                isVerticalOriginFixed = true;
                break;
            case 19:
                listState.VerticalOrigin = VerticalOrigin.Page;
                isVerticalOriginFixed = true;
                break;
            case 20:
                // The default applies only when no explicit vertical origin was seen: Margin from
                // index 18 followed by this keyword stays Margin, while this keyword alone sets
                // Page.
                if (!isVerticalOriginFixed)
                {
                    listState.VerticalOrigin = VerticalOrigin.Page;
                }
                break;
            case 21:
                listState.HorizontalOrigin = HorizontalOrigin.Page;
                isHorizontalOriginFixed = true;
                break;
            case 22:
                listState.HorizontalOrigin = HorizontalOrigin.Margin;
                isHorizontalOriginFixed = true;
                break;
            case 23:
                listState.HorizontalOrigin = HorizontalOrigin.Column;
                isHorizontalOriginFixed = true;
                break;
            case 24:
                // Mirrors index 20 for the horizontal axis, guarded by isHorizontalOriginFixed.
                if (!isHorizontalOriginFixed)
                {
                    listState.HorizontalOrigin = HorizontalOrigin.Page;
                }
                break;
            case 25:
                listState.HorizontalPosition = ParseTwipsToPoints(value);
                break;
            case 26:
                listState.VerticalPosition = ParseTwipsToPoints(value);
                break;
            case 27:
                // A position already set, for example by index 25, is kept. Otherwise the value is
                // measured from the page's far edge: a value parsing to 700 on a page 612 wide
                // gives 88. Without a section or page setup the raw parsed value is stored.
                if (listState.HorizontalPosition != 0f)
                {
                    break;
                }
                if (GetCurrentSection() == null || GetCurrentSection().PageSetup == null)
                {
                    listState.HorizontalPosition = ParseTwipsToPoints(value);
                    break;
                }
                {
                    PictureOptions options = listState;
                    float num2 = ParseTwipsToPoints(value);
                    SizeF pageSize = GetCurrentSection().PageSetup.PageSize;
                    options.HorizontalPosition = num2 - pageSize.Width;
                    break;
                }
            case 28:
                // Same rule as index 27 for the vertical axis, subtracting the page height instead
                // of the width.
                if (listState.VerticalPosition != 0f)
                {
                    break;
                }
                if (GetCurrentSection() == null || GetCurrentSection().PageSetup == null)
                {
                    listState.VerticalPosition = ParseTwipsToPoints(value);
                    break;
                }
                {
                    PictureOptions options2 = listState;
                    float num2 = ParseTwipsToPoints(value);
                    SizeF pageSize = GetCurrentSection().PageSetup.PageSize;
                    options2.VerticalPosition = num2 - pageSize.Height;
                    break;
                }
            case 29:
                // Only exactly 1 locks the frame; 0, 2 or a null value, which Convert.ToInt32
                // turns into 0, unlock it.
                if (System.Convert.ToInt32(value) != 1)
                {
                    listState.IsLocked = false;
                }
                else
                {
                    listState.IsLocked = true;
                }
                break;
            // The alignment keywords take their meaning from the keyword alone and do not read
            // value.
            case 30:
                listState.VerticalAlignment = ShapeVerticalAlignment.Top;
                break;
            case 31:
                listState.VerticalAlignment = ShapeVerticalAlignment.Center;
                break;
            case 32:
                listState.VerticalAlignment = ShapeVerticalAlignment.Bottom;
                break;
            case 33:
                listState.AnchorIndex = System.Convert.ToInt32(value);
                break;
            case 34:
                // AllowOverlap is set to 1 whatever value holds.
                listState.AllowOverlap = 1;
                break;
            case 35:
                listState.LayoutInCell = System.Convert.ToInt32(value);
                break;
        }
    }

    /// <summary>
    /// Applies one shape keyword and its value to shape and to the reader's nesting state. Unlike
    /// ApplyFrameProperty it has no hasPendingBreak guard.
    /// </summary>
    private void ApplyShapeProperty(string group, string keyword, string value)
    {
        if (keyword == null)
        {
            return;
        }
        // Built once on first use with 26 keys mapping to the indices 0 to 25, stored separately
        // from the frame keyword table.
        if (LookupTables.ahym == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(26);
            dictionary.Add(BookmarkStart.b("", 1), 0);
            dictionary.Add(BookmarkStart.b("", 1), 1);
            dictionary.Add(BookmarkStart.b("", 1), 2);
            dictionary.Add(BookmarkStart.b("", 1), 3);
            dictionary.Add(BookmarkStart.b("", 1), 4);
            dictionary.Add(BookmarkStart.b("", 1), 5);
            dictionary.Add(BookmarkStart.b("", 1), 6);
            dictionary.Add(BookmarkStart.b("", 1), 7);
            dictionary.Add(BookmarkStart.b("", 1), 8);
            dictionary.Add(BookmarkStart.b("", 1), 9);
            dictionary.Add(BookmarkStart.b("", 1), 10);
            dictionary.Add(BookmarkStart.b("", 1), 11);
            dictionary.Add(BookmarkStart.b("", 1), 12);
            dictionary.Add(BookmarkStart.b("", 1), 13);
            dictionary.Add(BookmarkStart.b("", 1), 14);
            dictionary.Add(BookmarkStart.b("", 1), 15);
            dictionary.Add(BookmarkStart.b("", 1), 16);
            dictionary.Add(BookmarkStart.b("", 1), 17);
            dictionary.Add(BookmarkStart.b("", 1), 18);
            dictionary.Add(BookmarkStart.b("", 1), 19);
            dictionary.Add(BookmarkStart.b("", 1), 20);
            dictionary.Add(BookmarkStart.b("", 1), 21);
            dictionary.Add(BookmarkStart.b("", 1), 22);
            dictionary.Add(BookmarkStart.b("", 1), 23);
            dictionary.Add(BookmarkStart.b("", 1), 24);
            dictionary.Add(BookmarkStart.b("", 1), 25);
            LookupTables.ahym = dictionary;
        }
        // A keyword missing from the table is ignored without error.
        if (!LookupTables.ahym.TryGetValue(keyword, out int index))
        {
            return;
        }
        switch (index)
        {
            case 0:
                IsSuppressed = true;
                break;
            case 1:
                // Switches output into the shape's inner text box. The outer body, paragraph,
                // paragraph style map and bookmark flag each get one stack entry, so the outer
                // state can be put back when the text box ends.
                inBorder = true;
                innerTextBox = shape.InternerTextbox;
                bodyStack2.Push(currentBody);
                currentBody = innerTextBox.Body;
                paragraphStack.Push(currentParagraph);
                // The map is pushed before paragraphContexts.Clear, so the saved entry comes from
                // the outer contexts and not from the emptied ones.
                savedStyleStack.Push(CloneStyleMap(paragraphContexts));
                paragraphContexts.Clear();
                currentParagraph = null;
                flagStack.Push(hasBookmarks);
                hasBookmarks = false;
                break;
            case 2:
                // Setting this flag is what lets later keywords through the guard in
                // ApplyFrameProperty.
                hasPendingBreak = true;
                break;
            case 3:
                {
                    // Codes 1 to 5 map as in ApplyFrameProperty; other codes keep the shape's
                    // current wrapping style.
                    int num = System.Convert.ToInt32(value);
                    switch (num)
                    {
                        case 1:
                            shape.TextWrappingStyle = TextWrappingStyle.TopAndBottom;
                            break;
                        case 2:
                            shape.TextWrappingStyle = TextWrappingStyle.Square;
                            break;
                        case 3:
                            shape.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                            break;
                        case 4:
                            shape.TextWrappingStyle = TextWrappingStyle.Tight;
                            break;
                        case 5:
                            shape.TextWrappingStyle = TextWrappingStyle.Through;
                            break;
                    }
                    break;
                }
            case 4:
                {
                    int num = System.Convert.ToInt32(value);
                    switch (num)
                    {
                        case 0:
                            shape.TextWrappingType = TextWrappingType.Both;
                            break;
                        case 1:
                            shape.TextWrappingType = TextWrappingType.Left;
                            break;
                        case 2:
                            shape.TextWrappingType = TextWrappingType.Right;
                            break;
                        case 3:
                            shape.TextWrappingType = TextWrappingType.Largest;
                            break;
                    }
                    break;
                }
            case 5:
                // Clears both fixed-origin flags, which are the same fields used by
                // ApplyFrameProperty.
                isVerticalOriginFixed = false;
                isHorizontalOriginFixed = false;
                break;
            case 6:
                // int.Parse throws on null or non-numeric text; any non-zero number marks the
                // shape as a header auto shape.
                shape.IsHeaderAutoShape = int.Parse(value) != 0;
                break;
            case 7:
                // An explicit origin sets the fixed flag so the default keyword at index 10 cannot
                // override it.
                shape.VerticalOrigin = VerticalOrigin.Paragraph;
                isVerticalOriginFixed = true;
                break;
            case 8:
                shape.VerticalOrigin = VerticalOrigin.Margin;
                isVerticalOriginFixed = true;
                break;
            case 9:
                shape.VerticalOrigin = VerticalOrigin.Page;
                isVerticalOriginFixed = true;
                break;
            case 10:
                // The default applies only if no explicit vertical origin was seen since the flags
                // were last reset.
                if (!isVerticalOriginFixed)
                {
                    shape.VerticalOrigin = VerticalOrigin.Page;
                }
                break;
            case 11:
                shape.HorizontalOrigin = HorizontalOrigin.Page;
                isHorizontalOriginFixed = true;
                break;
            case 12:
                shape.HorizontalOrigin = HorizontalOrigin.Margin;
                isHorizontalOriginFixed = true;
                break;
            case 13:
                shape.HorizontalOrigin = HorizontalOrigin.Column;
                isHorizontalOriginFixed = true;
                break;
            case 14:
                if (!isHorizontalOriginFixed)
                {
                    shape.HorizontalOrigin = HorizontalOrigin.Page;
                }
                break;
            case 15:
                shape.Left = (double)ParseTwipsToPoints(value);
                break;
            case 16:
                shape.Top = (double)ParseTwipsToPoints(value);
                break;
            case 17:
                // The value is the right edge, so width is that edge minus Left: Left 72 and a
                // right edge of 216 give a width of 144. This depends on Left already being set,
                // otherwise the subtraction uses whatever Left held before.
                shape.Width = ParseTwipsToPoints(value) - shape.Left;
                break;
            case 18:
                // Same as width: the bottom edge minus Top, so Top must already be set.
                shape.Height = ParseTwipsToPoints(value) - shape.Top;
                break;
            case 19:
                // The behind-text value is only used for shapes wrapped in front of text; for any
                // other wrapping style it is ignored, and only exactly 1 sets BehindText.
                if (shape.TextWrappingStyle != TextWrappingStyle.InFrontOfText)
                {
                    break;
                }
                if (System.Convert.ToInt32(value) != 1)
                {
                    shape.BehindText = false;
                }
                else
                {
                    shape.BehindText = true;
                }
                break;
            case 20:
                // Alignment comes from the keyword alone; value is not read.
                shape.VerticalAlignment = ShapeVerticalAlignment.Top;
                break;
            case 21:
                shape.VerticalAlignment = ShapeVerticalAlignment.Center;
                break;
            case 22:
                shape.VerticalAlignment = ShapeVerticalAlignment.Bottom;
                break;
            case 23:
                hasPendingLayout = true;
                break;
            case 24:
                // Sets inStyle and clears hasPendingLayout, which index 23 sets.
                inStyle = true;
                hasPendingLayout = false;
                break;
            case 25:
                // Swaps the top entry of bookmarkNames3 for the literal "___PAGENO___", then
                // clears both flags and empties the alternative and caption texts.
                bookmarkNames3.Pop();
                bookmarkNames3.Push("___PAGENO___");
                inStyle = false;
                hasPendingLayout = false;
                altText = string.Empty;
                captionText = string.Empty;
                break;
        }
    }
}
