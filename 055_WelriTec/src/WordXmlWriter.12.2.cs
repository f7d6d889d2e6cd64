internal partial class WordXmlWriter : System.IDisposable {
    /// <summary>
    /// Maps a border style to its output string. Single and Hairline share one branch, and None
    /// shares the default branch with any value not listed. Each return passes the same local key
    /// to WelriTec.BookmarkStart.b. Only ThinThinSmallGap, ThinThickMediumGap, ThickThinMediumGap
    /// and ThickThickThinMediumGap look at alternate, choosing between two returns by it. Every
    /// other style ignores the flag.
    /// </summary>
    private string FormatBorderStyle(WelriTec.Documents.BorderStyle style, bool alternate) {
        int key = 8;
        switch (style) {
        case WelriTec.Documents.BorderStyle.Single:
        case WelriTec.Documents.BorderStyle.Hairline:
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.Thick:
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.Double:
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.Dot:
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.DashLargeGap:
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.DotDash:
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.DotDotDash:
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.Triple:
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.ThinThickSmallGap:
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.ThinThinSmallGap:
            // With alternate false the first return is taken; with true, control falls through to
            // the second.
            if (!alternate) {
                return WelriTec.BookmarkStart.b("", key);
            }
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.ThinThickThinSmallGap:
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.ThinThickMediumGap:
            if (!alternate) {
                return WelriTec.BookmarkStart.b("", key);
            }
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.ThickThinMediumGap:
            if (!alternate) {
                return WelriTec.BookmarkStart.b("", key);
            }
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.ThickThickThinMediumGap:
            if (!alternate) {
                return WelriTec.BookmarkStart.b("", key);
            }
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.ThinThickLargeGap:
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.ThickThinLargeGap:
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.ThinThickThinLargeGap:
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.Wave:
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.DoubleWave:
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.DashSmallGap:
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.DashDotStroker:
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.Emboss3D:
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.Engrave3D:
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.Outset:
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.Inset:
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.TwistedLines1:
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.Cleared:
            return WelriTec.BookmarkStart.b("", key);
        case WelriTec.Documents.BorderStyle.None:
        default:
            return WelriTec.BookmarkStart.b("", key);
        }
    }
    /// <summary>
    /// Builds a picture's style string by appending pieces in a fixed order: an optional leading
    /// piece for non-inline wrapping, then horizontal and vertical position, scaled width and
    /// height, non-default origins, alignments, z-order, and a closing piece. Both positions go
    /// through ToString and a Replace before they are appended.
    /// </summary>
    private string FormatPicture(WelriTec.Fields.DocPicture picture) {
        int key = 8;
        System.Text.StringBuilder style = new System.Text.StringBuilder();
        // Inline pictures skip this first piece, so the string for an inline picture starts at the
        // position piece.
        if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline) {
            style.Append(WelriTec.BookmarkStart.b("", key));
        }
        style.Append(WelriTec.BookmarkStart.b("", key));
        style.Append(picture.HorizontalPosition.ToString().Replace(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key)));
        style.Append(WelriTec.BookmarkStart.b("", key));
        style.Append(picture.VerticalPosition.ToString().Replace(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key)));
        style.Append(WelriTec.BookmarkStart.b("", key));
        // Width is scaled by a percentage and rounded to a whole number. For example, Width 200
        // with WidthScale 50 gives 200 * 50 / 100 = 100. The product is computed in float before
        // Math.Round, which by default rounds a midpoint such as 2.5 to the even value 2.
        int width = (int)System.Math.Round((double)(picture.Width * picture.WidthScale / 100f));
        style.Append(width);
        style.Append(WelriTec.BookmarkStart.b("", key));
        // Height is scaled the same way as width; Height 90 with HeightScale 150 gives 135.
        int height = (int)System.Math.Round((double)(picture.Height * picture.HeightScale / 100f));
        style.Append(height);
        style.Append(WelriTec.BookmarkStart.b("", key));
        // Column is treated as the default horizontal origin, so its piece is written only for
        // other origins.
        if (picture.HorizontalOrigin != WelriTec.Documents.HorizontalOrigin.Column) {
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(HorizontalOriginToString(picture.HorizontalOrigin));
        }
        // Paragraph is treated as the default vertical origin, so its piece is written only for
        // other origins.
        if (picture.VerticalOrigin != WelriTec.Documents.VerticalOrigin.Paragraph) {
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(VerticalOriginToString(picture.VerticalOrigin));
        }
        if (picture.HorizontalAlignment != WelriTec.Documents.ShapeHorizontalAlignment.None) {
            style.Append(WelriTec.BookmarkStart.b("", key));
            // The alignment is written as its enum name in lower case, and None leaves it out.
            style.Append(picture.HorizontalAlignment.ToString().ToLower());
        }
        if (picture.VerticalAlignment != WelriTec.Documents.ShapeVerticalAlignment.None) {
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(picture.VerticalAlignment.ToString().ToLower());
        }
        // An OrderIndex of int.MaxValue means no z-order is written at all.
        if (picture.OrderIndex != int.MaxValue) {
            long zIndex;
            // This test reads TextWrappingStyleEx, while the inline test above reads
            // TextWrappingStyle. Behind pictures get a negative z value and others a positive one,
            // so OrderIndex 5 gives -5 behind the text and 5 otherwise. Math.Abs runs on the int
            // before widening to long, so an OrderIndex of int.MinValue throws OverflowException.
            if (picture.TextWrappingStyleEx == WelriTec.Documents.TextWrappingStyle.Behind) {
                zIndex = -System.Math.Abs(picture.OrderIndex);
            } else {
                zIndex = System.Math.Abs(picture.OrderIndex);
            }
            style.Append(WelriTec.BookmarkStart.b("", key) + zIndex.ToString());
        }
        style.Append(WelriTec.BookmarkStart.b("", key));
        return style.ToString();
    }
    /// <summary>
    /// Writes a grouped shape and its children to xmlWriter. Nothing is written for a null group or
    /// a group with no items.
    /// </summary>
    private void WriteGroupedShape(WelriTec.Fields.GroupedShapeObject shape) {
        int key = 9;
        if (shape == null) {
            return;
        }
        if (shape.Items.Count <= 0) {
            return;
        }
        // A top-level group, one not inside another group, gets two extra wrapping elements. They
        // are closed at the end of this method, and a nested group writes only its own element.
        if (!shape.IsInGroup) {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
        }
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
        // Both attributes must be written right after the start element and before any child item,
        // because XmlWriter accepts no attributes once content has begun.
        string style = FormatGroupedShape(shape);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", key), style);
        // This value comes from FormatDocumentObject and is empty unless the object reports
        // ShapeGroup.
        string coordSize = FormatDocumentObject(shape);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", key), coordSize);
        // Items are handled in list order. Pictures go to WriteShapeBorders only when they are
        // GroupedShapePicture instances, and all other item types are skipped.
        foreach (WelriTec.DocumentObject item in shape.Items) {
            WelriTec.Documents.DocumentObjectType type = item.DocumentObjectType;
            if (type == WelriTec.Documents.DocumentObjectType.Picture) {
                if (item is WelriTec.Fields.GroupedShapePicture) {
                    WriteShapeBorders(item as WelriTec.Fields.GroupedShapePicture);
                }
            } else if (type == WelriTec.Documents.DocumentObjectType.XmlParaItem) {
                // The as cast yields null for an item that is not an ExportContext, and that null
                // is what WriteContent receives.
                WriteContent((object)item as ExportContext);
            }
        }
        // Closes the group element. The two closes below match the two wrapper starts, so start
        // and end calls stay balanced for both top-level and nested groups.
        xmlWriter.WriteEndElement();
        if (!shape.IsInGroup) {
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }
    }
    /// <summary>
    /// Returns width and height each multiplied by 127, rounded, and joined by a separator. For
    /// example, Width 10 and Height 4 give 1270 and 508. Any object whose type is not ShapeGroup
    /// yields an empty string.
    /// </summary>
    private string FormatDocumentObject(WelriTec.Interface.IDocumentObject obj) {
        int key = 6;
        System.Text.StringBuilder size = new System.Text.StringBuilder();
        if (obj.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup) {
            size.Append(System.Math.Round((double)((obj as WelriTec.Fields.GroupedShapeObject).Width * 127f)));
            size.Append(WelriTec.BookmarkStart.b("", key));
            size.Append(System.Math.Round((double)((obj as WelriTec.Fields.GroupedShapeObject).Height * 127f)));
        }
        return size.ToString();
    }
    /// <summary>
    /// Builds a group's style string in the same order as FormatPicture.
    /// </summary>
    private string FormatGroupedShape(WelriTec.Fields.GroupedShapeObject shape) {
        int key = 3;
        System.Text.StringBuilder style = new System.Text.StringBuilder();
        if (shape.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline) {
            // As in FormatPicture, inline groups omit this leading piece.
            style.Append(WelriTec.BookmarkStart.b("", key));
        }
        style.Append(WelriTec.BookmarkStart.b("", key));
        style.Append(shape.HorizontalPosition.ToString().Replace(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key)));
        style.Append(WelriTec.BookmarkStart.b("", key));
        style.Append(shape.VerticalPosition.ToString().Replace(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key)));
        style.Append(WelriTec.BookmarkStart.b("", key));
        // Unlike pictures, width and height are written through ToString as they are, with no
        // scale factor and no rounding.
        style.Append(shape.Width.ToString());
        style.Append(WelriTec.BookmarkStart.b("", key));
        style.Append(shape.Height.ToString());
        style.Append(WelriTec.BookmarkStart.b("", key));
        if (shape.HorizontalOrigin != WelriTec.Documents.HorizontalOrigin.Column) {
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(HorizontalOriginToString(shape.HorizontalOrigin));
        }
        if (shape.VerticalOrigin != WelriTec.Documents.VerticalOrigin.Paragraph) {
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(VerticalOriginToString(shape.VerticalOrigin));
        }
        if (shape.HorizontalAlignment != WelriTec.Documents.ShapeHorizontalAlignment.None) {
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(shape.HorizontalAlignment.ToString().ToLower());
        }
        if (shape.VerticalAlignment != WelriTec.Documents.ShapeVerticalAlignment.None) {
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(shape.VerticalAlignment.ToString().ToLower());
        }
        // The z-order is the raw OrderIndex, with no Math.Abs and no sign flip for Behind
        // wrapping. int.MaxValue still means none is written.
        if (shape.OrderIndex != int.MaxValue) {
            style.Append(WelriTec.BookmarkStart.b("", key) + shape.OrderIndex.ToString());
        }
        // The closing piece is appended whether or not any optional piece was written.
        style.Append(WelriTec.BookmarkStart.b("", key));
        return style.ToString();
    }
}
