/*
 * Writes a shape, and any shapes nested in it, into the current section's text buffer. ExportShape
 * handles groups: it writes their bounds, coordinate space and id, flushes that text to
 * GetSectionBuffer, then recurses into child groups and sends every other child to ExportContent.
 * ExportContent picks BuildParagraphText for inline shapes and BuildTextBoxText for all others,
 * and appends the returned string. BuildTextBoxText may also flush text to the section buffer
 * itself before writing text box bodies through WriteBody, so output order depends on when each
 * flush happens. DescribePosition supplies placement, anchoring, wrapping and behind-text markers
 * for shapes that are not owned by a group.
 */
using System;

internal partial class DocumentDescriber : ExporterBase, IDisposable
{
    private void ExportShape(ShapeObject2 shape)
    {
        using (TextBuffer buffer = new TextBuffer())
        {
            buffer.AppendText(string.Concat("", controlPrefix, ""));
            buffer.AppendText(string.Concat("", controlPrefix, "", controlPrefix, ""));
            // A shape owned by a GroupShape gets raw edges instead of DescribePosition; right and
            // bottom are derived, e.g. left 10 and width 40 give right 50.
            if (shape.Owner != null && shape.Owner is GroupShape)
            {
                double left = shape.GetLeft();
                buffer.AppendText(WrapBetween("", left.ToString()));
                double top = shape.GetTop();
                buffer.AppendText(WrapBetween("", top.ToString()));
                double right = shape.GetLeft() + shape.GetWidth();
                buffer.AppendText(WrapBetween("", right.ToString()));
                double bottom = shape.GetTop() + shape.GetHeight();
                buffer.AppendText(WrapBetween("", bottom.ToString()));
                // The unboxing cast throws if shape property 824 or 825 holds a non-boolean value
                // or null.
                buffer.AppendText(WrapBetween("", BuildToggleWord((bool)shape.GetShapeProperty(824))));
                buffer.AppendText(WrapBetween("", BuildToggleWord((bool)shape.GetShapeProperty(825))));
            }
            else
            {
                buffer.AppendText(DescribePosition(shape));
                buffer.AppendText(WrapBetween("", BuildToggleWord((bool)shape.GetShapeProperty(824))));
                buffer.AppendText(WrapBetween("", BuildToggleWord((bool)shape.GetShapeProperty(825))));
            }

            int originX = shape.GetCoordOriginX();
            buffer.AppendText(WrapBetween("", originX.ToString()));
            int originY = shape.GetCoordOriginY();
            buffer.AppendText(WrapBetween("", originY.ToString()));
            // The extent is origin plus size, e.g. origin X 0 and width 1000 give 1000.
            int extentX = shape.GetCoordOriginX() + shape.GetCoordSizeWidth();
            buffer.AppendText(WrapBetween("", extentX.ToString()));
            int extentY = shape.GetCoordOriginY() + shape.GetCoordSizeHeight();
            buffer.AppendText(WrapBetween("", extentY.ToString()));
            long shapeId = shape.GetShapeId();
            buffer.AppendText(WrapBetween("", shapeId.ToString()));
            buffer.AppendText(WrapBetween("", BuildToggleWord(shape.GetLayoutInCell())));
            // The header is flushed before the children are visited, because they write straight
            // into the section buffer; clearing leaves the buffer holding only the closing text
            // appended below.
            GetSectionBuffer().AppendText(buffer.ToString());
            buffer.RemoveRange(0, buffer.CharCount());

            // Recursion depth follows group nesting; non-group children are routed by wrapping
            // style in ExportContent.
            foreach (ShapeItem child in shape.GetChildShapes())
            {
                if (child.GetShapeType() == WelriTec.Fields.Shape.ShapeType.Group)
                {
                    ExportShape(child);
                }
                else
                {
                    ExportContent(child);
                }
            }

            buffer.AppendText("");
            buffer.AppendText(Environment.NewLine);
            GetSectionBuffer().AppendText(buffer.ToString());
        }
    }

    /// <summary>
    /// The character style from ParaItemCharFormat is written twice, surrounding the output of
    /// BuildTextBoxText. If the shape has text boxes, their bodies reach the section buffer during
    /// that call, before this method's string is appended by ExportContent.
    /// </summary>
    private string BuildParagraphText(ShapeObject2 shape)
    {
        using (TextBuffer buffer = new TextBuffer())
        {
            buffer.AppendText(string.Concat("", controlPrefix, "", controlPrefix, ""));
            buffer.AppendText(string.Concat("", controlPrefix, "", controlPrefix, ""));
            buffer.AppendText("");
            buffer.AppendText(BuildCharacterStyle(shape.ParaItemCharFormat));
            buffer.AppendText("");
            buffer.AppendText("");
            buffer.AppendText("");
            buffer.AppendText(string.Concat("", controlPrefix, ""));
            buffer.AppendText("");
            buffer.AppendText(BuildCharacterStyle(shape.ParaItemCharFormat));
            buffer.AppendText(BuildTextBoxText(shape));
            buffer.AppendText("");
            buffer.AppendText("");
            buffer.AppendText("");
            buffer.AppendText(Environment.NewLine);
            return buffer.ToString();
        }
    }

    private string BuildTextBoxText(ShapeObject2 shape)
    {
        using (TextBuffer buffer = new TextBuffer())
        {
            buffer.AppendText(string.Concat("", controlPrefix, ""));
            buffer.AppendText(string.Concat("", controlPrefix, "", controlPrefix, ""));
            // Shapes owned by a GroupShape are written without DescribePosition output.
            if (shape.Owner == null || !(shape.Owner is GroupShape))
            {
                buffer.AppendText(DescribePosition(shape));
            }
            buffer.AppendText(SerializeShape(shape));
            buffer.AppendText("");
            buffer.AppendText(Environment.NewLine);

            // With text boxes, the text so far is flushed first so that the WriteBody output
            // follows it, and the buffer is then cleared, so the returned string holds only the
            // closing text. Without text boxes, the whole string is returned.
            if ((shape as ShapeItem).GetTextBoxes().Count > 0)
            {
                buffer.AppendText(string.Concat("", controlPrefix, ""));
                GetSectionBuffer().AppendText(buffer.ToString());
                foreach (WelriTec.Fields.TextBox textBox in (shape as ShapeItem).GetTextBoxes())
                {
                    WriteBody(textBox.Body.Items);
                }
                buffer.RemoveRange(0, buffer.CharCount());
                buffer.AppendText("");
                buffer.AppendText(Environment.NewLine);
            }

            buffer.AppendText("");
            buffer.AppendText(Environment.NewLine);
            return buffer.ToString();
        }
    }

    /// <summary>
    /// Only the Inline wrapping style takes the paragraph form; every other style goes through
    /// BuildTextBoxText.
    /// </summary>
    private void ExportContent(ShapeObject2 shape)
    {
        if (shape.GetWrappingStyle() == WelriTec.Documents.TextWrappingStyle.Inline)
        {
            GetSectionBuffer().AppendText(BuildParagraphText(shape));
            return;
        }
        GetSectionBuffer().AppendText(BuildTextBoxText(shape));
    }

    private string DescribePosition(ShapeObject2 shape)
    {
        using (TextBuffer buffer = new TextBuffer())
        {
            // The int cast happens before multiplying by 20, so a width of 12.7 becomes 12 and
            // then 240. Left and top are passed unscaled as floats.
            buffer.AppendText(BuildPositionRtf((float)shape.GetLeft(), (float)shape.GetTop(), (int)shape.GetWidth() * 20, (int)shape.GetHeight() * 20));

            // Exactly one of two markers is written, chosen by GetIsFixed.
            if (!(shape as ShapeItem).GetIsFixed())
            {
                buffer.AppendText(string.Concat(controlPrefix, ""));
            }
            else
            {
                buffer.AppendText(string.Concat(controlPrefix, ""));
            }

            // Only Page, Margin and Column produce a horizontal marker; any other origin adds
            // nothing.
            if (shape.GetHorizontalOrigin() == WelriTec.Fields.Shape.RelativeHorizontalPosition.Page)
            {
                buffer.AppendText(string.Concat(controlPrefix, ""));
            }
            else if (shape.GetHorizontalOrigin() == WelriTec.Fields.Shape.RelativeHorizontalPosition.Margin)
            {
                buffer.AppendText(string.Concat(controlPrefix, ""));
            }
            else if (shape.GetHorizontalOrigin() == WelriTec.Fields.Shape.RelativeHorizontalPosition.Column)
            {
                buffer.AppendText(string.Concat(controlPrefix, ""));
            }

            // Likewise, only Page, Margin and Paragraph produce a vertical marker.
            if (shape.GetVerticalOrigin() == WelriTec.Fields.Shape.RelativeVerticalPosition.Page)
            {
                buffer.AppendText(string.Concat(controlPrefix, ""));
            }
            else if (shape.GetVerticalOrigin() == WelriTec.Fields.Shape.RelativeVerticalPosition.Margin)
            {
                buffer.AppendText(string.Concat(controlPrefix, ""));
            }
            else if (shape.GetVerticalOrigin() == WelriTec.Fields.Shape.RelativeVerticalPosition.Paragraph)
            {
                buffer.AppendText(string.Concat(controlPrefix, ""));
            }

            buffer.AppendText(WrappingStyleToString(shape.GetWrappingStyle(), shape.GetWrappingType()));
            // One of two markers is always written, so the behind-text state is stated explicitly
            // either way.
            if (shape.GetIsBehindText())
            {
                buffer.AppendText(string.Concat(controlPrefix, ""));
            }
            else
            {
                buffer.AppendText(string.Concat(controlPrefix, ""));
            }
            return buffer.ToString();
        }
    }
}
