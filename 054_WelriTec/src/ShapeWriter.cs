/*
 * Writes each document shape to the DocumentWriter held by a shared context, in two passes:
 * RenderShape writes a shape's opening element and position attributes, and WriteShapeProperties
 * later writes the matching closing headings. The two methods classify a shape with the same
 * branch order (group, line, connector, plain rectangle, ellipse, geometric, own position), so
 * each opened element gets its heading. Both return Continue early on the Meta channel and for
 * shapes IsSkippedShape rejects. On the Styles channel only dash and line styles are registered,
 * and when context.zsh() is true only comment-writer calls are made. The position helpers compute
 * point coordinates, apply flips, clamp sizes and finish with WriteCommonAttributes.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;

internal class ShapeWriter
{
    /// <summary>
    /// Shared rendering context; every method reads the current channel from it and gets the
    /// DocumentWriter through zsf().
    /// </summary>
    private readonly DocumentContext2 context;
    /// <summary>
    /// Inserts bookmarks for inline anchored shapes: InsertBookmark in RenderShape and
    /// InsertStartBookmark in WriteShapeProperties, both gated by IsInlineAnchor.
    /// </summary>
    private readonly ParagraphBookmarker bookmarker;
    /// <summary>
    /// Used for the comment-mode calls in RenderShape and for the first value WriteCommonAttributes
    /// writes.
    /// </summary>
    private readonly CommentWriter commentWriter;
    /// <summary>
    /// Receives non-OLE shapes that are images or carry image bytes.
    /// </summary>
    private readonly ShapeImageWriter2 imageWriter;
    /// <summary>
    /// Receives OLE shapes; RenderShape checks OLE before images, so an OLE shape never reaches
    /// imageWriter.
    /// </summary>
    private readonly ShapeImageWriter objectWriter;

    /// <summary>
    /// All helpers are built over the same context, so they share one writer and one channel state.
    /// </summary>
    internal ShapeWriter(DocumentContext2 context)
    {
        this.context = context;
        bookmarker = new ParagraphBookmarker(this.context);
        commentWriter = new CommentWriter(this.context);
        imageWriter = new ShapeImageWriter2(this.context);
        objectWriter = new ShapeImageWriter(this.context);
    }

    /// <summary>
    /// Entry pass for one shape. It returns SkipChildren only when WriteScript wrote a script, so
    /// the children are replaced by that script; every other path returns Continue.
    /// </summary>
    internal WriteResult RenderShape(ShapeBase shape)
    {
        // Every string this method passes to the writer comes from BookmarkStart.b with this key.
        int key = 15;
        if (context.zsj() == Channel.Meta)
        {
            return WriteResult.Continue;
        }

        // The script check runs before the skip check, so a qualifying scripted shape is written
        // even if IsSkippedShape would reject it.
        if (WriteScript(shape))
        {
            return WriteResult.SkipChildren;
        }

        if (IsSkippedShape(shape))
        {
            return WriteResult.Continue;
        }

        // In this mode a shape can get two comment-writer calls: first with true when it is an
        // inline anchor, then with false when it is framed.
        if (context.zsh())
        {
            if (IsInlineAnchor(shape))
            {
                commentWriter.abrs(shape, true);
            }

            if (IsFramedShape(shape))
            {
                commentWriter.abrs(shape, false);
            }
        }
        else if (context.zsj() == Channel.Styles)
        {
            RegisterDashStyles(shape);
        }
        else
        {
            // The branch order below must match WriteShapeProperties. For example, a rectangle
            // with text box content is not plain and IsGeometricShape excludes rectangles, so it
            // falls through to the HasOwnPosition branch in both passes.
            DocumentWriter writer = context.zsf();
            if (IsInlineAnchor(shape))
            {
                // The bookmark opened here is completed by InsertStartBookmark in
                // WriteShapeProperties, which uses the same IsInlineAnchor test.
                bookmarker.InsertBookmark();
            }

            if (shape is ShapeGroup)
            {
                WriteGroupPosition(shape);
            }
            else if (shape.ShapeType == ShapeType.Line)
            {
                WriteLinePosition((ShapeObject)shape, BookmarkStart.b("", key));
            }
            else if (IsConnectorType(shape.ShapeType))
            {
                WriteLinePosition((ShapeObject)shape, BookmarkStart.b("", key));
            }
            else if (IsPlainRectangle(shape))
            {
                WriteFramePosition((ShapeObject)shape, BookmarkStart.b("", key));
            }
            else if (shape.ShapeType == ShapeType.Ellipse)
            {
                WriteFramePosition((ShapeObject)shape, BookmarkStart.b("", key));
            }
            else if (IsGeometricShape(shape))
            {
                // The flag set inside WriteAnchoredShape is reset by zsx(false) in the same branch
                // of WriteShapeProperties.
                WriteAnchoredShape((ShapeObject)shape);
            }
            else if (HasOwnPosition(shape))
            {
                // The link wrapper is written only for shapes outside a group.
                // WriteShapeProperties writes an extra heading under the same condition.
                if (SupportUtils.HasText(shape.HRef) && !(shape.ParentObject is ShapeGroup))
                {
                    writer.WriteSignature(BookmarkStart.b("", key));
                    writer.WriteKeyValue(BookmarkStart.b("", key), BookmarkStart.b("", key));
                    writer.WriteKeyValue(BookmarkStart.b("", key), shape.HRef);
                    writer.WriteSignature(BookmarkStart.b("", key), shape.Target);
                }

                WritePosition(shape, BookmarkStart.b("", key));
            }

            if (shape is WelriTec.Fields.TextBox)
            {
                writer.jhn(BookmarkStart.b("", key));
                // The extra pvq call happens only when no value is stored under property key 4132.
                if (shape.ShapePr.dbs(4132) == null)
                {
                    writer.pvq(BookmarkStart.b("", key), BookmarkStart.b("", key));
                }
            }

            // OLE is tested before images, so an OLE shape that also has image bytes is handled by
            // objectWriter alone.
            if (shape is ShapeObject)
            {
                ShapeObject shapeObject = shape as ShapeObject;
                if (shape.IsOle)
                {
                    objectWriter.WriteShape(shapeObject);
                }
                else if (shape.IsImage || shapeObject.HasImageBytes)
                {
                    imageWriter.WriteShapeImage(BookmarkStart.b("", key), shapeObject);
                }
            }
        }

        // WordArt is written on every channel that gets this far, including comment mode and
        // Styles, and always after the position output.
        WriteWordArt(shape);
        return WriteResult.Continue;
    }

    /// <summary>
    /// Writes a shape's script in place of the shape and returns true when it did. This requires a
    /// ShapeObject, a channel other than comment mode or Styles, a true boolean under property key
    /// 952, and a ScriptType equal to a string from BookmarkStart.b.
    /// </summary>
    private bool WriteScript(ShapeBase shape)
    {
        int key = 12;
        if (!(shape is ShapeObject))
        {
            return false;
        }

        if (context.zsh() || context.zsj() == Channel.Styles)
        {
            return false;
        }

        ShapeObject shapeObject = (ShapeObject)shape;
        object hasScript = shape.ShapePr.dbs(952);
        // A null value means the property is absent. A present value is unboxed directly as bool.
        if (hasScript == null || !(bool)hasScript)
        {
            return false;
        }

        if (!(shapeObject.ScriptType == BookmarkStart.b("", key)))
        {
            return false;
        }

        DocumentWriter writer = context.zsf();
        writer.WriteSignature(BookmarkStart.b("", key));
        writer.WriteSignature(BookmarkStart.b("", key), BookmarkStart.b("", key));
        writer.jhu(shapeObject.ScriptText);
        writer.WriteHeading(BookmarkStart.b("", key));
        return true;
    }

    /// <summary>
    /// Turns WordArt text into real paragraphs. The text is split on '\n', keeping empty entries,
    /// and each line becomes a Paragraph tied to the shape through aou, holding one TextRange with
    /// a fresh CharacterFormat, which is then sent through the context visitor. For example, "A\nB"
    /// yields two paragraphs and "A\n" yields "A" plus an empty one.
    /// </summary>
    private void WriteWordArt(ShapeBase shape)
    {
        if (!(shape is ShapeObject) || !IsGeometricShape(shape))
        {
            return;
        }

        ShapeObject shapeObject = (ShapeObject)shape;
        if (!shapeObject.WordArt.On || !SupportUtils.HasText(shapeObject.WordArt.Text))
        {
            return;
        }

        string[] lines = shapeObject.WordArt.Text.Split(new char[] { '\n' });
        foreach (string line in lines)
        {
            Paragraph paragraph = new Paragraph(context.zsd());
            paragraph.aou(shapeObject);
            paragraph.ChildObjects.Add(new TextRange(context.zsd(), line, new CharacterFormat()));
            paragraph.Accept(context);
        }
    }

    /// <summary>
    /// Sets the context flag before writing the position. A new ShapeAnchorWriter is created on
    /// each call to write the anchored geometry.
    /// </summary>
    private void WriteAnchoredShape(ShapeObject shape)
    {
        int key = 16;
        context.zsx(true);
        WritePosition(shape, BookmarkStart.b("", key));
        ShapeAnchorWriter anchorWriter = new ShapeAnchorWriter(context);
        anchorWriter.abox(shape);
    }

    /// <summary>
    /// Decides whether a shape produces no output. A group is skipped when it is empty or when
    /// every ShapeBase child is skipped itself; non-shape children are ignored, so a group holding
    /// only such children is skipped as well. Unsupported shapes, context.ztp(), the zry/zsg check
    /// and shapes inside comments are skipped next. An image or OLE control is skipped when its
    /// image bytes are null or empty, and any other shape is kept.
    /// </summary>
    private bool IsSkippedShape(ShapeBase shape)
    {
        if (shape is ShapeGroup)
        {
            if (shape.ChildObjects.Count == 0)
            {
                return true;
            }

            bool allSkipped = true;
            foreach (DocumentObject child in shape.ChildObjects)
            {
                if (child is ShapeBase && !IsSkippedShape(child as ShapeBase))
                {
                    allSkipped = false;
                    break;
                }
            }

            if (allSkipped)
            {
                return true;
            }
        }

        if (shape is ShapeObject && IsUnsupportedShape((ShapeObject)shape))
        {
            return true;
        }

        if (context.ztp())
        {
            return true;
        }

        // GetAncestor is called only when the shape has an Owner. The result is used only after
        // the zsg check.
        bool inComment = shape.Owner != null && shape.GetAncestor(DocumentObjectType.Comment) != null;
        if (!DocumentContext2.zry(shape) && context.zsg())
        {
            return true;
        }

        if (inComment)
        {
            return true;
        }

        if (!(shape is ShapeObject))
        {
            return false;
        }

        DocPicture imageData = (shape as ShapeObject).ImageData;
        // ImageData is dereferenced below only for images and OLE controls.
        if (!shape.IsImage && !shape.IsOleControl)
        {
            return false;
        }

        return imageData.ImageBytes == null || imageData.ImageBytes.Length <= 0;
    }

    /// <summary>
    /// Walks the stored properties by index, taking the key from jdd and the value from jde, and
    /// ignores null values. Key 462 holds a LineDashing. Keys 464 and 465 pass a LineStyle2 to
    /// context.zry, with true and false respectively.
    /// </summary>
    private void RegisterDashStyles(ShapeBase shape)
    {
        ShapeProperties properties = shape.ShapePr;
        for (int i = 0; i < properties.Count; i++)
        {
            int propertyKey = properties.jdd(i);
            object value = properties.jde(i);
            if (value == null)
            {
                continue;
            }

            switch (propertyKey)
            {
                case 462:
                    LineDashing dashing = (LineDashing)value;
                    TextRecord2 dashSpec = CharacterCodes.BuildDashSpec(shape, context.zsz().dgj());
                    // A dash spec is added only for non-solid dashing and only when the dgi lookup
                    // of its dgr() finds nothing, so repeated shapes do not register duplicates.
                    if (dashing != LineDashing.Solid && context.zsz().dgi(dashSpec.dgr(), (string)null, false, false) == null)
                    {
                        context.zsz().dgi((ContainerNode)dashSpec, false, false);
                    }
                    break;
                case 464:
                    context.zry(properties, (LineStyle2)value, true);
                    break;
                case 465:
                    context.zry(properties, (LineStyle2)value, false);
                    break;
            }
        }
    }

    /// <summary>
    /// Only these three types count as connectors for line-style output.
    /// </summary>
    private static bool IsConnectorType(ShapeType type)
    {
        return type == ShapeType.StraightConnector1
            || type == ShapeType.BentConnector3
            || type == ShapeType.CurvedConnector3;
    }

    /// <summary>
    /// A shape is supported when it has text box content, an image with bytes, image bytes, or OLE
    /// data, or when it is a line, rectangle, ellipse or one of the three connectors. Any other
    /// shape is supported only if IsGeometricShape accepts it. For example, an ActionButtonHome
    /// without image or text box is unsupported and therefore skipped.
    /// </summary>
    private static bool IsUnsupportedShape(ShapeObject shape)
    {
        ShapeType type = shape.ShapeType;
        if (HasTextBoxContent(shape))
        {
            return false;
        }

        if (shape.IsImage && shape.ImageData.ImageBytes != null)
        {
            return false;
        }

        if (shape.HasImageBytes || shape.IsOle)
        {
            return false;
        }

        if (type == ShapeType.Line || type == ShapeType.Rectangle || type == ShapeType.Ellipse || IsConnectorType(type))
        {
            return false;
        }

        return !IsGeometricShape(shape);
    }

    /// <summary>
    /// Works by exclusion: a ShapeObject with image bytes is never geometric, nor is any listed
    /// type (images, text boxes, groups, OLE, rectangle, ellipse, line, CurvedConnector2, action
    /// buttons, text-path types). Every other type counts as geometric, including the three
    /// connectors, which RenderShape and WriteShapeProperties test first.
    /// </summary>
    private static bool IsGeometricShape(ShapeBase shape)
    {
        if (shape is ShapeObject && (shape as ShapeObject).HasImageBytes)
        {
            return false;
        }

        ShapeType type = shape.ShapeType;
        return !(type == ShapeType.Image
            || type == ShapeType.TextBox
            || type == ShapeType.Group
            || type == ShapeType.OleObject
            || type == ShapeType.OleControl
            || type == ShapeType.Rectangle
            || type == ShapeType.Ellipse
            || type == ShapeType.Line
            || type == ShapeType.CurvedConnector2
            || type == ShapeType.ActionButtonBlank
            || type == ShapeType.ActionButtonHome
            || type == ShapeType.ActionButtonHelp
            || type == ShapeType.ActionButtonInformation
            || type == ShapeType.ActionButtonForwardNext
            || type == ShapeType.ActionButtonBackPrevious
            || type == ShapeType.ActionButtonEnd
            || type == ShapeType.ActionButtonBeginning
            || type == ShapeType.ActionButtonReturn
            || type == ShapeType.ActionButtonDocument
            || type == ShapeType.ActionButtonSound
            || type == ShapeType.ActionButtonMovie
            || type == ShapeType.TextSimple
            || type == ShapeType.TextOctagon
            || type == ShapeType.TextHexagon
            || type == ShapeType.TextCurve
            || type == ShapeType.TextWave
            || type == ShapeType.TextRing
            || type == ShapeType.TextOnCurve
            || type == ShapeType.TextOnRing);
    }

    /// <summary>
    /// True for images, connectors, lines, ellipses and geometric shapes. A rectangle without image
    /// bytes therefore returns false.
    /// </summary>
    internal static bool IsLinkableShape(ShapeObject shape)
    {
        ShapeType type = shape.ShapeType;
        if (shape.IsImage || shape.IsConnector)
        {
            return true;
        }

        if (type == ShapeType.Line || type == ShapeType.Ellipse)
        {
            return true;
        }

        return IsGeometricShape(shape);
    }

    /// <summary>
    /// A TextBox-type shape always counts. Any other shape needs a non-null TextBox, must not be
    /// linkable, and must have child elements. For example, a rectangle with a TextBox and children
    /// counts, but an ellipse with the same does not, because IsLinkableShape accepts ellipses.
    /// </summary>
    private static bool HasTextBoxContent(ShapeObject shape)
    {
        if (shape.ShapeType == ShapeType.TextBox)
        {
            return true;
        }

        if (shape.TextBox == null || IsLinkableShape(shape))
        {
            return false;
        }

        return shape.HasChildElements;
    }

    /// <summary>
    /// The first matching case writes one attribute and stops: inline shapes, then images, OLE
    /// shapes and text box content, then shapes placed relative to the page on both axes. Any other
    /// shape gets no layout attribute.
    /// </summary>
    private void WriteLayoutMode(ShapeBase shape)
    {
        int key = 12;
        DocumentWriter writer = context.zsf();
        if (shape.IsInline)
        {
            writer.WriteKeyValue(BookmarkStart.b("", key), BookmarkStart.b("", key));
            return;
        }

        if (shape.IsImage || shape.IsOle || (shape is ShapeObject && HasTextBoxContent(shape as ShapeObject)))
        {
            writer.WriteKeyValue(BookmarkStart.b("", key), BookmarkStart.b("", key));
            return;
        }

        if (shape.VerticalOrigin == VerticalOrigin.Page && shape.HorizontalOrigin == HorizontalOrigin.Page)
        {
            writer.WriteKeyValue(BookmarkStart.b("", key), BookmarkStart.b("", key));
        }
    }

    /// <summary>
    /// Exit pass for one shape, paired with RenderShape. It uses the same early returns, and in
    /// comment mode and on Styles it returns before writing anything.
    /// </summary>
    internal WriteResult WriteShapeProperties(ShapeBase shape)
    {
        int key = 6;
        if (context.zsj() == Channel.Meta)
        {
            return WriteResult.Continue;
        }

        if (IsSkippedShape(shape))
        {
            return WriteResult.Continue;
        }

        DocumentWriter writer = context.zsf();
        if (context.zsh() || context.zsj() == Channel.Styles)
        {
            return WriteResult.Continue;
        }

        if (shape is WelriTec.Fields.TextBox)
        {
            writer.jhp(BookmarkStart.b("", key));
        }

        if (SupportUtils.HasText(shape.AlternativeText))
        {
            writer.jhu(BookmarkStart.b("", key), shape.AlternativeText);
        }

        // Writes one heading per element opened by the matching RenderShape branch.
        if (shape is ShapeGroup)
        {
            writer.WriteHeading(BookmarkStart.b("", key));
        }
        else if (shape.ShapeType == ShapeType.Line)
        {
            writer.WriteHeading(BookmarkStart.b("", key));
        }
        else if (IsConnectorType(shape.ShapeType))
        {
            writer.WriteHeading(BookmarkStart.b("", key));
        }
        else if (IsPlainRectangle(shape))
        {
            writer.WriteHeading(BookmarkStart.b("", key));
        }
        else if (shape.ShapeType == ShapeType.Ellipse)
        {
            writer.WriteHeading(BookmarkStart.b("", key));
        }
        else if (IsGeometricShape(shape))
        {
            writer.WriteHeading(BookmarkStart.b("", key));
            // Clears the context flag that WriteAnchoredShape set for geometric shapes.
            context.zsx(false);
        }
        else if (HasOwnPosition(shape))
        {
            writer.WriteHeading(BookmarkStart.b("", key));
            // The second heading closes the link wrapper that RenderShape opened under the same
            // condition.
            if (SupportUtils.HasText(shape.HRef) && !(shape.ParentObject is ShapeGroup))
            {
                writer.WriteHeading(BookmarkStart.b("", key));
            }
        }

        if (IsInlineAnchor(shape))
        {
            bookmarker.InsertStartBookmark();
        }

        return WriteResult.Continue;
    }

    /// <summary>
    /// Called last by every position writer. It writes the comment-writer value, the layout mode, a
    /// rotation transform when the rotation is not zero, and the z-order.
    /// </summary>
    private void WriteCommonAttributes(ShapeBase shape)
    {
        int key = 7;
        DocumentWriter writer = context.zsf();
        writer.WriteKeyValue(BookmarkStart.b("", key), commentWriter.abrw());
        WriteLayoutMode(shape);
        if (shape.Rotation != 0d)
        {
            // The five format arguments are: minus half the width and minus half the height, each
            // converted through ntg then nuj; the negated rotation in radians; and the centre,
            // formed as location plus half the size. For example, a 100x50 shape at (10,20)
            // rotated 90 degrees uses -50 and -25 before conversion, an angle of -π/2, and a
            // centre from ntg(10)+ntg(100)/2 and ntg(20)+ntg(50)/2.
            PointF location = shape.um(new PointF((float)shape.Left, (float)shape.Top));
            SizeF size = shape.SizeInPoints;
            object[] args = new object[5];
            args[0] = UnitConverter4.nuj(UnitConverter4.ntg((double)(-size.Width)) / 2d);
            args[1] = UnitConverter4.nuj(UnitConverter4.ntg((double)(-size.Height)) / 2d);
            args[2] = ValueConverter.adeq(Math.PI * -shape.Rotation / 180d);
            args[3] = UnitConverter4.nuj(UnitConverter4.ntg((double)location.X) + UnitConverter4.ntg((double)size.Width) / 2d);
            args[4] = UnitConverter4.nuj(UnitConverter4.ntg((double)location.Y) + UnitConverter4.ntg((double)size.Height) / 2d);
            writer.WriteKeyValue(BookmarkStart.b("", key), string.Format(BookmarkStart.b("", key), args));
        }

        // A negative z-order is written as 0.
        long zOrder = shape.ZOrder < 0L ? 0L : shape.ZOrder;
        writer.WriteSignature(BookmarkStart.b("", key), zOrder.ToString());
    }

    /// <summary>
    /// Writes a line or connector as start and end points. Both points start at the converted
    /// top-left, and the flip decides which coordinates receive the clamped width and height. At
    /// (0,0) with size 10x5: no flip gives (0,0) to (10,5), Horizontal gives (10,0) to (0,5),
    /// Vertical gives (0,5) to (10,0), and Both gives (10,5) to (0,0).
    /// </summary>
    private void WriteLinePosition(ShapeObject shape, string elementName)
    {
        int key = 0;
        PointF location = shape.um(new PointF((float)shape.Left, (float)shape.Top));
        double startX = location.X;
        double endX = location.X;
        double startY = location.Y;
        double endY = location.Y;
        SizeF size = shape.SizeInPoints;
        double width = ClampSize(shape, (double)size.Width);
        double height = ClampSize(shape, (double)size.Height);
        switch (shape.FlipOrientation)
        {
            case FlipKind.Horizontal:
                startX += width;
                endY += height;
                break;
            case FlipKind.Vertical:
                endX += width;
                startY += height;
                break;
            case FlipKind.Both:
                startX += width;
                startY += height;
                break;
            default:
                endX += width;
                endY += height;
                break;
        }

        DocumentWriter writer = context.zsf();
        writer.WriteSignature(elementName);
        writer.WriteKeyValue(BookmarkStart.b("", key), CharacterCodes.ShapeTypeToName(shape.ShapeType));
        writer.WriteKeyValue(BookmarkStart.b("", key), UnitConverter4.ntf(startX));
        writer.WriteKeyValue(BookmarkStart.b("", key), UnitConverter4.ntf(startY));
        writer.WriteKeyValue(BookmarkStart.b("", key), UnitConverter4.ntf(endX));
        writer.WriteKeyValue(BookmarkStart.b("", key), UnitConverter4.ntf(endY));
        WriteCommonAttributes(shape);
    }

    /// <summary>
    /// Writes rectangles and ellipses as a frame. A rotated shape gets fixed position strings, and
    /// its angle is written later by WriteCommonAttributes.
    /// </summary>
    private void WriteFramePosition(ShapeObject shape, string elementName)
    {
        int key = 14;
        DocumentWriter writer = context.zsf();
        writer.WriteSignature(elementName);
        if (shape.Rotation != 0d)
        {
            writer.WriteKeyValue(BookmarkStart.b("", key), BookmarkStart.b("", key));
            writer.WriteKeyValue(BookmarkStart.b("", key), BookmarkStart.b("", key));
        }
        else
        {
            PointF location = shape.um(new PointF((float)shape.Left, (float)shape.Top));
            writer.WriteKeyValue(BookmarkStart.b("", key), UnitConverter4.ntf((double)location.X));
            writer.WriteKeyValue(BookmarkStart.b("", key), UnitConverter4.ntf((double)location.Y));
        }

        // A horizontal rule takes the width of the page's text area, scaled by pjz() as a
        // percentage. For example, a 612-wide page with 72 margins on each side and pjz() of 50
        // gives (612-144)*50*0.01 = 234.
        if (shape.HorizontalRule.pjx())
        {
            PageSetup pageSetup = shape.Owner.aow().PageSetup;
            SizeF pageSize = pageSetup.PageSize;
            double width = (pageSize.Width - pageSetup.Margins.Left - pageSetup.Margins.Right) * shape.HorizontalRule.pjz() * 0.01;
            writer.WriteKeyValue(BookmarkStart.b("", key), UnitConverter4.ntf(width));
        }
        else
        {
            writer.WriteKeyValue(BookmarkStart.b("", key), UnitConverter4.ntf(ClampSize(shape, (double)shape.SizeInPoints.Width)));
        }

        // The height is always clamped, even when the width comes from the horizontal rule.
        writer.WriteKeyValue(BookmarkStart.b("", key), UnitConverter4.ntf(ClampSize(shape, (double)shape.SizeInPoints.Height)));
        WriteCommonAttributes(shape);
    }

    /// <summary>
    /// Position for geometric and own-positioned shapes. Unlike the frame writer, it does not clamp
    /// sizes, it writes a fixed string for a zero width or height, and it scales a DocPicture by
    /// WidthScale and HeightScale as percentages (width 200 at 50 gives 100).
    /// </summary>
    private void WritePosition(ShapeBase shape, string elementName)
    {
        int key = 11;
        DocumentWriter writer = context.zsf();
        writer.WriteSignature(elementName);
        if (shape.Rotation != 0d)
        {
            writer.WriteKeyValue(BookmarkStart.b("", key), BookmarkStart.b("", key));
            writer.WriteKeyValue(BookmarkStart.b("", key), BookmarkStart.b("", key));
        }
        else
        {
            PointF location = shape.um(new PointF((float)shape.Left, (float)shape.Top));
            // A stroked ShapeObject is shifted up and left by its stroke weight. For example, x=30
            // with StrokeWeight 2 is written as 28.
            double strokeWidth = shape is ShapeObject && ((ShapeObject)shape).Stroked ? ((ShapeObject)shape).StrokeWeight : 0d;
            writer.WriteKeyValue(BookmarkStart.b("", key), UnitConverter4.ntf(location.X - strokeWidth));
            writer.WriteKeyValue(BookmarkStart.b("", key), UnitConverter4.ntf(location.Y - strokeWidth));
        }

        DocPicture picture = shape as DocPicture;
        SizeF size = shape.SizeInPoints;
        if (size.Width == 0f)
        {
            writer.WriteKeyValue(BookmarkStart.b("", key), BookmarkStart.b("", key));
        }
        else
        {
            float width = picture != null ? size.Width * (float)picture.WidthScale / 100f : size.Width;
            writer.WriteKeyValue(BookmarkStart.b("", key), UnitConverter4.ntf((double)width));
        }

        if (size.Height == 0f)
        {
            writer.WriteKeyValue(BookmarkStart.b("", key), BookmarkStart.b("", key));
        }
        else
        {
            float height = picture != null ? size.Height * (float)picture.HeightScale / 100f : size.Height;
            writer.WriteKeyValue(BookmarkStart.b("", key), UnitConverter4.ntf((double)height));
        }

        WriteCommonAttributes(shape);
    }

    /// <summary>
    /// A group gets only its element name and the common attributes, without coordinates or size.
    /// </summary>
    private void WriteGroupPosition(ShapeBase shape)
    {
        int key = 1;
        context.zsf().WriteSignature(BookmarkStart.b("", key));
        WriteCommonAttributes(shape);
    }

    /// <summary>
    /// Returns false in one case only: the shape is an image and the sole child of a paragraph
    /// whose parent is a ShapeObject with text box content. That ShapeObject must also have at most
    /// one child and sit inside a ShapeGroup.
    /// </summary>
    private static bool HasOwnPosition(ShapeBase shape)
    {
        Paragraph paragraph = shape.ParentObject as Paragraph;
        if (paragraph == null || paragraph.ChildObjects.Count != 1)
        {
            return true;
        }

        if (!(paragraph.ParentObject is ShapeObject) || !HasTextBoxContent((ShapeObject)paragraph.ParentObject))
        {
            return true;
        }

        if (!shape.IsImage)
        {
            return true;
        }

        if (paragraph.ParentObject.ChildObjects.Count > 1)
        {
            return true;
        }

        return !(paragraph.ParentObject.ParentObject is ShapeGroup);
    }

    /// <summary>
    /// Requires an inline, top-level shape. Any non-picture shape qualifies. A picture qualifies
    /// only when its paragraph's parent has more than one child and that parent sits inside a
    /// ShapeGroup.
    /// </summary>
    private static bool IsInlineAnchor(ShapeBase shape)
    {
        Paragraph paragraph = shape.ParentObject as Paragraph;
        if (!shape.IsInline || !shape.IsTopLevel)
        {
            return false;
        }

        bool isPicture = shape.IsImage || shape.IsOle || (shape is ShapeObject && (shape as ShapeObject).HasImageBytes);
        if (!isPicture)
        {
            return true;
        }

        if (paragraph == null || paragraph.ParentObject == null || paragraph.ParentObject.ChildObjects.Count <= 1)
        {
            return false;
        }

        return paragraph.ParentObject.ParentObject is ShapeGroup;
    }

    /// <summary>
    /// Used only in comment mode. Groups, lines, ellipses and rectangles without text box content
    /// are framed; any other shape defers to HasOwnPosition.
    /// </summary>
    private static bool IsFramedShape(ShapeBase shape)
    {
        if (shape is ShapeGroup)
        {
            return true;
        }

        if (shape.ShapeType == ShapeType.Line || shape.ShapeType == ShapeType.Ellipse)
        {
            return true;
        }

        if (shape.ShapeType == ShapeType.Rectangle)
        {
            if (((ShapeObject)shape).TextBox == null || !shape.HasChildElements)
            {
                return true;
            }
        }

        return HasOwnPosition(shape);
    }

    /// <summary>
    /// A rectangle is plain when it has no TextBox or no child elements. The cast assumes every
    /// rectangle is a ShapeObject.
    /// </summary>
    private static bool IsPlainRectangle(ShapeBase shape)
    {
        if (shape.ShapeType != ShapeType.Rectangle)
        {
            return false;
        }

        if (((ShapeObject)shape).TextBox == null)
        {
            return true;
        }

        return !shape.HasChildElements;
    }

    /// <summary>
    /// Caps a size at ShapeBase.ud, but only for shapes that have a parent; a shape without a
    /// parent keeps its size unchanged.
    /// </summary>
    private static double ClampSize(ShapeObject shape, double size)
    {
        if (size > ShapeBase.ud && shape.ParentObject != null)
        {
            return ShapeBase.ud;
        }

        return size;
    }
}
