using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;

using MellaRio.Core;
using MellaRio.Core.Converter;
using MellaRio.Core.Converter.Exporting.EMF;

internal class ShapeConverter {

    /// <summary>
    /// A chart reports its drawing's cell offsets and pixel size directly. Any other shape is
    /// converted in full and refreshed, so its bounds include formatting such as size from rotated
    /// bounds.
    /// </summary>
    internal static RectangleF GetBounds(DrawingObject shape) {
        SheetContext context;
        if (shape.Mode() == ShapeKind.Chart)
        {
            context = ((StyledCell)(object)shape).Style25();
            return new RectangleF((float)context.GetDrawing().GetColumnOffset(), (float)context.GetDrawing().GetRowOffset(), (float)context.GetDrawing().GetWidthPixels(), (float)context.GetDrawing().GetHeightPixels());
        }
        Shape v = new Shape(MapShapeKind(shape.Mode()));
        ApplyShapeFormatting(shape, v);
        v.Refresh();
        return v.GetBounds();
    }
    /// <summary>
    /// Renders the shape to the stream and returns where it sits. This is (0,0) for charts and
    /// top-level shapes, and the group-relative position for a child. An unmapped or unpaintable
    /// shape, or one with no canvas, returns PointF.Empty.
    /// </summary>
    internal static System.Drawing.PointF SaveImageOrigin(System.IO.Stream stream, ConverterSetting setting, DrawingObject shape) {
        if (shape.Mode() == ShapeKind.Chart) {
            SheetContext context = ((StyledCell)(object)shape).Style25();
            context.SaveTo(stream, setting);
            return new System.Drawing.PointF(0.0f, 0.0f);
        }

        Shape img = new Shape(MapShapeKind(shape.Mode()));
        ApplyShapeFormatting(shape, img);
        // A top-level shape is moved to the origin so that it is drawn at the canvas corner. The
        // canvas is only as large as the shape's bounds.
        if (!img.isMarked) {
            img.setX(0f);
            img.setY(0f);
        }
        if (!img.IsPaintable())
            return System.Drawing.PointF.Empty;

        var img_sk = CreateCanvas(shape, img, stream, setting.ImageFormat, setting);
        if (img_sk == null)
            return System.Drawing.PointF.Empty;
        img_sk.Prepare();
        return new System.Drawing.PointF(img.getX(), img.getY());
    }
    /// <summary>
    /// Same flow as SaveImageOrigin, but the setting is built from the given format alone and no
    /// position is returned.
    /// </summary>
    internal static void SaveShapeToStream(System.IO.Stream stream, System.Drawing.Imaging.ImageFormat format, DrawingObject shape) {
        if (shape.Mode() == ShapeKind.Chart) {
            SheetContext context = ((StyledCell)(object)shape).Style25();
            context.SaveTo(stream, format);
            return;
        }

        var img = new Shape(MapShapeKind(shape.Mode()));
        ApplyShapeFormatting(shape, img);
        if (!img.isMarked) {
            img.setX(0f);
            img.setY(0f);
        }
        if (!img.IsPaintable())
            return;

        var img_sk = CreateCanvas(shape, img, stream, format, new ConverterSetting() { ImageFormat = format });
        if (img_sk != null)
            img_sk.Prepare();
    }
    /// <summary>
    /// The image format comes from the file extension and falls back to BMP. FileMode.Create
    /// truncates an existing file, even when nothing is painted afterwards.
    /// </summary>
    internal static void SaveShapeToFile(string path, ConverterSetting setting, DrawingObject shape) {
        if (shape.Mode() == ShapeKind.Chart) {
            SheetContext context = ((StyledCell)(object)shape).Style25();
            context.SaveTo(path, setting);
            return;
        }

        var img = new Shape(MapShapeKind(shape.Mode()));
        ApplyShapeFormatting(shape, img);
        if (!img.isMarked) {
            img.setX(0f);
            img.setY(0f);
        }
        if (!img.IsPaintable())
            return;

        var format = System.Drawing.Imaging.ImageFormat.Bmp;
        format = ImageFormatHelper.GetImageFormat(System.IO.Path.GetExtension(path), format);
        using (System.IO.FileStream img_ss = new System.IO.FileStream(path, System.IO.FileMode.Create)) {
            Canvas img_sk = CreateCanvas(shape, img, img_ss, format, setting);
            if (img_sk != null)
                img_sk.Prepare();
        }
    }
    internal static void WriteShapeToStream(System.IO.Stream stream, ConverterSetting setting, DrawingObject shape) {
        if (shape.Mode() == ShapeKind.Chart) {
            SheetContext context = ((StyledCell)(object)shape).Style25();
            context.SaveTo(stream, setting);
            return;
        }

        var img = new Shape(MapShapeKind(shape.Mode()));
        ApplyShapeFormatting(shape, img);
        if (!img.isMarked) {
            img.setX(0f);
            img.setY(0f);
        }
        if (!img.IsPaintable())
            return;

        var img_sk = CreateCanvas(shape, img, stream, setting.ImageFormat, setting);
        if (img_sk != null)
            img_sk.Prepare();
    }
    /// <summary>
    /// Renders to an in-memory bitmap, so no stream is passed. Returns null when the shape cannot
    /// be painted or no canvas is created.
    /// </summary>
    internal static Bitmap RenderShapeBitmap(ConverterSetting setting, DrawingObject shape) {
        if (shape.Mode() == ShapeKind.Chart) {
            SheetContext context = ((StyledCell)(object)shape).Style25();
            return context.ToBitmap(setting);
        }

        var img = new Shape(MapShapeKind(shape.Mode()));
        ApplyShapeFormatting(shape, img);
        if (!img.isMarked) {
            img.setX(0f);
            img.setY(0f);
        }
        if (!img.IsPaintable())
            return null;

        var img_sk = CreateCanvas(shape, img, null, System.Drawing.Imaging.ImageFormat.Bmp, setting);
        if (img_sk == null)
            return null;
        return img_sk.CreateBitmap();
    }

    /// <summary>
    /// The canvas size is the shape's bounds rounded up. For example, 10.2 × 5.0 gives an 11 × 5
    /// canvas, so fractional edges are not clipped.
    /// </summary>
    private static Canvas CreateCanvas(DrawingObject shape, Shape target, System.IO.Stream stream, System.Drawing.Imaging.ImageFormat format, ConverterSetting setting) {
        int mode = EmfExportFactory.ExportModeFlag;
        return EmfExportFactory.CreateExport(mode, (int)System.Math.Ceiling((double)target.GetBounds().Width), (int)System.Math.Ceiling((double)target.GetBounds().Height), format, setting, stream, target);
    }
    /// <summary>
    /// Walks up through every enclosing group and adds each parent's size scaled by the group scale
    /// over 4000. For example, a parent 200 px wide with ScaleX 2000 adds 100 px. The result is {0,
    /// 0} for a shape that is not nested.
    /// </summary>
    internal static float[] GetGroupOffset(DrawingObject shape) {
        float offsetX = 0;
        float offsetY = 0;
        while (shape.IsNestedShape()) {
            DrawingObject parent = (DrawingObject)shape.Tag;
            offsetX += parent.GetWidthPixels() * shape.get_Context().Anchor().Index() / 4000f;
            offsetY += parent.GetHeightPixels() * shape.get_Context().Anchor().Level() / 4000f;
            shape = parent;
        }
        return new float[] {offsetX, offsetY};
    }
    /// <summary>
    /// Copies one drawing object onto the shape model. Padding is set first, so it is applied even
    /// when the method returns early for an unmapped kind, an invalid size or a hidden object.
    /// Position, size, type-specific settings, fill, outline and lock state follow in that order.
    /// Groups recurse into their children.
    /// </summary>
    internal static void ApplyShapeFormatting(DrawingObject shape, Shape target) {
        var view_dimensions = shape.TextFrame();

        Insets shape_padding = new Insets();
        if (view_dimensions.FlagThree()) {
            shape_padding.SetLeft(0.0);
            shape_padding.SetTop(0.0);
            shape_padding.SetRight(0.0);
            shape_padding.SetBottom(0.0);
        }
        else {
            // Padding is converted from points to pixels by multiplying by dpi/72. For example,
            // 7.2 pt at 96 dpi gives 9.6 px. Left uses the horizontal dpi and the other three
            // sides use the vertical dpi.
            shape_padding.SetLeft(view_dimensions.Width() * (shape.GetColumnInfo().GetDpiX() / 72)); //Left
            shape_padding.SetTop(view_dimensions.Spacing() * (shape.GetColumnInfo().GetDpiY() / 72)); //Top
            shape_padding.SetRight(view_dimensions.Height() * (shape.GetColumnInfo().GetDpiY() / 72)); //Right
            shape_padding.SetBottom(view_dimensions.Padding() * (shape.GetColumnInfo().GetDpiY() / 72)); //Bottom
        }
        target.setShadow(shape_padding);

        // MapShapeKind returns None for kinds it does not list. Such shapes keep only their
        // padding.
        if (target.getKind() == ErrorCode6.None)
            return;
        if (!HasValidSize(shape))
            return;
        if (shape.IsHidden())
            return;

        // The angle bounds are read before the position is set. Their width and height entries
        // (indexes 2 and 3) become the size of every shape that is not line-like.
        int[] bounds = shape.GetAngleBounds(shape.Height);
        // A nested shape is placed by the offset summed over its parent groups, not by its own
        // cell offsets.
        if (shape.IsNestedShape()) {
            float[] offset = GetGroupOffset(shape);
            target.setX(offset[0]);
            target.setY(offset[1]);
        }
        else {
            target.setX(shape.GetColumnOffset());
            target.setY(shape.GetRowOffset());
        }

        // Lines and connectors take the raw pixel size. Their rotated bounds could collapse a
        // zero-width or zero-height line.
        switch (shape.GetFormat()) {
            case CellErrorValue.Line:
            case CellErrorValue.StraightConnector1:
            case CellErrorValue.NotPrimitive:
                target.setWidth(shape.GetWidthPixels());
                target.setHeight(shape.GetHeightPixels());
                break;
            default:
                target.setWidth(bounds[2]);
                target.setHeight(bounds[3]);
                break;
        }

        target.isGrouped = shape.IsGrouped2();
        target.setToolMode(shape.Options());
        switch (shape.Mode()) {
            // Children are ordered by Index() with an insertion sort. The comparison is a strict
            // ">", so children with equal Index keep their original order. Converting them in this
            // order keeps later children drawn over earlier ones.
            case ShapeKind.Group:
                var _slTable = (ShapeGroup2)(object)shape;
                ArrayList tableRows = new ArrayList();
                var _slTableRowList = _slTable.GetChildArray();
                for (int _slRowIndex = 0; _slRowIndex < _slTableRowList.Length; _slRowIndex++) {
                    var _slTableRow = _slTableRowList[_slRowIndex];
                    bool inserted = false;
                    for (int position = 0; position < tableRows.Count; position++) {
                        if (((DrawingObject)tableRows[position]).Index() > _slTableRow.Index()) {
                            tableRows.Insert(position, _slTableRow);
                            inserted = true;
                            break;
                        }
                    }
                    if (!inserted)
                        tableRows.Add(_slTableRow);
                }
                for (int _slRowIndex = 0; _slRowIndex < tableRows.Count; _slRowIndex++) {
                    var _slTableRow = (DrawingObject)tableRows[_slRowIndex];
                    // A child is marked as a child before formatting. The save methods then leave
                    // its group-relative position in place instead of moving it to the origin.
                    var _slEmuRow = new Shape(MapShapeKind(_slTableRow.Mode()));
                    _slEmuRow.parent = target;
                    _slEmuRow.isMarked = true;
                    // Chart children carry their chart context with them, because chart content is
                    // not converted through ApplyShapeFormatting.
                    if (_slTableRow.Mode() == ShapeKind.Chart) {
                        _slEmuRow.isSelected = true;
                        _slEmuRow.sheetContext = ((StyledCell)(object)_slTableRow).Style25();
                    }
                    ApplyShapeFormatting(_slTableRow, _slEmuRow);
                    target.members.Add(_slEmuRow);
                }
                break;
            case ShapeKind.Line:
                ApplyFormat((CellFormatOptions)(object)shape, target);
                ApplyEdgeFlags(shape, target);
                break;
            case ShapeKind.Rectangle:
                WorksheetAccessor _slPictureShape = (WorksheetAccessor)(object)shape;
                ApplyFormat(_slPictureShape.GetProps(), target);
                ApplyHeight(shape, target);
                break;
            case ShapeKind.Oval:
                SectionLink _slPlaceHolderShape = (SectionLink)(object)shape;
                ApplyFormat(_slPlaceHolderShape.GetProps(), target);
                break;
            case ShapeKind.TextBox:
                SheetRecord3 _slGroupShape = (SheetRecord3)(object)shape;
                ApplyFormat(_slGroupShape.GetProps(), target);
                break;
            case ShapeKind.Button:
                Link2 _slMediaShape = (Link2)(object)shape;
                ApplyFormat(_slMediaShape.GetProps(), target);
                break;
            case ShapeKind.Camera:
                target.drawingObject = shape;
                break;
            // The order matters because several ApplyFormat overloads write the same outline
            // fields. The overload called later overwrites values set by an earlier one.
            case ShapeKind.Polygon:
                target.drawingObject = shape;
                ApplyEdgeFlags(shape, target);
                ApplyFormat((CodedRecord)(object)shape, target);
                ApplyAdjustValues(shape, target);
                ApplyFormat(shape.GetProps(), target);
                ApplyHeight(shape, target);
                ApplyShadow(shape, target);
                ApplyEntries(shape, target);
                break;
            case ShapeKind.CheckBox:
                VisibilityController _slDataDiagramImageShape = (VisibilityController)(object)shape;
                ApplyFormat(_slDataDiagramImageShape.GetProps(), target);
                target.setTextStyle(Map(_slDataDiagramImageShape.ResolveState()));
                break;
            case ShapeKind.OptionButton:
                DataItem _slDataDiagramShape = (DataItem)(object)shape;
                ApplyFormat(_slDataDiagramShape.GetProps(), target);
                if (_slDataDiagramShape.IsDirty())
                    target.setTextStyle(SheetState2.Highlighted);
                else
                    target.setTextStyle(SheetState2.Normal);
                break;
            case ShapeKind.Label:
                PageView2 _slCellableComment = (PageView2)(object)shape;
                ApplyFormat(_slCellableComment.GetProps(), target);
                break;
            case ShapeKind.ListBox:
                var _slCellableShape = (FormulaRecord2)(object)shape;
                // A null or empty formula adds no items. Otherwise every cell from firstRow to
                // lastRow inclusive, in the formula's column, adds its text as one item.
                if (_slCellableShape.GetFormulaText2() != null && _slCellableShape.GetFormulaText2() != "") {
                    int _slBeginIndex = _slCellableShape.ParseFormula().FirstRow;
                    while (_slBeginIndex <= _slCellableShape.ParseFormula().LastRow) {
                        string _slText = _slCellableShape.GetSheetLayout().GetCells().GetCell(_slBeginIndex, _slCellableShape.ParseFormula().FirstColumn, false).GetText();
                        target.getChildren().Add(_slText);
                        _slBeginIndex += 1;
                    }
                    if (_slCellableShape.GetColumnIndexes() != null)
                        target.setLinks(_slCellableShape.GetColumnIndexes());
                }
                break;
            case ShapeKind.GroupBox:
                ChildCollector _slOleShape = (ChildCollector)(object)shape;
                ApplyFormat(_slOleShape.GetProps(), target);
                break;
            case ShapeKind.DropDown:
                var _slTextShape = (SharedString)(object)shape;
                // The same rule applies to the edit box: cells from firstRow to lastRow inclusive
                // are read. The text is set only when a formula is present.
                if (_slTextShape.FormulaText() != null && _slTextShape.FormulaText() != "") {
                    int _slTextIndex = _slTextShape.Range().FirstRow;
                    while (_slTextIndex <= _slTextShape.Range().LastRow) {
                        string _slText = _slTextShape.GetSheetLayout().GetCells().GetCell(_slTextIndex, _slTextShape.Range().FirstColumn, false).GetText();
                        target.getChildren().Add(_slText);
                        _slTextIndex += 1;
                    }
                    if (_slTextShape.Text() != null)
                        target.setText(_slTextShape.Text());
                }
                break;
            case ShapeKind.Comment:
                ShapeWrapper _slTextBoxShape = (ShapeWrapper)(object)shape;
                ApplyFormat(_slTextBoxShape.GetTarget().Format, target);
                break;
            case ShapeKind.AutoShape:
                target.drawingObject = shape;
                ApplyEdgeFlags(shape, target);
                ApplyFormat((ParagraphFormat)(object)shape, target);
                ApplyAdjustValues(shape, target);
                ApplyFormat(shape.GetProps(), target);
                ApplyHeight(shape, target);
                ApplyShadow(shape, target);
                ApplyEntries(shape, target);
                // This call replaces the outline object with a new ShapeStyle6, so it has to stay
                // after the calls that set individual outline values.
                ApplyFormat(shape, target);
                break;
            default:
                break;

        }
        ApplyFill(shape, target);
        ApplyLine(shape, target);
        ApplyLockState(shape, target);
    }

    private static void ApplyLockState(DrawingObject shape, Shape target) {
        target.setIsHidden(shape.get_Context().GetFlip().IsFlippedHorizontally());
        target.setIsLocked(shape.get_Context().GetFlip().IsFlippedVertically());
    }
    /// <summary>
    /// Line-like shapes may have one zero dimension (a horizontal or vertical line) but not both,
    /// and neither may be negative. All other shapes need a width and a height above zero.
    /// </summary>
    private static bool HasValidSize(DrawingObject shape) {
        switch (shape.Options()) {
            case CellErrorValue.NotPrimitive:
            case CellErrorValue.Line:
            case CellErrorValue.StraightConnector1:
            case CellErrorValue.CurvedConnector:
                if (shape.GetWidthPixels() == 0 && shape.GetHeightPixels() == 0)
                    return false;
                if (shape.GetWidthPixels() < 0)
                    return false;
                if (shape.GetHeightPixels() < 0)
                    return false;
                break;
            default:
                if (shape.GetWidthPixels() <= 0)
                    return false;
                if (shape.GetHeightPixels() <= 0)
                    return false;
                break;
        }
        return true;
    }
    /// <summary>
    /// Transparency in [0,1] is turned into alpha. For example, 0.25 gives (int)(0.75*255) = 191.
    /// Values outside [0,1] give an alpha outside 0..255, which FromArgb rejects.
    /// </summary>
    private static System.Drawing.Color AdjustColor(double transparency, System.Drawing.Color color) {
        return System.Drawing.Color.FromArgb((int)((1 - transparency) * 255), color);
    }
    /// <summary>
    /// Nothing is changed when the object has no fill. The brush factory is assigned before the
    /// switch so that the gradient, texture and hatch branches can configure it.
    /// </summary>
    private static void ApplyFill(DrawingObject shape, Shape target) {
        if (!shape.Fill().IsVisible())
            return;
        var _slBlipFill = shape.Drawing();
        var _slBlip = target.getSelectionHandler().Fill;
        target.getSelectionHandler().Fill = _slBlip;

        switch (_slBlipFill.GetMode()) {
            // No fill is expressed as opaque white with the brush cleared.
            case FillKind.None:
                target.getSelectionHandler().IsVisible = false;
                target.getSelectionHandler().OutlineColor = AdjustColor(0.0, System.Drawing.Color.White);
                target.getSelectionHandler().Fill = null;
                break;
            case FillKind.Automatic:
                target.getSelectionHandler().IsVisible = true;
                break;
            case FillKind.Solid:
                target.getSelectionHandler().IsVisible = false;
                target.getSelectionHandler().OutlineColor = AdjustColor(_slBlipFill.GetFontHandler().Transparency(), _slBlipFill.GetFontHandler().ForegroundColor());
                target.getSelectionHandler().Fill = null;
                break;
            case FillKind.Gradient:
                target.getSelectionHandler().IsVisible = false;
                ApplyGradient(shape, _slBlip.GetGradientFill());
                break;
            case FillKind.Picture:
                target.getSelectionHandler().IsVisible = false;
                ApplyTexture(_slBlipFill, _slBlip.GetTextureBuilder());
                // Picture bytes are decoded with Image.FromStream and cropped to the shape's
                // bounds. A texture with no payload keeps only its tiling settings.
                if (_slBlipFill.GetBorderHandler().GetHeaderPayload() != null) {
                    var _slImageData = _slBlipFill.GetBorderHandler().GetHeaderPayload();
                    var _slMemoryStream = new MemoryStream(_slImageData);
                    var _slImage = Image.FromStream(_slMemoryStream);

                    _slBlip.SetCroppedImage(_slImage, target.getBoundsRect());
                }
                break;
            case FillKind.Pattern:
                target.getSelectionHandler().IsVisible = false;
                // Hatch colours with alpha 0 are made opaque so that the pattern stays visible.
                _slBlip.SetHatch(EnsureOpaque(shape.Fill().ForeColor()),
                    EnsureOpaque(shape.Fill().BackColor()),
                    Map(_slBlipFill.GetUnderline()));
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Tiled textures take shift, softness, sharpness, alignment and flip. Stretched textures take
    /// fit, angle, skew, shear and scale. A null image handler leaves the texture unchanged.
    /// </summary>
    private static void ApplyTexture(CellFormat2 fill, TextureSettings texture) {
        var _slBlipFillImageData = fill.GetBorderHandler();
        if (_slBlipFillImageData == null)
            return;
        texture.SetTiled(_slBlipFillImageData.IsAgileEncryption());
        if (_slBlipFillImageData.IsAgileEncryption()) {
            texture.SetShiftX(_slBlipFillImageData.GetAgileInfo().Width);
            texture.SetShiftY(_slBlipFillImageData.GetAgileInfo().Height);
            texture.SetSoftness(_slBlipFillImageData.GetAgileInfo().HorizontalGap);
            texture.SetSharpness(_slBlipFillImageData.GetAgileInfo().VerticalGap);
            texture.SetMode(Map(_slBlipFillImageData.GetAgileInfo().Alignment));
            texture.SetAlignment(Map(_slBlipFillImageData.GetAgileInfo().Fill));
        } else {
            texture.SetFit(Map(_slBlipFillImageData.GetStandardInfo().Fill));
            texture.SetAngle(_slBlipFillImageData.GetStandardInfo().Width);
            texture.SetSkewX(_slBlipFillImageData.GetStandardInfo().Height);
            texture.SetSkewY(_slBlipFillImageData.GetStandardInfo().Margin);
            texture.SetShear(_slBlipFillImageData.GetStandardInfo().Depth);
            texture.SetScale(_slBlipFillImageData.GetStandardInfo().Scale);
        }
    }

    private static FitMode Map(AlignmentMode2 mode) {
        switch (mode) {
            case AlignmentMode2.Horizontal:
                return FitMode.Horizontal;
            case AlignmentMode2.Vertical:
                return FitMode.Vertical;
            default:
                return FitMode.None;
        }
    }
    private static BorderResult Map(ArrowStyle style) {
        switch (style) {
            case ArrowStyle.FlipX:
                return BorderResult.FlipX;
            case ArrowStyle.FlipBoth:
                return BorderResult.FlipBoth;
            case ArrowStyle.FlipY:
                return BorderResult.FlipY;
            default:
                return BorderResult.None;
        }
    }

    /// <summary>
    /// Top, TopRight and TopLeft all map to TopLeft. Unknown values map to Bottom.
    /// </summary>
    private static ShapeKind4 Map(RangeFlags flags) {
        switch (flags) {
            case RangeFlags.TopLeft:
                return ShapeKind4.TopLeft;
            case RangeFlags.Top:
                return ShapeKind4.TopLeft;
            case RangeFlags.TopRight:
                return ShapeKind4.TopLeft;
            case RangeFlags.Left:
                return ShapeKind4.Left;
            case RangeFlags.Center:
                return ShapeKind4.Center;
            case RangeFlags.Right:
                return ShapeKind4.Right;
            case RangeFlags.BottomLeft:
                return ShapeKind4.BottomLeft;
            case RangeFlags.Bottom:
                return ShapeKind4.Bottom;
            case RangeFlags.BottomRight:
                return ShapeKind4.BottomRight;
            default:
                return ShapeKind4.Bottom;
        }
    }

    /// <summary>
    /// Each stop's percent becomes alpha through integer math, so 50 % gives 50*255/100 = 127. The
    /// stop's own alpha is dropped.
    /// </summary>
    private static void ApplyGradient(DrawingObject shape, BrushBuilder builder) {
        if (shape.Drawing().GetFillHandler() == null)
            return;

        var _slFillShape = shape.Drawing().GetFillHandler();
        builder.SetAngle(_slFillShape.Angle());
        builder.SetFillKind(MapHorizontalAlign(_slFillShape.Placement()));
        builder.SetShapeKind(MapVerticalAlign(_slFillShape.Pick()));
        for (int _slColorIndex = 0; _slColorIndex < _slFillShape.Stops().Count; _slColorIndex++) {
            var _slColorStop = _slFillShape.Stops().Get(_slColorIndex);
            var color = System.Drawing.Color.FromArgb(_slColorStop.GetPercent() * 255 / 100, _slColorStop.CellColor.Color.R, _slColorStop.CellColor.Color.G, _slColorStop.CellColor.Color.B);
            builder.GetColorStopList().Add(color, (float)_slColorStop.GetSeconds());
        }
    }

    internal static FillKind2 MapHorizontalAlign(SizeMode mode) {
        switch (mode) {
            case SizeMode.Linear:
                return FillKind2.Linear;
            case SizeMode.Circle:
                return FillKind2.Circle;
            case SizeMode.Rectangle:
                return FillKind2.Rectangle;
            case SizeMode.Shape:
                return FillKind2.Shape;
            default:
                return FillKind2.Rectangle;
        }
    }

    internal static ShapeKind2 MapVerticalAlign(ReasonKind kind) {
        switch (kind) {
            case ReasonKind.TopLeft:
                return ShapeKind2.TopLeft;
            case ReasonKind.TopRight:
                return ShapeKind2.TopRight;
            case ReasonKind.BottomLeft:
                return ShapeKind2.BottomLeft;
            case ReasonKind.BottomRight:
                return ShapeKind2.BottomRight;
            case ReasonKind.Center:
                return ShapeKind2.Center;
            default:
                return ShapeKind2.Default;
        }
    }
    /// <summary>
    /// The hidden flag is always written. Width, style and colour are set only for a visible
    /// border.
    /// </summary>
    private static void ApplyLine(DrawingObject shape, Shape target) {
        target.getHandleStyle().IsActive(!shape.Borders().Visible());
        if (!shape.Borders().Visible())
            return;
        var _slOutline = shape.Borders();
        target.getHandleStyle().Kind(Map(_slOutline.LineStyle()));
        target.getHandleStyle().Fill(Map(_slOutline.FillMode()));
        // Line width is converted from points to pixels and rounded. For example, 0.75 pt at 96
        // dpi gives 1.0 px, and (int)(1.0+0.5) = 1. The minimum of 1 px keeps thin lines from
        // disappearing.
        target.getHandleStyle().BorderWidth((int) (_slOutline.LineWidth() * shape.GetColumnInfo().GetDpiY() / 72d + 0.5));
        if (target.getHandleStyle().BorderWidth() < 1f)
            target.getHandleStyle().BorderWidth(1f);
        target.getHandleStyle().BorderColor(AdjustColor(_slOutline.Transparency(), _slOutline.FillColor()));
    }
    private static void ApplyFormat(CellFormatOptions format, Shape target) {
        target.getHandleStyle().Offset(Map(format.Flags()));
        target.getHandleStyle().Effect(Map(format.Weight()));
        target.getHandleStyle().Target(Map(format.Alignment()));
        target.getHandleStyle().Origin(Map(format.Mode9()));
        target.getHandleStyle().Mask(Map(format.Level()));
        target.getHandleStyle().Source(Map(format.Style26()));
    }
    /// <summary>
    /// Null or empty text leaves the label, font and alignment unchanged.
    /// </summary>
    private static void ApplyFormat(RangeSegmenter text, Shape target) {
        if (text.Text() == null)
            return;
        if (text.Text() == "")
            return;

        target.setLabel(text.Text());
        if (text.CurrentRange() != null) {
            target.setFont(CreateFont(text.Range()));
            target.setColor(Color.FromArgb(255, text.Range().Color()));
        }
        target.setStartCap(MapArrowKind(text.Kind()));
        target.setEndCap(MapArrowKind(text.Alignment()));
        target.setAlignment(MapBlendKind(text.Mode()));

        if (!text.HasSegments)
            return;

        // A single run only sets the font. With several runs, each run's text is cut with
        // Substring(start = Row(), length = Column()). The target colour is overwritten per run,
        // so the last run's colour is kept.
        var _slRichTextSegmentInfo = text.SplitByText();
        if (_slRichTextSegmentInfo.Count == 1) {
            var _slRichText = (CellReference)_slRichTextSegmentInfo[0];
            target.setFont(CreateFont(_slRichText.Target()));
            return;
        }

        for (int _slSegmentIndex = 0; _slSegmentIndex < _slRichTextSegmentInfo.Count; _slSegmentIndex++) {
            var _slSegment = (CellReference)_slRichTextSegmentInfo[_slSegmentIndex];
            string _slText = text.Text().Substring(_slSegment.Row(), _slSegment.Column());
            Font _slFont = CreateFont(_slSegment.Target());
            target.setColor(Color.FromArgb(255, _slSegment.Target().Color()));
            var _slTextSegment = new TextElement(_slText, _slFont, System.Drawing.Color.FromArgb(255, _slSegment.Target().Color()), TextAlignment2.Right);
            target.getItems().Add(_slTextSegment);
        }
    }
    /// <summary>
    /// Flip state is encoded as follows: both flips give 3, horizontal only gives 4, vertical
    /// only gives 2, and neither gives 1 (the shape record's flip bits, as the painter reads them).
    /// </summary>
    private static void ApplyEdgeFlags(DrawingObject shape, Shape target) {
        if (shape.get_Context().GetFlip().IsFlippedHorizontally() && shape.get_Context().GetFlip().IsFlippedVertically())
            target.level = 3;
        else if (shape.get_Context().GetFlip().IsFlippedHorizontally() && !shape.get_Context().GetFlip().IsFlippedVertically())
            target.level = 4;
        else if (!shape.get_Context().GetFlip().IsFlippedHorizontally() && shape.get_Context().GetFlip().IsFlippedVertically())
            target.level = 2;
        else
            target.level = 1;
    }

    /// <summary>
    /// Any underline kind other than zero is rendered as a single GDI+ underline. The font size is
    /// used in points as given.
    /// </summary>
    internal static System.Drawing.Font CreateFont(FontInfo2 font) {

        string _slFamily = font.FontName();
        double _slSize = font.Size();

        FontStyle _slStyle = FontStyle.Regular;
        if (font.IsBold())
            _slStyle |= FontStyle.Bold;
        if (font.IsItalic())
            _slStyle |= FontStyle.Italic;
        if (font.IsStrikeout())
            _slStyle |= FontStyle.Strikeout;
        if (font.UnderlineKind() != 0)
            _slStyle |= FontStyle.Underline;

        return new System.Drawing.Font(_slFamily, (float)_slSize, _slStyle);
    }
    /// <summary>
    /// Only a fully transparent colour is changed. Any partial alpha is kept.
    /// </summary>
    private static System.Drawing.Color EnsureOpaque(System.Drawing.Color color) {
        if (color.A == 0)
            return System.Drawing.Color.FromArgb(255, color);
        else
            return color;
    }
    /// <summary>
    /// A tint above 0.5 moves toward white and a tint below 0.5 moves toward black. Exactly 0.5
    /// leaves the colour unchanged. For example, R=100 with tint 0.75 gives factor 0.5 and R=177,
    /// and with tint 0.25 gives R=50. The result is always opaque.
    /// </summary>
    private static System.Drawing.Color AdjustColor(System.Drawing.Color color, double tint) {
        if (tint > 0.5)  //tint to white
        {
            double _slTintValue = (1 - tint) * 2;
            color = System.Drawing.Color.FromArgb(
                (int)(color.R + ((255 - color.R) * (_slTintValue))),
                (int)(color.G + ((255 - color.G) * (_slTintValue))),
                (int)(color.B + ((255 - color.B) * (_slTintValue))));
        } else
            if (tint < 0.5) { //tint to black
            double _slTintValue = tint * 2;
            color = System.Drawing.Color.FromArgb(
                (int)(color.R * (_slTintValue)),
                (int)(color.G * (_slTintValue)),
                (int)(color.B * (_slTintValue)));
        }

        return color;
    }

    /// <summary>
    /// Mode 1 returns the input blend. Mode 2 reverses it, with position p becoming 1-p. Modes 3
    /// and 4 build 2n-1 stops that are symmetric around 0.5. Any other mode yields null colours and
    /// positions.
    /// </summary>
    private static System.Drawing.Drawing2D.ColorBlend MirrorBlend(System.Drawing.Drawing2D.ColorBlend blend, int mode) {
        var _slColorBlend = new System.Drawing.Drawing2D.ColorBlend();
        Color[] _slColorBlendColors = null;
        float[] _slColorBlendPositions = null;
        int _slColorBlendLength = blend.Colors.Length;
        int _slColorBlendType = mode;
        switch (_slColorBlendType) {
            case 1:
                return blend;
            case 2: { //The first half
                    _slColorBlendColors = new System.Drawing.Color[_slColorBlendLength];
                    _slColorBlendPositions = new float[_slColorBlendLength];
                    for (int _slColorIndex = 0; _slColorIndex < _slColorBlendLength; _slColorIndex++) {
                        _slColorBlendColors[_slColorIndex] = blend.Colors[_slColorBlendLength - _slColorIndex - 1];
                        _slColorBlendPositions[_slColorIndex] = 1.0f - blend.Positions[_slColorBlendLength - _slColorIndex - 1];
                    }
                    break;
                }
            case 3: // The second half
                {
                    // The stop at 1.0 maps to 0.5 and is shared by both halves. For example,
                    // positions 0, 0.5, 1 become 0, 0.25, 0.5, 0.75, 1.
                    _slColorBlendLength = _slColorBlendLength * 2 - 1; //Because the 0.5 position is already there
                    _slColorBlendColors = new System.Drawing.Color[_slColorBlendLength];
                    _slColorBlendPositions = new float[_slColorBlendLength];
                    for (int _slColorIndex = 0; _slColorIndex < blend.Colors.Length; _slColorIndex++) {
                        _slColorBlendColors[_slColorIndex] = blend.Colors[_slColorIndex];
                        _slColorBlendPositions[_slColorIndex] = blend.Positions[_slColorIndex] / 2.0f;
                    }
                    for (int _slColorIndex = 0; _slColorIndex < blend.Colors.Length - 1; _slColorIndex++) {
                        _slColorBlendColors[_slColorBlendLength - _slColorIndex - 1] = _slColorBlendColors[_slColorIndex];
                        _slColorBlendPositions[_slColorBlendLength - _slColorIndex - 1] = 1.0f - _slColorBlendPositions[_slColorIndex];
                    }
                    break;
                }
            case 4: // Full symmetrical
                {
                    _slColorBlendLength = _slColorBlendLength * 2 - 1; 
                    _slColorBlendColors = new System.Drawing.Color[_slColorBlendLength];
                    _slColorBlendPositions = new float[_slColorBlendLength];

                    // Mode 4 first reverses the input into [0, 0.5] and then mirrors it, so both
                    // ends show the input's last colour.
                    for (int _slColorIndex = 0; _slColorIndex < blend.Colors.Length; _slColorIndex++) {
                        _slColorBlendColors[_slColorIndex] = blend.Colors[blend.Colors.Length - _slColorIndex - 1];
                        _slColorBlendPositions[_slColorIndex] = (1.0f - blend.Positions[blend.Colors.Length - _slColorIndex - 1]) / 2.0f;
                    }
                    for (int _slColorIndex = 0; _slColorIndex < blend.Colors.Length - 1; _slColorIndex++) {
                        _slColorBlendColors[_slColorBlendLength - _slColorIndex - 1] = _slColorBlendColors[_slColorIndex];
                        _slColorBlendPositions[_slColorBlendLength - _slColorIndex - 1] = 1.0f - _slColorBlendPositions[_slColorIndex];
                    }
                }
                break;
        }
        _slColorBlend.Colors = _slColorBlendColors;
        _slColorBlend.Positions = _slColorBlendPositions;
        return _slColorBlend;
    }

    /// <summary>
    /// Each kind maps to the ErrorCode6 member of the same value (both hold the OBJ object-type codes).
    /// Kinds not listed map to None, which stops formatting early.
    /// </summary>
    internal static ErrorCode6 MapShapeKind(ShapeKind kind) {
        ErrorCode6 mappedType;
        switch (kind) {
            case ShapeKind.Group:
                mappedType = ErrorCode6.Group;
                break;
            case ShapeKind.Line:
                mappedType = ErrorCode6.Line;
                break;
            case ShapeKind.Rectangle:
                mappedType = ErrorCode6.Rectangle;
                break;
            case ShapeKind.Oval:
                mappedType = ErrorCode6.Oval;
                break;
            case ShapeKind.AutoShape:
                mappedType = ErrorCode6.AutoShape;
                break;
            case ShapeKind.Chart:
                mappedType = ErrorCode6.Chart;
                break;
            case ShapeKind.TextBox:
                mappedType = ErrorCode6.TextBox;
                break;
            case ShapeKind.Button:
                mappedType = ErrorCode6.Button;
                break;
            case ShapeKind.Polygon:
                mappedType = ErrorCode6.Polygon;
                break;
            case ShapeKind.CheckBox:
                mappedType = ErrorCode6.CheckBox;
                break;
            case ShapeKind.OptionButton:
                mappedType = ErrorCode6.OptionButton;
                break;
            case ShapeKind.Label:
                mappedType = ErrorCode6.Label;
                break;
            case ShapeKind.ListBox:
                mappedType = ErrorCode6.ListBox;
                break;
            case ShapeKind.GroupBox:
                mappedType = ErrorCode6.GroupBox;
                break;
            case ShapeKind.DropDown:
                mappedType = ErrorCode6.DropDown;
                break;
            case ShapeKind.Camera:
                mappedType = ErrorCode6.Camera;
                break;
            case ShapeKind.Comment:
                mappedType = ErrorCode6.Comment;
                break;
            case ShapeKind.Equation:
                mappedType = ErrorCode6.Equation;
                break;
            default:
                mappedType = ErrorCode6.None;
                break;
        }
        return mappedType;
    }
    private static DashStyleKind Map(ChartMarkerKind kind) {
        switch (kind) {
            case ChartMarkerKind.Dash:
                return DashStyleKind.Dash;
            case ChartMarkerKind.Dot:
                return DashStyleKind.Dot;
            case ChartMarkerKind.RoundDot:
                return DashStyleKind.RoundDot;
            case ChartMarkerKind.DashDot:
                return DashStyleKind.DashDot;
            case ChartMarkerKind.DashDotDot:
                return DashStyleKind.DashDotDot;
            case ChartMarkerKind.LongDash:
                return DashStyleKind.LongDash;
            case ChartMarkerKind.Solid:
                return DashStyleKind.Solid;
            case ChartMarkerKind.LongDashDot:
                return DashStyleKind.LongDashDot;
            default:
                return DashStyleKind.Solid;
        }
    }
    private static PivotFieldKind Map(DashStyle2 style) {
        switch (style) {
            case DashStyle2.Single:
                return PivotFieldKind.Single;
            case DashStyle2.Double:
                return PivotFieldKind.Double;
            case DashStyle2.ThickThin:
                return PivotFieldKind.ThickThin;
            case DashStyle2.ThinThick:
                return PivotFieldKind.ThinThick;
            case DashStyle2.Triple:
                return PivotFieldKind.Triple;
            default:
                return PivotFieldKind.Single;
        }
    }
    private static ArrowHead Map(Alignment9 alignment) {
        switch (alignment) {
            case Alignment9.Left:
                return ArrowHead.Left;
            case Alignment9.Center:
                return ArrowHead.Center;
            case Alignment9.Right:
                return ArrowHead.Right;
            case Alignment9.Justify:
                return ArrowHead.Justify;
            case Alignment9.Distributed:
                return ArrowHead.Distributed;
            default:
                return ArrowHead.None;
        }
    }

    private static ArrowShapeKind Map(SummaryType type) {
        switch (type) {
            case SummaryType.Horizontal:
                return ArrowShapeKind.Horizontal;
            case SummaryType.Vertical:
                return ArrowShapeKind.Vertical;
            case SummaryType.Stacked:
                return ArrowShapeKind.Stacked;
            default:
                return ArrowShapeKind.Horizontal;
        }
    }

    private static Anchor Map(ZoomLevel2 level) {
        switch (level) {
            case ZoomLevel2.Top:
                return Anchor.Top;
            case ZoomLevel2.Middle:
                return Anchor.Middle;
            case ZoomLevel2.Bottom:
                return Anchor.Bottom;
            default:
                return Anchor.Top;
        }
    }

    private static SheetState2 Map(PriorityKind kind) {
        switch (kind) {
            case PriorityKind.Normal:
                return SheetState2.Normal;
            case PriorityKind.Highlighted:
                return SheetState2.Highlighted;
            case PriorityKind.Disabled:
                return SheetState2.Disabled;
            default:
                return SheetState2.Normal;
        }
    }

    private static System.Drawing.Drawing2D.HatchStyle Map(ColorPalette6 pattern) {
        switch (pattern) {
            case ColorPalette6.Percent05:
                return System.Drawing.Drawing2D.HatchStyle.Percent05;
            case ColorPalette6.Percent10:
                return System.Drawing.Drawing2D.HatchStyle.Percent10;
            case ColorPalette6.Percent20:
                return System.Drawing.Drawing2D.HatchStyle.Percent20;
            case ColorPalette6.Percent30:
                return System.Drawing.Drawing2D.HatchStyle.Percent30;
            case ColorPalette6.Percent40:
                return System.Drawing.Drawing2D.HatchStyle.Percent40;
            case ColorPalette6.Percent50:
                return System.Drawing.Drawing2D.HatchStyle.Percent50;
            case ColorPalette6.Percent60:
                return System.Drawing.Drawing2D.HatchStyle.Percent60;
            case ColorPalette6.Percent70:
                return System.Drawing.Drawing2D.HatchStyle.Percent70;
            case ColorPalette6.Percent75:
                return System.Drawing.Drawing2D.HatchStyle.Percent75;
            case ColorPalette6.Percent80:
                return System.Drawing.Drawing2D.HatchStyle.Percent80;
            case ColorPalette6.Percent90:
                return System.Drawing.Drawing2D.HatchStyle.Percent90;
            case ColorPalette6.Percent25:
                return System.Drawing.Drawing2D.HatchStyle.Percent25;
            case ColorPalette6.LightDownwardDiagonal:
                return System.Drawing.Drawing2D.HatchStyle.LightDownwardDiagonal;
            case ColorPalette6.LightUpwardDiagonal:
                return System.Drawing.Drawing2D.HatchStyle.LightUpwardDiagonal;
            case ColorPalette6.DarkDownwardDiagonal:
                return System.Drawing.Drawing2D.HatchStyle.DarkDownwardDiagonal;
            case ColorPalette6.DarkUpwardDiagonal:
                return System.Drawing.Drawing2D.HatchStyle.DarkUpwardDiagonal;
            case ColorPalette6.WideDownwardDiagonal:
                return System.Drawing.Drawing2D.HatchStyle.WideDownwardDiagonal;
            case ColorPalette6.WideUpwardDiagonal:
                return System.Drawing.Drawing2D.HatchStyle.WideUpwardDiagonal;
            case ColorPalette6.LightVertical:
                return System.Drawing.Drawing2D.HatchStyle.LightVertical;
            case ColorPalette6.LightHorizontal:
                return System.Drawing.Drawing2D.HatchStyle.LightHorizontal;
            case ColorPalette6.NarrowVertical:
                return System.Drawing.Drawing2D.HatchStyle.NarrowVertical;
            case ColorPalette6.NarrowHorizontal:
                return System.Drawing.Drawing2D.HatchStyle.NarrowHorizontal;
            case ColorPalette6.DarkVertical:
                return System.Drawing.Drawing2D.HatchStyle.DarkVertical;
            case ColorPalette6.DarkHorizontal:
                return System.Drawing.Drawing2D.HatchStyle.DarkHorizontal;
            case ColorPalette6.DashedDownwardDiagonal:
                return System.Drawing.Drawing2D.HatchStyle.DashedDownwardDiagonal;
            case ColorPalette6.DashedUpwardDiagonal:
                return System.Drawing.Drawing2D.HatchStyle.DashedUpwardDiagonal;
            case ColorPalette6.DashedVertical:
                return System.Drawing.Drawing2D.HatchStyle.DashedVertical;
            case ColorPalette6.DashedHorizontal:
                return System.Drawing.Drawing2D.HatchStyle.DashedHorizontal;
            case ColorPalette6.SmallConfetti:
                return System.Drawing.Drawing2D.HatchStyle.SmallConfetti;
            case ColorPalette6.LargeConfetti:
                return System.Drawing.Drawing2D.HatchStyle.LargeConfetti;
            case ColorPalette6.ZigZag:
                return System.Drawing.Drawing2D.HatchStyle.ZigZag;
            case ColorPalette6.Wave:
                return System.Drawing.Drawing2D.HatchStyle.Wave;
            case ColorPalette6.DiagonalBrick:
                return System.Drawing.Drawing2D.HatchStyle.DiagonalBrick;
            case ColorPalette6.HorizontalBrick:
                return System.Drawing.Drawing2D.HatchStyle.HorizontalBrick;
            case ColorPalette6.Weave:
                return System.Drawing.Drawing2D.HatchStyle.Weave;
            case ColorPalette6.Plaid:
                return System.Drawing.Drawing2D.HatchStyle.Plaid;
            case ColorPalette6.Divot:
                return System.Drawing.Drawing2D.HatchStyle.Divot;
            case ColorPalette6.DottedGrid:
                return System.Drawing.Drawing2D.HatchStyle.DottedGrid;
            case ColorPalette6.DottedDiamond:
                return System.Drawing.Drawing2D.HatchStyle.DottedDiamond;
            case ColorPalette6.Shingle:
                return System.Drawing.Drawing2D.HatchStyle.Shingle;
            case ColorPalette6.Trellis:
                return System.Drawing.Drawing2D.HatchStyle.Trellis;
            case ColorPalette6.Sphere:
                return System.Drawing.Drawing2D.HatchStyle.Sphere;
            case ColorPalette6.SmallGrid:
                return System.Drawing.Drawing2D.HatchStyle.SmallGrid;
            case ColorPalette6.Cross:
                return System.Drawing.Drawing2D.HatchStyle.Cross;
            case ColorPalette6.SmallCheckerBoard:
                return System.Drawing.Drawing2D.HatchStyle.SmallCheckerBoard;
            case ColorPalette6.LargeCheckerBoard:
                return System.Drawing.Drawing2D.HatchStyle.LargeCheckerBoard;
            case ColorPalette6.OutlinedDiamond:
                return System.Drawing.Drawing2D.HatchStyle.OutlinedDiamond;
            case ColorPalette6.SolidDiamond:
                return System.Drawing.Drawing2D.HatchStyle.SolidDiamond;
            default:
                return System.Drawing.Drawing2D.HatchStyle.Cross;
        }
    }

    internal static BlendDirection2 MapLineJoinKind(Orientation3 orientation) {
        switch (orientation) {
            case Orientation3.Round:
                return BlendDirection2.Round;
            case Orientation3.Bevel:
                return BlendDirection2.Bevel;
            case Orientation3.Miter:
                return BlendDirection2.Miter;
            case Orientation3.MiterClipped:
                return BlendDirection2.MiterClipped;
            case Orientation3.Default:
                return BlendDirection2.Default;
            case Orientation3.None:
                return BlendDirection2.None;
            default:
                return BlendDirection2.Default;
        }
    }
#if MELLARIO_MAPDASHKIND_UNUSED // called by no file; its PrintMode is declared nowhere
    /// <summary>
    /// Codes outside 1 to 4 map to Flat.
    /// </summary>
    internal static PrintMode MapDashKind(int kind) {
        switch (kind) {
            case 1:
                return PrintMode.Flat;
            case 2:
                return PrintMode.Square;
            case 3:
                return PrintMode.Round;
            case 4:
                return PrintMode.Triangle;
            default:
                return PrintMode.Flat;
        }
    }
#endif

    /// <summary>
    /// Unknown arrow kinds map to Triangle, not None.
    /// </summary>
    internal static ShapeStyleKind MapArrowKind(ItemKind kind) {
        switch (kind) {
            case ItemKind.None:
                return ShapeStyleKind.None;
            case ItemKind.Triangle:
                return ShapeStyleKind.Triangle;
            case ItemKind.Stealth:
                return ShapeStyleKind.Stealth;
            case ItemKind.Diamond:
                return ShapeStyleKind.Diamond;
            case ItemKind.Oval:
                return ShapeStyleKind.Oval;
            case ItemKind.Open:
                return ShapeStyleKind.Open;
            case ItemKind.Chevron:
                return ShapeStyleKind.Chevron;
            case ItemKind.DoubleChevron:
                return ShapeStyleKind.DoubleChevron;
            case ItemKind.Bar:
                return ShapeStyleKind.Bar;
            case ItemKind.Custom:
                return ShapeStyleKind.Custom;
            default:
                return ShapeStyleKind.Triangle;
        }
    }
    /// <summary>
    /// Unknown blend modes map to Center.
    /// </summary>
    internal static ValueKind7 MapBlendKind(BlendMode mode) {
        switch (mode) {
            case BlendMode.Near:
                return ValueKind7.Near;
            case BlendMode.Far:
                return ValueKind7.Far;
            case BlendMode.Center:
                return ValueKind7.Center;
            case BlendMode.Justify:
                return ValueKind7.Justify;
            default:
                return ValueKind7.Center;
        }
    }
    private static void ApplyFormat(ParagraphFormat format, Shape target) {
        target.getHandleStyle().Offset(Map(format.Borders().HorizontalAlign()));
        target.getHandleStyle().Effect(Map(format.Borders().Rotation()));
        target.getHandleStyle().Target(Map(format.Borders().VerticalAlign()));
        target.getHandleStyle().Origin(Map(format.Borders().TextWrap()));
        target.getHandleStyle().Mask(Map(format.Borders().Indent()));
        target.getHandleStyle().Source(Map(format.Borders().VerticalJustify()));
    }
    private static void ApplyFormat(CodedRecord record, Shape target) {
        target.getHandleStyle().Offset(Map(record.Borders().HorizontalAlign()));
        target.getHandleStyle().Effect(Map(record.Borders().Rotation()));
        target.getHandleStyle().Target(Map(record.Borders().VerticalAlign()));
        target.getHandleStyle().Origin(Map(record.Borders().TextWrap()));
        target.getHandleStyle().Mask(Map(record.Borders().Indent()));
        target.getHandleStyle().Source(Map(record.Borders().VerticalJustify()));
    }
    /// <summary>
    /// Only adjust codes 327 to 336 that have a value are kept. The list is replaced on every call,
    /// so stale values do not carry over.
    /// </summary>
    private static void ApplyAdjustValues(DrawingObject shape, Shape target) {
        target.canvas = new ItemList3();
        var _slAdjustValues = shape.Style();
        foreach (FlagId _slAdjustValueType in Enum.GetValues(typeof(FlagId))) {
            if (!_slAdjustValues.HasValue(_slAdjustValueType))
                continue;
            if ((int)_slAdjustValueType >= 327 &&
                (int)_slAdjustValueType <= 336) {
                int _slAdjustValue = _slAdjustValues.GetRawValue(_slAdjustValueType);
                PathToken _slShapeAdjustValue = new PathToken();
                _slShapeAdjustValue.Code = (int)_slAdjustValueType;
                _slShapeAdjustValue.Value = _slAdjustValue;
                target.canvas.Items.Add(_slShapeAdjustValue);
            }
        }
    }
    private static void ApplyHeight(DrawingObject shape, Shape target) {
        target.setAngle((int)shape.HeightValue);
    }
    private static void ApplyShadow(DrawingObject shape, Shape target) {
        var _slShadow = shape.CreateFormatter();
        var _sldaIdElement = new ViewState();
#if MELLARIO_UNSETTLED_SHADOWSOURCE // which text effect settings IsVisible/IsSelected read is not known (the painter reads neither)
        _sldaIdElement.SetVisible(_slShadow.IsVisible());
        _sldaIdElement.SetSelected(_slShadow.IsSelected());
#endif
        _sldaIdElement.SetLevel(_slShadow.Level());
        _sldaIdElement.SetEnabled(_slShadow.IsEnabled());
        _sldaIdElement.SetTitle(_slShadow.Title());
        _sldaIdElement.SetCaption(_slShadow.Caption());
#if MELLARIO_UNSETTLED_SHADOWSOURCE // which text effect setting Side (a BorderSideKind) reads is not known (the painter does not read it)
        _sldaIdElement.SetStyle(Map(_slShadow.Side()));
#endif
        _sldaIdElement.SetOwner(Map(_slShadow.ColorIndex()));
        target.setBrush(_sldaIdElement);
    }
    private static BorderSide Map(BorderSideKind kind) {
        switch (kind) {
            case BorderSideKind.None:
                return BorderSide.None;
            case BorderSideKind.Outer:
                return BorderSide.Outer;
            case BorderSideKind.Inner:
                return BorderSide.Inner;
            case BorderSideKind.Top:
                return BorderSide.Top;
            case BorderSideKind.Bottom:
                return BorderSide.Bottom;
            case BorderSideKind.Left:
                return BorderSide.Left;
            case BorderSideKind.Right:
                return BorderSide.Right;
            default:
                return BorderSide.Outer;
        }
    }
    /// <summary>
    /// Unknown colour indexes fall back to Preset145.
    /// </summary>
    private static CodeKind Map(ColorIndexKind kind) {
        switch (kind) {
            case ColorIndexKind.Preset136:
                return CodeKind.Preset136;
            case ColorIndexKind.Preset137:
                return CodeKind.Preset137;
            case ColorIndexKind.Preset138:
                return CodeKind.Preset138;
            case ColorIndexKind.Preset139:
                return CodeKind.Preset139;
            case ColorIndexKind.Preset140:
                return CodeKind.Preset140;
            case ColorIndexKind.Preset141:
                return CodeKind.Preset141;
            case ColorIndexKind.Preset142:
                return CodeKind.Preset142;
            case ColorIndexKind.Preset143:
                return CodeKind.Preset143;
            case ColorIndexKind.Preset144:
                return CodeKind.Preset144;
            case ColorIndexKind.Preset145:
                return CodeKind.Preset145;
            case ColorIndexKind.Preset146:
                return CodeKind.Preset146;
            case ColorIndexKind.Preset147:
                return CodeKind.Preset147;
            case ColorIndexKind.Preset148:
                return CodeKind.Preset148;
            case ColorIndexKind.Preset149:
                return CodeKind.Preset149;
            case ColorIndexKind.Preset150:
                return CodeKind.Preset150;
            case ColorIndexKind.Preset151:
                return CodeKind.Preset151;
            case ColorIndexKind.Preset152:
                return CodeKind.Preset152;
            case ColorIndexKind.Preset153:
                return CodeKind.Preset153;
            case ColorIndexKind.Preset154:
                return CodeKind.Preset154;
            case ColorIndexKind.Preset155:
                return CodeKind.Preset155;
            case ColorIndexKind.Preset156:
                return CodeKind.Preset156;
            case ColorIndexKind.Preset157:
                return CodeKind.Preset157;
            case ColorIndexKind.Preset158:
                return CodeKind.Preset158;
            case ColorIndexKind.Preset159:
                return CodeKind.Preset159;
            case ColorIndexKind.Preset160:
                return CodeKind.Preset160;
            case ColorIndexKind.Preset161:
                return CodeKind.Preset161;
            case ColorIndexKind.Preset162:
                return CodeKind.Preset162;
            case ColorIndexKind.Preset163:
                return CodeKind.Preset163;
            case ColorIndexKind.Preset164:
                return CodeKind.Preset164;
            case ColorIndexKind.Preset165:
                return CodeKind.Preset165;
            case ColorIndexKind.Preset166:
                return CodeKind.Preset166;
            case ColorIndexKind.Preset167:
                return CodeKind.Preset167;
            case ColorIndexKind.Preset168:
                return CodeKind.Preset168;
            case ColorIndexKind.Preset169:
                return CodeKind.Preset169;
            case ColorIndexKind.Preset170:
                return CodeKind.Preset170;
            case ColorIndexKind.Preset171:
                return CodeKind.Preset171;
            case ColorIndexKind.Preset172:
                return CodeKind.Preset172;
            case ColorIndexKind.Preset173:
                return CodeKind.Preset173;
            case ColorIndexKind.Preset174:
                return CodeKind.Preset174;
            case ColorIndexKind.Preset175:
                return CodeKind.Preset175;
            case ColorIndexKind.Automatic:
                return CodeKind.Automatic;
            default:
                return CodeKind.Preset145;
        }
    }
    /// <summary>
    /// When there are no collections the target's groups are left unchanged. Inactive collections
    /// are skipped, and the active ones keep their start and end offsets.
    /// </summary>
    private static void ApplyEntries(DrawingObject shape, Shape target) {
        var textList = shape.Helper().Items();
        var _sldaListElementList = new ItemHolder();
        ArrayList _sldaListElements = new ArrayList();
        if (textList.Count == 0)
            return;
        foreach (EntryCollection textElement in textList) {
            if (textElement.isActive) {
                ArrayList _sldaRows = new ArrayList();
                ShapeState _sldaListElement;

                var textRows = textElement.GetEntries();
                foreach (ItemHolder2 textRow in textRows) {
                    var _sldaRow = new ShapeGroupInfo();
                    _sldaRow.SetTarget(Map(textRow.Owner));
                    _sldaRow.SetShapes(textRow.Items());
                    _sldaRows.Add(_sldaRow);
                }
                _sldaListElement = new ShapeState();
                _sldaListElement.SetItems(_sldaRows);
                _sldaListElement.SetRevision(textElement.endOffset);
                _sldaListElement.SetTimestamp(textElement.startOffset);
                _sldaListElements.Add(_sldaListElement);
            }

        }
        _sldaListElementList.Items(_sldaListElements);

        target.setGroups(_sldaListElementList);
    }
    /// <summary>
    /// The whole outline object is replaced with one built from these values.
    /// </summary>
    private static void ApplyFormat(DrawingObject shape, Shape target) {
        var _sldaId = shape.Handle2();
        var _sldaIdElement = new ShapeStyle6();
        _sldaIdElement.Style(Map(_sldaId.FillPattern));
        _sldaIdElement.BorderColor(_sldaId.PatternColor);
        _sldaIdElement.FillColor(_sldaId.BorderColor);
        _sldaIdElement.IsVisible(_sldaId.AutoFit);
        _sldaIdElement.IsLocked(_sldaId.ShowGridlines);
        _sldaIdElement.Angle(_sldaId.MarginLeft);
        _sldaIdElement.Radius(_sldaId.MarginRight);
        _sldaIdElement.Margin(_sldaId.HeightInches);
        _sldaIdElement.Ratio(_sldaId.WidthInches);
        _sldaIdElement.Opacity(_sldaId.ScaleFactor);
        _sldaIdElement.Rotation(_sldaId.Offset);
        _sldaIdElement.Weight(_sldaId.Precision);
        _sldaIdElement.Tension(_sldaId.Zoom);
        _sldaIdElement.Offset(_sldaId.MaxValue);
        _sldaIdElement.Spacing(_sldaId.MinValue);
        _sldaIdElement.Thickness(_sldaId.Step);
        _sldaIdElement.Scale(_sldaId.MarginTop);
        _sldaIdElement.Threshold(_sldaId.MarginBottom);
        _sldaIdElement.Gap(_sldaId.Indent);
        target.setOutline(_sldaIdElement);
    }
    private static PathAction Map(CategoryKind kind) {
        switch (kind) {
            case CategoryKind.MoveTo:
                return PathAction.MoveTo;
            case CategoryKind.LineTo:
                return PathAction.LineTo;
            case CategoryKind.CurveTo:
                return PathAction.CurveTo;
            case CategoryKind.ArcTo:
                return PathAction.ArcTo;
            case CategoryKind.Close:
                return PathAction.Close;
            default:
                return PathAction.None;
        }
    }
    private static LineStyle4 Map(PatternType pattern) {
        switch (pattern) {
            case PatternType.None:
                return LineStyle4.None;
            case PatternType.Solid:
                return LineStyle4.Solid;
            case PatternType.Dash:
                return LineStyle4.Dash;
            case PatternType.Dot:
                return LineStyle4.Dot;
            case PatternType.DashDot:
                return LineStyle4.DashDot;
            case PatternType.DashDotDot:
                return LineStyle4.DashDotDot;
            default:
                return LineStyle4.Solid;
        }
    }
}
