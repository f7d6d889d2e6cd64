internal partial class RtfExporter2 : RtfWriterBase, System.IDisposable
{
    /// <summary>
    /// Dispatches one paragraph child to the writer for its DocumentObjectType. Writers that return
    /// an RtfBuilder have their result appended to ColorBuffer() here. Writers that return nothing
    /// are called only for their own effects. Any type without a case, or with an empty case,
    /// produces no output.
    /// </summary>
    private void WriteParagraph(WelriTec.Fields.ParagraphBase paragraphItem)
    {
        // Returns before dispatch whenever IsInsideFieldResult reports true for the item, so such
        // an item produces no output from this method at all.
        if (IsInsideFieldResult(paragraphItem))
        {
            return;
        }
        switch (paragraphItem.DocumentObjectType)
        {
            case WelriTec.Documents.DocumentObjectType.StructureDocumentTagInline:
                // The `as` cast is dereferenced directly, so an item tagged with this type that is
                // not a StructureDocumentTagInline throws NullReferenceException. Each child
                // re-enters this method and passes the field-result check on its own.
                foreach (WelriTec.Fields.ParagraphBase child in (paragraphItem as WelriTec.Documents.StructureDocumentTagInline).SDTContent.Items)
                {
                    WriteParagraph(child);
                }
                break;

            // These structural and content-control types are deliberately ignored here; reaching
            // them in a paragraph's item list writes nothing.
            case WelriTec.Documents.DocumentObjectType.StructureDocumentTagRow:
            case WelriTec.Documents.DocumentObjectType.StructureDocumentTagCell:
            case WelriTec.Documents.DocumentObjectType.SDTBlockContent:
            case WelriTec.Documents.DocumentObjectType.SDTInlineContent:
            case WelriTec.Documents.DocumentObjectType.SDTRowContent:
            case WelriTec.Documents.DocumentObjectType.SDTCellContent:
            case WelriTec.Documents.DocumentObjectType.Table:
            case WelriTec.Documents.DocumentObjectType.TableRow:
            case WelriTec.Documents.DocumentObjectType.TableCell:
                break;

            // Each case of this shape builds a fragment, and the fragment is appended to the
            // shared ColorBuffer in document order.
            case WelriTec.Documents.DocumentObjectType.TextRange:
                ColorBuffer().Add2(WriteTextRange(paragraphItem as WelriTec.Fields.TextRange));
                break;

            case WelriTec.Documents.DocumentObjectType.Picture:
                ColorBuffer().Add2(WritePicture(paragraphItem as WelriTec.Fields.DocPicture));
                break;

            case WelriTec.Documents.DocumentObjectType.Field:
                ColorBuffer().Add2(WriteField(paragraphItem as WelriTec.Fields.Field));
                break;

            // Field marks, merge fields, bookmarks, permissions, comments, footnotes, text boxes,
            // breaks, symbols and TOC go to void writers. This method appends nothing for them.
            case WelriTec.Documents.DocumentObjectType.FieldMark:
                WriteFieldMark(paragraphItem as WelriTec.Fields.FieldMark);
                break;

            case WelriTec.Documents.DocumentObjectType.MergeField:
                WriteMergeField(paragraphItem as WelriTec.Fields.MergeField);
                break;

            case WelriTec.Documents.DocumentObjectType.SeqField:
            case WelriTec.Documents.DocumentObjectType.EmbededField:
            case WelriTec.Documents.DocumentObjectType.ControlField:
                break;

            case WelriTec.Documents.DocumentObjectType.TextFormField:
                ColorBuffer().Add2(WriteTextFormField(paragraphItem as WelriTec.Fields.TextFormField));
                break;

            case WelriTec.Documents.DocumentObjectType.DropDownFormField:
                ColorBuffer().Add2(BuildDropDownField(paragraphItem as WelriTec.Fields.DropDownFormField));
                break;

            case WelriTec.Documents.DocumentObjectType.CheckBox:
                ColorBuffer().Add2(BuildCheckBoxFormField(paragraphItem as WelriTec.Fields.CheckBoxFormField));
                break;

            case WelriTec.Documents.DocumentObjectType.BookmarkStart:
                WriteBookmarkStart(paragraphItem as WelriTec.BookmarkStart);
                break;

            case WelriTec.Documents.DocumentObjectType.BookmarkEnd:
                WriteBookmarkEnd(paragraphItem as WelriTec.BookmarkEnd);
                break;

            case WelriTec.Documents.DocumentObjectType.PermissionStart:
                WritePermissionStart(paragraphItem as WelriTec.PermissionStart);
                break;

            case WelriTec.Documents.DocumentObjectType.PermissionEnd:
                WritePermissionEnd(paragraphItem as WelriTec.PermissionEnd);
                break;

            // A single shape goes through WriteShape2, which picks inline or floating output from
            // its wrapping style.
            case WelriTec.Documents.DocumentObjectType.Shape:
                WriteShape2(paragraphItem as global::ShapeObject);
                break;

            // A group goes through WriteShapeTree, which writes the group header and then recurses
            // into its children.
            case WelriTec.Documents.DocumentObjectType.ShapeGroup:
                WriteShapeTree(paragraphItem as global::ShapeObject);
                break;

            // Line, path and rect shape types fall through to no output.
            case WelriTec.Documents.DocumentObjectType.ShapeLine:
            case WelriTec.Documents.DocumentObjectType.ShapePath:
            case WelriTec.Documents.DocumentObjectType.ShapeRect:
                break;

            case WelriTec.Documents.DocumentObjectType.Comment:
                WriteComment(paragraphItem as WelriTec.Fields.Comment);
                break;

            case WelriTec.Documents.DocumentObjectType.Footnote:
                WriteFootnote(paragraphItem as WelriTec.Fields.Footnote);
                break;

            case WelriTec.Documents.DocumentObjectType.TextBox:
                WriteTextBox(paragraphItem as WelriTec.Fields.TextBox);
                break;

            case WelriTec.Documents.DocumentObjectType.Break:
                WriteBreak(paragraphItem as WelriTec.Break);
                break;

            case WelriTec.Documents.DocumentObjectType.Symbol:
                WriteSymbol(paragraphItem as WelriTec.Fields.Symbol);
                break;

            case WelriTec.Documents.DocumentObjectType.TOC:
                WriteTableOfContents(paragraphItem as WelriTec.Fields.TableOfContent);
                break;

            // XmlParaItem content is treated as a shape container; WriteShapeGroup resolves the
            // contained shape and ignores a container without one.
            case WelriTec.Documents.DocumentObjectType.XmlParaItem:
                WriteShapeGroup(paragraphItem as ShapeContainer3);
                break;

            // These types are dropped silently.
            case WelriTec.Documents.DocumentObjectType.Undefined:
            case WelriTec.Documents.DocumentObjectType.CommentEnd:
            case WelriTec.Documents.DocumentObjectType.CustomXml:
            case WelriTec.Documents.DocumentObjectType.SmartTag:
            case WelriTec.Documents.DocumentObjectType.OfficeMath:
            case WelriTec.Documents.DocumentObjectType.System:
                break;

            case WelriTec.Documents.DocumentObjectType.CommentMark:
                ColorBuffer().Add2(BuildCommentMark(paragraphItem as WelriTec.Documents.CommentMark));
                break;

            case WelriTec.Documents.DocumentObjectType.OleObject:
                ColorBuffer().Add2(WriteOleObject(paragraphItem as WelriTec.Fields.DocOleObject));
                break;

            // A ruby annotation has no writer of its own. It is turned into a field by CreateField
            // and written as one.
            case WelriTec.Documents.DocumentObjectType.Ruby:
                WelriTec.Fields.Field rubyField = (paragraphItem as RubyAnnotation).CreateField();
                ColorBuffer().Add2(WriteField(rubyField));
                // The field's end mark is written after the field itself, so start and end appear
                // in that order in the buffer.
                WriteFieldMark(rubyField.End);
                break;
        }
    }

    /// <summary>
    /// Unwraps the container's shape. A null shape returns with no output. A Group-typed shape is
    /// written as a tree, and any other shape as a single shape.
    /// </summary>
    private void WriteShapeGroup(ShapeContainer3 container)
    {
        if (container.GetShape() == null)
        {
            return;
        }
        WelriTec.Fields.Shape.ShapeBase shape = container.GetShape();
        // The branch depends on ShapeType, not on the runtime class, so a container holding a
        // group always takes the recursive path.
        if (shape.ShapeType == WelriTec.Documents.ShapeType.Group)
        {
            WriteShapeTree(shape);
            return;
        }
        WriteShape2(shape);
    }

    /// <summary>
    /// Writes a shape group in three steps. The header and geometry go to ColorBuffer first, then
    /// each child is written directly by recursion, then a closing fragment follows. The header
    /// flush must come before the loop, or the children's output would precede their group's
    /// header.
    /// </summary>
    private void WriteShapeTree(WelriTec.Fields.Shape.ShapeBase shape)
    {
        // Every string in this method comes from BookmarkStart.b with this same key. Only the
        // positions of the calls differ.
        int key = 3;
        RtfExporter2.RtfBuilder builder = new RtfExporter2.RtfBuilder();
        builder.AppendText(string.Concat(WelriTec.BookmarkStart.b("", key), separator, WelriTec.BookmarkStart.b("", key)));
        string[] parts = new string[]
        {
            WelriTec.BookmarkStart.b("", key),
            separator,
            WelriTec.BookmarkStart.b("", key),
            separator,
            WelriTec.BookmarkStart.b("", key)
        };
        builder.AppendText(string.Concat(parts));

        // A group nested inside another group writes its own left, top, right and bottom values
        // from Left, Top, Width and Height. A top-level group instead takes its placement from
        // BuildShapePosition.
        if (shape.Owner != null && shape.Owner is WelriTec.Fields.ShapeGroup)
        {
            string leftName = WelriTec.BookmarkStart.b("", key);
            double left = shape.Left;
            builder.AppendText(BuildBlock(leftName, left.ToString()));
            string topName = WelriTec.BookmarkStart.b("", key);
            double top = shape.Top;
            builder.AppendText(BuildBlock(topName, top.ToString()));
            string rightName = WelriTec.BookmarkStart.b("", key);
            // Right and bottom are edges, not sizes. For example, Left 10 with Width 50 gives 60,
            // and Top 5 with Height 20 gives 25.
            double right = shape.Left + shape.Width;
            builder.AppendText(BuildBlock(rightName, right.ToString()));
            string bottomName = WelriTec.BookmarkStart.b("", key);
            double bottom = shape.Top + shape.Height;
            builder.AppendText(BuildBlock(bottomName, bottom.ToString()));
            // Both attribute values are unboxed with (bool). A missing (null) attribute throws
            // NullReferenceException, and a non-bool value throws InvalidCastException.
            builder.AppendText(BuildBlock(WelriTec.BookmarkStart.b("", key), BoolFlagCode((bool)shape.GetShapeAttr(824))));
            builder.AppendText(BuildBlock(WelriTec.BookmarkStart.b("", key), BoolFlagCode((bool)shape.GetShapeAttr(825))));
        }
        else
        {
            // The same two boolean attributes are written on both branches. Only the position part
            // differs between nested and top-level groups.
            builder.AppendBuilder(BuildShapePosition(shape));
            builder.AppendText(BuildBlock(WelriTec.BookmarkStart.b("", key), BoolFlagCode((bool)shape.GetShapeAttr(824))));
            builder.AppendText(BuildBlock(WelriTec.BookmarkStart.b("", key), BoolFlagCode((bool)shape.GetShapeAttr(825))));
        }

        // The coordinate space is written as origin and far corner. For example, CoordOriginX 100
        // with CoordSizeWidth 500 writes 100, then 600.
        string originXName = WelriTec.BookmarkStart.b("", key);
        int originX = shape.CoordOriginX;
        builder.AppendText(BuildBlock(originXName, originX.ToString()));
        string originYName = WelriTec.BookmarkStart.b("", key);
        int originY = shape.CoordOriginY;
        builder.AppendText(BuildBlock(originYName, originY.ToString()));
        string extentXName = WelriTec.BookmarkStart.b("", key);
        // Integer addition here is unchecked by default, so a very large origin plus size wraps
        // around rather than throwing.
        int extentX = shape.CoordOriginX + shape.CoordSizeWidth;
        builder.AppendText(BuildBlock(extentXName, extentX.ToString()));
        string extentYName = WelriTec.BookmarkStart.b("", key);
        int extentY = shape.CoordOriginY + shape.CoordSizeHeight;
        builder.AppendText(BuildBlock(extentYName, extentY.ToString()));
        string zOrderName = WelriTec.BookmarkStart.b("", key);
        // ZOrder is written as a long with its full value, without narrowing to int.
        long zOrder = shape.ZOrder;
        builder.AppendText(BuildBlock(zOrderName, zOrder.ToString()));
        builder.AppendText(BuildBlock(WelriTec.BookmarkStart.b("", key), BoolFlagCode(shape.AllowInCell)));
        // Flushes the header before the children are visited, because each child writes straight
        // to ColorBuffer.
        ColorBuffer().Add2(builder);

        // A fresh builder holds only the closing text, so nothing from the header is appended
        // twice.
        builder = new RtfExporter2.RtfBuilder();
        // Nested groups recurse through WriteShapeTree, and other children go through WriteShape2.
        // A child's Owner is the group, so BuildFloatingShape skips absolute positioning for it.
        foreach (global::ShapeObject child in shape.ChildObjects)
        {
            if (child.ShapeType == WelriTec.Documents.ShapeType.Group)
            {
                WriteShapeTree(child);
            }
            else
            {
                WriteShape2(child);
            }
        }
        // The closing text is appended only after every child has been written.
        builder.AppendText(WelriTec.BookmarkStart.b("", key));
        builder.AppendText(System.Environment.NewLine);
        ColorBuffer().Add2(builder);
    }

    /// <summary>
    /// Builds the output for a shape whose wrapping style is Inline and returns it without touching
    /// ColorBuffer. Its only caller, WriteShape2, appends the result.
    /// </summary>
    private RtfExporter2.RtfBuilder BuildInlineShape(WelriTec.Fields.Shape.ShapeBase shape)
    {
        int key = 11;
        RtfExporter2.RtfBuilder builder = new RtfExporter2.RtfBuilder();

        // All strings in this method come from BookmarkStart.b with key 11, fixed at the top.
        string[] firstParts = new string[]
        {
            WelriTec.BookmarkStart.b("", key),
            separator,
            WelriTec.BookmarkStart.b("", key),
            separator,
            WelriTec.BookmarkStart.b("", key)
        };
        builder.AppendText(string.Concat(firstParts));

        string[] secondParts = new string[]
        {
            WelriTec.BookmarkStart.b("", key),
            separator,
            WelriTec.BookmarkStart.b("", key),
            separator,
            WelriTec.BookmarkStart.b("", key)
        };
        builder.AppendText(string.Concat(secondParts));

        builder.AppendText(WelriTec.BookmarkStart.b("", key));
        // The shape's character formatting is written here and again further on, once in each of
        // the two wrapping sections.
        builder.AppendBuilder(BuildRunProperties(shape.CharacterFormat));
        builder.AppendText(WelriTec.BookmarkStart.b("", key));
        builder.AppendText(WelriTec.BookmarkStart.b("", key));
        builder.AppendText(WelriTec.BookmarkStart.b("", key));
        builder.AppendText(WelriTec.BookmarkStart.b("", key) + separator + WelriTec.BookmarkStart.b("", key));
        builder.AppendText(WelriTec.BookmarkStart.b("", key));
        builder.AppendBuilder(BuildRunProperties(shape.CharacterFormat));
        // The floating-shape fragment is embedded inside the inline wrapper. If the shape has
        // child objects, BuildFloatingShape will already have written part of its output to
        // ColorBuffer.
        builder.AppendBuilder(BuildFloatingShape(shape));
        builder.AppendText(WelriTec.BookmarkStart.b("", key));
        builder.AppendText(WelriTec.BookmarkStart.b("", key));
        builder.AppendText(WelriTec.BookmarkStart.b("", key));
        builder.AppendText(System.Environment.NewLine);
        return builder;
    }

    /// <summary>
    /// Builds the main shape fragment: header, optional absolute position, the shape properties
    /// from WriteShape, and closing text. It returns the builder for the caller to append.
    /// </summary>
    private RtfExporter2.RtfBuilder BuildFloatingShape(WelriTec.Fields.Shape.ShapeBase shape)
    {
        int key = 3;
        RtfExporter2.RtfBuilder builder = new RtfExporter2.RtfBuilder();
        builder.AppendText(WelriTec.BookmarkStart.b("", key) + separator + WelriTec.BookmarkStart.b("", key));

        string[] parts = new string[]
        {
            WelriTec.BookmarkStart.b("", key),
            separator,
            WelriTec.BookmarkStart.b("", key),
            separator,
            WelriTec.BookmarkStart.b("", key)
        };
        builder.AppendText(string.Concat(parts));

        // Absolute position is written only when the owner is null or is not a ShapeGroup. Shapes
        // inside a group are placed by the group's coordinate values written in WriteShapeTree.
        if (shape.Owner == null || !(shape.Owner is WelriTec.Fields.ShapeGroup))
        {
            builder.AppendBuilder(BuildShapePosition(shape));
        }

        // The shape's own properties come after the position, so position settings always precede
        // them in the fragment.
        builder.AppendBuilder(WriteShape(shape));
        builder.AppendText(WelriTec.BookmarkStart.b("", key));
        builder.AppendText(System.Environment.NewLine);

        // Any child object triggers writing of the InternerTextbox body. The body items are
        // produced by WriteBodyItems directly into ColorBuffer, so the builder built so far must
        // be appended first to keep the order.
        if ((shape as global::ShapeObject).ChildObjects.Count > 0)
        {
            builder.AppendText(WelriTec.BookmarkStart.b("", key) + separator + WelriTec.BookmarkStart.b("", key));
            ColorBuffer().Add2(builder);
            WriteBodyItems((shape as global::ShapeObject).InternerTextbox.Body.Items);
            // After the body is written, a new builder carries on. The returned fragment then
            // holds only the text that follows the body.
            builder = new RtfExporter2.RtfBuilder();
            builder.AppendText(WelriTec.BookmarkStart.b("", key));
            builder.AppendText(System.Environment.NewLine);
        }

        builder.AppendText(WelriTec.BookmarkStart.b("", key));
        builder.AppendText(System.Environment.NewLine);
        return builder;
    }

    /// <summary>
    /// Chooses between the two layouts by TextWrappingStyle. Only Inline uses BuildInlineShape;
    /// every other style, including unset ones, uses BuildFloatingShape.
    /// </summary>
    private void WriteShape2(WelriTec.Fields.Shape.ShapeBase shape)
    {
        if (shape.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
        {
            ColorBuffer().Add2(BuildInlineShape(shape));
            return;
        }
        ColorBuffer().Add2(BuildFloatingShape(shape));
    }

    /// <summary>
    /// Builds the placement fragment for a shape not nested in a group: bounds, header flag,
    /// horizontal and vertical origin, wrapping and the behind-text flag, in that fixed order.
    /// </summary>
    private RtfExporter2.RtfBuilder BuildShapePosition(WelriTec.Fields.Shape.ShapeBase shape)
    {
        int key = 6;
        RtfExporter2.RtfBuilder builder = new RtfExporter2.RtfBuilder();
        // Left and Top are passed through as floats, but Width and Height are multiplied by 20 and
        // rounded to integers. For example, Width 36.03 gives 720.6, which becomes 721. Math.Round
        // uses banker's rounding, so an exact .5 goes to the even integer.
        builder.AppendText(PositionAttributes((float)shape.Left, (float)shape.Top, (int)System.Math.Round(shape.Width * 20d), (int)System.Math.Round(shape.Height * 20d)));

        if ((shape as global::ShapeObject).IsHeaderAutoShape)
        {
            builder.AppendText(separator + WelriTec.BookmarkStart.b("", key));
        }
        else
        {
            builder.AppendText(separator + WelriTec.BookmarkStart.b("", key));
        }

        // Only Page, Margin and Column horizontal origins add text; any other HorizontalOrigin
        // value adds nothing.
        if (shape.HorizontalOrigin == WelriTec.Documents.HorizontalOrigin.Page)
        {
            builder.AppendText(separator + WelriTec.BookmarkStart.b("", key));
        }
        else if (shape.HorizontalOrigin == WelriTec.Documents.HorizontalOrigin.Margin)
        {
            builder.AppendText(separator + WelriTec.BookmarkStart.b("", key));
        }
        else if (shape.HorizontalOrigin == WelriTec.Documents.HorizontalOrigin.Column)
        {
            builder.AppendText(separator + WelriTec.BookmarkStart.b("", key));
        }

        // Only Page, Margin and Paragraph vertical origins add text; any other VerticalOrigin
        // value adds nothing.
        if (shape.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Page)
        {
            builder.AppendText(separator + WelriTec.BookmarkStart.b("", key));
        }
        else if (shape.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Margin)
        {
            builder.AppendText(separator + WelriTec.BookmarkStart.b("", key));
        }
        else if (shape.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Paragraph)
        {
            builder.AppendText(separator + WelriTec.BookmarkStart.b("", key));
        }

        // The wrapping style comes from shape attribute 4097, unboxed to TextWrappingStyle, not
        // from the TextWrappingStyle property. A null attribute throws here.
        builder.AppendText(WrappingAttributes((WelriTec.Documents.TextWrappingStyle)shape.GetShapeAttr(4097), shape.TextWrappingType));

        // Exactly one of the two strings is appended, so the behind-text setting is always stated
        // explicitly, whether true or false.
        if (shape.BehindText)
        {
            builder.AppendText(separator + WelriTec.BookmarkStart.b("", key));
        }
        else
        {
            builder.AppendText(separator + WelriTec.BookmarkStart.b("", key));
        }
        return builder;
    }
}
