/// <summary>
/// Writes a text element's drawing into a content stream. WriteAction serializes the element's
/// geometry with either PathSvgWriter or ObjectFormatter, then emits the pen settings, the
/// transform, the geometry and the __n4e07408562bedb8b60ce05c1 geometry. It then hands the brush to
/// WriteParagraph and the pen to WriteShape. WriteParagraph wraps ContentWriter3.aeeg output
/// between albl and albm, and WriteShape does the same for a pen whose yhr() is set.
/// </summary>
internal class ActionWriter {
    internal static bool WriteAction(ContentStreamWriter4 writer, PdfDocumentContext context, TextElement element, bool asPath) {
        string data;
        if (asPath) {
            PathSvgWriter pathWriter = new PathSvgWriter();
            data = pathWriter.SerializePath(element, false);
        } else {
            ObjectFormatter formatter = new ObjectFormatter();
            data = formatter.amra(element);
        }

        // Geometry that fails StringUtil.aaxq makes the method return false unless ihy() is a
        // FrameElement; in that case empty geometry is written so the brush is still emitted.
        if (!StringUtil.aaxq(data)) {
            if (element.ihy() == null || !(element.ihy() is FrameElement)) {
                return false;
            }
            data = "";
        }

        writer.albl("");
        if (element.ihx() != null) {
            writer.albs("", MathHelper.aglj(element.ihx().yhk()));
            if (BitmapComposer.mzn(data)) {
                writer.albs("", "");
            } else {
                writer.albs("", MathHelper.aglj(element.ihx().yhp()));
            }

            // The yhs() value is written only for the Miter and MiterClipped joins; any other join
            // skips it.
            if (element.ihx().yhp() == System.Drawing.Drawing2D.LineJoin.Miter
                || element.ihx().yhp() == System.Drawing.Drawing2D.LineJoin.MiterClipped) {
                writer.ashb("", element.ihx().yhs());
            }

            writer.albs("", MathHelper.aglj(element.ihx().yhn()));
            writer.albs("", MathHelper.aglj(element.ihx().yho()));
            if (element.ihx().yhu() != 0) {
                writer.ashb("", element.ihx().yhm());
                writer.albs("", MathHelper.aglj(element.ihx().yht()));
                writer.albs("", FormatDashArray(element.ihx().yhv()));
            }
        }

        if (TransformMatrix.akpo(element.__nd4735e3a265e16eee03f5971(), (TransformMatrix)null)) {
            writer.ashb("", element.__nd4735e3a265e16eee03f5971());
        }

        writer.albs("", data);
        if (element.__n4e07408562bedb8b60ce05c1() != null) {
            // This geometry goes through the same serializer as data, chosen by asPath, so both
            // come out in one format.
            if (asPath) {
                PathSvgWriter clipWriter = new PathSvgWriter();
                writer.albs("", clipWriter.SerializePath(element.__n4e07408562bedb8b60ce05c1(), false));
            } else {
                ObjectFormatter clipFormatter = new ObjectFormatter();
                writer.albs("", clipFormatter.amra(element.__n4e07408562bedb8b60ce05c1()));
            }
        }

        if (element.ihy() != null) {
            WriteParagraph(writer, context, element.ihy());
        }
        if (element.ihx() != null) {
            WriteShape(writer, context, element.ihx());
        }
        return true;
    }

    internal static void EndPage(ContentBase2 content) {
        content.albm();
    }

    /// <summary>
    /// Puts a separator only between consecutive values, and an odd-length array gets one more
    /// literal appended. For example, [2, 1, 3] yields three values, two separators and the
    /// trailing literal, while [2, 1] gets no trailing literal.
    /// </summary>
    private static string FormatDashArray(float[] dashes) {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        for (int i = 0; i < dashes.Length; i++) {
            builder.Append(NumberFormat2.asnu(dashes[i]));
            if (i < dashes.Length - 1) {
                builder.Append("");
            }
        }
        if (dashes.Length % 2 == 1) {
            builder.Append("");
        }
        return builder.ToString();
    }

    internal static void WriteShape(ContentStreamWriter4 writer, PdfDocumentContext context, DrawingPen pen) {
        // A pen with yhr() set is written through ContentWriter3.aeeg and returns early; otherwise
        // yhq() is written inside two nested albl/albm pairs.
        if (pen.yhr() != null) {
            writer.albl("");
            ContentWriter3.aeeg(writer, context, pen.yhr());
            writer.albm();
            return;
        }
        writer.albl("");
        writer.albl("");
        writer.albs("", MathHelper.aglj(pen.yhq()));
        writer.albm();
        writer.albm();
    }

    internal static void WriteParagraph(ContentStreamWriter4 writer, PdfDocumentContext context, BrushRecord brush) {
        writer.albl("");
        ContentWriter3.aeeg(writer, context, brush);
        writer.albm();
    }
}
