internal partial class DocxPackageWriter : System.IDisposable
{
    /// <summary>
    /// Writes one text box as a single nested element tree, taking every size, position, wrap,
    /// fill, line and text-layout setting from textBox.Format and the paragraphs from textBox.Body.
    /// Each start element opened here is closed before the method returns, so the writer ends at
    /// the depth where it began. The second-level element opened in either branch below stays open
    /// until the last two closes. An element's attributes are written right after it opens and
    /// before its first child, which is why conditional attributes come ahead of nested elements.
    /// </summary>
    private void WriteTextBoxDrawing(WelriTec.Fields.TextBox textBox)
    {
        // Every element name, attribute name, constant value and namespaceMap lookup below passes
        // this same key to BookmarkStart.b.
        int key = 13;
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
        // Inline text boxes get a second-level element with four fixed attributes and no position
        // children, and the wrap block further down is skipped for them as well. Every other style
        // takes the else branch.
        if (textBox.Format.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
        {
            writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
        }
        else
        {
            writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
            // Each wrap distance is multiplied by 12700 and written as the float's text without
            // rounding, unlike width, height and offsets; a top distance of 0.5 gives 6350.
            float distanceTop = textBox.Format.WrapDistanceTop * 12700f;
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), distanceTop.ToString());
            float distanceBottom = textBox.Format.WrapDistanceBottom * 12700f;
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), distanceBottom.ToString());
            float distanceLeft = textBox.Format.WrapDistanceLeft * 12700f;
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), distanceLeft.ToString());
            float distanceRight = textBox.Format.WrapDistanceRight * 12700f;
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), distanceRight.ToString());
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
            // OrderIndex is written through ToUnsignedText here, and the same raw value also
            // steers the choice of behindText just below.
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), ToUnsignedText(textBox.Format.OrderIndex));

            string behindText;
            // Either condition selects the first value. An OrderIndex of -5 picks it even when
            // IsBelowText is false; only a non-negative index together with a false IsBelowText
            // reaches the else branch.
            if (textBox.Format.IsBelowText || textBox.Format.OrderIndex < 0)
            {
                behindText = WelriTec.BookmarkStart.b("", key);
            }
            else
            {
                behindText = WelriTec.BookmarkStart.b("", key);
            }
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), behindText);
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));

            if (textBox.Format.IsAllowInCell)
            {
                writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
            }
            else
            {
                writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
            }

            if (textBox.Format.AllowOverlap)
            {
                writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
            }
            else
            {
                writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
            }

            // Empty child with two fixed attributes, closed before the horizontal position element
            // opens so that the position elements follow it as siblings.
            writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
            writer.WriteEndElement();

            // The origin attribute comes from HorizontalOriginAlias and is written before any
            // child element opens.
            writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), HorizontalOriginAlias(textBox.Format.HorizontalOrigin));
            // A set alignment takes the place of the numeric position. Only when
            // HorizontalAlignment is None is HorizontalPosition written, multiplied by 12700 and
            // rounded to an int, so 36.4 becomes 462280.
            if (textBox.Format.HorizontalAlignment != WelriTec.ShapeHorizontalAlignment.None)
            {
                writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
                string horizontalAlignment = GetHorizontalAlignmentValue(textBox.Format.HorizontalAlignment);
                writer.WriteString(horizontalAlignment);
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
                // Math.Round with no mode argument uses banker's rounding, so a product ending in
                // exactly .5 rounds to the even neighbour, for example 2.5 to 2.
                int horizontalOffset = (int)System.Math.Round((double)(textBox.Format.HorizontalPosition * 12700f));
                writer.WriteString(horizontalOffset.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            // Follows the same pattern as the horizontal block, using VerticalOriginAlias,
            // VerticalAlignment and VerticalPosition.
            writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), VerticalOriginAlias(textBox.Format.VerticalOrigin));
            if (textBox.Format.VerticalAlignment != WelriTec.ShapeVerticalAlignment.None)
            {
                writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
                string verticalAlignment = GetVerticalAlignmentValue(textBox.Format.VerticalAlignment);
                writer.WriteString(verticalAlignment);
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
                int verticalOffset = (int)System.Math.Round((double)(textBox.Format.VerticalPosition * 12700f));
                writer.WriteString(verticalOffset.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        // Width and height element, written for inline and anchored boxes alike; a width of 72
        // gives 72 × 12700 = 914400.
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
        int width = (int)System.Math.Round((double)(textBox.Format.Width * 12700f));
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), width.ToString());
        int height = (int)System.Math.Round((double)(textBox.Format.Height * 12700f));
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), height.ToString());
        writer.WriteEndElement();

        // The style that the switch tests is read from shape property 4097 and cast.
        // Format.TextWrappingStyle only decides whether this block runs at all.
        if (textBox.Format.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
        {
            WelriTec.Documents.TextWrappingStyle wrapStyle = (WelriTec.Documents.TextWrappingStyle)textBox.GetShapePropertyValue(4097);
            switch (wrapStyle)
            {
                // TopAndBottom writes only an empty element.
                case WelriTec.Documents.TextWrappingStyle.TopAndBottom:
                    writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
                    writer.WriteEndElement();
                    break;
                // Square, Tight and Through each write a side attribute from
                // FormatTextWrappingSideWithBoth(TextWrappingType).
                case WelriTec.Documents.TextWrappingStyle.Square:
                    writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
                    writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), FormatTextWrappingSideWithBoth(textBox.Format.TextWrappingType));
                    writer.WriteEndElement();
                    break;
                case WelriTec.Documents.TextWrappingStyle.Tight:
                    writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
                    writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), FormatTextWrappingSideWithBoth(textBox.Format.TextWrappingType));
                    // The polygon is written as children after the side attribute, and only when
                    // it has at least one point; a null or empty WrapPolygon leaves the element
                    // with just the attribute.
                    if (textBox.Format.WrapPolygon != null && textBox.Format.WrapPolygon.Length > 0)
                    {
                        WriteItems(textBox.Format.WrapPolygon, textBox.Format.IsEditWrapPolygonPoint);
                    }
                    writer.WriteEndElement();
                    break;
                case WelriTec.Documents.TextWrappingStyle.Through:
                    writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
                    writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), FormatTextWrappingSideWithBoth(textBox.Format.TextWrappingType));
                    if (textBox.Format.WrapPolygon != null && textBox.Format.WrapPolygon.Length > 0)
                    {
                        WriteItems(textBox.Format.WrapPolygon, textBox.Format.IsEditWrapPolygonPoint);
                    }
                    writer.WriteEndElement();
                    break;
                // InFrontOfText and any style not matched above share the same empty element.
                case WelriTec.Documents.TextWrappingStyle.InFrontOfText:
                default:
                    writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
                    writer.WriteEndElement();
                    break;
            }
        }

        // Carries an id drawn from NextId, a fixed empty attribute and AlternativeText. A further
        // attribute is added only when ShapePr holds key 4103, and its value is cast to string.
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), NextId());
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), "");
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), textBox.AlternativeText);
        if (textBox.ShapePr.HasKey(4103))
        {
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), (string)textBox.ShapePr.GetValue(4103));
        }
        writer.WriteEndElement();

        // Empty wrapper around one empty child, closed before the next sibling opens.
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
        writer.WriteEndElement();
        writer.WriteEndElement();
        // Three levels open here and stay open through the rotation, fill, line, body and
        // text-layout elements. All three close together after the text-layout element.
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
        // This attribute's value is an entry from namespaceMap rather than a value produced
        // directly by BookmarkStart.b.
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
        // TopToBottomRotated adds one more attribute on this element, and the same setting also
        // selects a value in the text-direction switch further down.
        if (textBox.Format.LayoutFlowAlt == WelriTec.Documents.TextDirection.TopToBottomRotated)
        {
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
        }

        // Closed child holding one attribute and one attributed child of its own.
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
        writer.WriteEndElement();
        writer.WriteEndElement();
        // Stays open across the rotation, shape type, fill and line elements and closes only after
        // the line block.
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
        // Rotation is left out when it is zero. Otherwise it is multiplied by 60000 and rounded,
        // so 45 becomes 2700000, and it has to be written before this element's children open.
        if (textBox.Format.Rotation != 0f)
        {
            double rotation = System.Math.Round((double)(textBox.Format.Rotation * 60000f));
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), rotation.ToString());
        }
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
        writer.WriteEndElement();
        // Width and height are recomputed with the same formula as the earlier size element, so
        // both places always carry identical values.
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
        width = (int)System.Math.Round((double)(textBox.Format.Width * 12700f));
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), width.ToString());
        height = (int)System.Math.Round((double)(textBox.Format.Height * 12700f));
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), height.ToString());
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
        // DrawingShapeType is written unchanged, followed by one empty child.
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), textBox.Format.DrawingShapeType);
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
        writer.WriteEndElement();
        writer.WriteEndElement();

        // A picture fill builds a new DocPicture on the text box's document. Null or empty
        // ImageBytes leave it unloaded, but it is still passed to ResolveImageSource.
        if (textBox.Format.FillEfects.Type == WelriTec.Documents.BackgroundType.Picture)
        {
            WelriTec.Fields.DocPicture picture = new WelriTec.Fields.DocPicture(textBox.Document);
            if (textBox.Format.FillEfects.ImageBytes != null && textBox.Format.FillEfects.ImageBytes.Length > 0)
            {
                picture.LoadImage(textBox.Format.FillEfects.ImageBytes);
            }
            // The owner is set before ResolveImageSource receives the picture, and the id it
            // returns is written as a namespaced attribute on a nested element.
            picture.DetachedOwner = textBox.Owner;
            string imageId = ResolveImageSource(picture, false, null);
            writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
            writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)], imageId);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        else if (textBox.Format.FillEfects.Type == WelriTec.Documents.BackgroundType.Color)
        {
            System.Drawing.Color fillColor = textBox.Format.FillColor;
            // Color.IsEmpty is true only for default(Color), so an unset fill writes nothing,
            // while a named colour such as Transparent is still written through ColorToHex.
            if (!fillColor.IsEmpty)
            {
                writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
                writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
                writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), ColorToHex(textBox.Format.FillColor));
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        // When NoLine is false, this element gets a rounded width (0.75 × 12700 = 9525) and a
        // style name from GetLineStyleName.
        if (!textBox.Format.NoLine)
        {
            writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
            double lineWidth = System.Math.Round((double)(textBox.Format.LineWidth * 12700f));
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), lineWidth.ToString());
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), GetLineStyleName(textBox.Format.LineStyle));
            System.Drawing.Color lineColor = textBox.Format.LineColor;
            // The colour child and the dashing child both depend on LineColor; an empty LineColor
            // drops the dashing element too.
            if (!lineColor.IsEmpty)
            {
                writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
                writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
                writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), ColorToHex(textBox.Format.LineColor));
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
                writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), FormatLineDashing(textBox.Format.LineDashing));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        // Closes the element opened before the rotation element.
        writer.WriteEndElement();

        // Each body item is written in order through WriteBodyRegion with false, inside two
        // wrapper elements; an empty body leaves both wrappers empty.
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
        for (int index = 0; index < textBox.Body.Items.Count; index++)
        {
            WriteBodyRegion(textBox.Body.Items[index], false);
        }
        writer.WriteEndElement();
        writer.WriteEndElement();

        // Text-layout element: its fixed attribute comes first, then exactly one text-direction
        // value.
        writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
        // Three directions get their own values; LeftToRightRotated, TopToBottomRotated and any
        // other value share the default.
        switch (textBox.Format.LayoutFlowAlt)
        {
            case WelriTec.Documents.TextDirection.RightToLeft:
                writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
                break;
            case WelriTec.Documents.TextDirection.LeftToRight:
                writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
                break;
            case WelriTec.Documents.TextDirection.RightToLeftRotated:
                writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
                break;
            case WelriTec.Documents.TextDirection.LeftToRightRotated:
            case WelriTec.Documents.TextDirection.TopToBottomRotated:
            default:
                writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
                break;
        }

        // Internal margins are multiplied by 12700 and rounded, in left, top, right, bottom order;
        // a left margin of 7.2 gives 91440.
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), FormatWrapMode(textBox.Format.TextBoxWrapMode));
        double marginLeft = System.Math.Round((double)(textBox.Format.InternalMargin.Left * 12700f));
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), marginLeft.ToString());
        double marginTop = System.Math.Round((double)(textBox.Format.InternalMargin.Top * 12700f));
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), marginTop.ToString());
        double marginRight = System.Math.Round((double)(textBox.Format.InternalMargin.Right * 12700f));
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), marginRight.ToString());
        double marginBottom = System.Math.Round((double)(textBox.Format.InternalMargin.Bottom * 12700f));
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), marginBottom.ToString());

        // Center and Bottom have their own values; Top, None and any other anchor take the
        // default.
        switch (textBox.Format.TextAnchor)
        {
            case WelriTec.ShapeVerticalAlignment.Center:
                writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
                break;
            case WelriTec.ShapeVerticalAlignment.Bottom:
                writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
                break;
            default:
                writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
                break;
        }
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
        // This attribute is written only when TextboxRotateText is false.
        if (!textBox.Format.TextboxRotateText)
        {
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
        }

        // Exactly one of two empty children is written, chosen by IsFitShapeToText.
        if (textBox.Format.IsFitShapeToText)
        {
            writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
            writer.WriteEndElement();
        }
        else
        {
            writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
            writer.WriteEndElement();
        }
        // Closes the text-layout element, then the three levels opened before the rotation
        // wrapper.
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();

        // Relative width is written only when WidthPercent is nonzero, multiplied by 1000 and left
        // unrounded, so 50 becomes 50000. The relation attribute comes from
        // HorizontalOriginName(RelationWidth).
        if (textBox.Format.WidthPercent != 0f)
        {
            // This overload takes its third argument straight from BookmarkStart.b instead of from
            // a namespaceMap lookup.
            writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), HorizontalOriginName(textBox.Format.RelationWidth));
            float widthPercent = textBox.Format.WidthPercent * 1000f;
            writer.WriteElementString(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), widthPercent.ToString());
            writer.WriteEndElement();
        }

        // Follows the same rule for height, using VerticalOriginName(RelationHeight).
        if (textBox.Format.HeightPercent != 0f)
        {
            writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), VerticalOriginName(textBox.Format.RelationHeight));
            float heightPercent = textBox.Format.HeightPercent * 1000f;
            writer.WriteElementString(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), heightPercent.ToString());
            writer.WriteEndElement();
        }

        // Closes the second-level element opened in the inline or anchored branch, then the outer
        // element.
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
}
