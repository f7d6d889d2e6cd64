using System;
using System.Drawing;
using System.Reflection;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal partial class RtfExporter : LayoutConstants, IDisposable
{
    private RtfExporter.BufferedTextWriter WriteShape(WelriTec.Fields.Shape.ShapeBase shape)
    {
        RtfExporter.BufferedTextWriter result = new RtfExporter.BufferedTextWriter();
        result.Append(this.WritePosition((float)shape.Left, (float)shape.Top, (int)Math.Round(shape.Width * 20), (int)Math.Round(shape.Height * 20)));

        if ((shape as ShapeObject).IsHeaderAutoShape)
        {
            result.Append(controlPrefix + BookmarkStart.b("", 8));
        }
        else
        {
            result.Append(controlPrefix + BookmarkStart.b("", 8));
        }

        if (shape.HorizontalOrigin == HorizontalOrigin.Page)
        {
            result.Append(controlPrefix + BookmarkStart.b("", 8));
        }
        else if (shape.HorizontalOrigin == HorizontalOrigin.Margin)
        {
            result.Append(controlPrefix + BookmarkStart.b("", 8));
        }
        else if (shape.HorizontalOrigin == HorizontalOrigin.Column)
        {
            result.Append(controlPrefix + BookmarkStart.b("", 8));
        }

        if (shape.VerticalOrigin == VerticalOrigin.Page)
        {
            result.Append(controlPrefix + BookmarkStart.b("", 8));
        }
        else if (shape.VerticalOrigin == VerticalOrigin.Margin)
        {
            result.Append(controlPrefix + BookmarkStart.b("", 8));
        }
        else if (shape.VerticalOrigin == VerticalOrigin.Paragraph)
        {
            result.Append(controlPrefix + BookmarkStart.b("", 8));
        }

        result.Append(this.FormatWrapping((TextWrappingStyle)shape.GetShapeProperty(4097), shape.TextWrappingType));

        if (shape.BehindText)
        {
            result.Append(controlPrefix + BookmarkStart.b("", 8));
        }
        else
        {
            result.Append(controlPrefix + BookmarkStart.b("", 8));
        }
        return result;
    }

    private RtfExporter.BufferedTextWriter WriteShapeAttributes(WelriTec.Fields.Shape.ShapeBase shape)
    {
        RtfExporter.BufferedTextWriter result = new RtfExporter.BufferedTextWriter();
        Type pShape = typeof(MessageCodes);

        FieldInfo[] MyFields = pShape.GetFields(BindingFlags.Static | BindingFlags.NonPublic);
        foreach (FieldInfo field in MyFields)
        {
            int nAttr = (int)field.GetValue(field.FieldType);

            // Check if this attribute contains a value - if not, do not output
            if (!shape.ShapePr.HasValue(nAttr))
            {
                continue;
            }
#if WELRITEC_UNSETTLED_RTFSHAPEATTR // the enum rtfShapeAttr (RTF shape property names by property id) is held nowhere; its twins DocumentTextExporter.13, DocumentTextExporter2.9, DocumentDescriber.11, RtfExporter2_6_7, 055 RTFToDocObject name it, no folder declares it or a table of its names; without it no shape property can be written
            string attrName = Enum.GetName(typeof(WelriTec.Core.DataStreamParser.Escher.rtfShapeAttr), nAttr);
#else
            string attrName = null;
            throw new NotSupportedException("Writing shape properties as RTF is not supported yet.");
#endif
            if (attrName == null)
            {
                continue;
            }

            switch (nAttr)
            {
                case 325:
                    result.Append(this.WriteElement(BookmarkStart.b("", 3), this.WritePointArray((PathPoint2[])shape.GetShapeProperty(325))));
                    break;
                case 326:
                    result.Append(this.WriteElement(BookmarkStart.b("", 3), this.WriteGuideArray((PathSegment[])shape.GetShapeProperty(326))));
                    break;
                case 384:
                    {
                        result.Append(this.WrapElement(BookmarkStart.b("", 3), ((int)shape.GetShapeProperty(384)).ToString()));
                        // Sets the picture object
                        DocPicture picture = new DocPicture(document);
                        if ((byte[])shape.GetShapeProperty(4111) != null)
                        {
                            picture.LoadImage((byte[])shape.GetShapeProperty(4111));
                            result.Append(this.WriteElement(BookmarkStart.b("", 3), this.BuildPictureContent(picture)));
                        }
                        break;
                    }
                case 824:
                    if (shape.Owner is ShapeGroup)
                    {
                        result.Append(this.WrapElement(BookmarkStart.b("", 3), this.FormatToggle((bool)shape.GetShapeProperty(824))));
                    }
                    else
                    {
                        result.Append(this.WrapElement(BookmarkStart.b("", 3), this.FormatToggle((bool)shape.GetShapeProperty(824))));
                    }
                    break;
                case 825:
                    if (shape.Owner is ShapeGroup)
                    {
                        result.Append(this.WrapElement(BookmarkStart.b("", 3), this.FormatToggle((bool)shape.GetShapeProperty(825))));
                    }
                    else
                    {
                        result.Append(this.WrapElement(BookmarkStart.b("", 3), this.FormatToggle((bool)shape.GetShapeProperty(825))));
                    }
                    break;
                case 899:
                    result.Append(this.WriteElement(BookmarkStart.b("", 3), this.WritePointArray((PathPoint2[])shape.GetShapeProperty(899))));
                    break;
                case 4125:
                    // Left coordinate.
                    if (shape.ShapeType == ShapeType.NonPrimitive)
                    {
                        result.Append(this.WrapElement(BookmarkStart.b("", 3), shape.CoordOriginX.ToString()));
                    }
                    break;
                case 4126:
                    // Top coordinate.
                    if (shape.ShapeType == ShapeType.NonPrimitive)
                    {
                        result.Append(this.WrapElement(BookmarkStart.b("", 3), shape.CoordOriginY.ToString()));
                    }
                    break;
                case 4127:
                    // Right coordinate.
                    if (shape.ShapeType == ShapeType.NonPrimitive)
                    {
                        result.Append(this.WrapElement(BookmarkStart.b("", 3), (shape.CoordOriginX + shape.CoordSizeWidth).ToString()));
                    }
                    break;
                case 4128:
                    // Bottom coordinate.
                    if (shape.ShapeType == ShapeType.NonPrimitive)
                    {
                        result.Append(this.WrapElement(BookmarkStart.b("", 3), (shape.CoordOriginY + shape.CoordSizeHeight).ToString()));
                    }
                    break;
                case 4129:
                    // Left
                    if (shape.Owner is ShapeGroup)
                    {
                        result.Append(this.WrapElement(BookmarkStart.b("", 3), shape.Left.ToString()));
                    }
                    break;
                case 4130:
                    // Top
                    if (shape.Owner is ShapeGroup)
                    {
                        result.Append(this.WrapElement(BookmarkStart.b("", 3), shape.Top.ToString()));
                    }
                    break;
                case 4131:
                    // Right
                    if (shape.Owner is ShapeGroup)
                    {
                        result.Append(this.WrapElement(BookmarkStart.b("", 3), (shape.Left + shape.Width).ToString()));
                    }
                    break;
                case 4132:
                    // Bottom
                    if (shape.Owner is ShapeGroup)
                    {
                        result.Append(this.WrapElement(BookmarkStart.b("", 3), (shape.Top + shape.Height).ToString()));
                    }
                    break;
                default:
                    {
                        object value = shape.ShapePr.GetAttr(nAttr);
                        if (value is bool)
                        {
                            result.Append(this.WrapElement(attrName, this.FormatToggle((bool)value)));
                        }
                        else if (value is Color)
                        {
                            result.Append(this.WrapElement(attrName, this.ColorToString((Color)value)));
                        }
                        else if (value is float)
                        {
                            result.Append(this.WrapElement(attrName, ((float)value * 12700f).ToString()));
                        }
                        else if (value is long)
                        {
                            result.Append(this.WrapElement(attrName, ((long)value).ToString()));
                        }
                        else
                        {
                            result.Append(this.WrapElement(attrName, ((int)value).ToString()));
                        }
                        break;
                    }
            }
        }
        return result;
    }

    /// <summary>
    /// Builds a string for the segment array, including its kind and count.
    /// </summary>
    /// <param name="segments">Segments to be transformed</param>
    /// <returns>String of data of the segment array</returns>
    private RtfExporter.BufferedTextWriter WriteGuideArray(PathSegment[] segments)
    {
        RtfExporter.BufferedTextWriter result = new RtfExporter.BufferedTextWriter();
        // Count of elements
        result.Append(((int)segments[0].PathType).ToString() + BookmarkStart.b("", 11));
        result.Append(segments.Length.ToString() + BookmarkStart.b("", 11));

        foreach (PathSegment trgSeg in segments)
        {
            result.Append((ShapePathBuilder.EncodePathSegment(trgSeg)).ToString());
            result.Append(BookmarkStart.b("", 11));
        }
        // delete the last separator
        result.Remove(result.Length - 1, 1);
        return result;

    }

    /// <summary>
    /// Builds a string for an array of points.
    /// </summary>
    /// <param name="points">The original array.</param>
    /// <returns>Returns the converted string.</returns>
    private RtfExporter.BufferedTextWriter WritePointArray(PathPoint2[] points)
    {
        RtfExporter.BufferedTextWriter result = new RtfExporter.BufferedTextWriter();
        // Count of elements
        result.Append(BookmarkStart.b("", 19) + points.Length.ToString() + BookmarkStart.b("", 19));
        foreach (PathPoint2 trgSeg in points)
        {
            result.Append(BookmarkStart.b("", 19));
            result.Append(trgSeg.GetFirst().ToString());
            result.Append(BookmarkStart.b("", 19));
            result.Append(trgSeg.GetSecond().ToString());
            result.Append(BookmarkStart.b("", 19));
        }
        // delete the last separator
        result.Remove(result.Length - 1, 1);
        return result;
    }

    /// <summary>
    /// Take care of the Merge fields.
    /// </summary>
    /// <param name="field">The merge field.</param>
    private void WriteMergeField(MergeField field)
    {
        // Write text.
        if (field.ConvertedToText && field.Text != null)
        {
            this.GetPageBuffer().Append(this.WriteTextRange(field));
            return;
        }

        RtfExporter.RtfBuffer mergefield = new RtfExporter.RtfBuffer();

        // Field begin.
        mergefield.AppendText(BookmarkStart.b("", 11) + controlPrefix + BookmarkStart.b("", 11));

        if (field.IsLocked)
        {
            mergefield.AppendText(controlPrefix + BookmarkStart.b("", 11));
        }

        mergefield.AppendText(BookmarkStart.b("", 11) + controlPrefix + BookmarkStart.b("", 11) + controlPrefix + BookmarkStart.b("", 11));

        // Check if formatting applies.
        mergefield.Append(this.CharacterFormatToRtf(field.CharacterFormat));

        // Write field data.
        mergefield.AppendText(BookmarkStart.b("", 11));
        mergefield.AppendText(this.FieldTypeName(field.Type));

        if (string.IsNullOrEmpty(field.Value))
        {
            mergefield.AppendText(field.FieldName);
        }
        else
        {
            mergefield.AppendText(field.Value);
        }

        mergefield.AppendText(BookmarkStart.b("", 11) + controlPrefix + controlPrefix + BookmarkStart.b("", 11) + field.FormattingString.Replace(BookmarkStart.b("", 11), string.Empty));

        // Field end
        mergefield.AppendText(BookmarkStart.b("", 11));
        mergefield.AppendText(BookmarkStart.b("", 11) + controlPrefix + BookmarkStart.b("", 11));

        string text = field.TextBefore + field.Text + field.TextAfter;

        mergefield.Append(this.BuildStyleGroup(field.CharacterFormat, this.EscapeText(text)));

        mergefield.AppendText(BookmarkStart.b("", 11));

        mergefield.AppendText(BookmarkStart.b("", 11));

        this.GetPageBuffer().AppendAll(mergefield);
    }

    /// <summary>
    /// Handles symbols.
    /// </summary>
    /// <param name="symbolItem">Symbol object.</param>
    private void WriteSymbol(Symbol symbolItem)
    {
        RtfExporter.RtfBuffer symbol = new RtfExporter.RtfBuffer();

        // Symbol begin.
        symbol.AppendText(BookmarkStart.b("", 13));

        // Char format.
        symbol.Append(this.CharacterFormatToRtf(symbolItem.CharacterFormat));

        // Symbol data.
        symbol.AppendText(BookmarkStart.b("", 13) + controlPrefix + BookmarkStart.b("", 13) + controlPrefix + BookmarkStart.b("", 13) + controlPrefix + BookmarkStart.b("", 13));
        symbol.AppendText(symbolItem.CharacterCode.ToString());
        symbol.AppendText(BookmarkStart.b("", 13) + controlPrefix + controlPrefix + BookmarkStart.b("", 13) + '"' + symbolItem.FontName + '"' + BookmarkStart.b("", 13));
        symbol.AppendText(BookmarkStart.b("", 13) + controlPrefix + BookmarkStart.b("", 13) + this.GetOrAddEntry(false, symbolItem.FontName));

        if (symbolItem.CharacterFormat.HasValue(190))
        {
            symbol.AppendText(this.controlPrefix + BookmarkStart.b("", 13));
            symbol.AppendFloat(symbolItem.CharacterFormat.FontSize * 2);
        }

        // Symbol close.
        symbol.AppendText(BookmarkStart.b("", 13));
        symbol.AppendText(BookmarkStart.b("", 13));

        this.GetPageBuffer().AppendAll(symbol);
    }
}
