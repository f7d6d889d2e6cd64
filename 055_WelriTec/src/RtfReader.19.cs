/*
 * Maps shape and text-box property names to reader state and to settings on the current picture or
 * shape object. Each method builds its name-to-index table once, on the first call that finds it
 * null, and keeps it on spr᬴ for later calls. A name missing from a table is ignored. The shape
 * method does nothing unless hasPendingBreak is true, and both methods share the
 * verticalPositionSet and horizontalPositionSet flags that decide whether a default origin may
 * still be applied.
 */
using System;
using System.Collections.Generic;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class RtfReader : IDisposable
{
    /// <summary>
    /// Writes one shape property into PictureTarget or into reader flags. The name picks a case and
    /// the value is parsed as that case needs. Because of the gate below, cases 0 and 1 stop all
    /// later calls from having any effect until hasPendingBreak is set true again, for example by
    /// case 2 of ApplyTextBoxProperty.
    /// </summary>
    private void ApplyShapeProperty(string context, string name, string value)
    {
        // The whole method is skipped while hasPendingBreak is false.
        if (!hasPendingBreak)
            return;
        if (name == null)
            return;
        // The table is built on the first call that finds spr᬴.jts null and is reused after that.
        // The indices match the case labels of the switch below, so a key and its case must change
        // together.
        if (spr᬴.jts == null)
        {
            Dictionary<string, int> shapeKeys = new Dictionary<string, int>(36);
            shapeKeys.Add("00", 0);
            shapeKeys.Add("10", 1);
            shapeKeys.Add("01", 2);
            shapeKeys.Add("21", 3);
            shapeKeys.Add("20", 4);
            shapeKeys.Add("00u", 5);
            shapeKeys.Add("002", 6);
            shapeKeys.Add("220", 7);
            shapeKeys.Add("000r", 8);
            shapeKeys.Add("01u", 9);
            shapeKeys.Add("110", 10);
            shapeKeys.Add("221", 11);
            shapeKeys.Add("x000", 12);
            shapeKeys.Add("0000", 13);
            shapeKeys.Add("t000", 14);
            shapeKeys.Add("l000", 15);
            shapeKeys.Add("b000", 16);
            shapeKeys.Add("r000", 17);
            shapeKeys.Add("xout", 18);
            shapeKeys.Add("x100", 19);
            shapeKeys.Add("10x1u", 20);
            shapeKeys.Add("u2220", 21);
            shapeKeys.Add("x010u", 22);
            shapeKeys.Add("001u", 23);
            shapeKeys.Add("xru", 24);
            shapeKeys.Add("022u", 25);
            shapeKeys.Add("xlu", 26);
            shapeKeys.Add("1lr", 27);
            shapeKeys.Add("x0u", 28);
            shapeKeys.Add("u", 29);
            shapeKeys.Add("5908", 30);
            shapeKeys.Add("5907", 31);
            shapeKeys.Add("022", 32);
            shapeKeys.Add("00z", 33);
            shapeKeys.Add("0u", 34);
            shapeKeys.Add("001", 35);
            spr᬴.jts = shapeKeys;
        }
        int index;
        // A null name has already returned above, so an unknown name is the only other way to
        // reach this early return.
        if (!spr᬴.jts.TryGetValue(name, out index))
            return;

        switch (index)
        {
            case 0:
                hasPendingBreak = false;
                return;
            case 1:
                hasPendingBreak = false;
                return;
            case 2:
                hasPendingBreak = true;
                return;
            case 3:
                // Convert.ToSingle throws FormatException on text that is not numeric, and that
                // exception leaves this method.
                PictureTarget.ᜁ(Convert.ToSingle(value));
                return;
            case 4:
                PictureTarget.ᜂ(Convert.ToSingle(value));
                return;
            case 5:
                // The value goes through ConvertTwipsToPoints before it is stored, unlike the raw
                // Convert.ToSingle values in cases 3 and 4.
                PictureTarget.ᜃ(ConvertTwipsToPoints(value));
                return;
            case 6:
                PictureTarget.ᜀ(ConvertTwipsToPoints(value));
                return;
            case 7:
                PictureTarget.hsi = ConvertTwipsToPoints(value);
                return;
            case 8:
                PictureTarget.hsj = ConvertTwipsToPoints(value);
                return;
            case 9:
                PictureTarget.hsk = ConvertTwipsToPoints(value);
                return;
            case 10:
                PictureTarget.hsl = ConvertTwipsToPoints(value);
                return;
            case 11:
                // The raw integer is stored first. The page-size check after it runs only when ᜫ()
                // and its PageSetup both exist and PictureTarget.ᜃ() is still 0.
                PictureTarget.ᜍ = Convert.ToInt32(value);
                if (ᜫ() == null || ᜫ().PageSetup == null)
                    return;
                if (PictureTarget.ᜃ() != 0f)
                    return;
                // The raw integer is compared with the page width without conversion. For example,
                // with a width of 612 and a value of 700, PictureTarget.ᜃ is set to 612, and a
                // value of 500 changes nothing.
                float width = Convert.ToInt32(value);
                if (width > ᜫ().PageSetup.PageSize.Width)
                    PictureTarget.ᜃ(ᜫ().PageSetup.PageSize.Width);
                return;
            case 12:
                PictureTarget.ᜎ = Convert.ToInt32(value);
                if (ᜫ() == null || ᜫ().PageSetup == null)
                    return;
                if (PictureTarget.ᜂ() != 0f)
                    return;
                // This mirrors case 11 for height. It is skipped when PictureTarget.ᜂ() is
                // non-zero, and when the raw value is larger than the page height, the page height
                // is passed to PictureTarget.ᜀ.
                float height = Convert.ToInt32(value);
                if (height > ᜫ().PageSetup.PageSize.Height)
                    PictureTarget.ᜀ(ᜫ().PageSetup.PageSize.Height);
                return;
            case 13:
                // long.Parse throws on null or non-numeric text, unlike Convert.ToInt32, which
                // returns 0 for null.
                PictureTarget.hsh = long.Parse(value);
                return;
            case 14:
                // Only values 1 to 5 set a style, so "3" gives InFrontOfText. Any other number
                // leaves ᜈ unchanged.
                switch (Convert.ToInt32(value))
                {
                    case 1:
                        PictureTarget.ᜈ = TextWrappingStyle.TopAndBottom;
                        return;
                    case 2:
                        PictureTarget.ᜈ = TextWrappingStyle.Square;
                        return;
                    case 3:
                        PictureTarget.ᜈ = TextWrappingStyle.InFrontOfText;
                        return;
                    case 4:
                        PictureTarget.ᜈ = TextWrappingStyle.Tight;
                        return;
                    case 5:
                        PictureTarget.ᜈ = TextWrappingStyle.Through;
                        return;
                }
                return;
            case 15:
                // Values 0 to 3 pick a wrapping side, and anything else leaves ᜉ as it was.
                switch (Convert.ToInt32(value))
                {
                    case 0:
                        PictureTarget.ᜉ = TextWrappingType.Both;
                        return;
                    case 1:
                        PictureTarget.ᜉ = TextWrappingType.Left;
                        return;
                    case 2:
                        PictureTarget.ᜉ = TextWrappingType.Right;
                        return;
                    case 3:
                        PictureTarget.ᜉ = TextWrappingType.Largest;
                        return;
                }
                return;
            case 16:
                // Clearing both flags lets the fallback cases 20 and 24 apply Page again.
                verticalPositionSet = false;
                horizontalPositionSet = false;
                return;
            case 17:
                PictureTarget.ᜋ = VerticalOrigin.Paragraph;
                // Marking the vertical origin as set keeps case 20 from overwriting it later with
                // Page.
                verticalPositionSet = true;
                return;
            case 18:
                PictureTarget.ᜋ = VerticalOrigin.Margin;
                verticalPositionSet = true;
                return;
            case 19:
                PictureTarget.ᜋ = VerticalOrigin.Page;
                verticalPositionSet = true;
                return;
            case 20:
                // Page is used only as a fallback. With the order 16, 18, 20 the origin stays
                // Margin, while 16 followed by 20 gives Page.
                if (!verticalPositionSet)
                    PictureTarget.ᜋ = VerticalOrigin.Page;
                return;
            case 21:
                PictureTarget.ᜌ = HorizontalOrigin.Page;
                horizontalPositionSet = true;
                return;
            case 22:
                PictureTarget.ᜌ = HorizontalOrigin.Margin;
                horizontalPositionSet = true;
                return;
            case 23:
                PictureTarget.ᜌ = HorizontalOrigin.Column;
                horizontalPositionSet = true;
                return;
            case 24:
                // This is the horizontal twin of case 20 and respects any origin set by cases 21
                // to 23 since the last case 16.
                if (!horizontalPositionSet)
                    PictureTarget.ᜌ = HorizontalOrigin.Page;
                return;
            case 25:
                PictureTarget.ᜅ = ConvertTwipsToPoints(value);
                return;
            case 26:
                PictureTarget.ᜆ = ConvertTwipsToPoints(value);
                return;
            case 27:
                // An offset already set, for example by case 25, is kept. Otherwise, when page
                // setup is known, the page width is subtracted, so a converted value of 100 on a
                // 612-wide page stores -512.
                if (PictureTarget.ᜅ != 0f)
                    return;
                if (ᜫ() != null && ᜫ().PageSetup != null)
                    PictureTarget.ᜅ = ConvertTwipsToPoints(value) - ᜫ().PageSetup.PageSize.Width;
                else
                    PictureTarget.ᜅ = ConvertTwipsToPoints(value);
                return;
            case 28:
                // This is the vertical counterpart of case 27: it uses ᜆ and the page height, and
                // it too is skipped once ᜆ is non-zero.
                if (PictureTarget.ᜆ != 0f)
                    return;
                if (ᜫ() != null && ᜫ().PageSetup != null)
                    PictureTarget.ᜆ = ConvertTwipsToPoints(value) - ᜫ().PageSetup.PageSize.Height;
                else
                    PictureTarget.ᜆ = ConvertTwipsToPoints(value);
                return;
            case 29:
                // Only the exact value 1 gives true. A null value converts to 0 and gives false.
                PictureTarget.ᜇ = Convert.ToInt32(value) == 1;
                return;
            case 30:
                PictureTarget.ᜊ = ShapeVerticalAlignment.Top;
                return;
            case 31:
                PictureTarget.ᜊ = ShapeVerticalAlignment.Center;
                return;
            case 32:
                PictureTarget.ᜊ = ShapeVerticalAlignment.Bottom;
                return;
            case 33:
                PictureTarget.ᜏ = Convert.ToInt32(value);
                return;
            case 34:
                // The value is ignored here, and ᜐ is always set to 1.
                PictureTarget.ᜐ = 1;
                return;
            case 35:
                PictureTarget.ᜑ = Convert.ToInt32(value);
                return;
        }
    }

    /// <summary>
    /// Applies one text-box property to the reader state or to the current shape object hoa. Unlike
    /// ApplyShapeProperty, it has no hasPendingBreak gate. Several cases cast hoa to ShapeObject2,
    /// which throws InvalidCastException when hoa is some other type.
    /// </summary>
    private void ApplyTextBoxProperty(string context, string name, string value)
    {
        if (name == null)
            return;
        // This is built lazily like the shape table and kept on spr᬴.jtt. Its indices must stay
        // aligned with the switch cases.
        if (spr᬴.jtt == null)
        {
            Dictionary<string, int> textBoxKeys = new Dictionary<string, int>(26);
            textBoxKeys.Add("svx:width=", 0);
            textBoxKeys.Add("svx:height=", 1);
            textBoxKeys.Add("svx:x=", 2);
            textBoxKeys.Add("svx:y=", 3);
            textBoxKeys.Add("style:mirror=", 4);
            textBoxKeys.Add("style:protect=", 5);
            textBoxKeys.Add("style:vertical=", 6);
            textBoxKeys.Add("style:run=", 7);
            textBoxKeys.Add("svx:left=", 8);
            textBoxKeys.Add("svx:right=", 9);
            textBoxKeys.Add("svx:upper=", 10);
            textBoxKeys.Add("svx:lower=", 11);
            textBoxKeys.Add("style:wrap=", 12);
            textBoxKeys.Add("style:number-wrapped-paragraphs=", 13);
            textBoxKeys.Add("style:wrap-contour=", 14);
            textBoxKeys.Add("style:wrap-contour-mode=", 15);
            textBoxKeys.Add("style:horizontal-margin=", 16);
            textBoxKeys.Add("style:horizontal-pos=", 17);
            textBoxKeys.Add("style:horizontal-rel=", 18);
            textBoxKeys.Add("style:vertical-margin=", 19);
            textBoxKeys.Add("style:vertical-pos=", 20);
            textBoxKeys.Add("style:vertical-rel=", 21);
            textBoxKeys.Add("style:background-transparency=1;system;", 22);
            textBoxKeys.Add("style:editable=", 23);
            textBoxKeys.Add("IDFS", 24);
            textBoxKeys.Add("CONTENTS", 25);
            spr᬴.jtt = textBoxKeys;
        }
        int index;
        if (!spr᬴.jtt.TryGetValue(name, out index))
            return;

        switch (index)
        {
            case 0:
                // Only the IsDone flag is set here, and no other state changes.
                IsDone = true;
                return;
            case 1:
                isCharFormatOpen = true;
                textBox = new TextBox(document);
                // float.MaxValue marks an unset value, so each internal margin is copied only when
                // hoa has a real value for it. The minimum height becomes the top margin, the
                // minimum width the right, the maximum height the bottom, and the line width the
                // left.
                if (hoa.GetMinHeight() != float.MaxValue)
                    textBox.Format.InternalMargin.Top = hoa.GetMinHeight();
                if (hoa.GetMinWidth() != float.MaxValue)
                    textBox.Format.InternalMargin.Right = hoa.GetMinWidth();
                if (hoa.GetMaxHeight() != float.MaxValue)
                    textBox.Format.InternalMargin.Bottom = hoa.GetMaxHeight();
                if (hoa.GetLineWidth() != float.MaxValue)
                    textBox.Format.InternalMargin.Left = hoa.GetLineWidth();
                hoa.TextBoxes.Add(textBox);
                // The enclosing body, paragraph and text-collection flag are pushed onto their
                // stacks before currentBody is switched to the text box body. Text read after this
                // goes into the new text box, and the saved values keep the outer state.
                ContainerStack.Push(currentBody);
                currentBody = textBox.Body;
                ParagraphStack.Push(currentParagraph);
                currentParagraph = null;
                FlagStack.Push(IsCollectingText);
                IsCollectingText = false;
                return;
            case 2:
                // This is what opens the hasPendingBreak gate in ApplyShapeProperty.
                hasPendingBreak = true;
                return;
            case 3:
                // Values 1 to 5 set a wrapping style on the shape, and other numbers are ignored.
                switch (Convert.ToInt32(value))
                {
                    case 1:
                        ((ShapeObject2)hoa).ᜀ(TextWrappingStyle.TopAndBottom);
                        return;
                    case 2:
                        ((ShapeObject2)hoa).ᜀ(TextWrappingStyle.Square);
                        return;
                    case 3:
                        ((ShapeObject2)hoa).ᜀ(TextWrappingStyle.InFrontOfText);
                        return;
                    case 4:
                        ((ShapeObject2)hoa).ᜀ(TextWrappingStyle.Tight);
                        return;
                    case 5:
                        ((ShapeObject2)hoa).ᜀ(TextWrappingStyle.Through);
                        return;
                }
                return;
            case 4:
                // Values 0 to 3 set the wrapping side, and other numbers are ignored.
                switch (Convert.ToInt32(value))
                {
                    case 0:
                        ((ShapeObject2)hoa).ᜀ(TextWrappingType.Both);
                        return;
                    case 1:
                        ((ShapeObject2)hoa).ᜀ(TextWrappingType.Left);
                        return;
                    case 2:
                        ((ShapeObject2)hoa).ᜀ(TextWrappingType.Right);
                        return;
                    case 3:
                        ((ShapeObject2)hoa).ᜀ(TextWrappingType.Largest);
                        return;
                }
                return;
            case 5:
                verticalPositionSet = false;
                horizontalPositionSet = false;
                return;
            case 6:
                // int.Parse throws on null or non-numeric text, and any non-zero number locks the
                // shape.
                hoa.IsLocked = int.Parse(value) != 0;
                return;
            case 7:
                ((ShapeObject2)hoa).ᜀ(WelriTec.Fields.Shape.RelativeVerticalPosition.Paragraph);
                verticalPositionSet = true;
                return;
            case 8:
                ((ShapeObject2)hoa).ᜀ(WelriTec.Fields.Shape.RelativeVerticalPosition.Margin);
                verticalPositionSet = true;
                return;
            case 9:
                ((ShapeObject2)hoa).ᜀ(WelriTec.Fields.Shape.RelativeVerticalPosition.Page);
                verticalPositionSet = true;
                return;
            case 10:
                // Page is applied only if none of cases 7 to 9 has run since the last case 5.
                if (!verticalPositionSet)
                    ((ShapeObject2)hoa).ᜀ(WelriTec.Fields.Shape.RelativeVerticalPosition.Page);
                return;
            case 11:
                ((ShapeObject2)hoa).ᜀ(WelriTec.Fields.Shape.RelativeHorizontalPosition.Page);
                horizontalPositionSet = true;
                return;
            case 12:
                ((ShapeObject2)hoa).ᜀ(WelriTec.Fields.Shape.RelativeHorizontalPosition.Margin);
                horizontalPositionSet = true;
                return;
            case 13:
                ((ShapeObject2)hoa).ᜀ(WelriTec.Fields.Shape.RelativeHorizontalPosition.Column);
                horizontalPositionSet = true;
                return;
            case 14:
                // Page is applied only if none of cases 11 to 13 has run since the last case 5.
                if (!horizontalPositionSet)
                    ((ShapeObject2)hoa).ᜀ(WelriTec.Fields.Shape.RelativeHorizontalPosition.Page);
                return;
            case 15:
                hoa.ᜋ((double)ConvertTwipsToPoints(value));
                return;
            case 16:
                ((ShapeObject2)hoa).ᜂ((double)ConvertTwipsToPoints(value));
                return;
            case 17:
                ((ShapeObject2)hoa).ᜊ(ConvertTwipsToPoints(value) - hoa.GetLeft());
                return;
            case 18:
                ((ShapeObject2)hoa).ᜄ(ConvertTwipsToPoints(value) - hoa.GetTop());
                return;
            case 19:
                // The value is used only when the shape's wrapping style is InFrontOfText, and
                // only the value 1 passes true.
                if (hoa.GetTextWrappingStyle() == TextWrappingStyle.InFrontOfText)
                    hoa.ᜌ(Convert.ToInt32(value) == 1);
                return;
            case 20:
                ((ShapeObject2)hoa).ᜀ(WelriTec.Fields.Shape.VerticalAlignment.Top);
                return;
            case 21:
                ((ShapeObject2)hoa).ᜀ(WelriTec.Fields.Shape.VerticalAlignment.Center);
                return;
            case 22:
                ((ShapeObject2)hoa).ᜀ(WelriTec.Fields.Shape.VerticalAlignment.Bottom);
                return;
            case 23:
                isColorTable = true;
                return;
            case 24:
                // Flow is suspended and the color-table flag is cleared, which undoes case 23.
                isFlowSuspended = true;
                isColorTable = false;
                return;
            case 25:
                // Pop throws InvalidOperationException on an empty stack. Otherwise the top entry
                // is replaced with "TO", and then the suspended flow and both token strings are
                // reset to empty.
                AnnotationStack.Pop();
                AnnotationStack.Push("TO");
                isFlowSuspended = false;
                isColorTable = false;
                LastToken = string.Empty;
                hot = string.Empty;
                return;
        }
    }
}
