internal partial class DocumentFieldWriter : System.IDisposable {
    /// <summary>
    /// Each VerticalOrigin value listed below becomes a lowercase name, and any other value falls
    /// back to "topmargin". GetVerticalOriginKey returns the same names but falls back to
    /// "paragraph", so the two give different results only for values outside the seven listed
    /// cases.
    /// </summary>
    private string GetVerticalOriginName(WelriTec.Documents.VerticalOrigin origin) {
        switch (origin)
        {
            case WelriTec.Documents.VerticalOrigin.Page:
                return "page";
            case WelriTec.Documents.VerticalOrigin.Paragraph:
                return "paragraph";
            case WelriTec.Documents.VerticalOrigin.Line:
                return "line";
            case WelriTec.Documents.VerticalOrigin.TopMarginArea:
                return "topmargin";
            case WelriTec.Documents.VerticalOrigin.BottomMarginArea:
                return "bottommargin";
            case WelriTec.Documents.VerticalOrigin.InnerMarginArea:
                return "insidemargin";
            case WelriTec.Documents.VerticalOrigin.OuterMarginArea:
                return "outsidemargin";
            default:
                return "topmargin";
        }
    }

    /// <summary>
    /// Gives the same names as GetVerticalOriginName for the seven listed origins, but an unlisted
    /// origin yields "paragraph" instead of "topmargin".
    /// </summary>
    private string GetVerticalOriginKey(WelriTec.Documents.VerticalOrigin origin) {
        switch (origin)
        {
            case WelriTec.Documents.VerticalOrigin.Page:
                return "page";
            case WelriTec.Documents.VerticalOrigin.Paragraph:
                return "paragraph";
            case WelriTec.Documents.VerticalOrigin.Line:
                return "line";
            case WelriTec.Documents.VerticalOrigin.TopMarginArea:
                return "topmargin";
            case WelriTec.Documents.VerticalOrigin.BottomMarginArea:
                return "bottommargin";
            case WelriTec.Documents.VerticalOrigin.InnerMarginArea:
                return "insidemargin";
            case WelriTec.Documents.VerticalOrigin.OuterMarginArea:
                return "outsidemargin";
            default:
                return "paragraph";
        }
    }

    /// <summary>
    /// Left has no case of its own, so Left and any unlisted alignment both reach the default and
    /// produce "left".
    /// </summary>
    private string GetHorizontalAlignmentName(WelriTec.ShapeHorizontalAlignment alignment) {
        switch (alignment)
        {
            case WelriTec.ShapeHorizontalAlignment.Center:
                return "center";
            case WelriTec.ShapeHorizontalAlignment.Right:
                return "right";
            case WelriTec.ShapeHorizontalAlignment.Inside:
                return "inside";
            case WelriTec.ShapeHorizontalAlignment.Outside:
                return "outside";
            default:
                return "left";
        }
    }

    /// <summary>
    /// Top has no case of its own, so Top and any unlisted alignment both reach the default and
    /// produce "top".
    /// </summary>
    private string GetVerticalAlignmentName(WelriTec.ShapeVerticalAlignment alignment) {
        switch (alignment)
        {
            case WelriTec.ShapeVerticalAlignment.Center:
                return "center";
            case WelriTec.ShapeVerticalAlignment.Bottom:
                return "bottom";
            case WelriTec.ShapeVerticalAlignment.Inside:
                return "inside";
            case WelriTec.ShapeVerticalAlignment.Outside:
                return "outside";
            default:
                return "top";
        }
    }

    /// <summary>
    /// Square and InFrontOfText share the default branch on purpose, so both give "none", just as
    /// any unlisted style does; only the four explicit cases give another name.
    /// </summary>
    private string GetTextWrappingName(WelriTec.Documents.TextWrappingStyle style) {
        switch (style)
        {
            case WelriTec.Documents.TextWrappingStyle.Inline:
                return "inline";
            case WelriTec.Documents.TextWrappingStyle.TopAndBottom:
                return "top_bottom_text";
            case WelriTec.Documents.TextWrappingStyle.Tight:
                return "tight";
            case WelriTec.Documents.TextWrappingStyle.Through:
                return "through";
            case WelriTec.Documents.TextWrappingStyle.Square:
            case WelriTec.Documents.TextWrappingStyle.InFrontOfText:
            default:
                return "none";
        }
    }

    /// <summary>
    /// Writes one element whose attributes are the dash name and the line-style name, each taken
    /// from the two lookups below. For example, Dot dashing with a Double line style gives two
    /// attributes, "round_dot" and "double".
    /// </summary>
    private void WriteTextBoxFormat(WelriTec.Formatting.TextBoxFormat format) {
        int num = 17;
        string dashStyle = GetLineDashingName(format.LineDashing);
        string lineStyle = GetTextBoxLineStyleName(format.LineStyle);
        // When neither lookup finds a name, the method returns before StartElementInNamespace, so
        // no empty element is written and no EndElement is needed to keep the writer balanced.
        if (dashStyle == null && lineStyle == null)
        {
            return;
        }
        writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)]);
        // Each attribute is written only when its name is non-null, so a box with only a dash
        // style gets a single attribute.
        if (dashStyle != null)
        {
            writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.b("", num), dashStyle);
        }
        if (lineStyle != null)
        {
            writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.b("", num), lineStyle);
        }
        writer.EndElement();
    }

    /// <summary>
    /// Any dashing value not listed here returns null, which WriteTextBoxFormat reads as "write no
    /// dash attribute".
    /// </summary>
    private string GetLineDashingName(WelriTec.LineDashing dashing) {
        switch (dashing)
        {
            case WelriTec.LineDashing.Dot:
                return "round_dot";
            case WelriTec.LineDashing.DashGEL:
                return "dash";
            case WelriTec.LineDashing.LongDashGEL:
                return "long_dash";
            case WelriTec.LineDashing.DashDotGEL:
                return "dot_dash";
            case WelriTec.LineDashing.LongDashDotGEL:
                return "long_dash_dot";
            case WelriTec.LineDashing.LongDashDotDotGEL:
                return "long_dash_dot_dot";
            default:
                return null;
        }
    }

    /// <summary>
    /// Any line style not listed returns null, which WriteTextBoxFormat reads as "write no
    /// line-style attribute".
    /// </summary>
    private string GetTextBoxLineStyleName(WelriTec.Documents.TextBoxLineStyle style) {
        switch (style)
        {
            case WelriTec.Documents.TextBoxLineStyle.Double:
                return "double";
            case WelriTec.Documents.TextBoxLineStyle.ThickThin:
                return "thick_thin";
            case WelriTec.Documents.TextBoxLineStyle.ThinThick:
                return "thin_thick";
            case WelriTec.Documents.TextBoxLineStyle.Triple:
                return "triple";
            default:
                return null;
        }
    }

    /// <summary>
    /// Unlike the two lookups above, this never returns null. Thick and every unlisted style give
    /// "thick", and the MediumGap values map to names ending in "SmallGap".
    /// </summary>
    private string GetBorderStyleName2(WelriTec.Documents.BorderStyle style) {
        switch (style)
        {
            case WelriTec.Documents.BorderStyle.Single:
                return "single";
            case WelriTec.Documents.BorderStyle.Double:
                return "double";
            case WelriTec.Documents.BorderStyle.Triple:
                return "triple";
            case WelriTec.Documents.BorderStyle.ThinThickMediumGap:
                return "thinThickSmallGap";
            case WelriTec.Documents.BorderStyle.ThickThinMediumGap:
                return "thickThinSmallGap";
            case WelriTec.Documents.BorderStyle.Thick:
            default:
                return "thick";
        }
    }

    /// <summary>
    /// Builds one attribute value from the four internal margins of the text box. It reads them in
    /// the order left, right, top, bottom, but joins them in the order left, top, right, bottom,
    /// and the same separator string follows each value, including the last.
    /// </summary>
    private void WriteTextBox3(WelriTec.Fields.TextBox textBox) {
        int num = 3;
        float left = textBox.Format.InternalMargin.Left;
        // A non-zero margin is rounded to three decimals through double and cast back to float, so
        // 7.2000003 becomes 7.2. Zero is left as it is, since rounding would not change it.
        if (left != 0f)
        {
            left = (float)System.Math.Round(left, 3);
        }
        float right = textBox.Format.InternalMargin.Right;
        if (right != 0f)
        {
            right = (float)System.Math.Round(right, 3);
        }
        float top = textBox.Format.InternalMargin.Top;
        if (top != 0f)
        {
            top = (float)System.Math.Round(top, 3);
        }
        float bottom = textBox.Format.InternalMargin.Bottom;
        if (bottom != 0f)
        {
            bottom = (float)System.Math.Round(bottom, 3);
        }
        string insets = string.Empty;
        // XmlConvert.ToString formats with the invariant culture, so the decimal separator is
        // always '.', whatever the current culture is.
        insets = insets + System.Xml.XmlConvert.ToString(left) + WelriTec.BookmarkStart.b("", num);
        insets = insets + System.Xml.XmlConvert.ToString(top) + WelriTec.BookmarkStart.b("", num);
        insets = insets + System.Xml.XmlConvert.ToString(right) + WelriTec.BookmarkStart.b("", num);
        insets = insets + System.Xml.XmlConvert.ToString(bottom) + WelriTec.BookmarkStart.b("", num);
        writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.b("", num), insets);
    }

    /// <summary>
    /// Decides whether an item falls inside an embed field. It uses the field on top of fieldStack
    /// and the fieldEnded flag, and it changes both: a FieldEnd mark pops the stack and sets the
    /// flag, and a drawing item under a FieldShape field clears the flag.
    /// </summary>
    private bool IsFieldContentOpen(WelriTec.Fields.ParagraphBase item) {
        if (item is WelriTec.Fields.DocPicture || item is WelriTec.Fields.TextBox
            || item is global::ShapeObject || item is WelriTec.Fields.ShapeGroup)
        {
            // A drawing item with an empty stack, or with a field other than embed or shape on
            // top, does not return here. It falls through to the fieldEnded check at the end.
            if (fieldStack != null && fieldStack.Count > 0)
            {
                WelriTec.Fields.Field openField = fieldStack.Peek();
                if (openField != null && openField.Type == WelriTec.FieldType.FieldEmbed)
                {
                    return true;
                }
                // A drawing item under a FieldShape field is never treated as embedded, and
                // clearing fieldEnded stops later plain items from being counted as open field
                // content.
                if (openField != null && openField.Type == WelriTec.FieldType.FieldShape)
                {
                    fieldEnded = false;
                    return false;
                }
            }
        }
        if (item is WelriTec.Fields.Field || item is WelriTec.Fields.FieldMark)
        {
            // A Field or FieldMark counts as field content only when an embed field is on top of
            // the stack. With an empty stack, or with any other field type on top, it returns
            // false.
            if (fieldStack == null || fieldStack.Count <= 0)
            {
                return false;
            }
            WelriTec.Fields.Field current = fieldStack.Peek();
            if (current == null || current.Type != WelriTec.FieldType.FieldEmbed)
            {
                return false;
            }
            WelriTec.Fields.FieldMark mark = item as WelriTec.Fields.FieldMark;
            // Only the FieldEnd mark closes the embed field. It pops the field and sets fieldEnded
            // but still returns true, so the end mark itself stays within the field content.
            if (mark != null && mark.Type == WelriTec.Documents.FieldMarkType.FieldEnd)
            {
                fieldStack.Pop();
                fieldEnded = true;
            }
            return true;
        }
        // Once an embed field has ended, every later item counts as open field content while
        // fields remain on the stack. An empty stack gives false.
        if (fieldEnded)
        {
            return fieldStack != null && fieldStack.Count != 0;
        }
        return false;
    }

    /// <summary>
    /// Writes nothing when the document has no DocxPackage. Otherwise it writes an outer element
    /// holding the picture extents from yne() and then the shape content.
    /// </summary>
    private void WriteShape(XmlParagraphItem item) {
        int num = 14;
        if (document.DocxPackage == null)
        {
            return;
        }
        writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)]);
        WritePictureExtents(item.yne());
        System.IO.Stream stream;
        // If either stream source is null, or the two compare equal, one shape stream from the
        // primary source is enough. Otherwise the else branch writes both sources, each in its own
        // child element.
        if (item.ync() == null || item.ynd() == null || item.ync() == item.ynd())
        {
            stream = BuildShapeStream(item, false);
            WriteStreamPart(stream);
        }
        else
        {
            // The branch opens three elements and closes three: the wrapper opened here, the first
            // child with its attribute and primary stream, and the second child with the stream
            // built with alternate set to true.
            writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)]);
            writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)]);
            writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.b("", num), WelriTec.BookmarkStart.b("", num));
            stream = BuildShapeStream(item, false);
            WriteStreamPart(stream);
            writer.EndElement();
            writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", num), namespaceMap[WelriTec.BookmarkStart.b("", num)]);
            stream = BuildShapeStream(item, true);
            WriteStreamPart(stream);
            writer.EndElement();
            writer.EndElement();
        }
        // Closes the outer element opened at the start, so both branches leave the writer at the
        // depth it had on entry.
        writer.EndElement();
    }

    /// <summary>
    /// If yna() or ynb() holds any entries, the stream comes from ExtractParts, which receives the
    /// alternate flag. Otherwise the XML from ynd() (alternate) or ync() (primary) is rewritten
    /// through RewriteXmlCollectingValues, with a new local list passed by ref.
    /// </summary>
    private System.IO.Stream BuildShapeStream(XmlParagraphItem item, bool alternate) {
        if (item.ynb().Count != 0 || item.yna().Count != 0)
        {
            return ExtractParts(item, alternate);
        }
        System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>();
        if (alternate)
        {
            return RewriteXmlCollectingValues(item.ynd(), ref values);
        }
        return RewriteXmlCollectingValues(item.ync(), ref values);
    }

    /// <summary>
    /// Each shape stream that WriteShape writes goes through this call, so RewriteXml always
    /// receives false for them.
    /// </summary>
    private void WriteStreamPart(System.IO.Stream stream) {
        RewriteXml(stream, false);
    }
}
