/*
 * Turns shape and text-box property name/value pairs into layout settings on the reader's current
 * image layout or current shape. Both methods look the name (A_1) up in a table of indices that is
 * built once and kept on StyleTables, ignore null or unknown names, and branch on the index; A_2
 * carries the value text and A_0 is not read. ApplyFloatingProperty acts only while hasPendingBody
 * is set, and ApplyTextBoxProperty can set that flag. ApplyTextBoxProperty writes to currentShape
 * and can send later content into a new text box by pushing the current body, paragraph and escape
 * flag onto stacks. Both methods share verticalPositionSet and horizontalPositionSet, so an
 * explicit origin takes precedence over a fallback one.
 */
using System;
using System.Collections.Generic;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class RtfDocumentReader : IDisposable
{
    /// <summary>
    /// Writes one property to imageLayout. A null name, a name missing from the table, or a cleared
    /// hasPendingBody makes the call do nothing.
    /// </summary>
    private void ApplyFloatingProperty(string A_0, string A_1, string A_2)
    {
        // The gate is checked before any lookup, so while hasPendingBody is false every property
        // is dropped, including those that would change the flag itself.
        if (!this.hasPendingBody)
        {
            return;
        }
        if (A_1 == null)
        {
            return;
        }
        // The table is created on the first call that gets this far and stored on StyleTables, so
        // every later call, on any reader, reuses the same instance.
        if (StyleTables.FloatingPropertyKeys == null)
        {
            Dictionary<string, int> keys = new Dictionary<string, int>(32)
            {
                { "", 0 },
                { "", 1 },
                { "", 2 },
                { "", 3 },
                { "", 4 },
                { "", 5 },
                { "", 6 },
                { "", 7 },
                { "", 8 },
                { "", 9 },
                { "", 10 },
                { "", 11 },
                { "", 12 },
                { "", 13 },
                { "", 14 },
                { "", 15 },
                { "", 16 },
                { "", 17 },
                { "", 18 },
                { "", 19 },
                { "", 20 },
                { "", 21 },
                { "", 22 },
                { "", 23 },
                { "", 24 },
                { "", 25 },
                { "", 26 },
                { "", 27 },
                { "", 28 },
                { "", 29 },
                { "", 30 },
                { "", 31 }
            };
            StyleTables.FloatingPropertyKeys = keys;
        }
        int value;
        // TryGetValue keeps unknown names from throwing, so unrecognised properties are skipped
        // without error.
        if (!StyleTables.FloatingPropertyKeys.TryGetValue(A_1, out value))
        {
            return;
        }
        switch (value)
        {
            // Indices 0 and 1 both clear the gate, so floating properties that follow are ignored
            // until hasPendingBody is set again, for example by ApplyTextBoxProperty index 2.
            case 0:
                this.hasPendingBody = false;
                return;
            case 1:
                this.hasPendingBody = false;
                return;
            case 2:
                this.hasPendingBody = true;
                return;
            case 3:
                // Height and width are converted straight from the value text with
                // Convert.ToSingle, while top and left below go through TwipsStringToPoints, so
                // the two pairs are read in different units. Convert.ToSingle returns 0 for a null
                // string and throws FormatException for non-numeric text.
                this.imageLayout.SetHeight(Convert.ToSingle(A_2));
                return;
            case 4:
                this.imageLayout.SetWidth(Convert.ToSingle(A_2));
                return;
            case 5:
                // Top and left positions are converted by TwipsStringToPoints before they are
                // stored.
                this.imageLayout.SetTop(this.TwipsStringToPoints(A_2));
                return;
            case 6:
                this.imageLayout.SetLeft(this.TwipsStringToPoints(A_2));
                return;
            case 7:
                this.imageLayout.ZOrder = Convert.ToInt32(A_2);
                if (this.GetCurrentSection() == null || this.GetCurrentSection().PageSetup == null)
                {
                    return;
                }
                if (this.imageLayout.GetTop() != 0f)
                {
                    return;
                }
                if (Convert.ToInt32(A_2) > this.GetCurrentSection().PageSetup.PageSize.Width)
                {
                    this.imageLayout.SetTop(this.GetCurrentSection().PageSetup.PageSize.Width);
                }
                return;
            case 8:
                this.imageLayout.ShapeId = Convert.ToInt32(A_2);
                if (this.GetCurrentSection() == null || this.GetCurrentSection().PageSetup == null)
                {
                    return;
                }
                if (this.imageLayout.GetLeft() != 0f)
                {
                    return;
                }
                if (Convert.ToInt32(A_2) > this.GetCurrentSection().PageSetup.PageSize.Height)
                {
                    this.imageLayout.SetLeft(this.GetCurrentSection().PageSetup.PageSize.Height);
                }
                return;
            case 9:
                // long.Parse throws for null or non-numeric text. A 64-bit parse keeps large flag
                // values intact.
                this.imageLayout.Flags = long.Parse(A_2);
                return;
            case 10:
                // Codes 1 to 5 map to a wrapping style; for example, 2 gives Square. Any other
                // integer returns without changing the style already set.
                switch (Convert.ToInt32(A_2))
                {
                    case 1:
                        this.imageLayout.WrappingStyle = TextWrappingStyle.TopAndBottom;
                        return;
                    case 2:
                        this.imageLayout.WrappingStyle = TextWrappingStyle.Square;
                        return;
                    case 3:
                        this.imageLayout.WrappingStyle = TextWrappingStyle.InFrontOfText;
                        return;
                    case 4:
                        this.imageLayout.WrappingStyle = TextWrappingStyle.Tight;
                        return;
                    case 5:
                        this.imageLayout.WrappingStyle = TextWrappingStyle.Through;
                        return;
                }
                return;
            case 11:
                // Codes 0 to 3 choose which sides text wraps on; for example, 3 gives Largest.
                // Other values leave WrappingType as it was.
                switch (Convert.ToInt32(A_2))
                {
                    case 0:
                        this.imageLayout.WrappingType = TextWrappingType.Both;
                        return;
                    case 1:
                        this.imageLayout.WrappingType = TextWrappingType.Left;
                        return;
                    case 2:
                        this.imageLayout.WrappingType = TextWrappingType.Right;
                        return;
                    case 3:
                        this.imageLayout.WrappingType = TextWrappingType.Largest;
                        return;
                }
                return;
            case 12:
                // Clears both "origin chosen" flags, so the fallback indices 16 and 20 can apply
                // Page again for the next shape.
                this.verticalPositionSet = false;
                this.horizontalPositionSet = false;
                return;
            case 13:
                // Each explicit vertical origin also raises verticalPositionSet, which stops the
                // fallback at index 16 from overwriting it.
                this.imageLayout.VerticalRelativeTo = VerticalOrigin.Paragraph;
                this.verticalPositionSet = true;
                return;
            case 14:
                this.imageLayout.VerticalRelativeTo = VerticalOrigin.Margin;
                this.verticalPositionSet = true;
                return;
            case 15:
                this.imageLayout.VerticalRelativeTo = VerticalOrigin.Page;
                this.verticalPositionSet = true;
                return;
            case 16:
                // Fallback origin: Page is used only when no explicit vertical origin has been
                // seen since the last reset. For example, index 14 followed by 16 leaves the
                // origin at Margin.
                if (this.verticalPositionSet)
                {
                    return;
                }
                this.imageLayout.VerticalRelativeTo = VerticalOrigin.Page;
                return;
            case 17:
                this.imageLayout.HorizontalRelativeTo = HorizontalOrigin.Page;
                this.horizontalPositionSet = true;
                return;
            case 18:
                this.imageLayout.HorizontalRelativeTo = HorizontalOrigin.Margin;
                this.horizontalPositionSet = true;
                return;
            case 19:
                this.imageLayout.HorizontalRelativeTo = HorizontalOrigin.Column;
                this.horizontalPositionSet = true;
                return;
            case 20:
                // Same rule for the horizontal axis: Page is set only when none of indices 17 to
                // 19 has run since the last reset.
                if (this.horizontalPositionSet)
                {
                    return;
                }
                this.imageLayout.HorizontalRelativeTo = HorizontalOrigin.Page;
                return;
            case 21:
                // Wrap distances are stored in converted units; indices 23 and 24 read these
                // fields and act only while they are still 0.
                this.imageLayout.DistanceTop = this.TwipsStringToPoints(A_2);
                return;
            case 22:
                this.imageLayout.DistanceLeft = this.TwipsStringToPoints(A_2);
                return;
            case 23:
                if (this.imageLayout.DistanceTop != 0f)
                {
                    return;
                }
                if (this.GetCurrentSection() != null && this.GetCurrentSection().PageSetup != null)
                {
                    this.imageLayout.DistanceTop = this.TwipsStringToPoints(A_2) - this.GetCurrentSection().PageSetup.PageSize.Width;
                    return;
                }
                this.imageLayout.DistanceTop = this.TwipsStringToPoints(A_2);
                return;
            case 24:
                if (this.imageLayout.DistanceLeft != 0f)
                {
                    return;
                }
                if (this.GetCurrentSection() != null && this.GetCurrentSection().PageSetup != null)
                {
                    this.imageLayout.DistanceLeft = this.TwipsStringToPoints(A_2) - this.GetCurrentSection().PageSetup.PageSize.Height;
                    return;
                }
                this.imageLayout.DistanceLeft = this.TwipsStringToPoints(A_2);
                return;
            case 25:
                // Only the integer 1 makes the layout sit behind text; 0 or any other number sets
                // it to false.
                this.imageLayout.IsBehindText = Convert.ToInt32(A_2) == 1;
                return;
            case 26:
                this.imageLayout.VerticalAlignment = ShapeVerticalAlignment.Top;
                return;
            case 27:
                this.imageLayout.VerticalAlignment = ShapeVerticalAlignment.Center;
                return;
            case 28:
                this.imageLayout.VerticalAlignment = ShapeVerticalAlignment.Bottom;
                return;
            case 29:
                // ScaleX takes the parsed integer as given, with no conversion step.
                this.imageLayout.ScaleX = Convert.ToInt32(A_2);
                return;
            case 30:
                this.imageLayout.ScaleY = 1;
                return;
            case 31:
                // GroupId takes the parsed integer value, and Convert.ToInt32 gives 0 for a null
                // string.
                this.imageLayout.GroupId = Convert.ToInt32(A_2);
                return;
        }
    }

    /// <summary>
    /// Writes one property to currentShape, or starts a text box for it. Unlike
    /// ApplyFloatingProperty, it does not check hasPendingBody, so it runs whenever the name is
    /// known.
    /// </summary>
    private void ApplyTextBoxProperty(string A_0, string A_1, string A_2)
    {
        if (A_1 == null)
        {
            return;
        }
        // Built on first use and shared through StyleTables in the same way as the
        // floating-property table.
        if (StyleTables.TextBoxPropertyKeys == null)
        {
            Dictionary<string, int> keys = new Dictionary<string, int>(26)
            {
                { "", 0 },
                { "", 1 },
                { "", 2 },
                { "", 3 },
                { "", 4 },
                { "", 5 },
                { "", 6 },
                { "", 7 },
                { "", 8 },
                { "", 9 },
                { "", 10 },
                { "", 11 },
                { "", 12 },
                { "", 13 },
                { "", 14 },
                { "", 15 },
                { "", 16 },
                { "", 17 },
                { "", 18 },
                { "", 19 },
                { "", 20 },
                { "", 21 },
                { "", 22 },
                { "", 23 },
                { "", 24 },
                { "", 25 }
            };
            StyleTables.TextBoxPropertyKeys = keys;
        }
        int value;
        if (!StyleTables.TextBoxPropertyKeys.TryGetValue(A_1, out value))
        {
            return;
        }
        switch (value)
        {
            case 0:
                // Only raises forceVisible; what the flag does is decided outside this method.
                this.forceVisible = true;
                return;
            case 1:
                // Starts a text box: the new TextBox is attached to the current shape, and from
                // then on currentBody points at its body, so later content lands inside it.
                this.isInFootnote = true;
                this.textBox = new TextBox(this.document);
                // float.MaxValue marks an internal margin the shape never received, so only
                // margins that were given override the text box's own defaults. For example, with
                // only top set to 3, only InternalMargin.Top changes.
                if (this.currentShape.GetInternalMarginTop() != float.MaxValue)
                {
                    this.textBox.Format.InternalMargin.Top = this.currentShape.GetInternalMarginTop();
                }
                if (this.currentShape.GetInternalMarginRight() != float.MaxValue)
                {
                    this.textBox.Format.InternalMargin.Right = this.currentShape.GetInternalMarginRight();
                }
                if (this.currentShape.GetInternalMarginBottom() != float.MaxValue)
                {
                    this.textBox.Format.InternalMargin.Bottom = this.currentShape.GetInternalMarginBottom();
                }
                if (this.currentShape.GetInternalMarginLeft() != float.MaxValue)
                {
                    this.textBox.Format.InternalMargin.Left = this.currentShape.GetInternalMarginLeft();
                }
                this.currentShape.TextBoxes().Add(this.textBox);
                // The enclosing body, paragraph and escape flag are pushed before being replaced,
                // which keeps the outer values on the stacks. currentParagraph is then nulled so
                // no paragraph from outside the box is reused inside it.
                this.SectionBodyStack.Push(this.currentBody);
                this.currentBody = this.textBox.Body;
                this.ParagraphStack.Push(this.currentParagraph);
                this.currentParagraph = null;
                this.BoolFlagStack.Push(this.hasEscape);
                this.hasEscape = false;
                return;
            case 2:
                // Opens the gate that ApplyFloatingProperty checks, so floating properties that
                // follow are applied.
                this.hasPendingBody = true;
                return;
            case 3:
                // Same code-to-style mapping as the floating path, written to the shape. Codes
                // outside 1 to 5 leave the style unchanged.
                switch (Convert.ToInt32(A_2))
                {
                    case 1:
                        this.currentShape.SetTextWrappingStyle(TextWrappingStyle.TopAndBottom);
                        return;
                    case 2:
                        this.currentShape.SetTextWrappingStyle(TextWrappingStyle.Square);
                        return;
                    case 3:
                        this.currentShape.SetTextWrappingStyle(TextWrappingStyle.InFrontOfText);
                        return;
                    case 4:
                        this.currentShape.SetTextWrappingStyle(TextWrappingStyle.Tight);
                        return;
                    case 5:
                        this.currentShape.SetTextWrappingStyle(TextWrappingStyle.Through);
                        return;
                }
                return;
            case 4:
                switch (Convert.ToInt32(A_2))
                {
                    case 0:
                        this.currentShape.SetTextWrappingType(TextWrappingType.Both);
                        return;
                    case 1:
                        this.currentShape.SetTextWrappingType(TextWrappingType.Left);
                        return;
                    case 2:
                        this.currentShape.SetTextWrappingType(TextWrappingType.Right);
                        return;
                    case 3:
                        this.currentShape.SetTextWrappingType(TextWrappingType.Largest);
                        return;
                }
                return;
            case 5:
                // Clears the shared origin flags; these are the same fields the floating path
                // uses, so a reset here also affects its fallbacks.
                this.verticalPositionSet = false;
                this.horizontalPositionSet = false;
                return;
            case 6:
                // int.Parse throws for null or non-numeric text; any non-zero integer marks the
                // shape as grouped.
                this.currentShape.IsGrouped(int.Parse(A_2) != 0);
                return;
            case 7:
                // Indices 7 to 9 set an explicit vertical origin and raise verticalPositionSet,
                // which stops the fallback at index 10.
                this.currentShape.SetRelativeVerticalPosition(WelriTec.Fields.Shape.RelativeVerticalPosition.Paragraph);
                this.verticalPositionSet = true;
                return;
            case 8:
                this.currentShape.SetRelativeVerticalPosition(WelriTec.Fields.Shape.RelativeVerticalPosition.Margin);
                this.verticalPositionSet = true;
                return;
            case 9:
                this.currentShape.SetRelativeVerticalPosition(WelriTec.Fields.Shape.RelativeVerticalPosition.Page);
                this.verticalPositionSet = true;
                return;
            case 10:
                // Page is applied only when no explicit vertical origin has been set since the
                // last reset at index 5 or at floating index 12.
                if (this.verticalPositionSet)
                {
                    return;
                }
                this.currentShape.SetRelativeVerticalPosition(WelriTec.Fields.Shape.RelativeVerticalPosition.Page);
                return;
            case 11:
                this.currentShape.SetRelativeHorizontalPosition(WelriTec.Fields.Shape.RelativeHorizontalPosition.Page);
                this.horizontalPositionSet = true;
                return;
            case 12:
                this.currentShape.SetRelativeHorizontalPosition(WelriTec.Fields.Shape.RelativeHorizontalPosition.Margin);
                this.horizontalPositionSet = true;
                return;
            case 13:
                this.currentShape.SetRelativeHorizontalPosition(WelriTec.Fields.Shape.RelativeHorizontalPosition.Column);
                this.horizontalPositionSet = true;
                return;
            case 14:
                if (this.horizontalPositionSet)
                {
                    return;
                }
                this.currentShape.SetRelativeHorizontalPosition(WelriTec.Fields.Shape.RelativeHorizontalPosition.Page);
                return;
            case 15:
                // Width and height pass through TwipsStringToPoints and are widened to double,
                // which is what the shape setters take.
                this.currentShape.SetWidth((double)this.TwipsStringToPoints(A_2));
                return;
            case 16:
                this.currentShape.SetHeight((double)this.TwipsStringToPoints(A_2));
                return;
            case 17:
                // Positions are stored relative to the group's origin. For example, a converted
                // value of 100 with a group left of 30 gives a horizontal position of 70.
                this.currentShape.SetHorizontalPosition(this.TwipsStringToPoints(A_2) - this.currentShape.GetGroupLeft());
                return;
            case 18:
                this.currentShape.SetVerticalPosition(this.TwipsStringToPoints(A_2) - this.currentShape.GetGroupTop());
                return;
            case 19:
                // Depends on order: the behind-text value is used only if the wrapping style is
                // already InFrontOfText, so if this arrives before the style it is dropped.
                if (this.currentShape.GetTextWrappingStyle() != TextWrappingStyle.InFrontOfText)
                {
                    return;
                }
                this.currentShape.SetIsBehindText(Convert.ToInt32(A_2) == 1);
                return;
            case 20:
                this.currentShape.SetVerticalAlignment(WelriTec.Fields.Shape.VerticalAlignment.Top);
                return;
            case 21:
                this.currentShape.SetVerticalAlignment(WelriTec.Fields.Shape.VerticalAlignment.Center);
                return;
            case 22:
                this.currentShape.SetVerticalAlignment(WelriTec.Fields.Shape.VerticalAlignment.Bottom);
                return;
            case 23:
                // Header and footer are kept mutually exclusive: entering a footer clears the
                // header flag, and index 25 clears both.
                this.isInHeader = true;
                return;
            case 24:
                this.isInFooter = true;
                this.isInHeader = false;
                return;
            case 25:
                // Replaces the top bookmark name with an empty string, then resets the header and
                // footer flags and the current font and style names.
                this.BookmarkNameStack.Pop();
                this.BookmarkNameStack.Push("");
                this.isInFooter = false;
                this.isInHeader = false;
                this.CurrentFontName = string.Empty;
                this.CurrentStyleName = string.Empty;
                return;
        }
    }
}
