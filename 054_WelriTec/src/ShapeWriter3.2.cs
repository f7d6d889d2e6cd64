/*
 * Writes document shapes through a pair of visitor calls. WriteShape emits a shape's tag,
 * position, size and common attributes, and WriteShapeContent emits the matching
 * WriteFormattedMessage for the same branch. Both calls check context state first. Ignored content
 * produces nothing, the zrg mode hands shapes to rtfExporter, and the style-collection pass only
 * registers dash and anchor styles. In normal mode the static predicates sort a shape into group,
 * line, connector, plain rectangle, ellipse, other shape type or standalone, and the two methods
 * must test these in the same order so their output stays paired. WordArt text is then turned into
 * synthetic paragraphs that are visited through the same context.
 */
using System;
using WelriTec;
using System.Drawing;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class ShapeWriter3
{
    /// <summary>
    /// Shared by every helper below; all markup goes through the writer returned by zre on this
    /// context, so the helpers and this class write into one stream.
    /// </summary>
    private readonly DocumentContext2 context;
    private readonly BookmarkWriter bookmarkWriter;
    private readonly RtfExporter rtfExporter;
    private readonly PictureBulletExporter pictureBulletExporter;
    private readonly ShapeObjectWriter shapeObjectWriter;
    /// <summary>
    /// Each helper is built on the same context, so any flag one of them sets (such as zrw) is seen
    /// by the others.
    /// </summary>
    internal ShapeWriter3(DocumentContext2 context)
    {
        this.context = context;
        this.bookmarkWriter = new BookmarkWriter(this.context);
        this.rtfExporter = new RtfExporter(this.context);
        this.pictureBulletExporter = new PictureBulletExporter(this.context);
        this.shapeObjectWriter = new ShapeObjectWriter(this.context);
    }
    /// <summary>
    /// Returns SkipThisNode only when a script was written; every other path returns Continue.
    /// </summary>
    internal VisitResult WriteShape(ShapeBase shape)
    {
        // Ignored content writes nothing at all, not even WordArt paragraphs.
        if (this.context.zri() == ContentKind3.Ignored)
        {
            return VisitResult.Continue;
        }
        // The script check runs before IsSkipped, so a script shape is written even when IsSkipped
        // would drop it, for example because IsEmptyShape holds for it.
        if (this.TryWriteScript(shape))
        {
            return VisitResult.SkipThisNode;
        }
        if (this.IsSkipped(shape))
        {
            return VisitResult.Continue;
        }
        // In zrg mode nothing goes to the markup writer. The two exporter calls test independent
        // predicates, so one shape can be exported twice, once with true and once with false.
        if (this.context.zrg())
        {
            if (NeedsInlineAnchor(shape))
            {
                this.rtfExporter.ExportShape(shape, true);
            }
            if (IsFrameShape(shape))
            {
                this.rtfExporter.ExportShape(shape, false);
            }
            this.WriteWordArtParagraphs(shape);
            return VisitResult.Continue;
        }
        // The style pass only registers styles that later output refers to; WordArt paragraphs are
        // still visited so their text takes part in that pass too.
        if (this.context.zri() == ContentKind3.StyleCollection)
        {
            this.RegisterShapeStyles(shape);
            this.WriteWordArtParagraphs(shape);
            return VisitResult.Continue;
        }
        MarkupWriter2 writer = this.context.zre();
        // qrd here is paired with qrc at the end of WriteShapeContent under the same predicate.
        if (NeedsInlineAnchor(shape))
        {
            this.bookmarkWriter.qrd();
        }
        // Branch order matters. A rectangle whose TextBox is set and that has child elements fails
        // IsPlainRectangle and is excluded by IsOtherShapeType, so it lands in the broad
        // IsStandaloneShape branch. The line, connector, rectangle and ellipse branches cast to
        // ShapeObject, so those shape types must be ShapeObject instances.
        if (shape is ShapeGroup)
        {
            this.WriteHeaderFooterShape(shape);
        }
        else if (shape.ShapeType == ShapeType.Line)
        {
            this.WriteLineShape((ShapeObject)shape, "hotspot");
        }
        else if (IsConnectorType(shape.ShapeType))
        {
            this.WriteLineShape((ShapeObject)shape, "hotspot");
        }
        else if (IsPlainRectangle(shape))
        {
            this.WriteBoxShape((ShapeObject)shape, "hotspot");
        }
        else if (shape.ShapeType == ShapeType.Ellipse)
        {
            this.WriteBoxShape((ShapeObject)shape, "imageMap");
        }
        else if (IsOtherShapeType(shape))
        {
            this.WriteShapeObject((ShapeObject)shape);
        }
        else if (IsStandaloneShape(shape))
        {
            // A hyperlink is written only for shapes not directly inside a ShapeGroup; a grouped
            // shape keeps its href unwritten.
            if (StringHelper.nns(shape.HRef) && !(shape.ParentObject is ShapeGroup))
            {
                writer.WriteMessage("hotspot");
                writer.WriteKeyValue("hotspot", "href");
                writer.WriteKeyValue("href", shape.HRef);
                writer.WriteKeyValueLine("hotspot", shape.Target);
            }
            this.WriteShapeBounds(shape, "hotspot");
        }
        if (shape is TextBox)
        {
            writer.jha("bookmarkStart");
            // Attribute key 4132 is only tested for presence; "enableEditing" is written when it
            // is absent.
            if (shape.ShapePr.dbf(4132) == null)
            {
                writer.WriteStringValue("bookmarkStart", "enableEditing");
            }
        }
        if (shape is ShapeObject)
        {
            ShapeObject shapeObject = shape as ShapeObject;
            // OLE is checked first, so an OLE shape that also carries image bytes goes to
            // shapeObjectWriter, not to the picture exporter.
            if (shape.IsOle)
            {
                this.shapeObjectWriter.aexy(shapeObject);
            }
            else if (shape.IsImage || shapeObject.HasImageBytes)
            {
                this.pictureBulletExporter.noj("imageData", shapeObject);
            }
        }
        this.WriteWordArtParagraphs(shape);
        return VisitResult.Continue;
    }
    private bool TryWriteScript(ShapeBase shape)
    {
        // Scripts are handled only in normal markup mode, never in zrg mode or the style pass.
        if (shape is ShapeObject && !this.context.zrg() && this.context.zri() != ContentKind3.StyleCollection)
        {
            ShapeObject shapeObject = (ShapeObject)shape;
            object isScript = shape.ShapePr.dbf(952);
            // The value of key 952 is cast directly to bool, so it must hold a boxed bool when
            // present. The script type must also be exactly "aspNet", compared case-sensitively.
            if (isScript != null && ((bool)isScript) && shapeObject.ScriptType == "aspNet")
            {
                MarkupWriter2 writer = this.context.zre();
                writer.WriteMessage("script");
                writer.WriteKeyValueLine("script", "language");
                writer.jhh(shapeObject.ScriptText);
                writer.WriteFormattedMessage("script");
                return true;
            }
        }
        return false;
    }
    private void WriteWordArtParagraphs(ShapeBase shape)
    {
        // Only shapes accepted by IsOtherShapeType carry WordArt here; because connector types
        // pass that predicate, they are checked as well.
        if (!(shape is ShapeObject) || !IsOtherShapeType(shape))
        {
            return;
        }
        ShapeObject shapeObject = (ShapeObject)shape;
        if (shapeObject.WordArt.On && StringHelper.nns(shapeObject.WordArt.Text))
        {
            // Splitting on '\n' alone leaves any '\r' in each line. For example "A\r\nB" gives
            // "A\r" and "B", and consecutive newlines give empty paragraphs.
            foreach (string current in shapeObject.WordArt.Text.Split(new char[]
            {
                '\n'
            }))
            {
                Paragraph paragraph = new Paragraph(this.context.zrc());
                paragraph.aok(shapeObject);
                paragraph.ChildObjects.Add(new TextRange(this.context.zrc(), current, new CharacterFormat()));
                // Accept sends the synthetic paragraph back through the context, so its text is
                // output exactly as a real paragraph would be at this point.
                paragraph.Accept(this.context);
            }
        }
    }
    private void WriteShapeObject(ShapeObject shape)
    {
        // The flag set here is cleared by the IsOtherShapeType branch of WriteShapeContent, so it
        // stays on for the whole shape, including its children.
        this.context.zrw(true);
        this.WriteShapeBounds(shape, "v:rect");
        ShapeWriter5 shapeWriter = new ShapeWriter5(this.context);
        shapeWriter.WriteShape(shape);
    }
    /// <summary>
    /// Returns true when the shape should produce no output. A group is skipped when it has no
    /// children, or when every ShapeBase child is itself skipped; non-shape children do not count,
    /// so a group holding only non-shape objects is also skipped. The recursion applies every later
    /// check, including the context flags, to each child.
    /// </summary>
    private bool IsSkipped(ShapeBase shape)
    {
        if (shape is ShapeGroup)
        {
            if (shape.ChildObjects.Count == 0)
            {
                return true;
            }
            bool allChildrenSkipped = true;
            foreach (DocumentObject child in shape.ChildObjects)
            {
                if (child is ShapeBase && !this.IsSkipped(child as ShapeBase))
                {
                    allChildrenSkipped = false;
                    break;
                }
            }
            if (allChildrenSkipped)
            {
                return true;
            }
        }
        if (shape is ShapeObject && IsEmptyShape((ShapeObject)shape))
        {
            return true;
        }
        if (this.context.zso())
        {
            return true;
        }
        // Computed before the zqx/zrf test but checked after it; both lead to true, so their order
        // does not change the result.
        bool inComment = shape.Owner != null && shape.GetAncestor(DocumentObjectType.Comment) != null;
        if (!DocumentContext2.zqx(shape) && this.context.zrf())
        {
            return true;
        }
        if (inComment)
        {
            return true;
        }
        // Non-ShapeObject shapes that reach here are never skipped.
        if (!(shape is ShapeObject))
        {
            return false;
        }
        DocPicture imageData = ((ShapeObject)shape).ImageData;
        // Only images and OLE controls are tested for data; a missing or zero-length ImageBytes
        // array skips them.
        if (!shape.IsImage && !shape.IsOleControl)
        {
            return false;
        }
        if (imageData.ImageBytes == null)
        {
            return true;
        }
        return imageData.ImageBytes.Length <= 0;
    }
    private void RegisterShapeStyles(ShapeBase shape)
    {
        ShapeAttributes attributes = shape.ShapePr;
        // Walks the attributes by index. Entries with a null value are ignored, and only keys 462,
        // 464 and 465 have an effect.
        for (int i = 0; i < attributes.Count; i++)
        {
            int key = attributes.jcq(i);
            object value = attributes.jcr(i);
            if (value == null)
            {
                continue;
            }
            switch (key)
            {
            case 462:
                {
                    LineDashing dashing = (LineDashing)value;
                    BorderSpec dashPattern = DocEnumConverter.CreateLineDashPattern(shape, this.context.zry().dfw());
                    // The dash pattern is looked up first and added only when the lookup returns
                    // null, so repeated shapes with the same dashing register it once; solid
                    // dashing registers nothing.
                    if (dashing != LineDashing.Solid && this.context.zry().dfv(dashPattern.dge(), (string)null, false, false) == null)
                    {
                        this.context.zry().dfv(dashPattern, false, false);
                    }
                    break;
                }
            case 464:
                // Keys 464 and 465 make the same call, differing only in the final true or false
                // argument.
                this.context.zqx(attributes, (AnchorKind2)value, true);
                break;
            case 465:
                this.context.zqx(attributes, (AnchorKind2)value, false);
                break;
            }
        }
    }
    /// <summary>
    /// Only these three connector types count; CurvedConnector2 is not among them.
    /// </summary>
    private static bool IsConnectorType(ShapeType shapeType)
    {
        return shapeType == ShapeType.CurvedConnector3 || shapeType == ShapeType.BentConnector3 || shapeType == ShapeType.StraightConnector1;
    }
    /// <summary>
    /// True when the shape has no writable form: no text box, no image data, no OLE, and not a
    /// line, rectangle, ellipse, connector or other shape type. For example, an Image with null
    /// ImageBytes and HasImageBytes false is empty, so IsSkipped drops it.
    /// </summary>
    private static bool IsEmptyShape(ShapeObject shape)
    {
        ShapeType shapeType = shape.ShapeType;
        return !IsTextBoxShape(shape) && !(shape.IsImage && shape.ImageData.ImageBytes != null) && !shape.HasImageBytes && !shape.IsOle && shapeType != ShapeType.Line && shapeType != ShapeType.Rectangle && shapeType != ShapeType.Ellipse && !IsConnectorType(shapeType) && !IsOtherShapeType(shape);
    }
    /// <summary>
    /// Any ShapeObject with image bytes is excluded first. After that the test is an exclusion
    /// list, so every type not named counts as "other", including the three connector types. The
    /// earlier IsConnectorType branches in WriteShape and WriteShapeContent keep connectors on the
    /// line path.
    /// </summary>
    private static bool IsOtherShapeType(ShapeBase shape)
    {
        ShapeType shapeType = shape.ShapeType;
        if (shape is ShapeObject && ((ShapeObject)shape).HasImageBytes)
        {
            return false;
        }
        return shapeType != ShapeType.Image && shapeType != ShapeType.TextBox && shapeType != ShapeType.Group && shapeType != ShapeType.OleObject && shapeType != ShapeType.OleControl && shapeType != ShapeType.Rectangle && shapeType != ShapeType.Ellipse && shapeType != ShapeType.Line && shapeType != ShapeType.CurvedConnector2 && shapeType != ShapeType.ActionButtonBlank && shapeType != ShapeType.ActionButtonHome && shapeType != ShapeType.ActionButtonHelp && shapeType != ShapeType.ActionButtonInformation && shapeType != ShapeType.ActionButtonForwardNext && shapeType != ShapeType.ActionButtonBackPrevious && shapeType != ShapeType.ActionButtonEnd && shapeType != ShapeType.ActionButtonBeginning && shapeType != ShapeType.ActionButtonReturn && shapeType != ShapeType.ActionButtonDocument && shapeType != ShapeType.ActionButtonSound && shapeType != ShapeType.ActionButtonMovie && shapeType != ShapeType.TextSimple && shapeType != ShapeType.TextOctagon && shapeType != ShapeType.TextHexagon && shapeType != ShapeType.TextCurve && shapeType != ShapeType.TextWave && shapeType != ShapeType.TextRing && shapeType != ShapeType.TextOnCurve && shapeType != ShapeType.TextOnRing;
    }
    /// <summary>
    /// Ellipses, lines, connectors (via IsConnector), images and other shape types are wrappable;
    /// rectangles, text boxes and OLE shapes are not unless they match one of these.
    /// </summary>
    internal static bool IsWrappableShape(ShapeObject shape)
    {
        ShapeType shapeType = shape.ShapeType;
        return shapeType == ShapeType.Ellipse || shapeType == ShapeType.Line || shape.IsConnector || shape.IsImage || IsOtherShapeType(shape);
    }
    /// <summary>
    /// A shape that is not of type TextBox still counts as one when it has a TextBox, has child
    /// elements and is not wrappable.
    /// </summary>
    private static bool IsTextBoxShape(ShapeObject shape)
    {
        return shape.ShapeType == ShapeType.TextBox || (shape.TextBox != null && !IsWrappableShape(shape) && shape.HasChildElements);
    }
    /// <summary>
    /// The first matching case wins: inline, then image, OLE or text box, then page-relative on
    /// both axes. A shape matching none writes no position mode.
    /// </summary>
    private void WritePositionMode(ShapeBase shape)
    {
        MarkupWriter2 writer = this.context.zre();
        if (shape.IsInline)
        {
            writer.WriteKeyValue("wp", "posOffset");
        }
        else if (shape.IsImage || shape.IsOle || (shape is ShapeObject && IsTextBoxShape(shape as ShapeObject)))
        {
            writer.WriteKeyValue("markerStart", "posOffset");
        }
        else if (shape.VerticalOrigin == VerticalOrigin.Page && shape.HorizontalOrigin == HorizontalOrigin.Page)
        {
            writer.WriteKeyValue("wp", "posOffset");
        }
    }
    /// <summary>
    /// Follows WriteShape's early exits and branch order so each shape gets the formatted message
    /// matching what WriteShape wrote. Unlike WriteShape it has no script check.
    /// </summary>
    internal VisitResult WriteShapeContent(ShapeBase shape)
    {
        if (this.context.zri() == ContentKind3.Ignored)
        {
            return VisitResult.Continue;
        }
        if (this.IsSkipped(shape))
        {
            return VisitResult.Continue;
        }
        MarkupWriter2 writer = this.context.zre();
        if (this.context.zrg())
        {
            return VisitResult.Continue;
        }
        if (this.context.zri() == ContentKind3.StyleCollection)
        {
            return VisitResult.Continue;
        }
        if (shape is TextBox)
        {
            // Written only for TextBox instances, the same test WriteShape uses before jha.
            writer.jhc("alternateContent");
        }
        if (StringHelper.nns(shape.AlternativeText))
        {
            writer.jhh("title", shape.AlternativeText);
        }
        if (shape is ShapeGroup)
        {
            writer.WriteFormattedMessage("grpSp");
        }
        else if (shape.ShapeType == ShapeType.Line)
        {
            writer.WriteFormattedMessage("graphicFrame");
        }
        else if (IsConnectorType(shape.ShapeType))
        {
            writer.WriteFormattedMessage("graphicFrame");
        }
        else if (IsPlainRectangle(shape))
        {
            writer.WriteFormattedMessage("markerStart");
        }
        else if (shape.ShapeType == ShapeType.Ellipse)
        {
            writer.WriteFormattedMessage("markerStart");
        }
        else if (IsOtherShapeType(shape))
        {
            writer.WriteFormattedMessage("markerStart");
            this.context.zrw(false);
        }
        else if (IsStandaloneShape(shape))
        {
            writer.WriteFormattedMessage("markerStart");
            // Matches the extra "hotspot" message WriteShape writes for a hyperlinked, ungrouped
            // standalone shape, so both methods must use the same href test.
            if (StringHelper.nns(shape.HRef) && !(shape.ParentObject is ShapeGroup))
            {
                writer.WriteFormattedMessage("markerStart");
            }
        }
        if (NeedsInlineAnchor(shape))
        {
            this.bookmarkWriter.qrc();
        }
        return VisitResult.Continue;
    }
    /// <summary>
    /// Writes the sequence text, the position mode and, for rotated shapes, a rotation string. The
    /// rotation string holds half the negated width, half the negated height, the negated angle in
    /// radians, and the shape's centre X and Y. For example, a 90 degree rotation gives an angle of
    /// -π/2, about -1.5708.
    /// </summary>
    private void WriteCommonAttributes(ShapeBase shape)
    {
        MarkupWriter2 writer = this.context.zre();
        writer.WriteKeyValue("markerStart", this.rtfExporter.NextSequenceText());
        this.WritePositionMode(shape);
        if (shape.Rotation != 0.0)
        {
            PointF pointF = shape.uo(new PointF((float)shape.Left, (float)shape.Top));
            writer.WriteKeyValue("a:srgbClr", string.Format("rot={0},{1},{2},{3},{4}", new object[]
            {
                UnitConverter3.ntj(UnitConverter3.nsg((double)(-(double)shape.SizeInPoints.Width)) / 2.0),
                UnitConverter3.ntj(UnitConverter3.nsg((double)(-(double)shape.SizeInPoints.Height)) / 2.0),
                ValueConverter2.FormatDoubleWidthTen(Math.PI * -shape.Rotation / 180.0),
                UnitConverter3.ntj(UnitConverter3.nsg((double)pointF.X) + UnitConverter3.nsg((double)shape.SizeInPoints.Width) / 2.0),
                UnitConverter3.ntj(UnitConverter3.nsg((double)pointF.Y) + UnitConverter3.nsg((double)shape.SizeInPoints.Height) / 2.0)
            }));
        }
        // A negative ZOrder is written as "0"; for example -5 becomes "0" and 3 stays "3".
        writer.WriteKeyValueLine("h", (shape.ZOrder < 0L) ? "0" : shape.ZOrder.ToString());
    }
    /// <summary>
    /// Derives the endpoints from the corners of the shape's box according to the flip. With origin
    /// (10,20), width 30 and height 40: no flip goes (10,20) to (40,60), Horizontal goes (40,20) to
    /// (10,60), Vertical goes (10,60) to (40,20), and Both goes (40,60) to (10,20).
    /// </summary>
    private void WriteLineShape(ShapeObject shape, string tag)
    {
        PointF pointF = shape.uo(new PointF((float)shape.Left, (float)shape.Top));
        double startX = (double)pointF.X;
        double endX = (double)pointF.X;
        double startY = (double)pointF.Y;
        double endY = (double)pointF.Y;
        // Both extents pass through ClampSize, so for a shape with a parent the endpoints never
        // lie more than ShapeBase.uf from the origin.
        double width = ClampSize(shape, (double)shape.SizeInPoints.Width);
        double height = ClampSize(shape, (double)shape.SizeInPoints.Height);
        switch (shape.FlipOrientation)
        {
        case FlipMode2.Horizontal:
            startX += width;
            endY += height;
            break;
        case FlipMode2.Vertical:
            endX += width;
            startY += height;
            break;
        case FlipMode2.Both:
            startX += width;
            startY += height;
            break;
        default:
            endX += width;
            endY += height;
            break;
        }
        MarkupWriter2 writer = this.context.zre();
        writer.WriteMessage(tag);
        writer.WriteKeyValue("type", DocEnumConverter.FormatShapeType(shape.ShapeType));
        writer.WriteKeyValue("from", UnitConverter3.nsf(startX));
        writer.WriteKeyValue("from", UnitConverter3.nsf(startY));
        writer.WriteKeyValue("to", UnitConverter3.nsf(endX));
        writer.WriteKeyValue("to", UnitConverter3.nsf(endY));
        this.WriteCommonAttributes(shape);
    }
    private void WriteBoxShape(ShapeObject shape, string tag)
    {
        MarkupWriter2 writer = this.context.zre();
        writer.WriteMessage(tag);
        // A rotated box writes fixed values instead of its position; its location then comes from
        // the centre coordinates in WriteCommonAttributes.
        if (shape.Rotation != 0.0)
        {
            writer.WriteKeyValue("type", "async");
            writer.WriteKeyValue("async", "type");
        }
        else
        {
            PointF pointF = shape.uo(new PointF((float)shape.Left, (float)shape.Top));
            writer.WriteKeyValue("strokeweight", UnitConverter3.nsf((double)pointF.X));
            writer.WriteKeyValue("strokeweight", UnitConverter3.nsf((double)pointF.Y));
        }
        if (shape.HorizontalRule.pix())
        {
            PageSetup pageSetup = shape.Owner.aom().PageSetup;
            // Usable page width times piz() * 0.01. For example, a 612-point page with 72-point
            // margins on each side and piz() returning 50 gives 468 * 0.5 = 234.
            double ruleWidth = (pageSetup.PageSize.Width - pageSetup.Margins.Left - pageSetup.Margins.Right) * shape.HorizontalRule.piz() * 0.01;
            writer.WriteKeyValue("strokeweight", UnitConverter3.nsf(ruleWidth));
        }
        else
        {
            writer.WriteKeyValue("strokeweight", UnitConverter3.nsf(ClampSize(shape, (double)shape.SizeInPoints.Width)));
        }
        // Height is always clamped, even when the width came from the horizontal-rule calculation.
        writer.WriteKeyValue("strokeweight", UnitConverter3.nsf(ClampSize(shape, (double)shape.SizeInPoints.Height)));
        this.WriteCommonAttributes(shape);
    }
    private void WriteShapeBounds(ShapeBase shape, string tag)
    {
        MarkupWriter2 writer = this.context.zre();
        writer.WriteMessage(tag);
        bool rotated = shape.Rotation != 0.0;
        if (rotated)
        {
            writer.WriteKeyValue("type", "strokeweight");
            writer.WriteKeyValue("async", "strokeweight");
        }
        else
        {
            PointF pointF = shape.uo(new PointF((float)shape.Left, (float)shape.Top));
            // A stroked ShapeObject's position is pulled back by its stroke weight; for example X
            // 100 with a stroke weight of 2 is written as 98.
            double left = pointF.X - ((shape is ShapeObject && ((ShapeObject)shape).Stroked) ? ((ShapeObject)shape).StrokeWeight : 0.0);
            writer.WriteKeyValue("strokeweight", UnitConverter3.nsf(left));
            double top = pointF.Y - ((shape is ShapeObject && ((ShapeObject)shape).Stroked) ? ((ShapeObject)shape).StrokeWeight : 0.0);
            writer.WriteKeyValue("strokeweight", UnitConverter3.nsf(top));
        }
        if (shape.SizeInPoints.Width != 0f)
        {
            // A DocPicture's width is scaled by WidthScale percent, so 200 points at WidthScale 50
            // gives 100. A zero size writes the fixed "async" value, and unlike the line and box
            // writers these sizes are not clamped.
            float width = (shape is DocPicture) ? (shape.SizeInPoints.Width * (float)((DocPicture)shape).WidthScale / 100f) : shape.SizeInPoints.Width;
            writer.WriteKeyValue("strokeweight", UnitConverter3.nsf((double)width));
        }
        else
        {
            writer.WriteKeyValue("strokeweight", "async");
        }
        if (shape.SizeInPoints.Height != 0f)
        {
            float height = (shape is DocPicture) ? (shape.SizeInPoints.Height * (float)((DocPicture)shape).HeightScale / 100f) : shape.SizeInPoints.Height;
            writer.WriteKeyValue("strokeweight", UnitConverter3.nsf((double)height));
        }
        else
        {
            writer.WriteKeyValue("strokeweight", "async");
        }
        this.WriteCommonAttributes(shape);
    }
    /// <summary>
    /// Used for every ShapeGroup; only the message and the common attributes are written, with no
    /// explicit position or size.
    /// </summary>
    private void WriteHeaderFooterShape(ShapeBase shape)
    {
        this.context.zre().WriteMessage("headerFooter");
        this.WriteCommonAttributes(shape);
    }
    /// <summary>
    /// False only when all of these hold: the shape is an image, it is the lone child of a
    /// Paragraph, that paragraph's parent is a text-box ShapeObject with at most one child, and
    /// that ShapeObject sits in a ShapeGroup. Every other shape counts as standalone.
    /// </summary>
    private static bool IsStandaloneShape(ShapeBase shape)
    {
        Paragraph paragraph = shape.ParentObject as Paragraph;
        return paragraph == null || paragraph.ChildObjects.Count != 1 || !(paragraph.ParentObject is ShapeObject) || !IsTextBoxShape((ShapeObject)paragraph.ParentObject) || !shape.IsImage || paragraph.ParentObject.ChildObjects.Count > 1 || !(paragraph.ParentObject.ParentObject is ShapeGroup);
    }
    /// <summary>
    /// Only inline, top-level shapes qualify. Shapes that are not images, not OLE and have no image
    /// bytes always qualify; images and OLE shapes qualify only when their paragraph's parent has
    /// more than one child and sits inside a ShapeGroup.
    /// </summary>
    private static bool NeedsInlineAnchor(ShapeBase shape)
    {
        Paragraph paragraph = shape.ParentObject as Paragraph;
        if (!shape.IsInline || !shape.IsTopLevel)
        {
            return false;
        }
        if (!shape.IsImage && !shape.IsOle && !(shape is ShapeObject && ((ShapeObject)shape).HasImageBytes))
        {
            return true;
        }
        return paragraph != null && paragraph.ParentObject != null && paragraph.ParentObject.ChildObjects.Count > 1 && paragraph.ParentObject.ParentObject is ShapeGroup;
    }
    private static bool IsFrameShape(ShapeBase shape)
    {
        // Uses the same rectangle test as IsPlainRectangle, including its cast to ShapeObject for
        // Rectangle shapes; the broad IsStandaloneShape test makes most shapes frame shapes.
        return shape is ShapeGroup || shape.ShapeType == ShapeType.Line || shape.ShapeType == ShapeType.Ellipse || (shape.ShapeType == ShapeType.Rectangle && (((ShapeObject)shape).TextBox == null || !shape.HasChildElements)) || IsStandaloneShape(shape);
    }
    private static bool IsPlainRectangle(ShapeBase shape)
    {
        // A rectangle counts as plain when it has no TextBox or no child elements, so only a
        // rectangle with both is left to the standalone branch.
        return shape.ShapeType == ShapeType.Rectangle && (((ShapeObject)shape).TextBox == null || !shape.HasChildElements);
    }
    private static double ClampSize(ShapeObject shape, double size)
    {
        // Only shapes with a parent are capped at ShapeBase.uf; a shape with no parent, or a size
        // at or below the cap, is returned unchanged.
        if (size > ShapeBase.uf && shape.ParentObject != null)
        {
            return ShapeBase.uf;
        }
        return size;
    }
}
