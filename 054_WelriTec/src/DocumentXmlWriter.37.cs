/*
 * Writes a text box's position, size, stacking, wrapping, fill, outline and placement flags as
 * attributes through xmlWriter. WriteTextBox gathers most of the geometry into one StringBuilder,
 * putting a fixed marker from b before each value, and writes that text as a single attribute. The
 * wrap polygon, adjustments, fill, line and overlap settings then follow as separate attributes.
 * The smaller Format helpers turn enum values and lists into the strings those attributes carry.
 * Unless NoLine is set, WriteTextBox ends by passing the format to WriteTextBoxFormat, so every
 * attribute here is written before that call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

#region DocumentXmlWriter
internal partial class DocumentXmlWriter : IDisposable
{
    #region TextBox
    /// <summary>
    /// Builds the combined attribute in a fixed order: wrapping marker, horizontal and vertical
    /// position, width, height, stacking, origins, alignments, percentages, text anchor, rotation,
    /// wrap mode and DOCX properties. Optional pieces are added only when they differ from their
    /// default. format.Adjustment and format.FillEfects must be non-null, because their members are
    /// read without a check.
    /// </summary>
    private void WriteTextBox(WelriTec.Formatting.TextBoxFormat format)
    {
        Color FillColor = new Color();
        // An empty string here means not set. The Length checks further down skip the matching
        // piece, so a Column horizontal origin, a Paragraph vertical origin or a None alignment
        // adds nothing to the value.
        string rel = string.Empty;
        string align = string.Empty;
        string vertext = string.Empty;
        string anchor = string.Empty;
        StringBuilder value = new StringBuilder();

        //TextBox format horizonal origin.
        if (format.HorizontalOrigin != WelriTec.Documents.HorizontalOrigin.Column)
        {
            rel = FormatHorizontalOrigin(format.HorizontalOrigin);
        }

        //TextBox format vertical origin.
        if (format.VerticalOrigin != WelriTec.Documents.VerticalOrigin.Paragraph)
        {
            align = FormatVerticalOrigin(format.VerticalOrigin);
        }

        if (format.HorizontalAlignment != ShapeHorizontalAlignment.None)
        {
            // The alignment is written as its enum member name, lowercased with the current
            // culture. For example, ShapeVerticalAlignment.Center in the next block gives center.
            anchor = format.HorizontalAlignment.ToString().ToLower();
        }

        if (format.VerticalAlignment != ShapeVerticalAlignment.None)
        {
            vertext = format.VerticalAlignment.ToString().ToLower();
        }

        //TextBox format TextWrappingStyle.
        if (format.TextWrappingStyle != TextWrappingStyle.Inline)
        {
            // Only text boxes that are not inline get this marker, so an inline box's value starts
            // directly with the horizontal position part.
            value.Append(Spire.CompoundFile.Doc.ClipboardData.b("\xebeb\u2bdc", 14));
        }

        //TextBox format Horizontal Postion.
        value.Append(Spire.CompoundFile.Doc.ClipboardData.b("\u0010", 14));
        // Each position and size number is turned into text with the current culture's ToString,
        // and then every occurrence of one b string is replaced by another. Width, height and line
        // width use the same pair, so all of them come out formatted the same way.
        value.Append(format.HorizontalPosition.ToString().Replace(Spire.CompoundFile.Doc.ClipboardData.b("\xeb2a", 14), Spire.CompoundFile.Doc.ClipboardData.b("\xebca\u2beb", 14)));

        //TextBox format Vertical Postion.
        value.Append(Spire.CompoundFile.Doc.ClipboardData.b("\x0011", 14));
        value.Append(format.VerticalPosition.ToString().Replace(Spire.CompoundFile.Doc.ClipboardData.b("\xeb2a", 14), Spire.CompoundFile.Doc.ClipboardData.b("\xebca\u2beb", 14)));

        //TextBox format width.
        value.Append(Spire.CompoundFile.Doc.ClipboardData.b("\xebeb\u2bdf", 14));
        value.Append(format.Width.ToString().Replace(Spire.CompoundFile.Doc.ClipboardData.b("\xeb2a", 14), Spire.CompoundFile.Doc.ClipboardData.b("\xebca\u2beb", 14)));

        //TextBox format height.
        value.Append(Spire.CompoundFile.Doc.ClipboardData.b("\u0013", 14));
        value.Append(format.Height.ToString().Replace(Spire.CompoundFile.Doc.ClipboardData.b("\xeb2a", 14), Spire.CompoundFile.Doc.ClipboardData.b("\xebca\u2beb", 14)));
        // This marker follows the height and comes before all the optional pieces, which are
        // appended only when set.
        value.Append(Spire.CompoundFile.Doc.ClipboardData.b("", 14));

        //TextBox order index.
        if (format.OrderIndex != 0)
        {
            // A nonzero OrderIndex is written between two markers. Because of the else-if,
            // IsBelowText is written only when OrderIndex is 0, so a box with both set records
            // only its order.
            value.Append(Spire.CompoundFile.Doc.ClipboardData.b("\xebeb\u2be1", 14));
            value.Append(format.OrderIndex);
            value.Append(Spire.CompoundFile.Doc.ClipboardData.b("\u0011", 14));
        }
        //TextBox Is BelowText.
        else if (format.IsBelowText)
        {
            value.Append(Spire.CompoundFile.Doc.ClipboardData.b("\xebeb\u2be7", 14));
        }

        if (rel.Length != 0)
        {
            value.Append(Spire.CompoundFile.Doc.ClipboardData.b("\xea\u2bb3", 14));
            value.Append(rel);
        }

        if (align.Length != 0)
        {
            value.Append(Spire.CompoundFile.Doc.ClipboardData.b("\xea\u2bf5", 14));
            value.Append(align);
        }

        if (anchor.Length != 0)
        {
            value.Append(Spire.CompoundFile.Doc.ClipboardData.b("\u0000", 14));
            value.Append(anchor);
        }

        if (vertext.Length != 0)
        {
            value.Append(Spire.CompoundFile.Doc.ClipboardData.b("\xea\u2beb", 14));
            value.Append(vertext);
        }

        // float.MinValue marks an unset percentage and writes nothing. Any other value is appended
        // scaled by 10, so 12.5 becomes 125 in the default float formatting.
        if (format.LeftPercent != float.MinValue)
        {
            value.Append(Spire.CompoundFile.Doc.ClipboardData.b("\xebeb\u2bdf", 14));
            value.Append(format.LeftPercent * 10);
        }
        if (format.TopPercent != float.MinValue)
        {
            value.Append(Spire.CompoundFile.Doc.ClipboardData.b("\xebeb\u2bdb", 14));
            value.Append(format.TopPercent * 10);
        }

        //TextBox format TextAnchor.
        if (format.TextAnchor != ShapeVerticalAlignment.None)
        {
            value.Append(Spire.CompoundFile.Doc.ClipboardData.b("\x0013", 14));
            // The text anchor is mapped through FormatVerticalAlignment, unlike VerticalAlignment,
            // which is written as its lowercased enum name.
            value.Append(FormatVerticalAlignment(format.TextAnchor));
        }

        if (format.Rotation != 0)
        {
            value.Append(Spire.CompoundFile.Doc.ClipboardData.b("\u0000", 14));
            // Of all the numbers in this value, only the rotation is formatted with the invariant
            // culture and no replacement. A rotation of 0 is left out.
            value.Append(format.Rotation.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        value.Append(Spire.CompoundFile.Doc.ClipboardData.b("", 14));
        // The wrap mode is appended whatever its value, so the combined attribute always ends with
        // it unless DOCX properties follow.
        value.Append(FormatWrapMode(format.TextBoxWrapMode));

        //DOCX properties.
        if (format.HasDocxProps)
        {
            // Each DOCX style property string is appended unchanged, preceded by the same marker.
            foreach (string prop in format.DocxStyleProps)
            {
                value.Append(Spire.CompoundFile.Doc.ClipboardData.b("\xebeb\u2be7", 14) + prop);
            }
        }

        //TXBX data for textbox.
        xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("\u0018", 14), value.ToString());

        // A null or empty wrap polygon is skipped. Adjustment has no null check here, so it must
        // be non-null even when it is empty.
        if (format.WrapPolygon != null && format.WrapPolygon.Count > 0)
        {
            string wrapPloygon = FormatPoints(format.WrapPolygon);
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("\xea\u2bfa", 14), wrapPloygon);
        }

        if (format.Adjustment.Count > 0)
        {
            string adj = FormatIntegers(format.Adjustment);
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("\xebeb\u2bc7", 14), adj);
        }

        // For a gradient, the fill colour is the gradient's first colour; for a plain colour
        // background it is FillColor. If either source gives Color.Empty, the else branch is
        // taken. Background types other than these and NoBackground write no fill attribute.
        if (format.FillEfects.Type == BackgroundType.Color || format.FillEfects.Type == BackgroundType.Gradient)
        {
            if (format.FillEfects.Type == BackgroundType.Gradient)
            {
                FillColor = format.FillEfects.Gradient.Color1;
            }
            else
            {
                FillColor = format.FillColor;
            }
            if (FillColor != System.Drawing.Color.Empty)
            {
                xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("\xebeb\u2bfd", 14), Spire.CompoundFile.Doc.ClipboardData.b("\xebeb\u2be8", 14) + ColorToHex(FillColor));
            }
            else
            {
                xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", 14), Spire.CompoundFile.Doc.ClipboardData.b("", 14));
            }
        }
        else if (format.FillEfects.Type == BackgroundType.NoBackground)
        {
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", 14), Spire.CompoundFile.Doc.ClipboardData.b("", 14));
        }

        // The outline colour is written only when LineColor is not Color.Empty, as a prefix from b
        // followed by the ColorToHex text.
        if (format.LineColor != Color.Empty)
        {
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("\xea\u2be8", 14), Spire.CompoundFile.Doc.ClipboardData.b("\xebeb\u2bf1", 14) + ColorToHex(format.LineColor));
        }

        // A LineWidth of zero or below writes nothing. A positive width gets the same number
        // formatting as the sizes, plus a suffix from b.
        if (format.LineWidth > 0)
        {
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("\xebeb\u2be4", 14), format.LineWidth.ToString().Replace(Spire.CompoundFile.Doc.ClipboardData.b("\xeb2a", 14), Spire.CompoundFile.Doc.ClipboardData.b("\xebca\u2beb", 14)) + Spire.CompoundFile.Doc.ClipboardData.b("\xebeb\u2b96", 14));
        }

        // Both placement flags are written only when false, each through the three-argument
        // WriteAttributeString; a true value adds no attribute.
        if (!format.IsAllowInCell)
        {
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("\xebeb\u2be9", 14), Spire.CompoundFile.Doc.ClipboardData.b("\xebeb\u2bff", 14), Spire.CompoundFile.Doc.ClipboardData.b("\xebeb\u2bf7", 14));
        }
        if (!format.AllowOverlap)
        {
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("\xedec\u2bc6", 14), Spire.CompoundFile.Doc.ClipboardData.b("\u0000", 14), Spire.CompoundFile.Doc.ClipboardData.b("\xebeb\u2bf8", 14));
        }

        // With NoLine set, one attribute is written and the method returns, so WriteTextBoxFormat
        // is never called for boxes without a line.
        if (format.NoLine)
        {
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("\xeb2e", 14), Spire.CompoundFile.Doc.ClipboardData.b("\u0000", 14));
            return;
        }

        WriteTextBoxFormat(format);
    }

    /// <summary>
    /// Joins the points as X, separator, Y, and adds a second separator after every point except
    /// the last. For (1,2),(3,4) the result is 1 sep 2 sep2 3 sep 4, with each number written in
    /// the current culture. An empty list returns an empty string.
    /// </summary>
    private string FormatPoints(List<PointF> collection)
    {
        StringBuilder value = new StringBuilder();
        for (int i = 0, count = collection.Count; i < count; i++)
        {
            if ((i + 1) != count)
            {
                value.Append(collection[i].X + Spire.CompoundFile.Doc.ClipboardData.b("\xebeb\u2b82", 16) + collection[i].Y + Spire.CompoundFile.Doc.ClipboardData.b("\xebeb\u2b5c", 16));
            }
            else
            {
                value.Append(collection[i].X + Spire.CompoundFile.Doc.ClipboardData.b("\xebeb\u2b82", 16) + collection[i].Y);
            }
        }
        return value.ToString();
    }

    /// <summary>
    /// Joins the integers with a separator between neighbours and none at the end, so [5, 10] gives
    /// 5, separator, 10. A single element gives just its number, and an empty list gives an empty
    /// string.
    /// </summary>
    private string FormatIntegers(List<int> collection)
    {
        StringBuilder value = new StringBuilder();
        for (int i = 0, count = collection.Count; i < count; i++)
        {
            if ((i + 1) != count)
            {
                value.Append(collection[i] + Spire.CompoundFile.Doc.ClipboardData.b("\u000f", 15));
            }
            else
            {
                value.Append(collection[i]);
            }
        }
        return value.ToString();
    }

    /// <summary>
    /// TextBoxWrapMode.None maps to one string, and every other mode maps to the second one.
    /// </summary>
    private string FormatWrapMode(WelriTec.TextBoxWrapMode type)
    {
        if (type == WelriTec.TextBoxWrapMode.None)
        {
            return Spire.CompoundFile.Doc.ClipboardData.b("\u0003", 11);
        }
        return Spire.CompoundFile.Doc.ClipboardData.b("\x0019", 11);
    }

    /// <summary>
    /// Center and Bottom have their own cases, and any other value falls through to the default.
    /// </summary>
    private string FormatVerticalAlignment(WelriTec.ShapeVerticalAlignment type)
    {
        switch (type)
        {
            case WelriTec.ShapeVerticalAlignment.Center:
                return Spire.CompoundFile.Doc.ClipboardData.b("\xeb21", 15);

            case WelriTec.ShapeVerticalAlignment.Bottom:
                return Spire.CompoundFile.Doc.ClipboardData.b("\xeb21", 15);

            default:
                return Spire.CompoundFile.Doc.ClipboardData.b("\xeb21", 15);
        }
    }

    /// <summary>
    /// WriteTextBox never passes Paragraph here, because it skips that origin. Values without a
    /// case of their own return the default string.
    /// </summary>
    private string FormatVerticalOrigin(WelriTec.Documents.VerticalOrigin type)
    {
        switch (type)
        {
            case WelriTec.Documents.VerticalOrigin.Page:
                return Spire.CompoundFile.Doc.ClipboardData.b("\xeb33", 0);

            case WelriTec.Documents.VerticalOrigin.TopMarginArea:
                return Spire.CompoundFile.Doc.ClipboardData.b("\xebeb\u2be7", 0);

            case WelriTec.Documents.VerticalOrigin.BottomMarginArea:
                return Spire.CompoundFile.Doc.ClipboardData.b("\xedeb\u2bc3", 0);

            case WelriTec.Documents.VerticalOrigin.InnerMarginArea:
                return Spire.CompoundFile.Doc.ClipboardData.b("\xebeb\u2bde", 0);

            case WelriTec.Documents.VerticalOrigin.OuterMarginArea:
                return Spire.CompoundFile.Doc.ClipboardData.b("\xeb33", 0);

            case WelriTec.Documents.VerticalOrigin.Line:
                return Spire.CompoundFile.Doc.ClipboardData.b("\xebeb\u2bf0", 0);

            case WelriTec.Documents.VerticalOrigin.Paragraph:
                return Spire.CompoundFile.Doc.ClipboardData.b("\xebeb\u2bdb", 0);

            default:
                return Spire.CompoundFile.Doc.ClipboardData.b("\u0000", 0);
        }
    }

    /// <summary>
    /// WriteTextBox calls this only when the origin is not Column. Any value without a case returns
    /// the default string.
    /// </summary>
    private string FormatHorizontalOrigin(WelriTec.Documents.HorizontalOrigin type)
    {
        switch (type)
        {
            case WelriTec.Documents.HorizontalOrigin.Page:
                return Spire.CompoundFile.Doc.ClipboardData.b("\u0012", 18);

            case WelriTec.Documents.HorizontalOrigin.Column:
                return Spire.CompoundFile.Doc.ClipboardData.b("\u0010", 18);

            case WelriTec.Documents.HorizontalOrigin.Character:
                return Spire.CompoundFile.Doc.ClipboardData.b("\x0014", 18);

            case WelriTec.Documents.HorizontalOrigin.LeftMarginArea:
                return Spire.CompoundFile.Doc.ClipboardData.b("\x0019", 18);

            case WelriTec.Documents.HorizontalOrigin.RightMarginArea:
                return Spire.CompoundFile.Doc.ClipboardData.b("\x0016", 18);

            case WelriTec.Documents.HorizontalOrigin.InnerMarginArea:
                return Spire.CompoundFile.Doc.ClipboardData.b("\x0015", 18);

            case WelriTec.Documents.HorizontalOrigin.OuterMarginArea:
                return Spire.CompoundFile.Doc.ClipboardData.b("\x0013", 18);

            default:
                return Spire.CompoundFile.Doc.ClipboardData.b("\xea2f", 18);
        }
    }
    #endregion
}
    #endregion
