/*
 * Builds a ShapeObject from the reader held by a DocumentContext8, then settles its properties,
 * size, image scaling, crop and margins. ApplyShapeFormat creates the shape and reads a
 * ShapeProperties set with ReadShapeProperties. When no ShapeNode is found for the shape, it
 * records the shape in context.wwr. It then calls ComputeShapeExtent, which walks the reader and
 * may turn the shape into a text box, image or OLE object. After the read properties are applied,
 * FitShapeToImage adjusts stroke offsets, image scale and crop. ApplyFormatToAllShapes later
 * revisits every ShapeObject key in context.wwr, so recorded shapes get a second pass of node
 * properties and fitting.
 */
using System.Collections;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;

internal class ShapeFormatter
{
    /// <summary>
    /// Every member is static, so the private constructor keeps the class from being instantiated.
    /// </summary>
    private ShapeFormatter()
    {
    }
    internal static void ApplyShapeFormat(DocumentContext8 context, DocumentObject owner, CharacterFormat characterFormat)
    {
        ShapeProperties properties;
        ShapeNode node = null;
        double extent;
        ShapeObject shape = new ShapeObject((WelriTec.Interface.IDocument)context.wwy());
        shape.ShapePr.SetAttr(508, false);
        shape.ShapePr.Remove(459);

        if (Utilities.IsNonEmptyString(context.wxv()))
        {
            shape.HRef = context.wxv();
        }
        if (Utilities.IsNonEmptyString(context.wxw()))
        {
            shape.Target = context.wxw();
        }
        context.wwx(null);
        properties = ReadShapeProperties(context);
        node = (ShapeNode)context.wxb().dgz(context.wxe(), WelriTec.BookmarkStart.b("", 14), context.wxh(), true);
        // The shape is keyed by itself with context.wxe() as value; ApplyFormatToAllShapes later
        // uses that value's string to look the node up again.
        if (node == null)
        {
            context.wwr.Add(shape, context.wxe());
        }
        // Order matters: the style from ApplyStyleToRange is applied first, then the character
        // format, then the extent, and only then the properties read from the stream.
        ApplyStyleToRange(context, shape.ShapePr);
        if (characterFormat != null)
        {
            characterFormat.dcn(shape.CharacterFormat);
        }
        extent = ComputeShapeExtent(context, owner, shape, properties);
        // NaN means no extent was computed, for example when the owner is a non-group shape or a
        // table cell. In either branch attribute 4132 is written only if it is still unset, so an
        // existing value is never overwritten.
        if (double.IsNaN(extent))
        {
            if (shape.ShapePr.dcj(4132) == null)
            {
                shape.ShapePr.SetAttr(4132, DocumentFormatHelper.ParseMeasurementToInches(WelriTec.BookmarkStart.b("", 14)));
            }
        }
        else if (shape.ShapePr.dcj(4132) == null)
        {
            shape.ShapePr.SetAttr(4132, extent);
            shape.ShapePr.SetAttr(190, true);
        }
        properties.dcn(shape.ShapePr);
        FitShapeToImage(shape, node);
        if (node != null)
        {
            SetShapeMargins(shape, node);
        }
        if (shape.ShapePr.dcj(4131) == null)
        {
            shape.TextBox.aejw(TextWrapMode.None);
        }
    }
    internal static void ApplyStyleToRange(DocumentContext8 context, ShapeProperties properties)
    {
        // Returns without change when no node matches, or when the node has nothing from pvx() to
        // apply.
        ShapeNode node = (ShapeNode)context.wxb().dgz(context.wxe(), WelriTec.BookmarkStart.b("", 4), context.wxh(), true);
        if (node == null)
        {
            return;
        }
        if (node.pvx() != null)
        {
            node.pvx().dcn(properties);
        }
    }
    internal static void FitShapeToImage(ShapeObject shape, ShapeNode node)
    {
        DocPicture picture;
        // Any value already present for attribute 4 makes the whole fitting step, crop included, a
        // no-op.
        if (shape.ShapePr.dcj(4) != null)
        {
            return;
        }
        if (shape.Stroked)
        {
            shape.Left += shape.StrokeWeight;
            shape.Top += shape.StrokeWeight;
            // A dimension smaller than twice the stroke weight collapses to 0; with weight 1.5 a
            // width of 2.5 becomes 0, while 4 is kept unchanged.
            shape.Width = (shape.Width < shape.StrokeWeight * 2.0) ? 0 : shape.Width;
            shape.Height = (shape.Height < shape.StrokeWeight * 2.0) ? 0 : shape.Height;
        }
        else
        {
            bool val;
            if (node != null && node.nsp() != null)
            {
                // Attribute 508 becomes true if any of the four border sides exists with a style
                // other than None; with no node or no nsp() it is false.
                val = (node.nsp().wuu() != null && node.nsp().wuu().ksr() != BorderStyle.None) || (node.nsp().wuw() != null && node.nsp().wuw().ksr() != BorderStyle.None) || (node.nsp().wuv() != null && node.nsp().wuv().ksr() != BorderStyle.None) || (node.nsp().wut() != null && node.nsp().wut().ksr() != BorderStyle.None);
            }
            else
            {
                val = false;
            }
            shape.ShapePr.SetAttr(508, val);
        }
        if (shape.Height == 0.0 || shape.Width == 0.0)
        {
            // A zero width or height forces attribute 190 to true unless it was already set.
            if (shape.ShapePr.dcj(190) == null)
            {
                shape.ShapePr.SetAttr(190, true);
            }
        }
        picture = shape.ImageData;
        if (picture != null)
        {
            // Scales are percentages of the picture size: a shape 50 wide over a picture 200 wide
            // gives a WidthScale of 25.
            picture.WidthScale = (float)shape.Width / picture.Width * 100F;
            picture.HeightScale = (float)shape.Height / picture.Height * 100F;
        }
        ApplyImageCrop(shape, node);
    }
    private static void ApplyImageCrop(ShapeObject shape, ShapeNode node)
    {
        ImageSize imageSize;
        if (!(shape.Height == 0.0))
        {
            if (!(shape.Width == 0.0))
            {
                if (node != null)
                {
                    // Cropping runs only for a nonzero shape size, a node with at least one
                    // nonzero crop value, image bytes and a valid pixel size.
                    if (node.pvz() != 0.0 || node.pvy() != 0.0 || node.pwb() != 0.0 || node.pwa() != 0.0)
                    {
                        if (shape.HasImageBytes)
                        {
                            SizeF size = shape.ImageData.Size;
                            imageSize = new ImageSize((int)size.Width, (int)shape.ImageData.Size.Height);
                            if (imageSize.IsValid)
                            {
                                // pvz and pwa are divided by the pixel width, pvy and pwb by the
                                // pixel height; pvz 20 on a 200-pixel-wide image passes 0.1 to
                                // abov.
                                shape.ShapePr.SetAttr(259, UnitConverter2.abov(node.pvz() / imageSize.WidthPixels));
                                shape.ShapePr.SetAttr(256, UnitConverter2.abov(node.pvy() / imageSize.HeightPixels));
                                shape.ShapePr.SetAttr(258, UnitConverter2.abov(node.pwa() / imageSize.WidthPixels));
                                shape.ShapePr.SetAttr(257, UnitConverter2.abov(node.pwb() / imageSize.HeightPixels));
                            }
                        }
                    }
                }
            }
        }
    }
    private static ShapeProperties ReadShapeProperties(DocumentContext8 context)
    {
        StreamDocumentReader reader = context.wxa();
        ShapeProperties properties = new ShapeProperties();
        // Each handler is tried in turn; the first that returns true restarts the loop, and only
        // when none matches does reader.jhl() run.
        while (reader.jhw())
        {
            if (DocumentContext8.wwv(context, properties))
            {
                continue;
            }
            if (DocumentContext8.wwx(context, properties))
            {
                continue;
            }
            if (DocumentContext8.wwv(reader, properties))
            {
                continue;
            }
            if (context.www(reader, properties))
            {
                continue;
            }
            reader.jhl();
        }
        return properties;
    }
    internal static double ComputeShapeExtent(DocumentContext8 context, DocumentObject owner, ShapeObject shape, ShapeProperties properties)
    {
        double extent;
        StreamDocumentReader reader;
        string name;
        // Shapes nested in a plain shape, as opposed to a group, and shapes inside table cells get
        // no extent, leaving the caller's default path.
        if (owner is ShapeObject && !(owner is ShapeGroup))
        {
            return double.NaN;
        }
        if (owner is TableCell)
        {
            return double.NaN;
        }
        extent = double.NaN;
        reader = context.wxa();
        while (reader.jht(WelriTec.BookmarkStart.b("", 6)))
        {
            if (context.wwv(properties))
            {
                continue;
            }
            name = context.wxa().jhl();
            // A null name falls back to reader.jht() before the loop test runs again.
            if (name == null)
            {
                reader.jht();
            }
            else if (name == WelriTec.BookmarkStart.b("", 6))
            {
                if (!context.wxo())
                {
                    // The wxz(true)/wxz(false) pair brackets the text box sizing, and the wxo()
                    // check skips it while that flag is already set.
                    context.wxz(true);
                    shape.SetShapeType(ShapeType.TextBox);
                    // This is the only branch that assigns extent, so the method returns NaN
                    // unless a text box was sized.
                    extent = TextBoxSizer.wva(context, owner, shape);
                    context.wxz(false);
                }
                else
                {
                    reader.jht();
                }
            }
            else if (name == WelriTec.BookmarkStart.b("", 6))
            {
                if (shape.ShapeType != ShapeType.OleObject)
                {
                    shape.SetShapeType(ShapeType.Image);
                }
                _ = shape.ImageData;
                OleShapeLoader.umo(context, owner, shape);
            }
            else if (name == WelriTec.BookmarkStart.b("", 6))
            {
                new OleFieldWriter(context);
            }
            else if (name == WelriTec.BookmarkStart.b("", 6))
            {
                shape.SetShapeType(ShapeType.OleObject);
                OleShapeLoader.umo(context, owner, shape);
            }
            else
            {
                reader.jht();
            }
        }
        return extent;
    }
    internal static void SetShapeMargins(ShapeObject shape, ShapeNode node)
    {
        // Node values are multiplied by 12700, the number of EMUs per point, so 7.2 becomes 91440
        // before ahdb.
        shape.SetShapeAttr(129, AngleMath.ahdb(node.nsq().jpi() * 12700.0));
        shape.SetShapeAttr(130, AngleMath.ahdb(node.nsq().jpg() * 12700.0));
        shape.SetShapeAttr(131, AngleMath.ahdb(node.nsq().jpj() * 12700.0));
        shape.SetShapeAttr(132, AngleMath.ahdb(node.nsq().jph() * 12700.0));
    }

    internal static void SetShapeBorder(ShapeObject shape, ShapeNode node)
    {
        // Divides by 2.54 and multiplies by 72, turning centimetres into points: 0.5 gives about
        // 14.17. Only the wuw() border side is read.
        shape.StrokeWeight = node.nsp().wuw().ksq() / 2.54 * 72.0;
        shape.StrokeColor = node.nsp().wuw().kss();
    }
    internal static void ApplyFormatToAllShapes(DocumentContext8 context)
    {
        ShapeObject shape;
        ShapeNode node = null;
        foreach (DictionaryEntry entry in context.wwr)
        {
            // Entries whose key is not a ShapeObject are skipped.
            if (entry.Key is ShapeObject)
            {
                shape = entry.Key as ShapeObject;
                node = (ShapeNode)context.wxb().dgz(entry.Value.ToString(), WelriTec.BookmarkStart.b("", 16), context.wxh(), true);
                if (node != null && node.pvx() != null)
                {
                    node.pvx().dcn(shape.ShapePr);
                }
                // FitShapeToImage runs even when no node is found, so stroke, scale and zero-size
                // handling still apply.
                FitShapeToImage(shape, node);
            }
        }
    }
}
