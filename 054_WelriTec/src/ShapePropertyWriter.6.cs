/*
 * Builds a ShapeObject from the current state of a DocumentContext3, copying link targets,
 * character formatting and reader-supplied attributes into its ShapePr. AppendShape sets the
 * order: it reads attributes, copies break-element formatting, measures the shape, then calls
 * AdjustForStroke, which ends in ApplyImageCrop. MeasureShape walks the reader's elements, picks
 * TextBox, Image or OleObject as the shape type, and passes the work to ShapeMeasurer,
 * ShapeFieldWriter or OleLayoutHandler. Attribute numbers are ShapePr keys, and ebg returning null
 * means the key is unset.
 */
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using WelriTec;

internal class ShapePropertyWriter
{
    private ShapePropertyWriter()
    {
    }

    internal static void AppendShape(DocumentContext3 A_0, DocumentObject A_1, CharacterFormat A_2)
    {
        ShapeObject shapeObject = new ShapeObject((WelriTec.Interface.IDocument)A_0.syw());
        shapeObject.ShapePr.SetAttr(508, (object) false);
        shapeObject.ShapePr.Remove(459);
        if (StringHelper.gnq(A_0.szr()))
            shapeObject.HRef = A_0.szr();
        if (StringHelper.gnq(A_0.szs()))
            shapeObject.Target = A_0.szs();
        A_0.syr((string) null);
        ShapeAttributes attributes = ShapePropertyWriter.ReadShapeAttributes(A_0);
        // Fetched the same way as in ApplyCellFormat and kept for the crop step inside
        // AdjustForStroke.
        BreakElement breakElement = (BreakElement) A_0.syz().adzo(A_0.szc(), "", A_0.sze(), true);
        ApplyCellFormat(A_0, shapeObject.ShapePr);
        if (A_2 != null)
            A_2.ebj((AttrCollection) shapeObject.CharacterFormat);
        // NaN means no text box was measured; see MeasureShape.
        double size = MeasureShape(A_0, A_1, shapeObject, attributes);
        if (double.IsNaN(size))
        {
            // A measured size is stored only when 4132 is still unset, so an earlier value is
            // never overwritten; in that case 190 is also set to true.
            if (shapeObject.ShapePr.ebg(4132) == null)
                shapeObject.ShapePr.SetAttr(4132, (object) ValueConverter3.aebs(""));
        }
        else if (shapeObject.ShapePr.ebg(4132) == null)
        {
            shapeObject.ShapePr.SetAttr(4132, (object) size);
            shapeObject.ShapePr.SetAttr(190, (object) true);
        }
        attributes.ebj((AttrCollection) shapeObject.ShapePr);
        ShapePropertyWriter.AdjustForStroke(shapeObject, breakElement);
        // Wrap mode becomes None only if attribute 4131 was never set.
        if (shapeObject.ShapePr.ebg(4131) == null)
            shapeObject.TextBox.jyi(TextBoxWrapMode.None);
    }

    internal static void ApplyCellFormat(DocumentContext3 A_0, ShapeAttributes A_1)
    {
        // If the break element or its rjd() value is null, A_1 is left unchanged.
        BreakElement breakElement = (BreakElement) A_0.syz().adzo(A_0.szc(), "", A_0.sze(), true);
        if (breakElement != null && breakElement.rjd() != null)
            breakElement.rjd().ebj((AttrCollection) A_1);
    }

    internal static void AdjustForStroke(ShapeObject A_0, BreakElement A_1)
    {
        // When attribute 4 is set, the whole adjustment is skipped, including the Top flip, the
        // stroke inset and the crop.
        if (A_0.ShapePr.ebg(4) != null)
            return;
        if (A_0.VerticalOrigin == VerticalOrigin.Line)
            A_0.Top = -A_0.Top;
        // Insets the box by the stroke weight on each side and clamps at zero; for example, weight
        // 1 and width 10 give Left+1 and width 8, while width 1.5 is below 2 and becomes 0.
        if (A_0.Stroked)
        {
            A_0.Left = A_0.Left + A_0.StrokeWeight;
            A_0.Top = A_0.Top + A_0.StrokeWeight;
            A_0.Width = A_0.Width < A_0.StrokeWeight * 2.0 ? 0.0 : A_0.Width - A_0.StrokeWeight * 2.0;
            A_0.Height = A_0.Height < A_0.StrokeWeight * 2.0 ? 0.0 : A_0.Height - A_0.StrokeWeight * 2.0;
        }
        if ((A_0.Height == 0.0 || A_0.Width == 0.0) && A_0.ShapePr.ebg(190) == null)
            A_0.ShapePr.SetAttr(190, (object) true);
        ShapePropertyWriter.ApplyImageCrop(A_0, A_1);
    }

    private static void ApplyImageCrop(ShapeObject A_0, BreakElement A_1)
    {
        // Cropping needs a non-zero size, a break element with at least one non-zero edge value,
        // and image bytes.
        if (A_0.Height == 0.0 || A_0.Width == 0.0 || (A_1 == null || (A_1.rjf() == 0.0 && A_1.rjg() == 0.0 && A_1.rjh() == 0.0 && A_1.rje() == 0.0) || !A_0.HasImageBytes))
            return;
        ImageSize imageSize = new ImageSize((int) A_0.ImageData.Size.Width, (int) A_0.ImageData.Size.Height);
        if (!imageSize.IsValid)
            return;
        // Each edge value is divided by the pixel size on its axis, for example 50 over a width of
        // 200 gives 0.25 before efd converts it.
        A_0.ShapePr.SetAttr(259, (object) UnitConverter.efd(A_1.rjf() / imageSize.WidthPixels));
        A_0.ShapePr.SetAttr(256, (object) UnitConverter.efd(A_1.rjg() / imageSize.HeightPixels));
        A_0.ShapePr.SetAttr(258, (object) UnitConverter.efd(A_1.rje() / imageSize.WidthPixels));
        A_0.ShapePr.SetAttr(257, (object) UnitConverter.efd(A_1.rjh() / imageSize.HeightPixels));
    }

    private static ShapeAttributes ReadShapeAttributes(DocumentContext3 A_0)
    {
        AttributeReader reader = A_0.syy();
        ShapeAttributes attributes = new ShapeAttributes();
        while (reader.ecn())
        {
            // The four handlers are tried in order and the first one that returns true takes the
            // element; if none does, ecd() is called on the reader.
            if (!DocumentContext3.syr(A_0, attributes) && !DocumentContext3.syv(A_0, attributes) && !DocumentContext3.syr(reader, attributes) && !A_0.syu(reader, attributes))
                reader.ecd();
        }
        return attributes;
    }

    internal static double MeasureShape(DocumentContext3 A_0, DocumentObject A_1, ShapeObject A_2, ShapeAttributes A_3)
    {
        // Content nested in a shape or table cell is never measured, so the caller gets NaN.
        if (A_1 is ShapeObject || A_1 is TableCell)
            return double.NaN;
        double size = double.NaN;
        AttributeReader reader = A_0.syy();
        while (reader.__n4e07408562bedb8b60ce05c1(""))
        {
            if (A_0.syr(A_3))
                continue;
            string ecd = A_0.syy().ecd();
            if (ecd == "")
            {
                if (A_0.szu())
                {
                    reader.__nd4735e3a265e16eee03f5971();
                }
                else
                {
                    // The syv(true) and syv(false) calls bracket the measurement; if several text
                    // box elements appear, the last one's size is returned.
                    A_0.syv(true);
                    A_2.SetShapeType(ShapeType.TextBox);
                    size = ShapeMeasurer.MeasureShape(A_0, A_1, A_2);
                    A_0.syv(false);
                }
            }
            else if (ecd == "")
            {
                // A shape already typed as OleObject keeps that type and is not changed to Image.
                if (A_2.ShapeType != ShapeType.OleObject)
                    A_2.SetShapeType(ShapeType.Image);
                ShapeFieldWriter.plx(A_0, A_1, A_2);
            }
            else if (ecd == "")
            {
                OleLayoutHandler oleLayoutHandler = new OleLayoutHandler(A_0);
                oleLayoutHandler.afeg(A_0, A_1, A_2);
            }
            else if (ecd == "")
            {
                A_2.SetShapeType(ShapeType.OleObject);
                ShapeFieldWriter.plx(A_0, A_1, A_2);
            }
            else
            {
                reader.__nd4735e3a265e16eee03f5971();
            }
        }
        return size;
    }
}
