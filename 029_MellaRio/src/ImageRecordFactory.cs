/*
 * Turns spreadsheet drawing objects into images written to a stream, a file or a Bitmap. Each
 * entry point sends charts to their sheet context's own ToImage. For other shapes it swaps in the
 * object PackageLoader.OpenWorkbook returns when the shape has a description, then builds a
 * ShapeStyle5 from the shape kind and fills it through FillStyle. FillStyle copies margins,
 * position, size, text, fill, border and flip settings, and recurses into groups so that each
 * child gets its own ShapeStyle5 in the parent's items list. After TryGrowToFit succeeds,
 * CreateCanvas asks EmfExportFactory for a canvas sized to the style's layout bounds, and Prepare
 * or CreateBitmap produces the output. The many Map overloads translate enums of the workbook
 * model into the matching enums of the rendering model.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ImageRecordFactory
{
    /// <summary>
    /// Returns the area a shape covers, in pixels. Charts report the offsets and pixel size of
    /// their sheet context's shape directly; other shapes are run through a filled and refreshed
    /// ShapeStyle5. Unlike the Convert methods, no described-source swap and no reset to the origin
    /// is done, so the result keeps the sheet offsets.
    /// </summary>
    internal static RectangleF GetBounds(DrawingObject shape)
    {
        if (shape.Mode() == ShapeKind.Chart)
        {
            // Chart shapes are cast to StyledCell to reach their sheet context; a chart of any
            // other runtime type would throw InvalidCastException here.
            SheetContext context = ((StyledCell)shape).Style25();
            return new RectangleF((float)context.GetShape().GetColumnOffset(), (float)context.GetShape().GetRowOffset(),
                (float)context.GetShape().GetWidthPixels(), (float)context.GetShape().GetHeightPixels());
        }
        // The style's kind is fixed at construction, before FillStyle runs, because FillStyle
        // reads style.Kind and its group branch builds child styles the same way.
        ShapeStyle5 style = new ShapeStyle5(Map(shape.Mode()));
        FillStyle(shape, style);
        // Refresh runs after FillStyle so that GetBounds is read from the values FillStyle has
        // just written.
        style.Refresh();
        return style.GetBounds();
    }

    /// <summary>
    /// Renders a shape into the stream and returns the rendered width and height taken from the
    /// style after the canvas is prepared. Charts render through their context and return a zero
    /// point, and a shape that cannot grow to fit or gets no canvas returns PointF.Empty, whose
    /// coordinates are also zero. This overload does not move the style to the origin, so the
    /// position copied from the sheet stays in place.
    /// </summary>
    internal static PointF ConvertWithSize(Stream stream, ConverterSetting converterSetting, DrawingObject shape)
    {
        if (shape.Mode() == ShapeKind.Chart)
        {
            SheetContext context = ((StyledCell)shape).Style25();
            context.ToImage(stream, converterSetting);
            return new PointF(0f, 0f);
        }
        // A non-empty Description makes the method try to load a substitute drawing object. When
        // OpenWorkbook returns null, the original shape is rendered instead.
        if (!string.IsNullOrEmpty(shape.Description))
        {
            DrawingObject source = PackageLoader.OpenWorkbook(shape);
            if (source != null)
                shape = source;
        }
        ShapeStyle5 style = new ShapeStyle5(Map(shape.Mode()));
        FillStyle(shape, style);
        // When TryGrowToFit fails, nothing is written to the stream.
        if (!style.TryGrowToFit())
            return PointF.Empty;
        ImageFormat imageFormat = converterSetting.ImageFormat;
        Canvas canvas = CreateCanvas(shape, style, stream, imageFormat, converterSetting);
        if (canvas == null)
            return PointF.Empty;
        canvas.Prepare();
        return new PointF(style.GetWidth(), style.GetHeight());
    }

    /// <summary>
    /// Same pipeline as the settings overload, but only an image format is supplied. The chart path
    /// uses the ImageFormat overload of ToImage, and other shapes get a fresh ConverterSetting
    /// carrying the format, because CreateCanvas needs a settings object.
    /// </summary>
    internal static void Convert(Stream stream, ImageFormat imageFormat, DrawingObject shape)
    {
        if (shape.Mode() == ShapeKind.Chart)
        {
            SheetContext context = ((StyledCell)shape).Style25();
            context.ToImage(stream, imageFormat);
            return;
        }
        if (!string.IsNullOrEmpty(shape.Description))
        {
            DrawingObject source = PackageLoader.OpenWorkbook(shape);
            if (source != null)
                shape = source;
        }
        ShapeStyle5 style = new ShapeStyle5(Map(shape.Mode()));
        FillStyle(shape, style);
        // Unless swapOnRotation is set, the position FillStyle copied from the sheet is replaced
        // by zero, so the image is laid out from its own top-left corner rather than from the cell
        // offset. FillStyle sets the flag only on group children.
        if (!style.swapOnRotation)
        {
            style.X(0f);
            style.Y(0f);
        }
        if (!style.TryGrowToFit())
            return;
        // The new settings object carries only the requested format; every other setting keeps the
        // ConverterSetting defaults.
        ConverterSetting setting = new ConverterSetting();
        setting.ImageFormat = imageFormat;
        Canvas canvas = CreateCanvas(shape, style, stream, imageFormat, setting);
        if (canvas != null)
            canvas.Prepare();
    }

    /// <summary>
    /// Writes the rendered shape to a file. For non-chart shapes the format is chosen from the file
    /// extension, not from converterSetting; Bmp is the default handed to GetImageFormat.
    /// FileMode.Create replaces an existing file, and the file is opened only after TryGrowToFit
    /// succeeds.
    /// </summary>
    internal static void Convert(string filename, ConverterSetting converterSetting, DrawingObject shape)
    {
        if (shape.Mode() == ShapeKind.Chart)
        {
            SheetContext context = ((StyledCell)shape).Style25();
            context.ToImage(filename, converterSetting);
            return;
        }
        if (!string.IsNullOrEmpty(shape.Description))
        {
            DrawingObject source = PackageLoader.OpenWorkbook(shape);
            if (source != null)
                shape = source;
        }
        ShapeStyle5 style = new ShapeStyle5(Map(shape.Mode()));
        FillStyle(shape, style);
        if (!style.swapOnRotation)
        {
            style.X(0f);
            style.Y(0f);
        }
        if (!style.TryGrowToFit())
            return;
        ImageFormat imageFormat = ImageFormat.Bmp;
        imageFormat = ImageFormatHelper.GetImageFormat(Path.GetExtension(filename), imageFormat);
        // The file stream is disposed when this block ends, so all output to it has to be produced
        // during Prepare.
        using (FileStream stream = new FileStream(filename, FileMode.Create))
        {
            Canvas canvas = CreateCanvas(shape, style, stream, imageFormat, converterSetting);
            if (canvas != null)
                canvas.Prepare();
        }
    }

    /// <summary>
    /// Stream variant in which the output format is taken from converterSetting.ImageFormat. Apart
    /// from the format source it follows the ImageFormat overload, including the reset to the
    /// origin.
    /// </summary>
    internal static void Convert(Stream stream, ConverterSetting converterSetting, DrawingObject shape)
    {
        if (shape.Mode() == ShapeKind.Chart)
        {
            SheetContext context = ((StyledCell)shape).Style25();
            context.ToImage(stream, converterSetting);
            return;
        }
        if (!string.IsNullOrEmpty(shape.Description))
        {
            DrawingObject source = PackageLoader.OpenWorkbook(shape);
            if (source != null)
                shape = source;
        }
        ShapeStyle5 style = new ShapeStyle5(Map(shape.Mode()));
        FillStyle(shape, style);
        if (!style.swapOnRotation)
        {
            style.X(0f);
            style.Y(0f);
        }
        if (!style.TryGrowToFit())
            return;
        ImageFormat imageFormat = converterSetting.ImageFormat;
        Canvas canvas = CreateCanvas(shape, style, stream, imageFormat, converterSetting);
        if (canvas != null)
            canvas.Prepare();
    }

    /// <summary>
    /// Reports whether a group contains, at any depth, a non-group child whose fill color is partly
    /// transparent, or a nested group whose Opacity is non-zero. A style that is not a group
    /// returns false at once. Alpha values of exactly 0 and 255 do not count: a child with alpha
    /// 128 makes the result true, while one with alpha 0 is skipped. Children with no fill are
    /// skipped as well.
    /// </summary>
    internal static bool HasTransparentFill(ShapeStyle5 style)
    {
        bool result = false;
        if (style.Kind != ShadowKind.Group)
            return result;
        foreach (ShapeStyle5 child in style.items)
        {
            if (child.Kind != ShadowKind.Group)
            {
                if (child.GetFill() == null)
                    continue;
                Color color = child.GetFill().GetColor();
                if (color.A == 0 || color.A == 255)
                    continue;
                result = true;
                break;
            }
            // Only group children reach this point, because the non-group branch always continues
            // or breaks. A nested group with zero Opacity is searched recursively, and the search
            // stops at the first true result.
            if (child.Opacity != 0)
            {
                result = true;
                break;
            }
            result = HasTransparentFill(child);
            if (result)
                break;
        }
        return result;
    }

    /// <summary>
    /// Computes the size of the axis-aligned box that holds a width by height rectangle after
    /// rotating it by angle degrees about the origin. Both results are truncated to int. For
    /// example, 100 by 50 at 90 degrees gives 50 by 100, and at 45 degrees each side is (100 + 50)
    /// × 0.7071 ≈ 106.07, which becomes 106.
    /// </summary>
    internal static void GetRotatedSize(int angle, int width, int height, out int rotatedWidth, out int rotatedHeight)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(new RectangleF(0f, 0f, (float)width, (float)height));
        Matrix matrix = new Matrix();
        matrix.Rotate(angle);
        RectangleF bounds = path.GetBounds(matrix);
        rotatedWidth = (int)bounds.Width;
        rotatedHeight = (int)bounds.Height;
    }

    /// <summary>
    /// Renders a shape to a Bitmap instead of a stream, so CreateCanvas gets a null stream and Bmp
    /// as the format, and the canvas's CreateBitmap supplies the result. Returns null when the
    /// style cannot grow to fit or no canvas is created. Charts return whatever their context's
    /// ToImage produces.
    /// </summary>
    internal static Bitmap Convert(ConverterSetting converterSetting, DrawingObject shape)
    {
        if (shape.Mode() == ShapeKind.Chart)
        {
            SheetContext context = ((StyledCell)shape).Style25();
            return context.ToImage(converterSetting);
        }
        if (!string.IsNullOrEmpty(shape.Description))
        {
            DrawingObject source = PackageLoader.OpenWorkbook(shape);
            if (source != null)
                shape = source;
        }
        ShapeStyle5 style = new ShapeStyle5(Map(shape.Mode()));
        FillStyle(shape, style);
        if (!style.swapOnRotation)
        {
            style.X(0f);
            style.Y(0f);
        }
        if (!style.TryGrowToFit())
            return null;
        ImageFormat imageFormat = ImageFormat.Bmp;
        Canvas canvas = CreateCanvas(shape, style, null, imageFormat, converterSetting);
        if (canvas == null)
            return null;
        return canvas.CreateBitmap();
    }

    /// <summary>
    /// Draws the input into a new bitmap of the same size, rotated by inputAngle degrees about its
    /// center. Corners that rotate past the edges are cut off. The center uses integer division
    /// before the float cast, so a width of 101 gives a center x of 50.
    /// </summary>
    private static Bitmap RotateImage(Bitmap inputImg, float inputAngle)
    {
        Bitmap result = new Bitmap(inputImg.Width, inputImg.Height);
        Graphics g = Graphics.FromImage(result);
        PointF center = new PointF((float)(inputImg.Width / 2), (float)(inputImg.Height / 2));
        // Translating to the center, rotating, then translating back makes the rotation pivot on
        // the image center instead of the top-left corner.
        g.TranslateTransform(center.X, center.Y);
        g.RotateTransform(inputAngle);
        g.TranslateTransform(-center.X, -center.Y);
        Rectangle destRect = new Rectangle(0, 0, result.Width, result.Height);
        g.DrawImage(inputImg, destRect);
        g.ResetTransform();
        return result;
    }

    /// <summary>
    /// Requests a canvas from EmfExportFactory using its shared ExportModeFlag. Layout width and
    /// height are rounded up, so 100.2 by 49.6 becomes 101 by 50 and a fractional edge is not cut
    /// off. The stream may be null, as in the Bitmap overload of Convert.
    /// </summary>
    private static Canvas CreateCanvas(DrawingObject shape, ShapeStyle5 style, Stream stream, ImageFormat imageFormat, ConverterSetting converterSetting)
    {
        int mode = EmfExportFactory.ExportModeFlag;
        Canvas canvas = EmfExportFactory.CreateExport(mode, (int)Math.Ceiling((double)style.ComputeLayoutBounds.Width),
            (int)Math.Ceiling((double)style.ComputeLayoutBounds.Height), imageFormat, converterSetting, stream, style);
        return canvas;
    }

    /// <summary>
    /// Computes a nested shape's offset by climbing through its parents, which are stored in Tag,
    /// until a non-nested ancestor is reached. Each step adds the parent's pixel width times the
    /// child's row format Index() over 4000 to x, and the parent's height times Level() over 4000
    /// to y. For example, a parent 200 px wide with Index 1000 adds 50 px. The outermost ancestor's
    /// own sheet offset is never added, so the result is relative to the outermost group.
    /// </summary>
    internal static float[] GetPosition(DrawingObject shape)
    {
        float x = 0f;
        float y = 0f;
        while (shape.IsNestedShape())
        {
            DrawingObject parent = (DrawingObject)shape.Tag;
            x += parent.GetWidthPixels() * shape.get_Context().GetRowFormat().Index() / 4000f;
            y += parent.GetHeightPixels() * shape.get_Context().GetRowFormat().Level() / 4000f;
            shape = parent;
        }
        return new float[2] { x, y };
    }

    /// <summary>
    /// Copies one drawing object's settings into a style in a fixed order: margins, then early
    /// exits, then position, size, shared properties, formula text, kind-specific settings, and
    /// finally fill, border and flips. A group recurses into each child with a new child style.
    /// </summary>
    internal static void FillStyle(DrawingObject shape, ShapeStyle5 style)
    {
        bool hasFormula = false;
        StyleProperties2 textFrame = shape.TextFrame();
        Margins margins = new Margins();
        // Text-frame margins are converted from points to pixels by multiplying by the dpi over
        // 72.
        margins.SetLeft(textFrame.Width() * (shape.GetColumnInfo().GetDpiX() / 72));
        margins.SetTop(textFrame.Spacing() * (shape.GetColumnInfo().GetDpiY() / 72));
        margins.SetRight(textFrame.Height() * (shape.GetColumnInfo().GetDpiY() / 72));
        margins.SetBottom(textFrame.Padding() * (shape.GetColumnInfo().GetDpiY() / 72));
        // The margins are stored before the early returns, so even a hidden or rejected shape
        // leaves FillStyle with its margins set.
        style.SetMargins(margins);
        if (style.Kind == ShadowKind.None)
            return;
        if (shape.IsHidden())
            return;
        // The angle-dependent bounds are read before the size check. Their third and fourth
        // entries become the width and height of ordinary top-level shapes further down.
        int[] bounds = shape.GetAngleBounds(shape.Height);
        // A shape that fails IsValidSize keeps only its margins; its position, size, text, fill
        // and border are never copied.
        if (!IsValidSize(shape))
            return;

        // Nested shapes take the offset accumulated from their parents' proportions; top-level
        // shapes take their cell offsets directly.
        if (shape.IsNestedShape())
        {
            float[] position = GetPosition(shape);
            style.X(position[0]);
            style.Y(position[1]);
        }
        else
        {
            style.X(shape.GetColumnOffset());
            style.Y(shape.GetRowOffset());
        }

        // Nested shapes and straight or bent connectors keep their raw pixel size. Every other
        // shape uses the width and height from the angle bounds computed above.
        if (shape.IsNestedShape() || shape.Options() == CellErrorValue.StraightConnector1 || shape.Options() == CellErrorValue.BentConnector)
        {
            style.Width(shape.GetWidthPixels());
            style.Height(shape.GetHeightPixels());
        }
        else
        {
            style.Width(bounds[2]);
            style.Height(bounds[3]);
        }

        style.isRotatable = shape.IsGrouped2();
        style.Style = shape.Options();
        style.Fill(shape.GetColumnInfo().GetWorkbook());
        style.Outline = shape.GetSheetLayout();
        style.SetUpdating(shape.IsUpdating);
        // When the shape has formula text, its displayed text comes from the linked cell if that
        // cell has display text, and otherwise from evaluating the formula on the sheet.
        // hasFormula is passed on to ApplyText, so most kinds keep this text instead of their
        // stored caption.
        if (!string.IsNullOrEmpty(shape.GetFormulaText()))
            hasFormula = true;
        if (hasFormula)
        {
            string formula = shape.GetFormulaText();
            string text = null;
            Cell cell = shape.ResolveImage();
            if (cell != null && cell.DisplayText() != null)
                text = cell.DisplayText();
            else
                text = shape.GetSheetLayout().Evaluate(formula).ToString();
            if (text != null)
                style.Text(text);
        }

        // Kind-specific settings follow. Kinds with no case here, charts included, receive only
        // the shared settings above and the fill, border and flags applied after the switch.
        switch (shape.Mode())
        {
            case ShapeKind.Group:
                {
                    ShapeGroup2 group = (ShapeGroup2)shape;
                    // Children are insertion-sorted by Index(). A child is inserted before the
                    // first entry with a strictly larger index, so equal indices keep their
                    // original order. For example, indices 3, 1, 2 become [3], then [1, 3], then
                    // [1, 2, 3].
                    ArrayList ordered = new ArrayList();
                    DrawingObject[] children = group.GetChildArray();
                    for (int i = 0; i < children.Length; i++)
                    {
                        DrawingObject child = children[i];
                        if (ordered.Count == 0)
                        {
                            ordered.Add(child);
                            continue;
                        }
                        bool inserted = false;
                        for (int j = 0; j < ordered.Count; j++)
                        {
                            DrawingObject current = (DrawingObject)ordered[j];
                            if (current.Index() > child.Index())
                            {
                                ordered.Insert(j, child);
                                inserted = true;
                                break;
                            }
                        }
                        if (!inserted)
                            ordered.Add(child);
                    }
                    for (int i = 0; i < ordered.Count; i++)
                    {
                        DrawingObject child = (DrawingObject)ordered[i];
                        // Each child gets its own style that points back to this group.
                        // swapOnRotation is set on it, so the child is never treated as a
                        // top-level shape.
                        ShapeStyle5 childStyle = new ShapeStyle5(Map(child.Mode()));
                        childStyle.parent = style;
                        childStyle.swapOnRotation = true;
                        // Chart children are marked to render as images and carry their sheet
                        // context, because the shape switch has no chart case that could describe
                        // them.
                        if (child.Mode() == ShapeKind.Chart)
                        {
                            childStyle.renderAsImage = true;
                            childStyle.sheetContext = ((StyledCell)ordered[i]).Style25();
                        }
                        // The child style is filled before it is added, so items follows the
                        // sorted Index order.
                        FillStyle(child, childStyle);
                        style.items.Add(childStyle);
                    }
                    break;
                }
            // Labels take alignment from their CellFormatOptions view and a flip mode, but no text
            // run parsing and no ApplyRotation call.
            case ShapeKind.Label:
                ApplyTextAlignment((CellFormatOptions)shape, style);
                ApplyOrientation(shape, style);
                break;
            case ShapeKind.Button:
                // ApplyRotation truncates HeightValue to a whole number of degrees. ApplyFlags,
                // which runs after the switch, calls Rotation again with shape.Height.
                ApplyText(((WorksheetAccessor)shape).GetProps(), style, hasFormula);
                ApplyRotation(shape, style);
                break;
            case ShapeKind.GroupBox:
                ApplyText(((SectionLink)shape).GetProps(), style, hasFormula);
                break;
            // AutoShapes keep the shape as formatter and receive orientation, alignment, text,
            // adjustment values and rotation, in that order.
            case ShapeKind.AutoShape:
                style.formatter = shape;
                ApplyOrientation(shape, style);
                ApplyTextAlignment((ChartDataFormat2)shape, style);
                ApplyText(shape.GetProps(), style, hasFormula);
                ApplyAdjustments(shape, style);
                ApplyRotation(shape, style);
                break;
            case ShapeKind.Spinner:
                ApplyText(((SheetRecord3)shape).GetProps(), style, hasFormula);
                ApplyRotation(shape, style);
                break;
            case ShapeKind.ScrollBar:
                ApplyText(((Link2)shape).GetProps(), style, hasFormula);
                break;
            // Pictures and images only record the shape as formatter; no text or alignment is
            // applied to them.
            case ShapeKind.Picture:
            case ShapeKind.Image:
                style.formatter = shape;
                break;
            case ShapeKind.CheckBox:
                {
                    VisibilityController checkBox = (VisibilityController)shape;
                    // CheckBox and OptionButton use the two-argument ApplyText, so their stored
                    // caption always replaces any formula text set above.
                    ApplyText(checkBox.GetProps(), style);
                    style.Formatting = Map(checkBox.ResolveState());
                    break;
                }
            case ShapeKind.OptionButton:
                {
                    DataItem optionButton = (DataItem)shape;
                    ApplyText(optionButton.GetProps(), style);
                    // IsDirty alone chooses between Checked and Unchecked; option buttons never
                    // get the Mixed state.
                    if (optionButton.IsDirty())
                        style.Formatting = SelectionMode.Checked;
                    else
                        style.Formatting = SelectionMode.Unchecked;
                    break;
                }
            case ShapeKind.DialogFrame:
                ApplyText(((PageView2)shape).GetProps(), style, hasFormula);
                break;
            case ShapeKind.ListBox:
                {
                    // The list items are the display texts of the first column of the parsed
                    // range, from FirstRow to LastRow inclusive, read from the list box's own
                    // sheet. An empty formula leaves the item list untouched.
                    FormulaRecord2 listBox = (FormulaRecord2)shape;
                    if (string.IsNullOrEmpty(listBox.GetFormulaText2()))
                        break;
                    for (int row = listBox.ParseFormula().FirstRow; row <= listBox.ParseFormula().LastRow; row++)
                    {
                        string item = listBox.GetSheetLayout().GetCells().GetCell(row, listBox.ParseFormula().FirstColumn, false).DisplayText();
                        style.Items.Add(item);
                    }
                    // Column indexes are copied only when present, so a null result leaves
                    // Siblings unchanged.
                    if (listBox.GetColumnIndexes() != null)
                        style.Siblings = listBox.GetColumnIndexes();
                    break;
                }
            case ShapeKind.Frame:
                ApplyText(((ChildCollector)shape).GetProps(), style, hasFormula);
                break;
            case ShapeKind.ComboBox:
                {
                    // Combo box items are built the same way as list box items, from the first
                    // column of Range(). The current text, when not null, becomes the caption.
                    SharedString comboBox = (SharedString)shape;
                    if (string.IsNullOrEmpty(comboBox.FormulaText()))
                        break;
                    for (int row = comboBox.Range().FirstRow; row <= comboBox.Range().LastRow; row++)
                    {
                        string item = comboBox.GetSheetLayout().GetCells().GetCell(row, comboBox.Range().FirstColumn, false).DisplayText();
                        style.Items.Add(item);
                    }
                    if (comboBox.Text() != null)
                        style.Caption = comboBox.Text();
                    break;
                }
            case ShapeKind.Embedded:
                // Embedded objects take their text settings from the wrapped target's Format
                // rather than from the wrapper itself.
                ApplyText(((ShapeWrapper)shape).GetTarget().Format, style, hasFormula);
                break;
            case ShapeKind.Comment:
                style.formatter = shape;
                ApplyOrientation(shape, style);
                ApplyText(shape.GetProps(), style, hasFormula);
                ApplyAdjustments(shape, style);
                ApplyRotation(shape, style);
                break;
            // Text boxes add paragraph runs after rotation. This is the only kind that calls
            // ApplyParagraphs.
            case ShapeKind.TextBox:
                style.formatter = shape;
                ApplyOrientation(shape, style);
                ApplyTextAlignment((ParagraphFormat)shape, style);
                ApplyAdjustments(shape, style);
                ApplyText(shape.GetProps(), style, hasFormula);
                ApplyRotation(shape, style);
                ApplyParagraphs(shape, style);
                break;
        }

        // Fill, border and flags are applied to every shape that passed the early exits, groups
        // included, after any children have been filled.
        ApplyFill(shape, style);
        ApplyBorder(shape, style);
        ApplyFlags(shape, style);
    }

    /// <summary>
    /// Copies the vertical and horizontal flip flags from the shape's context buffer and sets the
    /// rotation from shape.Height, the same value used for the angle bounds in FillStyle.
    /// </summary>
    private static void ApplyFlags(DrawingObject shape, ShapeStyle5 style)
    {
        style.SetFlipVertical(shape.get_Context().Buffer().IsFlippedVertically());
        style.SetFlipHorizontal(shape.get_Context().Buffer().IsFlippedHorizontally());
        style.Rotation(shape.Height);
    }

    /// <summary>
    /// Builds the style's item container from the shape's paragraph list and skips inactive
    /// paragraphs. Each entry's Owner is mapped to a PathCommand and its Items are copied, and each
    /// paragraph's start and end offsets are kept. An empty list returns before Container is
    /// touched. A list whose paragraphs are all inactive still installs an empty container.
    /// </summary>
    private static void ApplyParagraphs(DrawingObject shape, ShapeStyle5 style)
    {
        ArrayList paragraphs = shape.Helper().Items();
        ItemList itemList = new ItemList();
        ArrayList groups = new ArrayList();
        if (paragraphs.Count == 0)
            return;
        foreach (EntryCollection paragraph in paragraphs)
        {
            if (!paragraph.isActive)
                continue;
            ArrayList states = new ArrayList();
            ItemCollection8 collection = new ItemCollection8();
            foreach (ItemHolder2 holder in paragraph.GetEntries())
            {
                StateHolder state = new StateHolder();
                state.Style = Map(holder.Owner);
                state.Items = holder.Items();
                states.Add(state);
            }
            collection.Items = states;
            collection.EndOffset = paragraph.endOffset;
            collection.StartOffset = paragraph.startOffset;
            groups.Add(collection);
        }
        itemList.SetItems(groups);
        style.Container = itemList;
    }

    /// <summary>
    /// Translates a segment kind to the matching path command; any kind not listed becomes
    /// PathCommand.None.
    /// </summary>
    private static PathCommand Map(CategoryKind kind)
    {
        switch (kind)
        {
            case CategoryKind.MoveTo:
                return PathCommand.MoveTo;
            case CategoryKind.LineTo:
                return PathCommand.LineTo;
            case CategoryKind.CurveTo:
                return PathCommand.CurveTo;
            case CategoryKind.ArcTo:
                return PathCommand.ArcTo;
            case CategoryKind.Close:
                return PathCommand.Close;
            case CategoryKind.QuadTo:
                return PathCommand.QuadTo;
            default:
                return PathCommand.None;
        }
    }

    /// <summary>
    /// Collects adjustment values from the shape's current style. A null style leaves Adjustments
    /// untouched, while a style with no entries leaves an empty AdjustmentValues. Only entries
    /// whose lowercased Second starts with the prefix from RecordTableEnumerator.b are used.
    /// </summary>
    private static void ApplyAdjustments(DrawingObject shape, ShapeStyle5 style)
    {
        if (shape.CurrentStyle() == null)
            return;
        style.Adjustments = new AdjustmentValues();
        PageMargins geometry = shape.CurrentStyle();
        if (geometry.Entries() == null)
            return;
        foreach (StringPair entry in geometry.Entries())
        {
            string name = entry.Second.ToLower();
            if (!name.StartsWith(RecordTableEnumerator.b("", 16)))
                continue;
            // The first four characters are dropped and the rest is trimmed. Only a numeric
            // remainder is parsed and added, so a remainder of " 25" adds 25 and a non-numeric one
            // is skipped.
            string value = name.Substring(4).Trim();
            if (!SpreadsheetUtilities.IsNumericLiteral(value))
                continue;
            style.Adjustments.Values.Add(int.Parse(value));
        }
    }

    /// <summary>
    /// Decides whether a shape has a drawable size. Lines and connectors may have one zero
    /// dimension, as horizontal or vertical lines do, but not both, and neither may be negative.
    /// Every other kind needs both dimensions strictly positive, so a 100 by 0 line passes while a
    /// 100 by 0 rectangle does not.
    /// </summary>
    private static bool IsValidSize(DrawingObject shape)
    {
        CellErrorValue kind = shape.Options();
        switch (kind)
        {
            case CellErrorValue.Line:
            case CellErrorValue.StraightConnector1:
            case CellErrorValue.BentConnector:
            case CellErrorValue.CurvedConnector:
                if (shape.GetWidthPixels() == 0 && shape.GetHeightPixels() == 0)
                    return false;
                return shape.GetWidthPixels() >= 0 && shape.GetHeightPixels() >= 0;
            default:
                return shape.GetWidthPixels() > 0 && shape.GetHeightPixels() > 0;
        }
    }

    /// <summary>
    /// Sets the color's alpha to (1 − transparency) × 255, truncated. For example, 0.25 gives 191
    /// and 0 gives 255. transparency must lie between 0 and 1, because Color.FromArgb throws
    /// ArgumentException for an alpha outside 0 to 255.
    /// </summary>
    private static Color BlendColor(double transparency, Color color)
    {
        return Color.FromArgb((int)((1d - transparency) * 255d), color);
    }

    /// <summary>
    /// Sets the style's fill from the shape's drawing mode. The brush builder is read from the fill
    /// and stored back first, so the gradient and picture cases can fill it in place, while the
    /// none and solid cases clear it. Modes with no case leave the fill as it was.
    /// </summary>
    private static void ApplyFill(DrawingObject shape, ShapeStyle5 style)
    {
        CellFormat2 drawing = shape.Drawing();
        BrushBuilder2 builder = style.GetFill().GetBrushBuilder();
        style.GetFill().SetBrushBuilder(builder);
        switch (shape.Drawing().GetMode())
        {
            case FillKind.None:
                style.GetFill().SetAutomatic(false);
                // With no layout, a "none" fill falls back to automatic with no brush.
                if (shape.Layout() == null)
                {
                    style.GetFill().SetAutomatic(true);
                    style.GetFill().SetBrushBuilder(null);
                    return;
                }
                // When the top entry exists and its Name converts to a non-zero integer, an opaque
                // color resolved against the workbook is used. The brush builder is removed
                // whether or not a color was set.
                if (shape.Layout().Top != null && System.Convert.ToInt32(shape.Layout().Top.Name) != 0)
                    style.GetFill().SetColor(BlendColor(0d, shape.Layout().Top.Data.ResolveColor(shape.GetColumnInfo().GetWorkbook())));
                style.GetFill().SetBrushBuilder(null);
                return;
            case FillKind.Automatic:
                style.GetFill().SetAutomatic(true);
                return;
            case FillKind.Solid:
                style.GetFill().SetAutomatic(false);
                // For a solid fill, the foreground color's alpha becomes (1 − Opacity()) × 255.
                style.GetFill().SetColor(BlendColor(drawing.GetFontHandler().Opacity(), drawing.GetFontHandler().ForegroundColor()));
                style.GetFill().SetBrushBuilder(null);
                return;
            case FillKind.Gradient:
                style.GetFill().SetAutomatic(false);
                // The gradient case keeps the brush builder and fills its path brushes from the
                // shape's gradient definition.
                ApplyGradient(shape, builder.PathBrushes());
                return;
            case FillKind.Picture:
                style.GetFill().SetAutomatic(false);
                ApplyImageFill(shape.Drawing(), builder.Textures());
                // When raw header bytes exist, they are decoded as an image and used as a texture
                // clipped to the style's frame rectangle. The MemoryStream is left open because
                // Image.FromStream needs its stream for as long as the image is used.
                if (drawing.GetBorderHandler().GetHeaderPayload() != null)
                {
                    byte[] data = drawing.GetBorderHandler().GetHeaderPayload();
                    MemoryStream stream = new MemoryStream(data);
                    Image image = Image.FromStream(stream);
                    GraphicsPath path = new GraphicsPath();
                    path.AddRectangle(style.Frame);
                    builder.SetTexture(image, path);
                }
                return;
            case FillKind.Inherited:
                style.GetFill().SetAutomatic(true);
                return;
        }
    }

    /// <summary>
    /// Translates a gradient sizing mode to a rendering gradient mode; any unlisted value becomes
    /// Path.
    /// </summary>
    internal static GradientMode Map(SizeMode mode)
    {
        switch (mode)
        {
            case SizeMode.Linear:
                return GradientMode.Linear;
            case SizeMode.Rectangular:
                return GradientMode.Rectangular;
            case SizeMode.Path:
                return GradientMode.Path;
            case SizeMode.Shape:
                return GradientMode.Shape;
            default:
                return GradientMode.Path;
        }
    }

    /// <summary>
    /// Translates a corner or center anchor kind to the matching HyperlinkType; any unlisted value
    /// becomes None.
    /// </summary>
    internal static HyperlinkType Map(ReasonKind kind)
    {
        switch (kind)
        {
            case ReasonKind.TopLeft:
                return HyperlinkType.TopLeft;
            case ReasonKind.TopRight:
                return HyperlinkType.TopRight;
            case ReasonKind.BottomLeft:
                return HyperlinkType.BottomLeft;
            case ReasonKind.BottomRight:
                return HyperlinkType.BottomRight;
            case ReasonKind.Center:
                return HyperlinkType.Center;
            default:
                return HyperlinkType.None;
        }
    }

    /// <summary>
    /// Copies angle, fill mode, focus shape and color stops from the shape's gradient definition
    /// into the brush. Without a gradient handler, the brush is left untouched. Stops are added in
    /// handler order.
    /// </summary>
    private static void ApplyGradient(DrawingObject shape, GradientBrushBuilder brush)
    {
        if (shape.Drawing().GetFillHandler() == null)
            return;
        GradientFill fill = shape.Drawing().GetFillHandler();
        brush.SetAngle(fill.Angle());
        brush.SetFillMode(Formatter.ToScaleKind(fill.Placement()));
        brush.SetShape(MapFocus(fill.Pick()));
        for (int i = 0; i < fill.Stops().Count; i++)
        {
            ColorTint stop = fill.Stops().GetItem(i);
            Color stopColor = stop.CellColor.Color;
            // Each stop keeps its RGB, but its alpha comes from the stop percent using integer
            // math: 50 gives 50 × 255 / 100 = 127. A percent above 100 would exceed 255 and make
            // FromArgb throw.
            Color color = Color.FromArgb(stop.GetPercent() * 255 / 100, stopColor.R, stopColor.G, stopColor.B);
            brush.GetColorStops().Add(color, (float)stop.GetSeconds());
        }
    }

    /// <summary>
    /// Copies picture-fill options from the drawing's border handler into the texture fill and
    /// returns early when there is no handler. The tiled flag follows IsAgileEncryption(). A tiled
    /// fill takes offsets, opacity, quality, kind and placement from the agile info; otherwise
    /// repeat, skew, shear, spread, blur and zoom come from the standard info.
    /// </summary>
    private static void ApplyImageFill(CellFormat2 format, ImageFill fill)
    {
        WorkbookEncryption info = format.GetBorderHandler();
        if (info == null)
            return;
        fill.SetTiled(info.IsAgileEncryption());
        if (info.IsAgileEncryption())
        {
            fill.SetOffsetX(info.GetAgileInfo().Width);
            fill.SetOffsetY(info.GetAgileInfo().Height);
            fill.SetOpacity(info.GetAgileInfo().HorizontalGap);
            fill.SetQuality(info.GetAgileInfo().VerticalGap);
            fill.SetKind(Map(info.GetAgileInfo().Alignment));
            fill.SetPlacement(Map(info.GetAgileInfo().Fill));
            return;
        }
        fill.SetRepeat(Map(info.GetStandardInfo().Fill));
        fill.SetSkew(info.GetStandardInfo().Width);
        fill.SetShear(info.GetStandardInfo().Height);
        fill.SetSpread(info.GetStandardInfo().Margin);
        fill.SetBlur(info.GetStandardInfo().Depth);
        fill.SetZoom(info.GetStandardInfo().Scale);
    }

    /// <summary>
    /// Sets the style's line from the shape's border settings and returns before any line details
    /// when the border is not visible. Line width is converted from points to pixels and rounded
    /// half up: 2 pt at 96 dpi gives 2.67 + 0.5, which becomes 3.
    /// </summary>
    private static void ApplyBorder(DrawingObject shape, ShapeStyle5 style)
    {
        style.Line().IsVisible = !shape.Borders().Visible();
        if (!shape.Borders().Visible())
            return;
        ShapeFormat2 border = shape.Borders();
        style.Line().Mode = Map(border.LineStyle());
        style.Line().Outline = Map(border.FillMode());
        style.Line().Scale((int)(border.LineWidth() * shape.GetColumnInfo().GetDpiY() / 72d + 0.5));
        // Any width that rounds to 1 or less is raised to 1.01, so a thin border still has a pen
        // width above one pixel.
        if (style.Line().Scale() < 1.01f)
            style.Line().Scale(1.01f);
        // The border color's alpha is (1 − Transparency()) × 255, through the same BlendColor used
        // for fills.
        style.Line().ForeColor = BlendColor(border.Transparency(), border.FillColor());
    }

    /// <summary>
    /// Maps six text-layout properties of a label's format options onto the style's line settings.
    /// The Map overload used for each property follows that property's return type.
    /// </summary>
    private static void ApplyTextAlignment(CellFormatOptions options, ShapeStyle5 style)
    {
        style.Line().Fill(Map(options.Flags()));
        style.Line().Style(Map(options.Weight()));
        style.Line().Border(Map(options.Alignment()));
        style.Line().Highlight(Map(options.Mode9()));
        style.Line().Shadow(Map(options.Level()));
        style.Line().Frame(Map(options.Style26()));
    }

    /// <summary>
    /// Same six text-layout settings as the other ApplyTextAlignment overloads, taken from a
    /// paragraph format's Borders() for text boxes.
    /// </summary>
    private static void ApplyTextAlignment(ParagraphFormat paragraph, ShapeStyle5 style)
    {
        style.Line().Fill(Map(paragraph.Borders().HorizontalAlign()));
        style.Line().Style(Map(paragraph.Borders().Rotation()));
        style.Line().Border(Map(paragraph.Borders().VerticalAlign()));
        style.Line().Highlight(Map(paragraph.Borders().TextWrap()));
        style.Line().Shadow(Map(paragraph.Borders().Indent()));
        style.Line().Frame(Map(paragraph.Borders().VerticalJustify()));
    }

    /// <summary>
    /// Same six settings, taken from an autoshape's data format Borders().
    /// </summary>
    private static void ApplyTextAlignment(ChartDataFormat2 dataFormat, ShapeStyle5 style)
    {
        style.Line().Fill(Map(dataFormat.Borders().HorizontalAlign()));
        style.Line().Style(Map(dataFormat.Borders().Rotation()));
        style.Line().Border(Map(dataFormat.Borders().VerticalAlign()));
        style.Line().Highlight(Map(dataFormat.Borders().TextWrap()));
        style.Line().Shadow(Map(dataFormat.Borders().Indent()));
        style.Line().Frame(Map(dataFormat.Borders().VerticalJustify()));
    }

    /// <summary>
    /// Convenience overload that always replaces the style's text with the segments' own text.
    /// </summary>
    private static void ApplyText(RangeSegmenter segments, ShapeStyle5 style)
    {
        ApplyText(segments, style, false);
    }

    /// <summary>
    /// Applies text, base font, alignment and rich-text runs to a style. When keepText is true, any
    /// formula text already set is kept. Null text becomes empty, and empty text returns before any
    /// font or alignment is set. The base font and opaque color are applied only when a current
    /// range exists.
    /// </summary>
    private static void ApplyText(RangeSegmenter segments, ShapeStyle5 style, bool keepText)
    {
        if (!keepText)
            style.Text(segments.Text());
        if (style.GetText() == null)
            style.Text(string.Empty);
        if (style.GetText() == "")
            return;
        if (segments.CurrentRange() != null)
        {
            style.Font(CreateFont(segments.Range()));
            style.TextColor(Color.FromArgb(255, segments.Range().Color()));
        }
        style.HorizontalAlign = Map(segments.Kind());
        style.VerticalAlign = Map(segments.Alignment());
        style.WrapMode = Map(segments.Mode());
        style.Level = segments.Position;
        // Without segments, the text is drawn with the base font only and no rich pieces are
        // added.
        if (!segments.HasSegments)
            return;

        ArrayList parts = segments.SplitByText();
        string text = style.GetText();
        int start = 0;
        int length = 0;
        for (int i = 0; i < parts.Count; i++)
        {
            CellReference part = (CellReference)parts[i];
            // Each part gives a start offset in Row() and a length in Column(). A part starting at
            // or past the end of the text is skipped.
            start = part.Row();
            if (part.Row() >= text.Length)
                continue;
            length = part.Column();
            // Lengths that would run past the text are clipped, and the last part is stretched to
            // the end. For example, with 10 characters a last part starting at 3 with length 2
            // covers 3 to 9, 7 characters.
            if (part.Row() + 1 + part.Column() > text.Length)
                length = text.Length - part.Row();
            if (i == parts.Count - 1 && text.Length > part.Row() + part.Column())
                length = text.Length - part.Row();
            string piece = text.Substring(start, length);
            // A part with no own target uses the range's default font info.
            FontInfo2 fontInfo = part.CurrentTarget() == null ? segments.Range() : part.Target();
            Font font = CreateFont(fontInfo);
            // The style's text color is overwritten on every run, so after the loop it holds the
            // color of the last run handled.
            style.TextColor(Color.FromArgb(255, fontInfo.Color()));
            TextPiece label = new TextPiece(piece, font, Color.FromArgb(255, fontInfo.Color()), LabelMode.Rich);
            style.Children.Add(label);
        }
    }

    /// <summary>
    /// Chooses a flip mode: 1 for no flip, 2 for horizontal, 3 for both and 4 for vertical.
    /// Top-level straight and bent connectors use a table of exact rotations of 0, 90, 180 or 270
    /// combined with the flip flags. For example, rotation 90 with no flips gives 4. A combination
    /// not in the table, or a rotation such as 89.9, leaves FlipMode unchanged but still returns.
    /// </summary>
    private static void ApplyOrientation(DrawingObject shape, ShapeStyle5 style)
    {
        CellErrorValue kind = shape.Options();
        bool flipH = shape.get_Context().Buffer().IsFlippedHorizontally();
        bool flipV = shape.get_Context().Buffer().IsFlippedVertically();
        if ((kind == CellErrorValue.StraightConnector1 || kind == CellErrorValue.BentConnector)
            && !shape.IsNestedShape() && !shape.IsGrouped2())
        {
            double rotation = shape.HeightValue;
            if (rotation == 0d && !flipH && !flipV)
                style.FlipMode = 1;
            else if (rotation == 0d && flipH && !flipV)
                style.FlipMode = 2;
            else if (rotation == 180d && flipH && !flipV)
                style.FlipMode = 4;
            else if (rotation == 180d && !flipH && !flipV)
                style.FlipMode = 3;
            else if (rotation == 270d && !flipH && flipV)
                style.FlipMode = 1;
            else if (rotation == 90d && flipH && flipV)
                style.FlipMode = 2;
            else if (rotation == 90d && !flipH && !flipV)
                style.FlipMode = 4;
            else if (rotation == 270d && flipH && !flipV)
                style.FlipMode = 3;
            else if (rotation == 0d && !flipH && flipV)
                style.FlipMode = 4;
            else if (rotation == 0d && flipH && flipV)
                style.FlipMode = 3;
            return;
        }
        if (!flipH && !flipV)
            style.FlipMode = 1;
        else if (flipH && flipV)
            style.FlipMode = 3;
        else if (flipH)
            style.FlipMode = 2;
        else
            style.FlipMode = 4;
    }

    /// <summary>
    /// Builds a GDI+ font, measured in points, from the font info's bold, italic, strikeout and
    /// underline flags. A name that contains the string from RecordTableEnumerator.b, compared
    /// case-insensitively, replaces all style flags with Italic alone.
    /// </summary>
    internal static Font CreateFont(FontInfo2 fontInfo)
    {
        FontStyle fontStyle = FontStyle.Regular;
        if (fontInfo.IsBold())
            fontStyle |= FontStyle.Bold;
        if (fontInfo.IsItalic())
            fontStyle |= FontStyle.Italic;
        if (fontInfo.IsStrikeout())
            fontStyle |= FontStyle.Strikeout;
        if (fontInfo.UnderlineKind() != 0)
            fontStyle |= FontStyle.Underline;
        if (fontInfo.FontName().ToUpper().Contains(RecordTableEnumerator.b("", 8).ToUpper()))
            fontStyle = FontStyle.Italic;
        double size = fontInfo.Size();
        Font font = new Font(fontInfo.FontName(), (float)size, fontStyle);
        string name = fontInfo.FontName();
        // When the created font's family name equals that same string, the last space-separated
        // word of the requested name is dropped and the font is created once more. For example, a
        // name with words "A B C" is retried as "A B". A name with no space after its first
        // character is not retried.
        if (font.Name == RecordTableEnumerator.b("", 8))
        {
            int index = name.LastIndexOf(' ');
            if (index > 0)
            {
                name = name.Substring(0, index);
                font = new Font(name, (float)size, fontStyle);
            }
        }
        return font;
    }

    /// <summary>
    /// Turns a fully transparent color opaque and keeps its RGB. Any other alpha, partial ones
    /// included, is returned unchanged.
    /// </summary>
    private static Color ToOpaque(Color color)
    {
        if (color.A == 0)
            return Color.FromArgb(255, color);
        return color;
    }

    /// <summary>
    /// Darkens or lightens a color around a tint of 0.5, which returns it unchanged. Below 0.5 each
    /// channel is scaled by tint × 2, so a tint of 0.25 takes R 200 to 100. Above 0.5 each channel
    /// moves toward 255 by (1 − tint) × 2, so a tint of 0.75 takes R 100 to 100 + 155 × 0.5, which
    /// becomes 177. Either change makes the result opaque.
    /// </summary>
    private static Color BlendColor(Color color, double tint)
    {
        if (tint < 0.5)
        {
            double factor = tint * 2d;
            color = Color.FromArgb((int)(color.R * factor), (int)(color.G * factor), (int)(color.B * factor));
        }
        else if (tint > 0.5)
        {
            double factor = (1d - tint) * 2d;
            color = Color.FromArgb((int)(color.R + (255 - color.R) * factor), (int)(color.G + (255 - color.G) * factor),
                (int)(color.B + (255 - color.B) * factor));
        }
        return color;
    }

    /// <summary>
    /// Rearranges a color blend by mode. Mode 1 returns the same instance. Mode 2 reverses the
    /// stops and mirrors their positions (p becomes 1 − p). Mode 3 squeezes the stops into the
    /// first half and mirrors them into the second, giving 2n − 1 stops with the last stop shared
    /// at the center: [A, B] at [0, 1] becomes [A, B, A] at [0, 0.5, 1]. Mode 4 does the same with
    /// the reversed stops, giving [B, A, B]. Any other mode sets both arrays to null.
    /// </summary>
    private static ColorBlend MirrorBlend(ColorBlend blend, int mode)
    {
        ColorBlend result = new ColorBlend();
        Color[] colors = null;
        float[] positions = null;
        int count = blend.Colors.Length;
        switch (mode)
        {
            case 1:
                return blend;
            case 2:
                colors = new Color[count];
                positions = new float[count];
                for (int i = 0; i < blend.Colors.Length; i++)
                {
                    colors[i] = blend.Colors[count - i - 1];
                    positions[i] = 1f - blend.Positions[count - i - 1];
                }
                break;
            case 3:
                count = count * 2 - 1;
                colors = new Color[count];
                positions = new float[count];
                for (int i = 0; i < blend.Colors.Length; i++)
                {
                    colors[i] = blend.Colors[i];
                    positions[i] = blend.Positions[i] / 2f;
                }
                for (int i = 0; i < blend.Colors.Length - 1; i++)
                {
                    colors[count - i - 1] = colors[i];
                    positions[count - i - 1] = 1f - positions[i];
                }
                break;
            case 4:
                count = count * 2 - 1;
                colors = new Color[count];
                positions = new float[count];
                for (int i = 0; i < blend.Colors.Length; i++)
                {
                    colors[i] = blend.Colors[blend.Colors.Length - i - 1];
                    positions[i] = (1f - blend.Positions[blend.Colors.Length - i - 1]) / 2f;
                }
                for (int i = 0; i < blend.Colors.Length - 1; i++)
                {
                    colors[count - i - 1] = colors[i];
                    positions[count - i - 1] = 1f - positions[i];
                }
                break;
        }
        result.Colors = colors;
        result.Positions = positions;
        return result;
    }

    /// <summary>
    /// Translates a drawing-object kind to the style kind passed to ShapeStyle5. Unlisted kinds,
    /// AutoShape among them, become TextBox.
    /// </summary>
    internal static ShadowKind Map(ShapeKind kind)
    {
        switch (kind)
        {
            case ShapeKind.Group:
                return ShadowKind.Group;
            case ShapeKind.Label:
                return ShadowKind.Label;
            case ShapeKind.Button:
                return ShadowKind.Button;
            case ShapeKind.GroupBox:
                return ShadowKind.GroupBox;
            case ShapeKind.Chart:
                return ShadowKind.Chart;
            case ShapeKind.Spinner:
                return ShadowKind.Spinner;
            case ShapeKind.ScrollBar:
                return ShadowKind.ScrollBar;
            case ShapeKind.Picture:
                return ShadowKind.Picture;
            case ShapeKind.CheckBox:
                return ShadowKind.CheckBox;
            case ShapeKind.OptionButton:
                return ShadowKind.OptionButton;
            case ShapeKind.DialogFrame:
                return ShadowKind.DialogFrame;
            case ShapeKind.ListBox:
                return ShadowKind.ListBox;
            case ShapeKind.Frame:
                return ShadowKind.Frame;
            case ShapeKind.ComboBox:
                return ShadowKind.ComboBox;
            case ShapeKind.Image:
                return ShadowKind.Image;
            case ShapeKind.Embedded:
                return ShadowKind.Embedded;
            case ShapeKind.Comment:
                return ShadowKind.Comment;
            case ShapeKind.TextBox:
                return ShadowKind.TextBox;
            default:
                return ShadowKind.TextBox;
        }
    }

    /// <summary>
    /// Translates a line dash kind to a pen style; any unlisted value becomes RoundDot, not Solid.
    /// </summary>
    private static PenStyleKind Map(ChartMarkerKind kind)
    {
        switch (kind)
        {
            case ChartMarkerKind.Solid:
                return PenStyleKind.Solid;
            case ChartMarkerKind.Dash:
                return PenStyleKind.Dash;
            case ChartMarkerKind.Dot:
                return PenStyleKind.Dot;
            case ChartMarkerKind.DashDot:
                return PenStyleKind.DashDot;
            case ChartMarkerKind.DashDotDot:
                return PenStyleKind.DashDotDot;
            case ChartMarkerKind.LongDash:
                return PenStyleKind.LongDash;
            case ChartMarkerKind.RoundDot:
                return PenStyleKind.RoundDot;
            case ChartMarkerKind.None:
                return PenStyleKind.None;
            default:
                return PenStyleKind.RoundDot;
        }
    }

    /// <summary>
    /// Translates a border fill mode to a fill pattern; any unlisted value becomes Solid.
    /// </summary>
    private static FillPattern2 Map(DashStyle2 style)
    {
        switch (style)
        {
            case DashStyle2.Solid:
                return FillPattern2.Solid;
            case DashStyle2.Gradient:
                return FillPattern2.Gradient;
            case DashStyle2.Pattern:
                return FillPattern2.Pattern;
            case DashStyle2.Texture:
                return FillPattern2.Texture;
            case DashStyle2.Picture:
                return FillPattern2.Picture;
            default:
                return FillPattern2.Solid;
        }
    }

    /// <summary>
    /// Translates horizontal text alignment; any unlisted value becomes General.
    /// </summary>
    private static StateKind Map(Alignment9 alignment)
    {
        switch (alignment)
        {
            case Alignment9.Left:
                return StateKind.Left;
            case Alignment9.Center:
                return StateKind.Center;
            case Alignment9.Right:
                return StateKind.Right;
            case Alignment9.Justify:
                return StateKind.Justify;
            case Alignment9.Distributed:
                return StateKind.Distributed;
            default:
                return StateKind.General;
        }
    }

    /// <summary>
    /// Translates a text direction value; any unlisted value becomes Horizontal.
    /// </summary>
    private static ArrowStyle2 Map(SummaryType type)
    {
        switch (type)
        {
            case SummaryType.Horizontal:
                return ArrowStyle2.Horizontal;
            case SummaryType.Upward:
                return ArrowStyle2.Upward;
            case SummaryType.Downward:
                return ArrowStyle2.Downward;
            default:
                return ArrowStyle2.Horizontal;
        }
    }

    /// <summary>
    /// Translates vertical alignment; any unlisted value becomes Top.
    /// </summary>
    private static AlignmentMode Map(ZoomLevel2 level)
    {
        switch (level)
        {
            case ZoomLevel2.Top:
                return AlignmentMode.Top;
            case ZoomLevel2.Middle:
                return AlignmentMode.Middle;
            case ZoomLevel2.Bottom:
                return AlignmentMode.Bottom;
            default:
                return AlignmentMode.Top;
        }
    }

    /// <summary>
    /// Translates a check box state for the CheckBox branch of FillStyle; any unlisted value
    /// becomes Unchecked.
    /// </summary>
    private static SelectionMode Map(PriorityKind kind)
    {
        switch (kind)
        {
            case PriorityKind.Unchecked:
                return SelectionMode.Unchecked;
            case PriorityKind.Checked:
                return SelectionMode.Checked;
            case PriorityKind.Mixed:
                return SelectionMode.Mixed;
            default:
                return SelectionMode.Unchecked;
        }
    }

    /// <summary>
    /// Translates a pattern value to the GDI+ HatchStyle of the same name; any unlisted value
    /// becomes Cross.
    /// </summary>
    private static HatchStyle Map(ColorPalette6 pattern)
    {
        switch (pattern)
        {
            case ColorPalette6.Percent05:
                return HatchStyle.Percent05;
            case ColorPalette6.Percent10:
                return HatchStyle.Percent10;
            case ColorPalette6.Percent20:
                return HatchStyle.Percent20;
            case ColorPalette6.Percent30:
                return HatchStyle.Percent30;
            case ColorPalette6.Percent40:
                return HatchStyle.Percent40;
            case ColorPalette6.Percent50:
                return HatchStyle.Percent50;
            case ColorPalette6.Percent60:
                return HatchStyle.Percent60;
            case ColorPalette6.Percent70:
                return HatchStyle.Percent70;
            case ColorPalette6.Percent75:
                return HatchStyle.Percent75;
            case ColorPalette6.Percent80:
                return HatchStyle.Percent80;
            case ColorPalette6.Percent90:
                return HatchStyle.Percent90;
            case ColorPalette6.Percent25:
                return HatchStyle.Percent25;
            case ColorPalette6.LightDownwardDiagonal:
                return HatchStyle.LightDownwardDiagonal;
            case ColorPalette6.LightUpwardDiagonal:
                return HatchStyle.LightUpwardDiagonal;
            case ColorPalette6.DarkDownwardDiagonal:
                return HatchStyle.DarkDownwardDiagonal;
            case ColorPalette6.DarkUpwardDiagonal:
                return HatchStyle.DarkUpwardDiagonal;
            case ColorPalette6.WideDownwardDiagonal:
                return HatchStyle.WideDownwardDiagonal;
            case ColorPalette6.WideUpwardDiagonal:
                return HatchStyle.WideUpwardDiagonal;
            case ColorPalette6.LightVertical:
                return HatchStyle.LightVertical;
            case ColorPalette6.LightHorizontal:
                return HatchStyle.LightHorizontal;
            case ColorPalette6.NarrowVertical:
                return HatchStyle.NarrowVertical;
            case ColorPalette6.NarrowHorizontal:
                return HatchStyle.NarrowHorizontal;
            case ColorPalette6.DarkVertical:
                return HatchStyle.DarkVertical;
            case ColorPalette6.DarkHorizontal:
                return HatchStyle.DarkHorizontal;
            case ColorPalette6.DashedDownwardDiagonal:
                return HatchStyle.DashedDownwardDiagonal;
            case ColorPalette6.DashedUpwardDiagonal:
                return HatchStyle.DashedUpwardDiagonal;
            case ColorPalette6.DashedVertical:
                return HatchStyle.DashedVertical;
            case ColorPalette6.DashedHorizontal:
                return HatchStyle.DashedHorizontal;
            case ColorPalette6.SmallConfetti:
                return HatchStyle.SmallConfetti;
            case ColorPalette6.LargeConfetti:
                return HatchStyle.LargeConfetti;
            case ColorPalette6.ZigZag:
                return HatchStyle.ZigZag;
            case ColorPalette6.Wave:
                return HatchStyle.Wave;
            case ColorPalette6.DiagonalBrick:
                return HatchStyle.DiagonalBrick;
            case ColorPalette6.HorizontalBrick:
                return HatchStyle.HorizontalBrick;
            case ColorPalette6.Weave:
                return HatchStyle.Weave;
            case ColorPalette6.Plaid:
                return HatchStyle.Plaid;
            case ColorPalette6.Divot:
                return HatchStyle.Divot;
            case ColorPalette6.DottedGrid:
                return HatchStyle.DottedGrid;
            case ColorPalette6.DottedDiamond:
                return HatchStyle.DottedDiamond;
            case ColorPalette6.Shingle:
                return HatchStyle.Shingle;
            case ColorPalette6.Trellis:
                return HatchStyle.Trellis;
            case ColorPalette6.Sphere:
                return HatchStyle.Sphere;
            case ColorPalette6.SmallGrid:
                return HatchStyle.SmallGrid;
            case ColorPalette6.Cross:
                return HatchStyle.Cross;
            case ColorPalette6.SmallCheckerBoard:
                return HatchStyle.SmallCheckerBoard;
            case ColorPalette6.LargeCheckerBoard:
                return HatchStyle.LargeCheckerBoard;
            case ColorPalette6.OutlinedDiamond:
                return HatchStyle.OutlinedDiamond;
            case ColorPalette6.SolidDiamond:
                return HatchStyle.SolidDiamond;
            default:
                return HatchStyle.Cross;
        }
    }

    /// <summary>
    /// Translates a gradient orientation; any unlisted value becomes FromCorner.
    /// </summary>
    internal static GradientKind Map(Orientation3 orientation)
    {
        switch (orientation)
        {
            case Orientation3.Horizontal:
                return GradientKind.Horizontal;
            case Orientation3.Vertical:
                return GradientKind.Vertical;
            case Orientation3.DiagonalUp:
                return GradientKind.DiagonalUp;
            case Orientation3.DiagonalDown:
                return GradientKind.DiagonalDown;
            case Orientation3.FromCorner:
                return GradientKind.FromCorner;
            case Orientation3.FromCenter:
                return GradientKind.FromCenter;
            default:
                return GradientKind.FromCorner;
        }
    }

    /// <summary>
    /// Maps the integers 1 to 4 to the four corners and anything else to TopLeft. Under C# overload
    /// rules, an argument typed as int binds to this overload rather than to any enum overload.
    /// </summary>
    internal static BlendDirection Map(int variant)
    {
        switch (variant)
        {
            case 1:
                return BlendDirection.TopLeft;
            case 2:
                return BlendDirection.TopRight;
            case 3:
                return BlendDirection.BottomLeft;
            case 4:
                return BlendDirection.BottomRight;
            default:
                return BlendDirection.TopLeft;
        }
    }

    /// <summary>
    /// Translates an anchor position. All three top positions become TopLeft, Left becomes
    /// TopRight, and any unlisted value becomes Bottom.
    /// </summary>
    private static FillKind3 Map(RangeFlags alignment)
    {
        switch (alignment)
        {
            case RangeFlags.TopLeft:
            case RangeFlags.Top:
            case RangeFlags.TopRight:
                return FillKind3.TopLeft;
            case RangeFlags.Left:
                return FillKind3.TopRight;
            case RangeFlags.Center:
                return FillKind3.Center;
            case RangeFlags.Right:
                return FillKind3.Right;
            case RangeFlags.BottomLeft:
                return FillKind3.BottomLeft;
            case RangeFlags.Bottom:
                return FillKind3.Bottom;
            case RangeFlags.BottomRight:
                return FillKind3.BottomRight;
            default:
                return FillKind3.Bottom;
        }
    }

    /// <summary>
    /// Translates a flip setting to a placement; any unlisted value becomes None.
    /// </summary>
    private static Placement Map(ArrowStyle flip)
    {
        switch (flip)
        {
            case ArrowStyle.Horizontal:
                return Placement.Horizontal;
            case ArrowStyle.Vertical:
                return Placement.Vertical;
            case ArrowStyle.Both:
                return Placement.Both;
            default:
                return Placement.None;
        }
    }

    /// <summary>
    /// Translates an orientation setting to a brush palette; any unlisted value becomes None.
    /// </summary>
    private static BrushPalette Map(AlignmentMode2 mode)
    {
        switch (mode)
        {
            case AlignmentMode2.Horizontal:
                return BrushPalette.Horizontal;
            case AlignmentMode2.Vertical:
                return BrushPalette.Vertical;
            default:
                return BrushPalette.None;
        }
    }

    /// <summary>
    /// Translates a basic geometric kind; any unlisted value becomes Ellipse.
    /// </summary>
    internal static ShapeStyleKind Map(ItemKind kind)
    {
        switch (kind)
        {
            case ItemKind.Rectangle:
                return ShapeStyleKind.Rectangle;
            case ItemKind.Ellipse:
                return ShapeStyleKind.Ellipse;
            case ItemKind.RoundRect:
                return ShapeStyleKind.RoundRect;
            case ItemKind.Triangle:
                return ShapeStyleKind.Triangle;
            case ItemKind.Diamond:
                return ShapeStyleKind.Diamond;
            case ItemKind.Parallelogram:
                return ShapeStyleKind.Parallelogram;
            case ItemKind.Trapezoid:
                return ShapeStyleKind.Trapezoid;
            case ItemKind.Hexagon:
                return ShapeStyleKind.Hexagon;
            case ItemKind.Octagon:
                return ShapeStyleKind.Octagon;
            case ItemKind.Star:
                return ShapeStyleKind.Star;
            default:
                return ShapeStyleKind.Ellipse;
        }
    }

    /// <summary>
    /// Translates a blend mode; any unlisted value becomes Screen, not Normal.
    /// </summary>
    internal static ValueKind7 Map(BlendMode mode)
    {
        switch (mode)
        {
            case BlendMode.Normal:
                return ValueKind7.Normal;
            case BlendMode.Multiply:
                return ValueKind7.Multiply;
            case BlendMode.Screen:
                return ValueKind7.Screen;
            case BlendMode.Overlay:
                return ValueKind7.Overlay;
            default:
                return ValueKind7.Screen;
        }
    }

    /// <summary>
    /// Sets rotation from HeightValue truncated toward zero, so 45.9 degrees becomes 45.
    /// </summary>
    private static void ApplyRotation(DrawingObject shape, ShapeStyle5 style)
    {
        style.Rotation((int)shape.HeightValue);
    }

    /// <summary>
    /// Copies only the two flip flags from the context buffer, horizontal first; unlike ApplyFlags,
    /// it leaves rotation alone.
    /// </summary>
    private static void ApplyFlip(DrawingObject shape, ShapeStyle5 style)
    {
        style.SetFlipHorizontal(shape.get_Context().Buffer().IsFlippedHorizontally());
        style.SetFlipVertical(shape.get_Context().Buffer().IsFlippedVertically());
    }

    /// <summary>
    /// Same six text-layout settings as the other ApplyTextAlignment overloads, taken from a coded
    /// record's Borders().
    /// </summary>
    private static void ApplyTextAlignment(CodedRecord record, ShapeStyle5 style)
    {
        style.Line().Fill(Map(record.Borders().HorizontalAlign()));
        style.Line().Style(Map(record.Borders().Rotation()));
        style.Line().Border(Map(record.Borders().VerticalAlign()));
        style.Line().Highlight(Map(record.Borders().TextWrap()));
        style.Line().Shadow(Map(record.Borders().Indent()));
        style.Line().Frame(Map(record.Borders().VerticalJustify()));
    }
}
