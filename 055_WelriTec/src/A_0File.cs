internal partial class sprố : System.IDisposable {
    /// <summary>
    /// Writes one text box as a tree of nested elements through the xmlWriter field, emitting every
    /// element name and constant value from BookmarkStart.b and only the measurements, flags and
    /// body content from the text box itself. Inline and floating boxes share the size, graphic,
    /// fill, line, body and text-layout parts, but only floating boxes get wrap distances, stacking
    /// order, positioning and a wrap element. Every element opened here is closed before return, so
    /// the caller finds the writer at the same depth it was in before the call.
    /// </summary>
    private void WriteTextBox2(WelriTec.Fields.TextBox textBox) {
        // Computed once because the inline test decides two separate sections: the choice of
        // container element here and whether the wrap element is written further down.
        bool isInline = textBox.Format.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline;
        // This outer element stays open for the whole method and is closed only by the last
        // WriteEndElement call.
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        if (isInline) {
            // Inline container: four constant attributes and no positioning, since an inline box
            // has no position of its own. The element is left open, like its floating counterpart,
            // and is closed near the end of the method.
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        } else {
            // Floating container, also left open until the end of the method, so its attributes
            // must all be written before the first child element at the positioning block.
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            // Wrap distances are written as the raw float product without rounding, for example 9
            // * 12700 = 114300.
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), (textBox.Format.WrapDistanceTop * 12700f).ToString());
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), (textBox.Format.WrapDistanceBottom * 12700f).ToString());
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), (textBox.Format.WrapDistanceLeft * 12700f).ToString());
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), (textBox.Format.WrapDistanceRight * 12700f).ToString());
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            long orderIndex = textBox.Format.OrderIndex;
            // The order index is formatted with the invariant culture so the digits do not depend
            // on the culture of the running thread.
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), orderIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // IsBelowText chooses between two constant values for the next attribute.
            string behindText = textBox.Format.IsBelowText ? WelriTec.BookmarkStart.b("", 9) : WelriTec.BookmarkStart.b("", 9);
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), behindText);
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            // IsAllowInCell and AllowOverlap each choose one of two constant values for their
            // attribute.
            if (textBox.Format.IsAllowInCell) {
                xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            } else {
                xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            }
            if (textBox.Format.AllowOverlap) {
                xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            } else {
                xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            }

            // A constant child element with two fixed attributes, written the same way for every
            // floating box.
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            xmlWriter.WriteEndElement();

            // Horizontal positioning: the origin enum's member name is lowercased into an
            // attribute, then either the alignment or a numeric offset is written as element text,
            // never both.
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), textBox.Format.HorizontalOrigin.ToString().ToLower());
            // An alignment other than None wins over the stored position, so HorizontalPosition is
            // ignored when an alignment is set.
            if (textBox.Format.HorizontalAlignment != WelriTec.ShapeHorizontalAlignment.None) {
                xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
                xmlWriter.WriteString(textBox.Format.HorizontalAlignment.ToString().ToLower());
                xmlWriter.WriteEndElement();
            } else {
                xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
                // The position is scaled and rounded to an integer, for example 1.5 * 12700 =
                // 19050. Math.Round rounds exact midpoints to the nearest even value.
                int horizontalOffset = (int)System.Math.Round((double)(textBox.Format.HorizontalPosition * 12700f));
                xmlWriter.WriteString(horizontalOffset.ToString());
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();

            // Vertical positioning uses the same rules as the horizontal block, so an alignment of
            // Center is written as the text "center" and the offset is used only when the
            // alignment is None.
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), textBox.Format.VerticalOrigin.ToString().ToLower());
            if (textBox.Format.VerticalAlignment != WelriTec.ShapeVerticalAlignment.None) {
                xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
                xmlWriter.WriteString(textBox.Format.VerticalAlignment.ToString().ToLower());
                xmlWriter.WriteEndElement();
            } else {
                xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
                int verticalOffset = (int)System.Math.Round((double)(textBox.Format.VerticalPosition * 12700f));
                xmlWriter.WriteString(verticalOffset.ToString());
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
        }

        // The size element is written for both inline and floating boxes, with width and height
        // scaled by 12700 and rounded, for example 2 * 12700 = 25400.
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        int width = (int)System.Math.Round((double)(textBox.Format.Width * 12700f));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), width.ToString());
        int height = (int)System.Math.Round((double)(textBox.Format.Height * 12700f));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), height.ToString());
        xmlWriter.WriteEndElement();

        // Only floating boxes get a wrap element, and exactly one is written for each floating
        // box.
        if (!isInline) {
            switch (textBox.Format.TextWrappingStyle) {
            // TopAndBottom writes an empty element with no side attribute.
            case WelriTec.Documents.TextWrappingStyle.TopAndBottom:
                xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
                xmlWriter.WriteEndElement();
                break;
            case WelriTec.Documents.TextWrappingStyle.Square:
                xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
                xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WrapSideToString(textBox.Format.TextWrappingType));
                xmlWriter.WriteEndElement();
                break;
            // Tight and Through write the wrap side and add polygon points only when a non-empty
            // polygon exists. Otherwise the element carries just the side attribute.
            case WelriTec.Documents.TextWrappingStyle.Tight:
                xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
                xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WrapSideToString(textBox.Format.TextWrappingType));
                if (textBox.Format.WrapPolygon != null && textBox.Format.WrapPolygon.Count > 0) {
                    WritePoints(textBox.Format.WrapPolygon, textBox.Format.IsEditWrapPolygonPoint);
                }
                xmlWriter.WriteEndElement();
                break;
            case WelriTec.Documents.TextWrappingStyle.Through:
                xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
                xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WrapSideToString(textBox.Format.TextWrappingType));
                if (textBox.Format.WrapPolygon != null && textBox.Format.WrapPolygon.Count > 0) {
                    WritePoints(textBox.Format.WrapPolygon, textBox.Format.IsEditWrapPolygonPoint);
                }
                xmlWriter.WriteEndElement();
                break;
            // Any other floating style, such as behind or in front of text, falls back to an empty
            // constant element.
            default:
                xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
                xmlWriter.WriteEndElement();
                break;
            }
        }

        // The id attribute takes its string from NextId2, which is called exactly once for each
        // text box written.
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), NextId2());
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), "");
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        // Opens four nested levels that stay open until the closing run at the end of the method.
        // Attributes for each level must be written before that level's first child, or XmlWriter
        // will reject the call.
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        // This extra attribute is added only for TopToBottomRotated, and it must come before the
        // child element opened on the next statement.
        if (textBox.Format.LayoutFlowAlt == WelriTec.Documents.TextDirection.TopToBottomRotated) {
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        }

        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        // Rotation is written only when it is nonzero and is scaled by 60000 and rounded, for
        // example 30 * 60000 = 1800000. It is written before the child elements so that it stays
        // an attribute of this element.
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        if (textBox.Format.Rotation != 0f) {
            double rotation = System.Math.Round((double)(textBox.Format.Rotation * 60000f));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), rotation.ToString());
        }

        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        // Width and height are recomputed with the same formula as the earlier size element, so
        // both places always carry identical values.
        width = (int)System.Math.Round((double)(textBox.Format.Width * 12700f));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), width.ToString());
        height = (int)System.Math.Round((double)(textBox.Format.Height * 12700f));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), height.ToString());
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();

        System.Drawing.Color fillColor = textBox.Format.FillColor;
        // Color.IsEmpty is true only for the default Color value, so a transparent color still
        // produces a fill element here.
        if (!fillColor.IsEmpty) {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), ColorToHexString(textBox.Format.FillColor));
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        // When NoLine is set, the whole line element is skipped. Otherwise the line width is
        // always written, for example 0.75 * 12700 = 9525. The color child is added only when
        // LineColor is not empty.
        if (!textBox.Format.NoLine) {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            double lineWidth = System.Math.Round((double)(textBox.Format.LineWidth * 12700f));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), lineWidth.ToString());
            System.Drawing.Color lineColor = textBox.Format.LineColor;
            if (!lineColor.IsEmpty) {
                xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
                xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
                xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), ColorToHexString(textBox.Format.LineColor));
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
        }

        // Closes the element opened together with the shape-properties children, returning to the
        // level that holds the body and text-layout elements.
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        // The item count is read once before the loop, and each body item is written in order into
        // the inner body element by WriteBodyRegion with false as its second argument.
        int count = textBox.Body.Items.Count;
        for (int i = 0; i < count; i++) {
            WriteBodyRegion(textBox.Body.Items[i], false);
        }
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();

        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        // Three text directions map to their own constant, and every other direction, including
        // TopToBottomRotated and plain horizontal text, takes the default value.
        switch (textBox.Format.LayoutFlowAlt) {
        case WelriTec.Documents.TextDirection.TopToBottom:
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            break;
        case WelriTec.Documents.TextDirection.LeftToRightRotated:
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            break;
        case WelriTec.Documents.TextDirection.RightToLeftRotated:
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            break;
        default:
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            break;
        }

        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), FormatTextBoxWrapMode(textBox.Format.TextBoxWrapMode));
        // The four inner margins are scaled by 12700 and rounded separately, for example a left
        // margin of 7.2 becomes 91440.
        double leftInset = System.Math.Round((double)(textBox.Format.InternalMargin.Left * 12700f));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), leftInset.ToString());
        double topInset = System.Math.Round((double)(textBox.Format.InternalMargin.Top * 12700f));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), topInset.ToString());
        double rightInset = System.Math.Round((double)(textBox.Format.InternalMargin.Right * 12700f));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), rightInset.ToString());
        double bottomInset = System.Math.Round((double)(textBox.Format.InternalMargin.Bottom * 12700f));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), bottomInset.ToString());

        // Only Center and Bottom get their own anchor values, and any other TextAnchor, including
        // Top and None, uses the default.
        switch (textBox.Format.TextAnchor) {
        case WelriTec.ShapeVerticalAlignment.Center:
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            break;
        case WelriTec.ShapeVerticalAlignment.Bottom:
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            break;
        default:
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            break;
        }
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));

        // IsFitShapeToText chooses which of two empty child elements is written. It is the only
        // child of the text-layout element, so every attribute above must already have been
        // written.
        if (textBox.Format.IsFitShapeToText) {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            xmlWriter.WriteEndElement();
        } else {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9), WelriTec.BookmarkStart.b("", 9));
            xmlWriter.WriteEndElement();
        }

        // Closes, in order, the text-layout element, the four levels opened before it, the inline
        // or floating container and then the outer element, leaving the writer balanced.
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }
}
