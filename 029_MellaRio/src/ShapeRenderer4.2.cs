/*
 * Converts one spreadsheet drawing element into a DiagramShape and renders it through an export
 * canvas, either to a stream, to a file or to a Bitmap. Chart elements skip the shape model and
 * are saved by their own sheet. Each render entry point follows the same order: build a
 * DiagramShape of the matching kind, fill it with ApplyElementProperties, move it to 0,0 unless it
 * is marked, stop if IsRenderable is false, create the canvas with RenderShape, then flush it.
 * ApplyElementProperties is the centre: it sets margins, position and size, adds the details for
 * each element kind (recursing into group children), then applies fill, line and flip. The many
 * small To… methods translate one enum into another and fall back to a default for any unlisted
 * value.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

internal partial class ShapeRenderer4
{
    /// <summary>
    /// Returns the element's frame without producing any image. A chart is measured from its sheet
    /// cell's column and row offsets and its pixel width and height. Any other element gets a
    /// temporary shape built with ApplyElementProperties. Unlike the render methods, this does not
    /// reset X and Y to zero, so the rectangle keeps the position taken from the sheet or from the
    /// parent group offsets.
    /// </summary>
    internal static RectangleF GetBounds(CellStyle9 element)
    {
        // Chart elements are cast through object to StyledCell, so an element that reports Chart
        // but is another type throws InvalidCastException here. The same cast appears in every
        // entry point below.
        if (element.Source() == RecordKind.Chart)
        {
            SheetContext sheet = ((StyledCell)(object)element).Style25();
            return new RectangleF((float)sheet.StyledCell.GetColumnOffset(), (float)sheet.StyledCell.GetRowOffset(), (float)sheet.StyledCell.GetWidthPixels(), (float)sheet.StyledCell.GetHeightPixels());
        }
        DiagramShape shape = new DiagramShape(ToNativeType(element.Source()));
        ApplyElementProperties(element, shape);
        // Refresh runs after all properties are applied and before CurrentFrame is read, so the
        // frame is read from the finished shape.
        shape.Refresh();
        return shape.CurrentFrame();
    }

    /// <summary>
    /// Renders using setting.ImageFormat and returns the shape's X and Y after the canvas is
    /// flushed. A chart returns 0,0 after saving. An element that is not renderable, or whose
    /// canvas could not be created, returns PointF.Empty. That value is also 0,0, so the returned
    /// point alone does not show whether anything was written.
    /// </summary>
    internal static PointF RenderToStreamOffset(Stream stream, ConverterSetting setting, CellStyle9 element)
    {
        if (element.Source() == RecordKind.Chart)
        {
            SheetContext sheet = ((StyledCell)(object)element).Style25();
            sheet.SaveToImage(stream, setting);
            return new PointF(0f, 0f);
        }
        DiagramShape shape = new DiagramShape(ToNativeType(element.Source()));
        ApplyElementProperties(element, shape);
        // ApplyElementProperties placed the shape at its sheet position or at its group offset.
        // Unless the shape is marked, that position is reset to 0,0 so the drawing starts at the
        // top-left of the output canvas instead of leaving an empty margin. In this code, Marked
        // is set to true only for group children.
        if (!shape.Marked)
        {
            shape.SetX(0f);
            shape.SetY(0f);
        }
        // This check comes after positioning and before any canvas is created, so a shape that
        // cannot be drawn writes nothing to the stream.
        if (!shape.IsRenderable())
        {
            return PointF.Empty;
        }
        ImageFormat format = setting.ImageFormat;
        // RenderShape sizes the canvas from the shape's frame. A null result means no canvas was
        // produced, and the method returns without flushing.
        Canvas context = RenderShape(element, shape, stream, format, setting);
        if (context == null)
        {
            return PointF.Empty;
        }
        // Flush writes the rendered canvas into the stream passed to RenderShape. Without it the
        // caller's stream may receive no image data.
        context.Flush();
        return new PointF(shape.X(), shape.Y());
    }

    /// <summary>
    /// Works like WriteToStreamWithSetting, except the caller supplies only an ImageFormat. Charts
    /// use the SaveToImage overload that takes a format. Other elements get a fresh
    /// ConverterSetting whose ImageFormat matches that format, and every other setting keeps its
    /// default.
    /// </summary>
    internal static void WriteToStreamWithFormat(Stream stream, ImageFormat format, CellStyle9 element)
    {
        if (element.Source() == RecordKind.Chart)
        {
            SheetContext sheet = ((StyledCell)(object)element).Style25();
            sheet.SaveToImage(stream, format);
            return;
        }
        DiagramShape shape = new DiagramShape(ToNativeType(element.Source()));
        ApplyElementProperties(element, shape);
        if (!shape.Marked)
        {
            shape.SetX(0f);
            shape.SetY(0f);
        }
        if (!shape.IsRenderable())
        {
            return;
        }
        // A new setting is built so that both arguments RenderShape receives carry the same
        // format.
        ConverterSetting setting = new ConverterSetting();
        setting.ImageFormat = format;
        Canvas context = RenderShape(element, shape, stream, format, setting);
        if (context != null)
        {
            context.Flush();
        }
    }

    /// <summary>
    /// Saves to a named file, choosing the image format from the file extension. The FileStream is
    /// opened only after the renderability check. An element that cannot be drawn therefore creates
    /// no file and leaves an existing file untouched. FileMode.Create overwrites a file that
    /// already exists, and the using block closes the stream even if rendering throws.
    /// </summary>
    internal static void SaveToFile(string fileName, ConverterSetting setting, CellStyle9 element)
    {
        if (element.Source() == RecordKind.Chart)
        {
            SheetContext sheet = ((StyledCell)(object)element).Style25();
            sheet.SaveToImage(fileName, setting);
            return;
        }
        DiagramShape shape = new DiagramShape(ToNativeType(element.Source()));
        ApplyElementProperties(element, shape);
        if (!shape.Marked)
        {
            shape.SetX(0f);
            shape.SetY(0f);
        }
        if (!shape.IsRenderable())
        {
            return;
        }
        // Path.GetExtension returns the extension with its leading dot, such as ".png". That value
        // and Bmp, as the fallback, are both passed to the helper.
        ImageFormat format = ImageFormat.Bmp;
        format = ImageFormatHelper.GetImageFormat(Path.GetExtension(fileName), format);
        using (FileStream stream = new FileStream(fileName, FileMode.Create))
        {
            Canvas context = RenderShape(element, shape, stream, format, setting);
            if (context != null)
            {
                context.Flush();
            }
        }
    }

    /// <summary>
    /// Same sequence as RenderToStreamOffset, with the same format taken from setting.ImageFormat,
    /// but nothing is returned. Callers cannot tell whether output was written.
    /// </summary>
    internal static void WriteToStreamWithSetting(Stream stream, ConverterSetting setting, CellStyle9 element)
    {
        if (element.Source() == RecordKind.Chart)
        {
            SheetContext sheet = ((StyledCell)(object)element).Style25();
            sheet.SaveToImage(stream, setting);
            return;
        }
        DiagramShape shape = new DiagramShape(ToNativeType(element.Source()));
        ApplyElementProperties(element, shape);
        if (!shape.Marked)
        {
            shape.SetX(0f);
            shape.SetY(0f);
        }
        if (!shape.IsRenderable())
        {
            return;
        }
        ImageFormat format = setting.ImageFormat;
        Canvas context = RenderShape(element, shape, stream, format, setting);
        if (context != null)
        {
            context.Flush();
        }
    }

    /// <summary>
    /// Returns the rendered element as a Bitmap, or null when the shape is not renderable or no
    /// canvas is created. Charts return whatever their sheet's SaveToImage(setting) produces. The
    /// Bitmap is not kept here, so the caller owns it and must dispose it.
    /// </summary>
    internal static Bitmap RenderBitmap(ConverterSetting setting, CellStyle9 element)
    {
        if (element.Source() == RecordKind.Chart)
        {
            SheetContext sheet = ((StyledCell)(object)element).Style25();
            return sheet.SaveToImage(setting);
        }
        DiagramShape shape = new DiagramShape(ToNativeType(element.Source()));
        ApplyElementProperties(element, shape);
        if (!shape.Marked)
        {
            shape.SetX(0f);
            shape.SetY(0f);
        }
        if (!shape.IsRenderable())
        {
            return null;
        }
        // A null stream is passed, so the canvas keeps its result for ToBitmap instead of writing
        // it out. Bmp is supplied as the format for that path.
        ImageFormat format = ImageFormat.Bmp;
        Canvas context = RenderShape(element, shape, (Stream)null, format, setting);
        if (context == null)
        {
            return null;
        }
        return context.ToBitmap();
    }

    /// <summary>
    /// Creates the export canvas at the shape's frame size, rounded up to whole units. A frame of
    /// 100.2 by 49.0 becomes a 101 by 49 canvas. The mode comes from
    /// EmfExportFactory.ExportModeFlag, and the shape is handed to the factory as its
    /// IObjectReference.
    /// </summary>
    private static Canvas RenderShape(CellStyle9 element, DiagramShape shape, Stream stream, ImageFormat format, ConverterSetting setting)
    {
        int resolution = EmfExportFactory.ExportModeFlag;
        Canvas context = EmfExportFactory.CreateExport(resolution, (int)Math.Ceiling((double)shape.CurrentFrame().Width), (int)Math.Ceiling((double)shape.CurrentFrame().Height), format, setting, stream, (IObjectReference)shape);
        return context;
    }

    /// <summary>
    /// Walks from the element up through each parent view and sums the offsets into a two-element
    /// array, x then y. At each level, the parent's size in twips is multiplied by the child's view
    /// offset and divided by 4000. For example, a parent 8000 twips wide with a horizontal offset
    /// of 1000 adds 8000 * 1000 / 4000 = 2000 to x. An element with no parent view returns 0,0.
    /// </summary>
    internal static float[] ComputeTransformOffsets(CellStyle9 element)
    {
        float offsetX = 0f;
        float offsetY = 0f;
        while (element.HasParentView())
        {
            CellStyle9 parent = (CellStyle9)element.GetContext();
            offsetX += parent.GetWidthTwips() * element.GetView().Offset().Horizontal() / 4000f;
            offsetY += parent.GetHeightTwips() * element.GetView().Offset().Vertical() / 4000f;
            // Moving up one level means the next pass uses this parent's own view offset and its
            // parent's size.
            element = parent;
        }
        float[] offsets = new float[2];
        offsets[0] = offsetX;
        offsets[1] = offsetY;
        return offsets;
    }

    /// <summary>
    /// Fills a DiagramShape from a sheet element. Margins are always set. Three early returns
    /// follow: an unknown kind, an element that fails IsDrawable, or a wrapped element keeps only
    /// its margins. Otherwise the method sets position, size, lock state and auto-shape kind, runs
    /// the branch for the element kind, and finishes with fill, line and flip for every kind that
    /// gets that far. Group children come back through this method recursively.
    /// </summary>
    internal static void ApplyElementProperties(CellStyle9 element, DiagramShape shape)
    {
        ShapeFormat5 layout = element.Layout;
        Margins margins = new Margins();
        // When the layout reports Visible, all four margins are zero. Otherwise they come from the
        // layout values, scaled by the element format's DPI divided by 72.
        if (layout.Visible())
        {
            margins.set_Left(0d);
            margins.set_Top(0d);
            margins.set_Right(0d);
            margins.set_Bottom(0d);
        }
        else
        {
            margins.set_Left(layout.Left() * (element.GetFormat().DpiX() / 72));
            margins.set_Top(layout.Width() * (element.GetFormat().DpiY() / 72));
            margins.set_Right(layout.Top() * (element.GetFormat().DpiY() / 72));
            margins.set_Bottom(layout.Height() * (element.GetFormat().DpiY() / 72));
        }
        shape.SetSelection(margins);
        // ToNativeType maps any unlisted RecordKind to Unknown, and such a shape receives nothing
        // beyond its margins.
        if (shape.Kind() == ShapeKind.Unknown)
        {
            return;
        }
        // A zero or negative size fails here, so no position, size, fill or line is set for it.
        if (!IsDrawable(element))
        {
            return;
        }
        if (element.get_Wrapped())
        {
            return;
        }
        // The anchors are computed for the element's current rotation. Indexes 2 and 3 serve below
        // as width and height for shapes that are not lines.
        int[] anchors = element.ComputeRightAnchors((double)element.get_Rotation());
        // Grouped elements are placed from the offsets accumulated through their parents.
        // Top-level elements are placed at their sheet column pixel and row height values.
        if (element.HasParentView())
        {
            float[] offsets = ComputeTransformOffsets(element);
            shape.SetX(offsets[0]);
            shape.SetY(offsets[1]);
        }
        else
        {
            shape.SetX((float)element.GetColumnPixels());
            shape.SetY((float)element.GetRowHeight());
        }
        // Lines, straight connectors and NotPrimitive elements use their raw twips size rather
        // than the rotation anchors. IsDrawable lets these kinds keep one dimension at zero.
        if (element.GetDocument() == ShapeKind5.Line || element.GetDocument() == ShapeKind5.StraightConnector1 || element.GetDocument() == ShapeKind5.NotPrimitive)
        {
            shape.SetWidth((float)element.GetWidthTwips());
            shape.SetHeight((float)element.GetHeightTwips());
        }
        else
        {
            shape.SetWidth((float)anchors[2]);
            shape.SetHeight((float)anchors[3]);
        }
        shape.IsLocked = element.IsProtected();
        shape.SetAutoShapeKind(element.Style2());
        // Adds the details for each element kind. Kinds with no case here, such as Chart and
        // Drawing, go straight on to the common fill, line and flip steps.
        switch (element.Source())
        {
            // Group children are first ordered by Indent with an insertion sort. A child goes in
            // front of the first entry with a strictly greater Indent, so equal values keep their
            // original order. For example, indents 2, 1, 2, 0 become [2], then [1, 2], then [1, 2,
            // 2], and finally [0, 1, 2, 2].
            case RecordKind.Group:
            {
                ContainerNode container = (ContainerNode)(object)element;
                ArrayList ordered = new ArrayList();
                foreach (CellStyle9 child in container.ToArray())
                {
                    bool inserted = false;
                    for (int index = 0; index < ordered.Count; index++)
                    {
                        CellStyle9 current = (CellStyle9)ordered[index];
                        if (current.get_Indent() > child.get_Indent())
                        {
                            ordered.Insert(index, child);
                            inserted = true;
                            break;
                        }
                    }
                    if (!inserted)
                    {
                        ordered.Add(child);
                    }
                }
                // Each child gets its own shape linked to this group. It is marked so that entry
                // points will not move it to 0,0, and it is filled by a recursive call, so nested
                // groups are handled the same way. SubShapes receives the children in ascending
                // Indent order.
                for (int index = 0; index < ordered.Count; index++)
                {
                    CellStyle9 child = (CellStyle9)ordered[index];
                    DiagramShape childShape = new DiagramShape(ToNativeType(child.Source()));
                    childShape.Parent = shape;
                    childShape.Marked = true;
                    // A chart inside a group is flagged to render as an image and given its chart
                    // sheet. The element is cast to SharedFormulaRecord2 for that, and a chart
                    // child of another type throws InvalidCastException.
                    if (child.Source() == RecordKind.Chart)
                    {
                        childShape.RenderAsImage = true;
                        childShape.ChartSheet = ((SharedFormulaRecord2)ordered[index]).FormulaSource();
                    }
                    ApplyElementProperties(child, childShape);
                    shape.SubShapes.Add(childShape);
                }
                break;
            }
            // Lines get begin and end arrow settings from the line record, plus the flip index.
            case RecordKind.Line:
            {
                PageSetup4 line = (PageSetup4)(object)element;
                ApplyArrowStyles(line, shape);
                ApplyFlipMode(element, shape);
                break;
            }
            // Rectangles get their text, then their rotation.
            case RecordKind.Rectangle:
            {
                SheetRange rectangle = (SheetRange)(object)element;
                ApplyText(rectangle.EnsureStore(), shape);
                ApplyRotation(element, shape);
                break;
            }
            case RecordKind.Oval:
            {
                ChartCell oval = (ChartCell)(object)element;
                ApplyText(oval.EnsureStore(), shape);
                break;
            }
            // Arc elements are mapped to AutoShape. They keep a reference to the source element in
            // Tag, then get flip index, text, the parameter list and rotation, in that order.
            case RecordKind.Arc:
                shape.Tag = element;
                ApplyFlipMode(element, shape);
                ApplyText(element.EnsureStore(), shape);
                ApplyProperties(element, shape);
                ApplyRotation(element, shape);
                break;
            case RecordKind.Text:
            {
                PageNode text = (PageNode)(object)element;
                ApplyText(text.EnsureStore(), shape);
                break;
            }
            case RecordKind.Button:
            {
                TableRegion button = (TableRegion)(object)element;
                ApplyText(button.EnsureStore(), shape);
                break;
            }
            // Pictures and images only store the source element in Tag.
            case RecordKind.Picture:
            case RecordKind.Image:
                shape.Tag = element;
                break;
            // Polygons get the fullest treatment short of the outline: flip index, connector
            // arrows, parameters, text, rotation, display settings and path links.
            case RecordKind.Polygon:
                shape.Tag = element;
                ApplyFlipMode(element, shape);
                ApplyConnectorArrows((ConnectorShape)(object)element, shape);
                ApplyProperties(element, shape);
                ApplyText(element.EnsureStore(), shape);
                ApplyRotation(element, shape);
                ApplyDisplaySettings(element, shape);
                ApplyLinks(element, shape);
                break;
            // The check box state is translated into a tri-state hint, where Mixed is kept as its
            // own value.
            case RecordKind.CheckBox:
            {
                ObjectProtection checkBox = (ObjectProtection)(object)element;
                ApplyText(checkBox.EnsureStore(), shape);
                shape.SetHint(ToHint(checkBox.CurrentVisibility()));
                break;
            }
            // An option button has only two states here: IsDirty true gives Checked, and false
            // gives Unchecked.
            case RecordKind.OptionButton:
            {
                ContentNode2 optionButton = (ContentNode2)(object)element;
                ApplyText(optionButton.EnsureStore(), shape);
                if (optionButton.IsDirty())
                {
                    shape.SetHint(Hint.Checked);
                }
                else
                {
                    shape.SetHint(Hint.Unchecked);
                }
                break;
            }
            case RecordKind.Label:
            {
                ExportableGroup label = (ExportableGroup)(object)element;
                ApplyText(label.EnsureStore(), shape);
                break;
            }
            // When the list box has a non-empty Formula3, each row from FirstRow to LastRow
            // inclusive is read from the range's first column. The cell's display text is added as
            // an item. Rows 2 to 4 add three items, and a LastRow below FirstRow adds none. Column
            // indexes, when present, are passed on as segments.
            case RecordKind.ListBox:
            {
                FormulaRecord4 listBox = (FormulaRecord4)(object)element;
                if (listBox.Formula3() != null && listBox.Formula3() != "")
                {
                    for (int row = listBox.ParsedRange().FirstRow; row <= listBox.ParsedRange().LastRow; row++)
                    {
                        string item = listBox.GetMetrics().Sheet().GetCell(row, listBox.ParsedRange().FirstColumn, false).DisplayText();
                        shape.Points().Add(item);
                    }
                    if (listBox.ColumnIndexes() != null)
                    {
                        shape.SetSegments((IList)listBox.ColumnIndexes());
                    }
                }
                break;
            }
            case RecordKind.GroupBox:
            {
                SheetGroup groupBox = (SheetGroup)(object)element;
                ApplyText(groupBox.EnsureStore(), shape);
                break;
            }
            // Combo boxes fill their items the same way from ListFillRange and ListRange. The
            // current selection is forwarded only when it is not null.
            case RecordKind.ComboBox:
            {
                Element3 comboBox = (Element3)(object)element;
                if (comboBox.ListFillRange() != null && comboBox.ListFillRange() != "")
                {
                    for (int row = comboBox.ListRange().FirstRow; row <= comboBox.ListRange().LastRow; row++)
                    {
                        string item = comboBox.GetMetrics().Sheet().GetCell(row, comboBox.ListRange().FirstColumn, false).DisplayText();
                        shape.Points().Add(item);
                    }
                    if (comboBox.Selection() != null)
                    {
                        shape.SetDropDownSelection(comboBox.Selection());
                    }
                }
                break;
            }
            // Comment text comes from the content's text frame rather than from EnsureStore as the
            // other text-bearing kinds use.
            case RecordKind.Comment:
            {
                ContentNode comment = (ContentNode)(object)element;
                ApplyText(comment.Content().GetTextFrame(), shape);
                break;
            }
            // OfficeArt follows the Polygon steps but takes its arrows from PictureCell and also
            // applies the outline effect layer.
            case RecordKind.OfficeArt:
                shape.Tag = element;
                ApplyFlipMode(element, shape);
                ApplyPictureArrows((PictureCell)(object)element, shape);
                ApplyProperties(element, shape);
                ApplyText(element.EnsureStore(), shape);
                ApplyRotation(element, shape);
                ApplyDisplaySettings(element, shape);
                ApplyLinks(element, shape);
                ApplyOutline(element, shape);
                break;
        }
        // These three steps run for every element that passed the early returns, including groups
        // after their children have been built.
        ApplyFill(element, shape);
        ApplyLine(element, shape);
        ApplyFlip(element, shape);
    }

    /// <summary>
    /// Runs last in ApplyElementProperties. It reads the same view flip flags that ApplyFlipMode
    /// uses and sets two further shape flags from them.
    /// </summary>
    private static void ApplyFlip(CellStyle9 element, DiagramShape shape)
    {
        shape.SetLocked(element.GetView().Flip().Vertical());
        shape.SetHidden(element.GetView().Flip().Horizontal());
    }

    /// <summary>
    /// Line-like kinds may have one zero dimension but not both, and neither may be negative. Every
    /// other kind needs both dimensions strictly positive. For example, width 500 and height 0
    /// passes for a Line but fails for a Rectangle.
    /// </summary>
    private static bool IsDrawable(CellStyle9 element)
    {
        ShapeKind5 kind = element.Style2();
        switch (kind)
        {
            case ShapeKind5.NotPrimitive:
            case ShapeKind5.Line:
            case ShapeKind5.StraightConnector1:
            case ShapeKind5.BentConnector3:
                if (element.GetWidthTwips() == 0 && element.GetHeightTwips() == 0)
                {
                    return false;
                }
                return element.GetWidthTwips() >= 0 && element.GetHeightTwips() >= 0;
            default:
                return element.GetWidthTwips() > 0 && element.GetHeightTwips() > 0;
        }
    }

    /// <summary>
    /// Alpha is (1 - transparency) * 255, truncated to an integer. A transparency of 0 gives 255,
    /// and 0.25 gives 191. A transparency outside 0 to 1 produces an alpha outside 0 to 255, and
    /// Color.FromArgb then throws ArgumentException.
    /// </summary>
    private static Color WithTransparency(double transparency, Color color)
    {
        return Color.FromArgb((int)((1d - transparency) * 255d), color);
    }

    /// <summary>
    /// Returns early when the shading is not filled, so the shape keeps whatever fill it had
    /// before. Otherwise the shape's existing brush is read and set back, then adjusted according
    /// to the cell's color kind. Automatic means opaque white. Solid uses the color with its
    /// transparency, and both of these clear the brush after setting the color. Gradient, Texture
    /// and Pattern fill in the matching part of that same brush.
    /// </summary>
    private static void ApplyFill(CellStyle9 element, DiagramShape shape)
    {
        if (!element.get_Shading().IsFilled())
        {
            return;
        }
        CellFormat9 cell = element.get_Cell();
        BrushSettings brush = shape.Handles().GetBrush();
        shape.Handles().SetBrush(brush);
        switch (cell.Kind())
        {
            case ColorKind.Automatic:
                shape.Handles().SetNoFill(false);
                shape.Handles().SetColor(WithTransparency(0d, Color.White));
                shape.Handles().SetBrush(null);
                break;
            case ColorKind.None:
                shape.Handles().SetNoFill(true);
                break;
            case ColorKind.Solid:
                shape.Handles().SetNoFill(false);
                shape.Handles().SetColor(WithTransparency(cell.AlignmentPart().Transparency(), cell.AlignmentPart().Color()));
                shape.Handles().SetBrush(null);
                break;
            case ColorKind.Gradient:
                shape.Handles().SetNoFill(false);
                ApplyGradient(element, brush.Gradient());
                break;
            case ColorKind.Texture:
                shape.Handles().SetNoFill(false);
                ApplyTileOptions(cell, brush.Tile());
                // The stored bytes are wrapped in a MemoryStream and decoded with
                // Image.FromStream. Bytes that are not a valid image make it throw
                // ArgumentException, which propagates out of ApplyElementProperties.
                if (cell.FontPart().GetSecretBytes() != null)
                {
                    byte[] data = cell.FontPart().GetSecretBytes();
                    MemoryStream memory = new MemoryStream(data);
                    Image image = Image.FromStream(memory);
                    brush.SetImage(image, shape.Bounds());
                }
                break;
            case ColorKind.Pattern:
                shape.Handles().SetNoFill(false);
                // Both hatch colors pass through EnsureOpaque, so a fully transparent fore or back
                // color is drawn opaque instead of disappearing.
                brush.SetHatch(EnsureOpaque(element.get_Shading().ForeColor()), EnsureOpaque(element.get_Shading().BackColor()), ToHatchStyle(cell.Comment()));
                break;
        }
    }

    /// <summary>
    /// Copies tiling options from the cell's FontPart and leaves them unchanged when it is null.
    /// IsCertificateEncryptor chooses between two option sets. When true, the picture is marked
    /// stretched and takes offsets, size percentages, repeat mode and fit mode from
    /// GetCertificateEncryptor. When false, it takes alignment, shift, trim and scale from
    /// GetPasswordEncryptor.
    /// </summary>
    private static void ApplyTileOptions(CellFormat9 cell, TiledBrushOptions options)
    {
        DocumentProtection picture = cell.FontPart();
        if (picture == null)
        {
            return;
        }
        options.IsStretched = picture.IsCertificateEncryptor();
        if (picture.IsCertificateEncryptor())
        {
            options.OffsetX = picture.GetCertificateEncryptor().OffsetX();
            options.OffsetY = picture.GetCertificateEncryptor().OffsetY();
            options.WidthPercent = picture.GetCertificateEncryptor().WidthPercent();
            options.HeightPercent = picture.GetCertificateEncryptor().HeightPercent();
            options.RepeatMode = ToRepeatMode(picture.GetCertificateEncryptor().RepeatKind());
            options.FitMode = ToFitMode(picture.GetCertificateEncryptor().FitKind());
            return;
        }
        options.TileAlignment = ToTileAlignment(picture.GetPasswordEncryptor().Alignment());
        options.ShiftX = picture.GetPasswordEncryptor().ShiftX();
        options.ShiftY = picture.GetPasswordEncryptor().ShiftY();
        options.TrimLeft = picture.GetPasswordEncryptor().TrimLeft();
        options.TrimBottom = picture.GetPasswordEncryptor().TrimBottom();
        options.Scale = picture.GetPasswordEncryptor().Scale();
    }

    /// <summary>
    /// Only Stretch and Tile are carried over, and any other FormulaKind becomes RepeatMode.None.
    /// </summary>
    private static RepeatMode ToRepeatMode(FormulaKind kind)
    {
        switch (kind)
        {
            case FormulaKind.Stretch:
                return RepeatMode.Stretch;
            case FormulaKind.Tile:
                return RepeatMode.Tile;
            default:
                return RepeatMode.None;
        }
    }

    /// <summary>
    /// The three flip values map directly, and every other PaperSize2 value means no flip.
    /// </summary>
    private static FitMode ToFitMode(PaperSize2 kind)
    {
        switch (kind)
        {
            case PaperSize2.FlipX:
                return FitMode.FlipX;
            case PaperSize2.FlipY:
                return FitMode.FlipY;
            case PaperSize2.FlipXY:
                return FitMode.FlipXY;
            default:
                return FitMode.None;
        }
    }

    /// <summary>
    /// Translates the tile alignment. Any DashKind not listed falls back to TileAlignment.Bottom.
    /// </summary>
    private static TileAlignment ToTileAlignment(DashKind kind)
    {
        switch (kind)
        {
            case DashKind.TopLeft:
                return TileAlignment.TopLeft;
            case DashKind.Top:
                return TileAlignment.TopLeft;
            case DashKind.TopRight:
                return TileAlignment.TopLeft;
            case DashKind.Left:
                return TileAlignment.Left;
            case DashKind.Center:
                return TileAlignment.Center;
            case DashKind.Right:
                return TileAlignment.Right;
            case DashKind.BottomLeft:
                return TileAlignment.BottomLeft;
            case DashKind.Bottom:
                return TileAlignment.Bottom;
            case DashKind.BottomRight:
                return TileAlignment.BottomRight;
            default:
                return TileAlignment.Bottom;
        }
    }

    /// <summary>
    /// Leaves the gradient untouched when the cell has no NumberPart. Otherwise it copies angle,
    /// kind and shape, then appends one stop per color entry after any stops the gradient already
    /// holds. Alpha is a percentage scaled with integer division: 100 gives 255, and 50 gives 12750
    /// / 100 = 127. A value above 100 yields an alpha over 255, and Color.FromArgb then throws
    /// ArgumentException.
    /// </summary>
    private static void ApplyGradient(CellStyle9 element, GradientPaint gradient)
    {
        if (element.get_Cell().NumberPart() == null)
        {
            return;
        }
        FillStyle fill = element.get_Cell().NumberPart();
        gradient.Angle = (float)fill.Angle();
        gradient.Kind = ToBorderStyle(fill.GetFillKind());
        gradient.Shape = ToVerticalAlignment(fill.GetHitZone());
        for (int index = 0; index < fill.Stops().Count; index++)
        {
            ColorEntry stop = fill.Stops()[index];
            Color color = stop.ColorValue().Color;
            Color stopColor = Color.FromArgb(stop.Alpha() * 255 / 100, color.R, color.G, color.B);
            gradient.Stops.Add(stopColor, (float)stop.Position());
        }
    }

    /// <summary>
    /// Maps the fill's edge mode to a gradient kind. Any unlisted mode becomes Rectangular.
    /// </summary>
    internal static GradientKind ToBorderStyle(EdgeMode mode)
    {
        switch (mode)
        {
            case EdgeMode.Linear:
                return GradientKind.Linear;
            case EdgeMode.Radial:
                return GradientKind.Radial;
            case EdgeMode.Rectangular:
                return GradientKind.Rectangular;
            case EdgeMode.Path:
                return GradientKind.Path;
            default:
                return GradientKind.Rectangular;
        }
    }

    /// <summary>
    /// Maps the fill's hit zone to the gradient's focal shape. Any zone not listed becomes
    /// GradientShape.Default.
    /// </summary>
    internal static GradientShape ToVerticalAlignment(HitZone zone)
    {
        switch (zone)
        {
            case HitZone.Center:
                return GradientShape.Center;
            case HitZone.TopLeft:
                return GradientShape.TopLeft;
            case HitZone.TopRight:
                return GradientShape.TopRight;
            case HitZone.BottomLeft:
                return GradientShape.BottomLeft;
            case HitZone.BottomRight:
                return GradientShape.BottomRight;
            default:
                return GradientShape.Default;
        }
    }

    /// <summary>
    /// The hidden flag is set before the early return, so an invisible line is still explicitly
    /// hidden on the shape. A visible line gets its dash kind, compound kind and color. Its width
    /// is converted from points to pixels and rounded half up: LineWidth * DpiY / 72 + 0.5,
    /// truncated.
    /// </summary>
    private static void ApplyLine(CellStyle9 element, DiagramShape shape)
    {
        shape.Spacing().SetIsHidden(!element.get_Appearance().Visible());
        if (!element.get_Appearance().Visible())
        {
            return;
        }
        ShapeFormat3 appearance = element.get_Appearance();
        shape.Spacing().SetDashKind(ToDashKind(appearance.Anchor()));
        shape.Spacing().SetCompoundKind(ToCompoundKind(appearance.Alignment()));
        // At 96 DPI, 1.5 points gives 2.0 + 0.5, which truncates to 2. A quarter point gives about
        // 0.83, which truncates to 0 and is raised to 1 below, so a visible line is never thinner
        // than one pixel.
        shape.Spacing().SetWidth((float)(int)(appearance.LineWidth() * element.GetFormat().DpiY() / 72d + 0.5));
        if (shape.Spacing().GetWidth() < 1f)
        {
            shape.Spacing().SetWidth(1f);
        }
        shape.Spacing().SetColor(WithTransparency(appearance.Transparency(), appearance.FillColor()));
    }

    /// <summary>
    /// Reads the six arrow settings, style, length and width for each end, from the line record's
    /// members as they are named, converting each through its enum translation.
    /// </summary>
    private static void ApplyArrowStyles(PageSetup4 line, DiagramShape shape)
    {
        shape.Spacing().SetBeginArrowStyle(ToArrowStyle(line.HorizontalAlignment()));
        shape.Spacing().SetBeginArrowLength(ToMarkerKind(line.BottomMargin()));
        shape.Spacing().SetBeginArrowWidth(ToArrowSize(line.TopMargin()));
        shape.Spacing().SetEndArrowStyle(ToArrowStyle(line.VerticalAlignment()));
        shape.Spacing().SetEndArrowLength(ToMarkerKind(line.RightMargin()));
        shape.Spacing().SetEndArrowWidth(ToArrowSize(line.LeftMargin()));
    }

    /// <summary>
    /// A null or empty Name leaves the shape without text. Otherwise the text, alignment,
    /// orientation and weight are set, with font and color from the text's table when ReadTable is
    /// non-null. Rich text is then handled by run. A single segment only replaces the font. Several
    /// segments each become a TextRun cut from Name by start and length, and the shape color is
    /// overwritten per segment, so the last segment's color remains.
    /// </summary>
    private static void ApplyText(SheetRow text, DiagramShape shape)
    {
        if (text.Name == null || text.Name == "")
        {
            return;
        }
        shape.SetText(text.Name);
        if (text.ReadTable() != null)
        {
            shape.SetFont(CreateFont(text.BuildTable()));
            shape.SetColor(Color.FromArgb(255, text.BuildTable().Color()));
        }
        shape.SetAlignment(ToTextRenderingHint(text.StartKind));
        shape.SetTextOrientation(ToStringAlignment(text.EndKind));
        shape.SetWeight(ToCompositingMode(text.Style));
        if (!text.HasRuns)
        {
            return;
        }
        ArrayList segments = text.BuildSegments();
        if (segments.Count == 1)
        {
            Segment single = (Segment)segments[0];
            shape.SetFont(CreateFont(single.Font()));
            return;
        }
        for (int index = 0; index < segments.Count; index++)
        {
            Segment segment = (Segment)segments[index];
            // With Name "Hello World" and segments (0, 5) and (5, 6), the runs are "Hello" and "
            // World". A segment that reaches past the end of Name makes Substring throw
            // ArgumentOutOfRangeException.
            string part = text.Name.Substring(segment.Start(), segment.Length());
            Font font = CreateFont(segment.Font());
            shape.SetColor(Color.FromArgb(255, segment.Font().Color()));
            TextRun run = new TextRun(part, font, Color.FromArgb(255, segment.Font().Color()), RunKind2.Text);
            shape.Children().Add(run);
        }
    }

    /// <summary>
    /// Encodes the view flips as a sub-shape index: 1 for none, 2 for horizontal only, 3 for both,
    /// and 4 for vertical only.
    /// </summary>
    private static void ApplyFlipMode(CellStyle9 element, DiagramShape shape)
    {
        bool horizontal = element.GetView().Flip().Horizontal();
        bool vertical = element.GetView().Flip().Vertical();
        if (horizontal && vertical)
        {
            shape.SubShapeIndex = 3;
        }
        else if (horizontal)
        {
            shape.SubShapeIndex = 2;
        }
        else if (vertical)
        {
            shape.SubShapeIndex = 4;
        }
        else
        {
            shape.SubShapeIndex = 1;
        }
    }

    /// <summary>
    /// Builds a GDI+ font from the format's name and size, combining style flags from four checks
    /// on the format, starting from Regular. The size is cast from double to float. The Font
    /// constructor throws ArgumentException for a size that is zero or negative.
    /// </summary>
    internal static Font CreateFont(FontFormat format)
    {
        FontStyle style = FontStyle.Regular;
        if (format.IsBold())
        {
            style |= FontStyle.Bold;
        }
        if (format.IsItalic())
        {
            style |= FontStyle.Italic;
        }
        if (format.HasNoOutline())
        {
            style |= FontStyle.Strikeout;
        }
        if ((int)format.FontFamily() != 0)
        {
            style |= FontStyle.Underline;
        }
        double size = format.FontSize();
        return new Font(format.FontName(), (float)size, style);
    }

    /// <summary>
    /// Only an alpha of exactly 0 is replaced with 255. A partial alpha such as 128 is kept as
    /// given.
    /// </summary>
    private static Color EnsureOpaque(Color color)
    {
        if (color.A == 0)
        {
            return Color.FromArgb(255, color);
        }
        return color;
    }

    /// <summary>
    /// Translates the sheet record kind into the diagram shape kind. Arc and OfficeArt both become
    /// AutoShape. Any unlisted kind becomes Unknown, and ApplyElementProperties then stops after
    /// the margins.
    /// </summary>
    internal static ShapeKind ToNativeType(RecordKind kind)
    {
        switch (kind)
        {
            case RecordKind.Group:
                return ShapeKind.Group;
            case RecordKind.Line:
                return ShapeKind.Line;
            case RecordKind.Rectangle:
                return ShapeKind.Rectangle;
            case RecordKind.Oval:
                return ShapeKind.Oval;
            case RecordKind.Arc:
                return ShapeKind.AutoShape;
            case RecordKind.Chart:
                return ShapeKind.Chart;
            case RecordKind.Text:
                return ShapeKind.TextBox;
            case RecordKind.Button:
                return ShapeKind.Button;
            case RecordKind.Picture:
                return ShapeKind.Picture;
            case RecordKind.Polygon:
                return ShapeKind.Polygon;
            case RecordKind.CheckBox:
                return ShapeKind.CheckBox;
            case RecordKind.OptionButton:
                return ShapeKind.OptionButton;
            case RecordKind.Label:
                return ShapeKind.Label;
            case RecordKind.ListBox:
                return ShapeKind.ListBox;
            case RecordKind.GroupBox:
                return ShapeKind.GroupBox;
            case RecordKind.ComboBox:
                return ShapeKind.ComboBox;
            case RecordKind.Image:
                return ShapeKind.Image;
            case RecordKind.Comment:
                return ShapeKind.Comment;
            case RecordKind.Drawing:
                return ShapeKind.Drawing;
            case RecordKind.OfficeArt:
                return ShapeKind.AutoShape;
            default:
                return ShapeKind.Unknown;
        }
    }

    /// <summary>
    /// Translates the line's dash style. Unlisted values fall back to LongDashDot, not Solid.
    /// </summary>
    private static LineDashKind ToDashKind(AlignmentKind6 kind)
    {
        switch (kind)
        {
            case AlignmentKind6.Solid:
                return LineDashKind.Solid;
            case AlignmentKind6.RoundDot:
                return LineDashKind.RoundDot;
            case AlignmentKind6.SquareDot:
                return LineDashKind.SquareDot;
            case AlignmentKind6.Dash:
                return LineDashKind.Dash;
            case AlignmentKind6.DashDot:
                return LineDashKind.DashDot;
            case AlignmentKind6.LongDash:
                return LineDashKind.LongDash;
            case AlignmentKind6.LongDashDot:
                return LineDashKind.LongDashDot;
            case AlignmentKind6.LongDashDotDot:
                return LineDashKind.LongDashDotDot;
            default:
                return LineDashKind.LongDashDot;
        }
    }

    /// <summary>
    /// Translates the compound line kind, falling back to Single.
    /// </summary>
    private static LineCompoundKind ToCompoundKind(FlagKind kind)
    {
        switch (kind)
        {
            case FlagKind.Single:
                return LineCompoundKind.Single;
            case FlagKind.Double:
                return LineCompoundKind.Double;
            case FlagKind.ThickThin:
                return LineCompoundKind.ThickThin;
            case FlagKind.ThinThick:
                return LineCompoundKind.ThinThick;
            case FlagKind.Triple:
                return LineCompoundKind.Triple;
            default:
                return LineCompoundKind.Single;
        }
    }

    /// <summary>
    /// Translates an arrowhead style. An unlisted value means no arrowhead.
    /// </summary>
    private static ArrowStyle ToArrowStyle(AlignmentKind7 kind)
    {
        switch (kind)
        {
            case AlignmentKind7.Triangle:
                return ArrowStyle.Triangle;
            case AlignmentKind7.Stealth:
                return ArrowStyle.Stealth;
            case AlignmentKind7.Diamond:
                return ArrowStyle.Diamond;
            case AlignmentKind7.Oval:
                return ArrowStyle.Oval;
            case AlignmentKind7.Open:
                return ArrowStyle.Open;
            default:
                return ArrowStyle.None;
        }
    }

    /// <summary>
    /// Translates arrowhead length, falling back to Short.
    /// </summary>
    private static MarkerKind ToMarkerKind(AngleValue length)
    {
        switch (length)
        {
            case AngleValue.Short:
                return MarkerKind.Short;
            case AngleValue.Medium:
                return MarkerKind.Medium;
            case AngleValue.Long:
                return MarkerKind.Long;
            default:
                return MarkerKind.Short;
        }
    }

    /// <summary>
    /// Translates arrowhead width, falling back to Narrow.
    /// </summary>
    private static ArrowSizeKind ToArrowSize(ArrowWidth width)
    {
        switch (width)
        {
            case ArrowWidth.Narrow:
                return ArrowSizeKind.Narrow;
            case ArrowWidth.Medium:
                return ArrowSizeKind.Medium;
            case ArrowWidth.Wide:
                return ArrowSizeKind.Wide;
            default:
                return ArrowSizeKind.Narrow;
        }
    }

    /// <summary>
    /// Translates the check box state, treating any unlisted value as Unchecked.
    /// </summary>
    private static Hint ToHint(AxisKind3 state)
    {
        switch (state)
        {
            case AxisKind3.Unchecked:
                return Hint.Unchecked;
            case AxisKind3.Checked:
                return Hint.Checked;
            case AxisKind3.Mixed:
                return Hint.Mixed;
            default:
                return Hint.Unchecked;
        }
    }

    /// <summary>
    /// Maps each pattern value to the GDI+ HatchStyle of the same name. An unlisted pattern becomes
    /// Cross.
    /// </summary>
    private static HatchStyle ToHatchStyle(CommentText pattern)
    {
        switch (pattern)
        {
            case CommentText.Percent05:
                return HatchStyle.Percent05;
            case CommentText.Percent10:
                return HatchStyle.Percent10;
            case CommentText.Percent20:
                return HatchStyle.Percent20;
            case CommentText.Percent30:
                return HatchStyle.Percent30;
            case CommentText.Percent40:
                return HatchStyle.Percent40;
            case CommentText.Percent50:
                return HatchStyle.Percent50;
            case CommentText.Percent60:
                return HatchStyle.Percent60;
            case CommentText.Percent70:
                return HatchStyle.Percent70;
            case CommentText.Percent75:
                return HatchStyle.Percent75;
            case CommentText.Percent80:
                return HatchStyle.Percent80;
            case CommentText.Percent90:
                return HatchStyle.Percent90;
            case CommentText.Percent25:
                return HatchStyle.Percent25;
            case CommentText.LightDownwardDiagonal:
                return HatchStyle.LightDownwardDiagonal;
            case CommentText.LightUpwardDiagonal:
                return HatchStyle.LightUpwardDiagonal;
            case CommentText.DarkDownwardDiagonal:
                return HatchStyle.DarkDownwardDiagonal;
            case CommentText.DarkUpwardDiagonal:
                return HatchStyle.DarkUpwardDiagonal;
            case CommentText.WideDownwardDiagonal:
                return HatchStyle.WideDownwardDiagonal;
            case CommentText.WideUpwardDiagonal:
                return HatchStyle.WideUpwardDiagonal;
            case CommentText.LightVertical:
                return HatchStyle.LightVertical;
            case CommentText.LightHorizontal:
                return HatchStyle.LightHorizontal;
            case CommentText.NarrowVertical:
                return HatchStyle.NarrowVertical;
            case CommentText.NarrowHorizontal:
                return HatchStyle.NarrowHorizontal;
            case CommentText.DarkVertical:
                return HatchStyle.DarkVertical;
            case CommentText.DarkHorizontal:
                return HatchStyle.DarkHorizontal;
            case CommentText.DashedDownwardDiagonal:
                return HatchStyle.DashedDownwardDiagonal;
            case CommentText.DashedUpwardDiagonal:
                return HatchStyle.DashedUpwardDiagonal;
            case CommentText.DashedVertical:
                return HatchStyle.DashedVertical;
            case CommentText.DashedHorizontal:
                return HatchStyle.DashedHorizontal;
            case CommentText.SmallConfetti:
                return HatchStyle.SmallConfetti;
            case CommentText.LargeConfetti:
                return HatchStyle.LargeConfetti;
            case CommentText.ZigZag:
                return HatchStyle.ZigZag;
            case CommentText.Wave:
                return HatchStyle.Wave;
            case CommentText.DiagonalBrick:
                return HatchStyle.DiagonalBrick;
            case CommentText.HorizontalBrick:
                return HatchStyle.HorizontalBrick;
            case CommentText.Weave:
                return HatchStyle.Weave;
            case CommentText.Plaid:
                return HatchStyle.Plaid;
            case CommentText.Divot:
                return HatchStyle.Divot;
            case CommentText.DottedGrid:
                return HatchStyle.DottedGrid;
            case CommentText.DottedDiamond:
                return HatchStyle.DottedDiamond;
            case CommentText.Shingle:
                return HatchStyle.Shingle;
            case CommentText.Trellis:
                return HatchStyle.Trellis;
            case CommentText.Sphere:
                return HatchStyle.Sphere;
            case CommentText.SmallGrid:
                return HatchStyle.SmallGrid;
            case CommentText.Cross:
                return HatchStyle.Cross;
            case CommentText.SmallCheckerBoard:
                return HatchStyle.SmallCheckerBoard;
            case CommentText.LargeCheckerBoard:
                return HatchStyle.LargeCheckerBoard;
            case CommentText.OutlinedDiamond:
                return HatchStyle.OutlinedDiamond;
            case CommentText.SolidDiamond:
                return HatchStyle.SolidDiamond;
            default:
                return HatchStyle.Cross;
        }
    }

    /// <summary>
    /// Translates a fill color mode. Any mode not listed maps to Picture.
    /// </summary>
    internal static FillModeKind ToFillMode(ColorMode2 mode)
    {
        switch (mode)
        {
            case ColorMode2.Automatic:
                return FillModeKind.Automatic;
            case ColorMode2.Solid:
                return FillModeKind.Solid;
            case ColorMode2.Pattern:
                return FillModeKind.Pattern;
            case ColorMode2.Gradient:
                return FillModeKind.Gradient;
            case ColorMode2.Picture:
                return FillModeKind.Picture;
            case ColorMode2.Texture:
                return FillModeKind.Texture;
            default:
                return FillModeKind.Picture;
        }
    }

    /// <summary>
    /// ApplyText passes EndKind here. The values 1 to 4 select horizontal, vertical, upward or
    /// downward text, and any other number, including 0, gives Horizontal.
    /// </summary>
    internal static TextOrientation ToStringAlignment(int orientation)
    {
        switch (orientation)
        {
            case 1:
                return TextOrientation.Horizontal;
            case 2:
                return TextOrientation.Vertical;
            case 3:
                return TextOrientation.Upward;
            case 4:
                return TextOrientation.Downward;
            default:
                return TextOrientation.Horizontal;
        }
    }

    /// <summary>
    /// Translates the horizontal text alignment. Unlisted values become Left rather than General.
    /// </summary>
    internal static ShapeKind2 ToTextRenderingHint(Alignment7 alignment)
    {
        switch (alignment)
        {
            case Alignment7.General:
                return ShapeKind2.General;
            case Alignment7.Left:
                return ShapeKind2.Left;
            case Alignment7.Center:
                return ShapeKind2.Center;
            case Alignment7.Right:
                return ShapeKind2.Right;
            case Alignment7.Fill:
                return ShapeKind2.Fill;
            case Alignment7.Justify:
                return ShapeKind2.Justify;
            case Alignment7.CenterAcross:
                return ShapeKind2.CenterAcross;
            case Alignment7.Distributed:
                return ShapeKind2.Distributed;
            case Alignment7.JustifyLow:
                return ShapeKind2.JustifyLow;
            case Alignment7.ThaiDistributed:
                return ShapeKind2.ThaiDistributed;
            default:
                return ShapeKind2.Left;
        }
    }

    /// <summary>
    /// Translates the vertical text alignment used as the shape's weight. Unlisted values become
    /// Bottom.
    /// </summary>
    internal static BorderStyle8 ToCompositingMode(BorderStyle9 alignment)
    {
        switch (alignment)
        {
            case BorderStyle9.Top:
                return BorderStyle8.Top;
            case BorderStyle9.Center:
                return BorderStyle8.Center;
            case BorderStyle9.Bottom:
                return BorderStyle8.Bottom;
            case BorderStyle9.Justify:
                return BorderStyle8.Justify;
            default:
                return BorderStyle8.Bottom;
        }
    }

    /// <summary>
    /// Sets begin and end arrow style, length and width from the picture element's appearance. It
    /// is used for OfficeArt.
    /// </summary>
    private static void ApplyPictureArrows(PictureCell picture, DiagramShape shape)
    {
        shape.Spacing().SetBeginArrowStyle(ToArrowStyle(picture.get_Appearance().BeginStyle()));
        shape.Spacing().SetBeginArrowLength(ToMarkerKind(picture.get_Appearance().BeginLength()));
        shape.Spacing().SetBeginArrowWidth(ToArrowSize(picture.get_Appearance().BeginWidth()));
        shape.Spacing().SetEndArrowStyle(ToArrowStyle(picture.get_Appearance().EndStyle()));
        shape.Spacing().SetEndArrowLength(ToMarkerKind(picture.get_Appearance().EndLength()));
        shape.Spacing().SetEndArrowWidth(ToArrowSize(picture.get_Appearance().EndWidth()));
    }

    /// <summary>
    /// Same six arrow settings as ApplyPictureArrows, read from the connector's appearance. It is
    /// used for Polygon.
    /// </summary>
    private static void ApplyConnectorArrows(ConnectorShape connector, DiagramShape shape)
    {
        shape.Spacing().SetBeginArrowStyle(ToArrowStyle(connector.get_Appearance().BeginStyle()));
        shape.Spacing().SetBeginArrowLength(ToMarkerKind(connector.get_Appearance().BeginLength()));
        shape.Spacing().SetBeginArrowWidth(ToArrowSize(connector.get_Appearance().BeginWidth()));
        shape.Spacing().SetEndArrowStyle(ToArrowStyle(connector.get_Appearance().EndStyle()));
        shape.Spacing().SetEndArrowLength(ToMarkerKind(connector.get_Appearance().EndLength()));
        shape.Spacing().SetEndArrowWidth(ToArrowSize(connector.get_Appearance().EndWidth()));
    }

    /// <summary>
    /// Replaces the shape's parameter list with a new one on each call. Every FlagKey value is
    /// checked. Only keys present in the element's protection set, with numeric codes from 327 to
    /// 336 inclusive, are copied as code and value pairs. For example, a present key 330 is added,
    /// while 337 is skipped even when present. Enum.GetValues returns the values sorted by their
    /// numeric value, so the list is in code order.
    /// </summary>
    private static void ApplyProperties(CellStyle9 element, DiagramShape shape)
    {
        shape.Parameters = new ParameterList();
        ColorScheme protection = element.get_Protection();
        foreach (FlagKey key in Enum.GetValues(typeof(FlagKey)))
        {
            if (!protection.Contains(key))
            {
                continue;
            }
            if ((int)key < 327 || (int)key > 336)
            {
                continue;
            }
            int value = protection.GetValue(key);
            PathToken property = new PathToken();
            property.Code = (int)key;
            property.Value = value;
            shape.Parameters.Items.Add(property);
        }
    }

    /// <summary>
    /// The cast to int truncates toward zero, so 45.9 degrees becomes 45 and -10.5 becomes -10.
    /// </summary>
    private static void ApplyRotation(CellStyle9 element, DiagramShape shape)
    {
        shape.SetAngle((int)element.get_RotationDegrees());
    }

    /// <summary>
    /// Copies the element editor's visibility, selection, size, enabled state, title, label, line
    /// style and theme into a new DisplaySettings object and hands it to the shape.
    /// </summary>
    private static void ApplyDisplaySettings(CellStyle9 element, DiagramShape shape)
    {
        FillSpec spec = element.CreateEditor();
        DisplaySettings settings = new DisplaySettings();
        settings.IsVisible = spec.IsVisible();
        settings.IsSelected = spec.IsSelected();
        settings.Size = spec.Size();
        settings.IsEnabled = spec.IsEnabled();
        settings.Title = spec.Title();
        settings.Label = spec.Label();
        settings.Style = ToSettingsStyle(spec.LineStyle());
        settings.Theme = ToColorTheme(spec.Theme());
        shape.SetParent(settings);
    }

    /// <summary>
    /// Translates the display line style. Unlisted values become Solid.
    /// </summary>
    private static SettingsStyle ToSettingsStyle(LineStyleKind style)
    {
        switch (style)
        {
            case LineStyleKind.None:
                return SettingsStyle.None;
            case LineStyleKind.Solid:
                return SettingsStyle.Solid;
            case LineStyleKind.Dash:
                return SettingsStyle.Dash;
            case LineStyleKind.Dot:
                return SettingsStyle.Dot;
            case LineStyleKind.DashDot:
                return SettingsStyle.DashDot;
            case LineStyleKind.DashDotDot:
                return SettingsStyle.DashDotDot;
            case LineStyleKind.Custom:
                return SettingsStyle.Custom;
            default:
                return SettingsStyle.Solid;
        }
    }

    /// <summary>
    /// Values from First to Last are cast by number, so they keep the same integer value in
    /// ColorTheme. Custom has its own mapping, and anything else becomes Default.
    /// </summary>
    private static ColorTheme ToColorTheme(ThemeStyle style)
    {
        if (style >= ThemeStyle.First && style <= ThemeStyle.Last)
        {
            return (ColorTheme)(int)style;
        }
        if (style == ThemeStyle.Custom)
        {
            return ColorTheme.Custom;
        }
        return ColorTheme.Default;
    }

    /// <summary>
    /// Builds the shape's custom paths from the element's glyphs. With no glyphs it returns before
    /// SetLink, so any link already on the shape stays. Disabled glyphs are skipped. If every glyph
    /// is disabled, a link with an empty path list is still set. Each enabled glyph becomes one
    /// path whose segments keep the glyph's order, along with its fill and stroke settings.
    /// </summary>
    private static void ApplyLinks(CellStyle9 element, DiagramShape shape)
    {
        ArrayList glyphs = element.Layout().GetGlyphs();
        Link link = new Link();
        ArrayList paths = new ArrayList();
        if (glyphs.Count == 0)
        {
            return;
        }
        foreach (Glyph glyph in glyphs)
        {
            if (!glyph.IsEnabled)
            {
                continue;
            }
            ArrayList segments = new ArrayList();
            ShapePathData path = new ShapePathData();
            foreach (ParsedFormula formula in glyph.GetSegments())
            {
                PathSegmentData segment = new PathSegmentData();
                segment.SetKind(ToSegmentKind(formula.Owner()));
                segment.SetPoints(formula.Tokens());
                segments.Add(segment);
            }
            path.SetSegments(segments);
            path.SetFill(glyph.Fill);
            path.SetStroke(glyph.Stroke);
            paths.Add(path);
        }
        link.SetPaths(paths);
        shape.SetLink(link);
    }

    /// <summary>
    /// Copies every effect field from the element's outline into a new layer and sets it on the
    /// shape. Only OfficeArt elements call this.
    /// </summary>
    private static void ApplyOutline(CellStyle9 element, DiagramShape shape)
    {
        ArcGeometry outline = element.CreateOutline();
        Layer shadow = new Layer();
        shadow.SetKind(ToEffectKind(outline.Kind()));
        shadow.SetColor(outline.Color());
        shadow.SetTransparency(outline.Transparency());
        shadow.SetSize(outline.Size());
        shadow.SetBlur(outline.Blur());
        shadow.SetAngle(outline.Angle());
        shadow.SetDistance(outline.Distance());
        shadow.SetScaleX(outline.ScaleX());
        shadow.SetScaleY(outline.ScaleY());
        shadow.SetSkewX(outline.SkewX());
        shadow.SetSkewY(outline.SkewY());
        shadow.SetOffsetX(outline.OffsetX());
        shadow.SetOffsetY(outline.OffsetY());
        shadow.SetAlignment(outline.Alignment());
        shadow.SetRotateWithShape(outline.RotateWithShape());
        shadow.SetVisible(outline.Visible());
        shadow.SetOpacity(outline.Opacity());
        shadow.SetRadius(outline.Radius());
        shadow.SetDirection(outline.Direction());
        shape.SetLayer(shadow);
    }

    /// <summary>
    /// Translates one path command. An unlisted command becomes Unknown rather than being dropped.
    /// </summary>
    private static SegmentKind2 ToSegmentKind(FormulaOwner kind)
    {
        switch (kind)
        {
            case FormulaOwner.MoveTo:
                return SegmentKind2.MoveTo;
            case FormulaOwner.LineTo:
                return SegmentKind2.LineTo;
            case FormulaOwner.CurveTo:
                return SegmentKind2.CurveTo;
            case FormulaOwner.Close:
                return SegmentKind2.Close;
            case FormulaOwner.End:
                return SegmentKind2.End;
            default:
                return SegmentKind2.Unknown;
        }
    }

    /// <summary>
    /// Translates the outline effect kind. Unlisted kinds are treated as Outer.
    /// </summary>
    private static EffectKind ToEffectKind(OutlineEffect kind)
    {
        switch (kind)
        {
            case OutlineEffect.Inner:
                return EffectKind.Inner;
            case OutlineEffect.Outer:
                return EffectKind.Outer;
            case OutlineEffect.Perspective:
                return EffectKind.Perspective;
            case OutlineEffect.Reflection:
                return EffectKind.Reflection;
            case OutlineEffect.Glow:
                return EffectKind.Glow;
            case OutlineEffect.SoftEdge:
                return EffectKind.SoftEdge;
            default:
                return EffectKind.Outer;
        }
    }
}
