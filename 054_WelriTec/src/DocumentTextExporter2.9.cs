/*
 * Turns shapes and merge fields into export text, built up piece by piece in a disposable
 * TextBuffer. ConvertShape writes a shape's header: its position, horizontal and vertical
 * anchoring, text wrapping and the err() flag. WriteShapeProperties walks the ids declared as
 * static non-public fields of MessageCodes and writes each one the shape carries, handing point
 * and segment arrays to WriteShapeCoordinates and WriteShapeFlags. WriteMergeField appends its
 * output straight to SectionBuffer(), while the other methods return their text as a string. Each
 * method reads its buffer into a string before the using block disposes it.
 */
using System;
using System.Reflection;
using Spire.CompoundFile.Doc;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal partial class DocumentTextExporter2 : ExporterBase, IDisposable
{
    /// <summary>
    /// Builds the header text for one shape and returns it without writing to SectionBuffer().
    /// </summary>
    private string ConvertShape(ShapeObject2 shape)
    {
        string result;
        // Position goes first: eqi() and eqj() are passed as floats, while eqn() and eqp() are
        // cast to int before the multiplication by 20, so a fractional 3.7 would become 3 and then
        // 60.
        using (TextBuffer buffer = new TextBuffer())
        {
            //Append shape header.
            buffer.Append(this.FormatPosition((float)shape.eqi(), (float)shape.eqj(), (int)shape.eqn() * 20, (int)shape.eqp() * 20));

            if (((object)shape as ShapeGroup2).ewh())
            {
                buffer.Append(newLine + ClipboardData.b("", 9));
            }
            else
            {
                buffer.Append(newLine + ClipboardData.b("", 9));
            }

            // Only Page, Margin and Column append a piece here; any other erg() value adds nothing
            // to the header.
            if (shape.erg() == RelativeHorizontalPosition.Page)
            {
                buffer.Append(newLine + ClipboardData.b("", 9));
            }
            else if (shape.erg() == RelativeHorizontalPosition.Margin)
            {
                buffer.Append(newLine + ClipboardData.b("", 9));
            }
            else if (shape.erg() == RelativeHorizontalPosition.Column)
            {
                buffer.Append(newLine + ClipboardData.b("", 9));
            }

            // Vertical anchoring works the same way over Page, Margin and Paragraph, and other
            // erh() values add nothing.
            if (shape.erh() == RelativeVerticalPosition.Page)
            {
                buffer.Append(newLine + ClipboardData.b("", 9));
            }
            else if (shape.erh() == RelativeVerticalPosition.Margin)
            {
                buffer.Append(newLine + ClipboardData.b("", 9));
            }
            else if (shape.erh() == RelativeVerticalPosition.Paragraph)
            {
                buffer.Append(newLine + ClipboardData.b("", 9));
            }

            // The wrapping text comes from FormatTextWrapping, given erk() and erl(), and sits
            // between the anchoring pieces and the err() piece.
            buffer.Append(this.FormatTextWrapping(shape.erk(), shape.erl()));

            if (shape.err())
            {
                buffer.Append(newLine + ClipboardData.b("", 9));
            }
            else
            {
                buffer.Append(newLine + ClipboardData.b("", 9));
            }

            // The string is taken inside the using block because the buffer is disposed when the
            // block ends.
            result = buffer.ToString();
        }

        return result;
    }

    /// <summary>
    /// Writes one labeled entry for each known property id that is present on the shape, and
    /// returns them joined.
    /// </summary>
    private string WriteShapeProperties(ShapeObject2 shape)
    {
        string result;
        using (TextBuffer buffer = new TextBuffer())
        {
            Type typeToReflect = typeof(MessageCodes);
            // GetFields does not guarantee any order, so the order of the written entries follows
            // whatever order reflection returns.
            FieldInfo[] infos = typeToReflect.GetFields(BindingFlags.Static | BindingFlags.NonPublic);

            //All shape properites.
            for (int i = 0; i < infos.Length; i++)
            {
                FieldInfo fieldInfo = infos[i];
                // Each field's value is unboxed as int, so each such field must hold an int or an
                // enum based on int, or this cast throws.
                int enumValue = (int)fieldInfo.GetValue(fieldInfo.FieldType);
                // Ids that the shape's property set, esr(), does not report through isb are
                // skipped.
                if (!shape.esr().isb(enumValue))
                {
                    continue;
                }

                // An id with no name in rtfShapeAttr is also skipped, so only ids known to both
                // types are written.
                string propertyName = Enum.GetName(typeof(rtfShapeAttr), enumValue);
                if (propertyName == null)
                {
                    continue;
                }

                switch (enumValue)
                {
                    // Ids 899 and 325 hold point arrays written as coordinate lists, and 326 holds
                    // segments written by WriteShapeFlags. These and the other numbered cases use
                    // the ClipboardData.b label rather than propertyName.
                    case 899:
                        PathPoint[] vertexes = (PathPoint[])shape.__n4fc82b26aecb47d2868c4efb(899);
                        buffer.Append(ComposeLabeledValue(ClipboardData.b("", 3), this.WriteShapeCoordinates(vertexes)));
                        break;
                    case 325:
                        PathPoint[] points = (PathPoint[])shape.__n4fc82b26aecb47d2868c4efb(325);
                        buffer.Append(ComposeLabeledValue(ClipboardData.b("", 3), this.WriteShapeCoordinates(points)));
                        break;
                    case 326:
                        PathSegment[] segs = (PathSegment[])shape.__n4fc82b26aecb47d2868c4efb(326);
                        buffer.Append(ComposeLabeledValue(ClipboardData.b("", 3), this.WriteShapeFlags(segs)));
                        break;
                    // Ids 824 and 825 read a bool from the shape and write it through
                    // SpacingMarker.
                    case 824:
                        if (shape.Owner != null && shape.Owner is ShapeGroup3)
                        {
                            buffer.Append(ComposeLabeledValue(ClipboardData.b("", 3),
                                SpacingMarker((bool)shape.__n4fc82b26aecb47d2868c4efb(824))));
                        }
                        else
                        {
                            buffer.Append(ComposeLabeledValue(ClipboardData.b("", 3),
                                SpacingMarker((bool)shape.__n4fc82b26aecb47d2868c4efb(824))));
                        }
                        break;
                    case 825:
                        if (shape.Owner != null && shape.Owner is ShapeGroup3)
                        {
                            buffer.Append(ComposeLabeledValue(ClipboardData.b("", 3),
                                SpacingMarker((bool)shape.__n4fc82b26aecb47d2868c4efb(825))));
                        }
                        else
                        {
                            buffer.Append(ComposeLabeledValue(ClipboardData.b("", 3),
                                SpacingMarker((bool)shape.__n4fc82b26aecb47d2868c4efb(825))));
                        }
                        break;
                    // Ids 4125 to 4128 are written only when ept() is 0. The third and fourth add
                    // esf() and esg() to esc() and esd(), so esc() 100 and esf() 50 give 150. When
                    // ept() is not 0, nothing is written for these ids.
                    case 4125:
                        if ((int)shape.ept() == 0)
                        {
                            buffer.Append(ComposeLabeledValue(ClipboardData.b("", 3), shape.esc().ToString()));
                        }
                        break;
                    case 4126:
                        if ((int)shape.ept() == 0)
                        {
                            buffer.Append(ComposeLabeledValue(ClipboardData.b("", 3), shape.esd().ToString()));
                        }
                        break;
                    case 4127:
                        if ((int)shape.ept() == 0)
                        {
                            buffer.Append(ComposeLabeledValue(ClipboardData.b("", 3), (shape.esc() + shape.esf()).ToString()));
                        }
                        break;
                    case 4128:
                        if ((int)shape.ept() == 0)
                        {
                            buffer.Append(ComposeLabeledValue(ClipboardData.b("", 3), (shape.esd() + shape.esg()).ToString()));
                        }
                        break;
                    // Ids 4129 to 4132 are written only when the owner is a ShapeGroup3. They give
                    // eqi(), eqj(), eqi()+eqn() and eqj()+eqp(), so eqj() 40 and eqp() 60 give
                    // 100.
                    case 4129:
                        if (shape.Owner != null && shape.Owner is ShapeGroup3)
                        {
                            buffer.Append(ComposeLabeledValue(ClipboardData.b("", 3), shape.eqi().ToString()));
                        }
                        break;
                    case 4130:
                        if (shape.Owner != null && shape.Owner is ShapeGroup3)
                        {
                            buffer.Append(ComposeLabeledValue(ClipboardData.b("", 3), shape.eqj().ToString()));
                        }
                        break;
                    case 4131:
                        if (shape.Owner != null && shape.Owner is ShapeGroup3)
                        {
                            buffer.Append(ComposeLabeledValue(ClipboardData.b("", 3), (shape.eqi() + shape.eqn()).ToString()));
                        }
                        break;
                    case 4132:
                        if (shape.Owner != null && shape.Owner is ShapeGroup3)
                        {
                            buffer.Append(ComposeLabeledValue(ClipboardData.b("", 3), (shape.eqj() + shape.eqp()).ToString()));
                        }
                        break;
                    default:
                        // Every other id falls back to esr().isa and is formatted by its runtime
                        // type: bool, Color as hex, float scaled, long, and anything else unboxed
                        // as int.
                        object value = shape.esr().isa(enumValue);
                        if (value is bool)
                        {
                            buffer.Append(ComposeLabeledValue(propertyName, SpacingMarker((bool)value)));
                        }
                        else if (value is System.Drawing.Color)
                        {
                            buffer.Append(ComposeLabeledValue(propertyName, this.ColorToHex((System.Drawing.Color)value)));
                        }
                        else if (value is float)
                        {
                            // Floats are multiplied by 12700 before they are written, so 1.5
                            // becomes 19050.
                            float emuValue = (float)value * 12700f;
                            buffer.Append(ComposeLabeledValue(propertyName, emuValue.ToString()));
                        }
                        else if (value is long)
                        {
                            buffer.Append(ComposeLabeledValue(propertyName, ((long)value).ToString()));
                        }
                        else
                        {
                            // This unbox throws for any boxed type other than int, so a new value
                            // type needs its own branch above.
                            buffer.Append(ComposeLabeledValue(propertyName, ((int)value).ToString()));
                        }
                        break;
                }
            }

            result = buffer.ToString();
        }

        return result;
    }

    /// <summary>
    /// Writes the first segment's PathType as an int, then the segment count, then each segment
    /// encoded by ShapePathBuilder.EncodePathSegment, each followed by a separator.
    /// </summary>
    private string WriteShapeFlags(PathSegment[] segments)
    {
        string result;
        using (TextBuffer buffer = new TextBuffer())
        {
            // Reading segments[0] makes an empty array throw here, so at least one segment must be
            // passed.
            buffer.Append(((int)segments[0].PathType()).ToString() + ClipboardData.b("", 18));
            buffer.Append(segments.Length.ToString() + ClipboardData.b("", 18));
            foreach (PathSegment segment in segments)
            {
                buffer.Append(ShapePathBuilder.EncodePathSegment(segment).ToString());
                buffer.Append(ClipboardData.b("", 18));
            }

            // Removes one character from the end, which comes from the separator appended after
            // the last segment.
            buffer.Remove(buffer.Length() - 1, 1);
            result = buffer.ToString();
        }

        return result;
    }

    /// <summary>
    /// Writes the point count between two ClipboardData.b pieces, then each point's fpm() and fpn()
    /// values with that same piece around them.
    /// </summary>
    private string WriteShapeCoordinates(PathPoint[] points)
    {
        string result;
        using (TextBuffer buffer = new TextBuffer())
        {
            buffer.Append(ClipboardData.b("", 8) + points.Length.ToString() + ClipboardData.b("", 8));
            foreach (PathPoint point in points)
            {
                buffer.Append(ClipboardData.b("", 8));
                buffer.Append(point.fpm().ToString());
                buffer.Append(ClipboardData.b("", 8));
                buffer.Append(point.fpn().ToString());
                buffer.Append(ClipboardData.b("", 8));
            }

            // Trims one trailing character left by the final piece appended in the loop.
            buffer.Remove(buffer.Length() - 1, 1);
            result = buffer.ToString();
        }

        return result;
    }

    /// <summary>
    /// Writes a merge field into SectionBuffer(), either as plain converted text or as full field
    /// markup.
    /// </summary>
    private void WriteMergeField(MergeField field)
    {
        // A field already converted to text, with non-null Text, is written through ConvertText,
        // and no field markup is produced.
        if (field.ConvertedToText && field.Text != null)
        {
            this.SectionBuffer().Append(this.ConvertText(field));
            return;
        }

        using (TextBuffer buffer = new TextBuffer())
        {
            buffer.Append(ClipboardData.b("", 2) + newLine + ClipboardData.b("", 2));
            // A locked field adds one extra piece right after the opening pieces.
            if (field.IsLocked)
            {
                buffer.Append(newLine + ClipboardData.b("", 2));
            }

            //field name
            buffer.Append(ClipboardData.b("", 2) + newLine + ClipboardData.b("", 2) + newLine + ClipboardData.b("", 2));
            buffer.Append(CharacterFormatToRtf(field.CharacterFormat));
            buffer.Append(ClipboardData.b("", 2));
            buffer.Append(this.FieldTypeToName(field.Type));
            // Value is used instead of FieldName when it is non-empty; otherwise FieldName is
            // written, even if it is null or empty.
            if (!string.IsNullOrEmpty(field.Value))
            {
                buffer.Append(field.Value);
            }
            else
            {
                buffer.Append(field.FieldName);
            }

            // Every occurrence of the ClipboardData.b("", 2) piece is stripped from the formatting
            // string before it is appended, so that piece cannot repeat inside this part of the
            // markup.
            buffer.Append(ClipboardData.b("", 2) + newLine + newLine + ClipboardData.b("", 2) +
                          field.FormattingString.Replace(ClipboardData.b("", 2), string.Empty));
            buffer.Append(ClipboardData.b("", 2));
            buffer.Append(ClipboardData.b("", 2) + newLine + ClipboardData.b("", 2));
            // The displayed result joins TextBefore, Text and TextAfter, is escaped, and is then
            // wrapped with the field's character format.
            string text = field.TextBefore + field.Text + field.TextAfter;
            buffer.Append(this.FormatRun(field.CharacterFormat, this.EscapeText(text)));
            buffer.Append(ClipboardData.b("", 2));
            buffer.Append(ClipboardData.b("", 2));
            // The finished markup is appended to SectionBuffer() inside the using block, before
            // the buffer is disposed.
            this.SectionBuffer().Append(buffer.ToString());
        }
    }
}
