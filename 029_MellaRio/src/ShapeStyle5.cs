/*
 * Models one drawable shape with a frame, a rotation, text and style settings, and draws it on a
 * Canvas by passing it to a PointGeometry routine chosen by Kind and, for AutoShape, by Style.
 * Render first makes sure the layout box exists, because computing it can enlarge tiny widths and
 * heights and fill the bounds field. Draw also shifts the shape through AlignToLayout before
 * rendering on Renderer. A Group draws the shapes in items recursively. A rotated group that has a
 * parent paints its children into a bitmap through an EmfImageExporter and then draws that bitmap
 * rotated about its frame centre.
 */
using System;
internal partial class ShapeStyle5 : IObjectReference
{
    /// <summary>
    /// Set only by the constructor and exposed read-only through Host. The one-argument constructor
    /// leaves it null.
    /// </summary>
    private ElementCollection4 host;
    private ShadowKind kind;
    /// <summary>
    /// Picks the AutoShape drawing routine in Render and the box rule in both bounds updates.
    /// GetCombinedBounds skips shapes whose value is Value20, and TryGrowToFit treats Value20,
    /// Value32, Value34 and Value0 specially.
    /// </summary>
    private CellErrorValue style;
    private bool isVisible;
    private Workbook2 fill;
    private Worksheet2 outline;
    private ItemList container;
    /// <summary>
    /// Internal rather than private because the bounds updates and TryGrowToFit grow it in place.
    /// For style Value0 a width of 0 becomes 1, and for styles Value33 to Value40 a width of at
    /// most 1 gains 2, so Frame and every later draw see the larger size.
    /// </summary>
    internal float width;
    internal float height;
    private float x;
    private float y;
    /// <summary>
    /// The Rotation setter keeps this between 0 and 360, but Render also writes it directly when it
    /// counter-rotates a child, and GetParentRotation reads it on ancestors.
    /// </summary>
    private int rotation;
    /// <summary>
    /// Render sets this to true on a Basic child at the same moment it gives that child a
    /// counter-rotation. Nothing in this class clears it again.
    /// </summary>
    internal bool flipped;
    /// <summary>
    /// Both handles and padding are created in the constructor with this shape passed in. Padding's
    /// Scale() value drives most of the inflation in the bounds updates, and its IsVisible flag
    /// decides whether Basic, Picture and similar kinds are inflated at all.
    /// </summary>
    private ElementStyle2 handles;
    private ShapeStyle2 padding;
    /// <summary>
    /// Starts as CapRenderer.DefaultFont. For FoldedTab, when Text() is non-empty, half of its
    /// Height is added above the layout and content boxes.
    /// </summary>
    private System.Drawing.Font font = CapRenderer.DefaultFont;
    private System.Drawing.Color textColor = System.Drawing.Color.Black;
    private ShapeStyleKind horizontalAlign = ShapeStyleKind.Middle;
    private ShapeStyleKind verticalAlign = ShapeStyleKind.Center;
    private CursorKind border;
    private ValueKind7 wrapMode = ValueKind7.Exact;
    private int level;
    private float spacing;
    private float margin;
    private float scale;
    private float opacity;
    /// <summary>
    /// Only UpdateLayoutBounds writes this, and only for styles Value33 to Value40, where it holds
    /// the box measured by the CapRenderer helper. For every other style it stays the empty
    /// rectangle.
    /// </summary>
    private System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(0, 0, 0, 0);
    private string text = "";
    /// <summary>
    /// Exposed through Children but never read by Render. The shapes a Group draws come from the
    /// public items list below.
    /// </summary>
    private System.Collections.ArrayList children = new System.Collections.ArrayList();
    private ShapeAdjustments geometry;
    private System.Drawing.Drawing2D.GraphicsPath path;
    private SelectionMode formatting;
    /// <summary>
    /// Backs the Items property. It is a different list from the public items field, so shapes
    /// added through Items are not drawn by a Group.
    /// </summary>
    private System.Collections.IList itemList = new System.Collections.ArrayList();
    private int tag;
    private bool isLocked;
    private bool isSelected;
    private System.Collections.IList siblings = new System.Collections.ArrayList();
    private string caption = "";
    /// <summary>
    /// GetParentRotation walks this link. When it is non-null and this shape has a nonzero
    /// rotation, a Group takes the bitmap path in Render.
    /// </summary>
    public ShapeStyle5 parent;
    /// <summary>
    /// When true, styles Value20 and Value32 swap the width and height of their box at a rotation
    /// of exactly 90 or 270. The box position is kept.
    /// </summary>
    public bool swapOnRotation;
    /// <summary>
    /// A Group child with this flag set is not rendered recursively. Instead its sheetContext is
    /// saved as EMF into a memory stream, and that image is drawn directly on the canvas at the
    /// child's frame, so sheetContext must then be non-null.
    /// </summary>
    public bool renderAsImage;
    public bool isRotatable;
    public SheetContext sheetContext;
    public DrawingObject formatter;
    public int drawOrder = 1;
    /// <summary>
    /// The shapes a Group draws, in list order. Render and GetCombinedBounds cast each element to
    /// ShapeStyle5, so any other type stored here throws InvalidCastException when the group is
    /// drawn.
    /// </summary>
    public System.Collections.ArrayList items = new System.Collections.ArrayList();
    public System.Drawing.PointF startPoint = System.Drawing.PointF.Empty;
    public System.Drawing.PointF endPoint = System.Drawing.PointF.Empty;
    /// <summary>
    /// Reading these fields directly does not trigger any computation, unlike ComputeContentBounds
    /// and ComputeLayoutBounds. Both hold whatever the last pass or AlignToLayout left in them.
    /// </summary>
    internal System.Drawing.RectangleF contentBounds = new System.Drawing.RectangleF(0, 0, 0, 0);
    /// <summary>
    /// AlignToLayout moves this box along with the shape. After Draw, its X and Y are therefore no
    /// longer the values UpdateLayoutBounds produced.
    /// </summary>
    internal System.Drawing.RectangleF layoutBounds = new System.Drawing.RectangleF(0, 0, 0, 0);
    /// <summary>
    /// This flag covers layoutBounds and contentBoundsComputed covers contentBounds; only
    /// construction clears them. Once an Update method has run, its getter does not recompute, and
    /// later changes to position, size or padding are not reflected.
    /// </summary>
    private bool boundsComputed = false;
    private bool contentBoundsComputed = false;
    public AdjustmentValues adjustments;
    /// <summary>
    /// Target of Draw. Render calls ResetTransform on it first, so Draw with no Renderer set fails
    /// at that first call.
    /// </summary>
    private Canvas renderer;

    internal bool IsVisible
    {
        get { return isVisible; }
        set { isVisible = value; }
    }

    internal Workbook2 Fill()
    { return fill; }

    internal void Fill(Workbook2 value)
    { fill = value; }

    internal Worksheet2 Outline
    {
        get { return outline; }
        set { outline = value; }
    }

    internal ItemList Container
    {
        get { return container; }
        set { container = value; }
    }

    internal ShapeAdjustments Geometry
    {
        get { return geometry; }
        set { geometry = value; }
    }

    /// <summary>
    /// Nothing here runs the layout pass, so the value is filled only after Render, Refresh,
    /// TryGrowToFit or ComputeLayoutBounds has run it.
    /// </summary>
    internal System.Drawing.RectangleF Bounds()
    { return bounds; }

    internal System.Drawing.Drawing2D.GraphicsPath Path
    {
        get { return path; }
        set { path = value; }
    }

    /// <summary>
    /// Returns the smallest axis-aligned box that holds this shape's frame and the frame of every
    /// listed shape except those with style Value20, as a top-left and bottom-right pair. It reads
    /// raw positions and sizes, so rotation is ignored, and an empty list returns this frame alone.
    /// Example: a frame at (10, 20) sized 30 by 40 plus one shape at (0, 50) sized 20 by 20 gives
    /// corners (0, 20) and (40, 70).
    /// </summary>
    internal void GetCombinedBounds(System.Collections.ArrayList shapes, out System.Drawing.PointF topLeft, out System.Drawing.PointF bottomRight)
    {
        float left = X();
        float top = Y();
        float right = x + Width();
        float bottom = Y() + Height();
        for (int index = 0; index < shapes.Count; index++)
        {
            ShapeStyle5 shape = (ShapeStyle5)shapes[index];
            // A Value20 shape leaves the box unchanged even when it lies wholly outside it.
            if (shape.style == CellErrorValue.Value20)
            {
                continue;
            }
            if (left > shape.x)
            {
                left = shape.x;
            }
            if (top > shape.y)
            {
                top = shape.y;
            }
            if (right < shape.x + shape.width)
            {
                right = shape.x + shape.width;
            }
            if (bottom < shape.y + shape.height)
            {
                bottom = shape.y + shape.height;
            }
        }
        topLeft = new System.Drawing.PointF(left, top);
        bottomRight = new System.Drawing.PointF(right, bottom);
    }

    /// <summary>
    /// Starts at the given shape's parent and walks upward, returning the first nonzero rotation it
    /// meets, so the nearest rotated ancestor wins and the shape's own rotation is never looked at.
    /// For the chain child, group at 0, group at 90, the result is 90. With no rotated ancestor it
    /// returns 0.
    /// </summary>
    private int GetParentRotation(ShapeStyle5 shape)
    {
        while (shape.parent != null)
        {
            if (shape.parent.rotation != 0)
            {
                return shape.parent.rotation;
            }
            shape = shape.parent;
        }
        return 0;
    }

    /// <summary>
    /// Every instance gets its own handles and padding objects, each holding a reference back to
    /// this shape. Both bounds flags start cleared, so the first read or render computes the boxes.
    /// </summary>
    public ShapeStyle5(ElementCollection4 host, ShadowKind kind)
    {
        this.host = host;
        this.kind = kind;
        boundsComputed = false;
        handles = new ElementStyle2(this);
        padding = new ShapeStyle2(this);
    }
    /// <summary>
    /// Creates a shape with no host, so Host returns null.
    /// </summary>
    public ShapeStyle5(ShadowKind kind) : this(null, kind)
    {

    }

    public ElementCollection4 Host
    {
        get { return host; }
    }

    public ShadowKind Kind
    {
        get { return kind; }
        set { kind = value; }
    }

    public CellErrorValue Style
    {
        get { return style; }
        set { style = value; }
    }

    public float Width()
    { return width; }

    public void Width(float value)
    { width = value; }

    public float Height()
    { return height; }

    public void Height(float value)
    { height = value; }

    public float X()
    { return x; }

    public void X(float value)
    { x = value; }

    public float Y()
    { return y; }

    public void Y(float value)
    { y = value; }

    public int Rotation()
    { return rotation; }

    /// <summary>
    /// Brings the angle into the range 0 to 360. Values from 0 to 360 are kept, larger values are
    /// reduced modulo 360, and negative ones are counted back from 360. So 450 becomes 90, 720
    /// becomes 0, -90 becomes 270, and -360 becomes 360 because its remainder is 0.
    /// </summary>
    public void Rotation(int value)
        {
            if (value >= 0)
            {
                if (value <= 360)
                {
                    rotation = value;
                }
                else
                {
                    rotation = value % 360;
                }
            }
            else
            {
                // The C# remainder keeps the sign of the dividend, so -450 % 360 is -90, and
                // adding 360 gives 270.
                rotation = 360 + value % 360;
            }
        }

    /// <summary>
    /// Built fresh from the raw fields on every read, so it reflects any size growth made by the
    /// bounds updates. Changing the returned rectangle does not move the shape.
    /// </summary>
    public System.Drawing.RectangleF Frame
    {
        get { return new System.Drawing.RectangleF(x, y, width, height); }
    }

    public ElementStyle2 Handles
    {
        get { return handles; }
        set { handles = value; }
    }

    public ShapeStyle2 Padding
    {
        get { return padding; }
        set { padding = value; }
    }

    public System.Drawing.Font Font()
    { return font; }

    public void Font(System.Drawing.Font value)
    { font = value; }

    public System.Drawing.Color TextColor()
    { return textColor; }

    public void TextColor(System.Drawing.Color value)
    { textColor = value; }

    public ShapeStyleKind HorizontalAlign
    {
        get { return horizontalAlign; }
        set { horizontalAlign = value; }
    }

    public ShapeStyleKind VerticalAlign
    {
        get { return verticalAlign; }
        set { verticalAlign = value; }
    }

    public CursorKind Border
    {
        get { return border; }
        set { border = value; }
    }

    public ValueKind7 WrapMode
    {
        get { return wrapMode; }
        set { wrapMode = value; }
    }

    public int Level
    {
        get { return level; }
        set { level = value; }
    }

    public float Spacing
    {
        get { return spacing; }
        set { spacing = value; }
    }

    public float Margin
    {
        get { return margin; }
        set { margin = value; }
    }

    public float Scale
    {
        get { return scale; }
        set { scale = value; }
    }

    public float Opacity
    {
        get { return opacity; }
        set { opacity = value; }
    }

    public string Text()
    { return text; }

    public void Text(string value)
    { text = value; }

    public System.Collections.ArrayList Children
    {
        get { return children; }
    }

    public SelectionMode Formatting
    {
        get { return formatting; }
        set { formatting = value; }
    }

    public System.Collections.IList Items
    {
        get { return itemList; }
        set { itemList = value; }
    }

    public int Tag
    {
        get { return tag; }
        set { tag = value; }
    }

    public System.Collections.IList Siblings
    {
        get { return siblings; }
        set { siblings = value; }
    }

    public string Caption
    {
        get { return caption; }
        set { caption = value; }
    }

    public bool IsLocked
    {
        get { return isLocked; }
        set { isLocked = value; }
    }

    public bool IsSelected
    {
        get { return isSelected; }
        set { isSelected = value; }
    }

    /// <summary>
    /// Computes the layout box on the first read. Later reads return the cached value, including
    /// any shift AlignToLayout has applied to it.
    /// </summary>
    internal System.Drawing.RectangleF ComputeLayoutBounds
    {
        get
        {
            if (!boundsComputed)
            {
                UpdateLayoutBounds();
            }
            return layoutBounds;
        }
    }

    /// <summary>
    /// Computes the content box on first read only.
    /// </summary>
    internal System.Drawing.RectangleF ComputeContentBounds
    {
        get
        {
            if (!contentBoundsComputed)
            {
                UpdateContentBounds();
            }
            return contentBounds;
        }
    }

    /// <summary>
    /// Draws this shape on the given canvas. The layout box is computed first because that pass can
    /// enlarge width and height for some styles before any drawing routine reads them. With align
    /// set, the shape is moved by AlignToLayout before drawing, and children of a Group are always
    /// drawn with align false. The canvas transform is then reset and Kind chooses the routine.
    /// </summary>
    public virtual void Render(Canvas canvas, bool align)
    {
        if (!boundsComputed)
        {
            UpdateLayoutBounds();
        }
        if (align)
        {
            AlignToLayout();
        }
        // Resetting here stops transforms left by an earlier shape, such as a rotated group's,
        // from carrying over into this one.
        canvas.ResetTransform();
        switch (Kind)
        {
            case ShadowKind.Group:
                // Only a rotated group that has a parent takes the bitmap path. A rotated group
                // with no parent draws its children through the plain loop further down, with no
                // rotation applied at group level.
                if (rotation != 0 && parent != null)
                {
                    System.Drawing.PointF topLeft;
                    System.Drawing.PointF bottomRight;
                    // The bitmap covers this group's frame together with every child not styled
                    // Value20, so children that reach outside the frame are still captured.
                    GetCombinedBounds(items, out topLeft, out bottomRight);
                    // One pixel is added before truncating to int. Corners (10, 20) and (110, 70)
                    // give a bitmap 101 by 51.
                    int imageWidth = (int)(bottomRight.X - topLeft.X + 1f);
                    int imageHeight = (int)(bottomRight.Y - topLeft.Y + 1f);
                    System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(imageWidth, imageHeight);
                    // This Graphics draws onto the bitmap, and it also backs the GraphicsMeasurer
                    // that the exporter receives through SetHost.
                    System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
                    System.IO.Stream output = new System.IO.MemoryStream();
                    // The exporter is built on the bitmap's Graphics with a fresh memory stream
                    // and this shape. Children rendered through it land in the bitmap instead of
                    // on the canvas.
                    Canvas exporter = new EmfImageExporter(graphics, bitmap, System.Drawing.Imaging.ImageFormat.Png, new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting(), output, this);
                    ((EmfImageExporter)exporter).SetHost(new GraphicsMeasurer(graphics));
                    // Children are drawn in list order, so later entries cover earlier ones.
                    for (int index = 0; index < items.Count; index++)
                    {
                        ShapeStyle5 child = (ShapeStyle5)items[index];
                        // Image children bypass the bitmap. They are drawn straight onto the outer
                        // canvas at their own frame and so are not rotated with the group.
                        if (child.renderAsImage)
                        {
                            SheetContext context = child.sheetContext;
                            System.IO.MemoryStream stream = new System.IO.MemoryStream();
                            context.SaveToStream(stream, System.Drawing.Imaging.ImageFormat.Emf);
                            // A child whose save produced no bytes is skipped, because
                            // Image.FromStream cannot read an empty stream.
                            if (stream.Length == 0L)
                            {
                                continue;
                            }
                            System.Drawing.Image image = System.Drawing.Image.FromStream(stream);
                            // The source rectangle starts one pixel before the image origin and is
                            // one pixel larger than the image in each direction.
                            System.Drawing.RectangleF source = new System.Drawing.RectangleF(-1f, -1f, image.Width + 1, image.Height + 1);
                            System.Drawing.RectangleF target = child.Frame;
                            // Each corner coordinate is raised to at least 2, so a child at (0, 5)
                            // is drawn at (2, 5).
                            if (target.X <= 2f)
                            {
                                target.X = 2f;
                            }
                            if (target.Y <= 2f)
                            {
                                target.Y = 2f;
                            }
                            canvas.DrawImage(image, target, source, System.Drawing.GraphicsUnit.Pixel);
                            // The stream and image are released only after DrawImage, because an
                            // image read by Image.FromStream needs its stream while it is in use.
                            stream.Close();
                            image.Dispose();
                        }
                        else
                        {
                            // This moves the child into bitmap coordinates by changing its fields
                            // in place. The original position is restored after rendering.
                            float childX = child.x;
                            float childY = child.y;
                            // Subtracting the combined top-left places that corner at the bitmap
                            // origin. A child at (40, 30) with topLeft (10, 20) is drawn at (30,
                            // 10).
                            child.x -= topLeft.X;
                            child.y -= topLeft.Y;
                            // align is false, so the child is not shifted a second time. If this
                            // call throws, the restore below does not run and the child keeps its
                            // shifted coordinates.
                            child.Render(exporter, false);
                            child.x = childX;
                            child.y = childY;
                        }
                    }
                    // imageRect starts at -1 on both axes, so copying the bitmap samples from one
                    // pixel before its origin.
                    System.Drawing.RectangleF imageRect = new System.Drawing.RectangleF(-1f, -1f, imageWidth, imageHeight);
                    System.Drawing.RectangleF frame = Frame;
                    // The steps translate to the frame corner, then to the frame centre, rotate,
                    // and translate back, so the pivot is the centre of this group's frame. A
                    // frame at (100, 50) sized 40 by 20 pivots about (120, 60).
                    canvas.TranslateTransform(frame.X, frame.Y);
                    float centerX = frame.Width / 2f;
                    float centerY = frame.Height / 2f;
                    canvas.TranslateTransform(centerX, centerY);
                    canvas.RotateTransform(rotation);
                    canvas.TranslateTransform(-centerX, -centerY);
                    // The bitmap is drawn at the origin of the rotated frame space, so the
                    // combined box's top-left lands on the frame corner before rotation.
                    canvas.DrawImage(bitmap, new System.Drawing.RectangleF(0f, 0f, imageRect.Width, imageRect.Height), imageRect, System.Drawing.GraphicsUnit.Pixel);
                    // Paint runs after the bitmap is already on the canvas, and the bitmap and
                    // output stream are disposed right after it.
                    exporter.Paint();
                    bitmap.Dispose();
                    output.Dispose();
                    return;
                }
                // Here each child is drawn directly on the same canvas, in list order.
                for (int index = 0; index < items.Count; index++)
                {
                    ShapeStyle5 child = (ShapeStyle5)items[index];
                    // Image children are drawn exactly as in the bitmap path, at their clamped
                    // frame on the canvas.
                    if (child.renderAsImage)
                    {
                        SheetContext context = child.sheetContext;
                        System.IO.MemoryStream stream = new System.IO.MemoryStream();
                        context.SaveToStream(stream, System.Drawing.Imaging.ImageFormat.Emf);
                        if (stream.Length == 0L)
                        {
                            continue;
                        }
                        System.Drawing.Image image = System.Drawing.Image.FromStream(stream);
                        System.Drawing.RectangleF source = new System.Drawing.RectangleF(-1f, -1f, image.Width + 1, image.Height + 1);
                        System.Drawing.RectangleF target = child.Frame;
                        if (target.X <= 2f)
                        {
                            target.X = 2f;
                        }
                        if (target.Y <= 2f)
                        {
                            target.Y = 2f;
                        }
                        canvas.DrawImage(image, target, source, System.Drawing.GraphicsUnit.Pixel);
                        stream.Close();
                        image.Dispose();
                        continue;
                    }
                    // A Basic child with no rotation of its own is counter-rotated when an
                    // ancestor of this group, not the group itself, is rotated. With an ancestor
                    // at 90 the child gets 270 and is marked flipped. The change is stored on the
                    // child, so its rotation is no longer 0 and later renders do not repeat it.
                    if (GetParentRotation(this) != 0 && child.Kind == ShadowKind.Basic && child.rotation == 0)
                    {
                        child.rotation = 360 - GetParentRotation(this);
                        child.flipped = true;
                    }
                    // Each child resets the canvas transform itself at the top of Render.
                    child.Render(canvas, false);
                }
                return;
            // Every remaining Kind hands the whole shape to one PointGeometry routine, which reads
            // the shape's fields directly.
            case ShadowKind.Connector:
                PointGeometry.DrawBentConnectorA(canvas, this);
                return;
            case ShadowKind.Basic:
                PointGeometry.RenderShapeA(canvas, this);
                return;
            case ShadowKind.Rotated:
                PointGeometry.DrawRotatedShape(canvas, this);
                return;
            case ShadowKind.Compound:
                PointGeometry.RenderShapeB(canvas, this);
                return;
            case ShadowKind.RaisedFrame:
                PointGeometry.DrawRaisedFrame(canvas, this);
                return;
            case ShadowKind.Picture:
                PointGeometry.DrawImageRotated(canvas, this);
                return;
            case ShadowKind.CheckBox:
                PointGeometry.DrawCheckBoxItem(canvas, this);
                return;
            case ShadowKind.RadioButton:
                PointGeometry.DrawRadioItem(canvas, this);
                return;
            case ShadowKind.Label:
                PointGeometry.DrawCenteredLabel(canvas, this);
                return;
            case ShadowKind.Grid:
                PointGeometry.DrawGridCells(canvas, this);
                return;
            case ShadowKind.FoldedTab:
                PointGeometry.DrawFoldedTab(canvas, this);
                return;
            case ShadowKind.ScrollBar:
                PointGeometry.DrawScrollBarH(canvas, this);
                return;
            case ShadowKind.StreamImage:
                PointGeometry.DrawStreamImage(canvas, this);
                return;
            case ShadowKind.Arrow:
                PointGeometry.DrawArrowLine(canvas, this);
                return;
            case ShadowKind.AutoShape:
                // AutoShape chooses its routine by Style. Several styles share one: Value1 and
                // Value109 use RenderShapeBm, Value2 and Value176 use RenderShapeD, Value4 and
                // Value110 use RenderShapeJ, Value5 and Value127 use RenderShapeF, Value9 and
                // Value117 use RenderShapeK, and Value20 and Value32 use DrawShapeWithLabel.
                // Value120 uses DrawRotatedShape, the same routine as the Rotated kind.
                switch (Style)
                {
                    case CellErrorValue.Value0:
                        PointGeometry.RenderShapeEp(canvas, this);
                        return;
                    case CellErrorValue.Value1:
                        PointGeometry.RenderShapeBm(canvas, this);
                        return;
                    case CellErrorValue.Value2:
                        PointGeometry.RenderShapeD(canvas, this);
                        return;
                    case CellErrorValue.Value4:
                        PointGeometry.RenderShapeJ(canvas, this);
                        return;
                    case CellErrorValue.Value5:
                        PointGeometry.RenderShapeF(canvas, this);
                        return;
                    case CellErrorValue.Value6:
                        PointGeometry.RenderShapeG(canvas, this);
                        return;
                    case CellErrorValue.Value7:
                        PointGeometry.RenderShapeH(canvas, this);
                        return;
                    case CellErrorValue.Value8:
                        PointGeometry.RenderShapeI(canvas, this);
                        return;
                    case CellErrorValue.Value9:
                        PointGeometry.RenderShapeK(canvas, this);
                        return;
                    case CellErrorValue.Value10:
                        PointGeometry.RenderShapeL(canvas, this);
                        return;
                    case CellErrorValue.Value11:
                        PointGeometry.RenderShapeAd(canvas, this);
                        return;
                    case CellErrorValue.Value12:
                        PointGeometry.RenderShapeCy(canvas, this);
                        return;
                    case CellErrorValue.Value13:
                        PointGeometry.RenderShapeU(canvas, this);
                        return;
                    case CellErrorValue.Value15:
                        PointGeometry.RenderShapeCr(canvas, this);
                        return;
                    case CellErrorValue.Value16:
                        PointGeometry.RenderShapeAa(canvas, this);
                        return;
                    case CellErrorValue.Value19:
                        PointGeometry.RenderShapeAk(canvas, this);
                        return;
                    case CellErrorValue.Value20:
                        PointGeometry.DrawShapeWithLabel(canvas, this);
                        return;
                    case CellErrorValue.Value21:
                        PointGeometry.RenderShapeAg(canvas, this);
                        return;
                    case CellErrorValue.Value22:
                        PointGeometry.RenderShapeAb(canvas, this);
                        return;
                    case CellErrorValue.Value23:
                        PointGeometry.RenderShapeBj(canvas, this);
                        return;
                    case CellErrorValue.Value32:
                        PointGeometry.DrawShapeWithLabel(canvas, this);
                        return;
                    case CellErrorValue.Value33:
                        PointGeometry.RenderShapeAo(canvas, this);
                        return;
                    case CellErrorValue.Value34:
                        PointGeometry.RenderShapeAn(canvas, this);
                        return;
                    case CellErrorValue.Value35:
                        PointGeometry.RenderShapeAp(canvas, this);
                        return;
                    case CellErrorValue.Value36:
                        PointGeometry.RenderShapeAq(canvas, this);
                        return;
                    case CellErrorValue.Value38:
                        PointGeometry.RenderShapeEl(canvas, this);
                        return;
                    case CellErrorValue.Value39:
                        PointGeometry.RenderShapeEv(canvas, this);
                        return;
                    case CellErrorValue.Value42:
                        PointGeometry.RenderShapeDv(canvas, this);
                        return;
                    case CellErrorValue.Value43:
                        PointGeometry.RenderShapeDx(canvas, this);
                        return;
                    case CellErrorValue.Value44:
                        PointGeometry.RenderShapeDz(canvas, this);
                        return;
                    case CellErrorValue.Value45:
                        PointGeometry.RenderShapeEb(canvas, this);
                        return;
                    case CellErrorValue.Value46:
                        PointGeometry.RenderShapeEd(canvas, this);
                        return;
                    case CellErrorValue.Value48:
                        PointGeometry.RenderShapeDu(canvas, this);
                        return;
                    case CellErrorValue.Value49:
                        PointGeometry.RenderShapeDw(canvas, this);
                        return;
                    case CellErrorValue.Value50:
                        PointGeometry.RenderShapeDy(canvas, this);
                        return;
                    case CellErrorValue.Value51:
                        PointGeometry.RenderShapeEa(canvas, this);
                        return;
                    case CellErrorValue.Value52:
                        PointGeometry.RenderShapeEc(canvas, this);
                        return;
                    case CellErrorValue.Value53:
                        PointGeometry.RenderShapeEi(canvas, this);
                        return;
                    case CellErrorValue.Value54:
                        PointGeometry.RenderShapeEh(canvas, this);
                        return;
                    case CellErrorValue.Value55:
                        PointGeometry.RenderShapeCs(canvas, this);
                        return;
                    case CellErrorValue.Value56:
                        PointGeometry.DrawTextAligned(canvas, this);
                        return;
                    case CellErrorValue.Value57:
                        PointGeometry.RenderShapeDl(canvas, this);
                        return;
                    case CellErrorValue.Value58:
                        PointGeometry.RenderShapeDb(canvas, this);
                        return;
                    case CellErrorValue.Value59:
                        PointGeometry.RenderShapeDe(canvas, this);
                        return;
                    case CellErrorValue.Value60:
                        PointGeometry.RenderShapeDg(canvas, this);
                        return;
                    case CellErrorValue.Value61:
                        PointGeometry.RenderShapeS(canvas, this);
                        return;
                    case CellErrorValue.Value62:
                        PointGeometry.RenderShapeDh(canvas, this);
                        return;
                    case CellErrorValue.Value63:
                        PointGeometry.RenderShapeT(canvas, this);
                        return;
                    case CellErrorValue.Value64:
                        PointGeometry.RenderShapeEj(canvas, this);
                        return;
                    case CellErrorValue.Value65:
                        PointGeometry.RenderShapeBl(canvas, this);
                        return;
                    case CellErrorValue.Value66:
                        PointGeometry.RenderShapeV(canvas, this);
                        return;
                    case CellErrorValue.Value67:
                        PointGeometry.RenderShapeX(canvas, this);
                        return;
                    case CellErrorValue.Value68:
                        PointGeometry.RenderShapeW(canvas, this);
                        return;
                    case CellErrorValue.Value69:
                        PointGeometry.RenderShapeY(canvas, this);
                        return;
                    case CellErrorValue.Value70:
                        PointGeometry.RenderShapeZ(canvas, this);
                        return;
                    case CellErrorValue.Value71:
                        PointGeometry.RenderShapeCf(canvas, this);
                        return;
                    case CellErrorValue.Value72:
                        PointGeometry.RenderShapeCg(canvas, this);
                        return;
                    case CellErrorValue.Value73:
                        PointGeometry.RenderShapeBh(canvas, this);
                        return;
                    case CellErrorValue.Value74:
                        PointGeometry.RenderShapeBg(canvas, this);
                        return;
                    case CellErrorValue.Value76:
                        PointGeometry.RenderShapeCh(canvas, this);
                        return;
                    case CellErrorValue.Value77:
                        PointGeometry.RenderShapeDn(canvas, this);
                        return;
                    case CellErrorValue.Value78:
                        PointGeometry.RenderShapeCt(canvas, this);
                        return;
                    case CellErrorValue.Value79:
                        PointGeometry.RenderShapeDo(canvas, this);
                        return;
                    case CellErrorValue.Value80:
                        PointGeometry.RenderShapeCu(canvas, this);
                        return;
                    case CellErrorValue.Value81:
                        PointGeometry.RenderShapeDp(canvas, this);
                        return;
                    case CellErrorValue.Value83:
                        PointGeometry.RenderShapeDq(canvas, this);
                        return;
                    case CellErrorValue.Value84:
                        PointGeometry.RenderShapeBi(canvas, this);
                        return;
                    case CellErrorValue.Value85:
                        PointGeometry.RenderShapeEq(canvas, this);
                        return;
                    case CellErrorValue.Value86:
                        PointGeometry.RenderShapeEr(canvas, this);
                        return;
                    case CellErrorValue.Value87:
                        PointGeometry.RenderShapeAy(canvas, this);
                        return;
                    case CellErrorValue.Value88:
                        PointGeometry.RenderShapeAz(canvas, this);
                        return;
                    case CellErrorValue.Value89:
                        PointGeometry.RenderShapeCn(canvas, this);
                        return;
                    case CellErrorValue.Value90:
                        PointGeometry.RenderShapeCo(canvas, this);
                        return;
                    case CellErrorValue.Value91:
                        PointGeometry.RenderShapeCl(canvas, this);
                        return;
                    case CellErrorValue.Value92:
                        PointGeometry.RenderShapeDf(canvas, this);
                        return;
                    case CellErrorValue.Value93:
                        PointGeometry.RenderShapeDr(canvas, this);
                        return;
                    case CellErrorValue.Value94:
                        PointGeometry.RenderShapeCq(canvas, this);
                        return;
                    case CellErrorValue.Value95:
                        PointGeometry.RenderShapeBk(canvas, this);
                        return;
                    case CellErrorValue.Value96:
                        PointGeometry.RenderShapeC(canvas, this);
                        return;
                    case CellErrorValue.Value97:
                        PointGeometry.RenderShapeEf(canvas, this);
                        return;
                    case CellErrorValue.Value98:
                        PointGeometry.RenderShapeEg(canvas, this);
                        return;
                    case CellErrorValue.Value99:
                        PointGeometry.RenderShapeEs(canvas, this);
                        return;
                    case CellErrorValue.Value101:
                        PointGeometry.RenderShapeCm(canvas, this);
                        return;
                    case CellErrorValue.Value102:
                        PointGeometry.RenderShapeCp(canvas, this);
                        return;
                    case CellErrorValue.Value103:
                        PointGeometry.RenderShapeEo(canvas, this);
                        return;
                    case CellErrorValue.Value104:
                        PointGeometry.RenderShapeEm(canvas, this);
                        return;
                    case CellErrorValue.Value105:
                        PointGeometry.RenderShapeEn(canvas, this);
                        return;
                    case CellErrorValue.Value106:
                        PointGeometry.RenderShapeEe(canvas, this);
                        return;
                    case CellErrorValue.Value109:
                        PointGeometry.RenderShapeBm(canvas, this);
                        return;
                    case CellErrorValue.Value110:
                        PointGeometry.RenderShapeJ(canvas, this);
                        return;
                    case CellErrorValue.Value111:
                        PointGeometry.RenderShapeDk(canvas, this);
                        return;
                    case CellErrorValue.Value112:
                        PointGeometry.RenderShapeBn(canvas, this);
                        return;
                    case CellErrorValue.Value113:
                        PointGeometry.RenderShapeBo(canvas, this);
                        return;
                    case CellErrorValue.Value114:
                        PointGeometry.RenderShapeDi(canvas, this);
                        return;
                    case CellErrorValue.Value115:
                        PointGeometry.RenderShapeDj(canvas, this);
                        return;
                    case CellErrorValue.Value116:
                        PointGeometry.RenderShapeBp(canvas, this);
                        return;
                    case CellErrorValue.Value117:
                        PointGeometry.RenderShapeK(canvas, this);
                        return;
                    case CellErrorValue.Value118:
                        PointGeometry.RenderShapeBq(canvas, this);
                        return;
                    case CellErrorValue.Value119:
                        PointGeometry.RenderShapeBr(canvas, this);
                        return;
                    case CellErrorValue.Value120:
                        PointGeometry.DrawRotatedShape(canvas, this);
                        return;
                    case CellErrorValue.Value121:
                        PointGeometry.RenderShapeBt(canvas, this);
                        return;
                    case CellErrorValue.Value122:
                        PointGeometry.RenderShapeBu(canvas, this);
                        return;
                    case CellErrorValue.Value123:
                        PointGeometry.RenderShapeBv(canvas, this);
                        return;
                    case CellErrorValue.Value124:
                        PointGeometry.RenderShapeAc(canvas, this);
                        return;
                    case CellErrorValue.Value125:
                        PointGeometry.RenderShapeBw(canvas, this);
                        return;
                    case CellErrorValue.Value126:
                        PointGeometry.RenderShapeBx(canvas, this);
                        return;
                    case CellErrorValue.Value127:
                        PointGeometry.RenderShapeF(canvas, this);
                        return;
                    case CellErrorValue.Value128:
                        PointGeometry.RenderShapeBy(canvas, this);
                        return;
                    case CellErrorValue.Value130:
                        PointGeometry.RenderShapeBz(canvas, this);
                        return;
                    case CellErrorValue.Value131:
                        PointGeometry.RenderShapeCb(canvas, this);
                        return;
                    case CellErrorValue.Value132:
                        PointGeometry.RenderShapeCc(canvas, this);
                        return;
                    case CellErrorValue.Value133:
                        PointGeometry.RenderShapeCd(canvas, this);
                        return;
                    case CellErrorValue.Value134:
                        PointGeometry.RenderShapeCe(canvas, this);
                        return;
                    case CellErrorValue.Value135:
                        PointGeometry.RenderShapeCa(canvas, this);
                        return;
                    case CellErrorValue.Value176:
                        PointGeometry.RenderShapeD(canvas, this);
                        return;
                    case CellErrorValue.Value177:
                        PointGeometry.RenderShapeBs(canvas, this);
                        return;
                    case CellErrorValue.Value178:
                        PointGeometry.RenderShapeDt(canvas, this);
                        return;
                    case CellErrorValue.Value180:
                        PointGeometry.RenderShapeDs(canvas, this);
                        return;
                    case CellErrorValue.Value182:
                        PointGeometry.RenderShapeCk(canvas, this);
                        return;
                    case CellErrorValue.Value183:
                        PointGeometry.RenderShapeCj(canvas, this);
                        return;
                    case CellErrorValue.Value184:
                        PointGeometry.RenderShapeCv(canvas, this);
                        return;
                    case CellErrorValue.Value185:
                        PointGeometry.RenderShapeAr(canvas, this);
                        return;
                    case CellErrorValue.Value186:
                        PointGeometry.RenderShapeAs(canvas, this);
                        return;
                    case CellErrorValue.Value187:
                        PointGeometry.RenderShapeCx(canvas, this);
                        return;
                    case CellErrorValue.Value188:
                        PointGeometry.RenderShapeEk(canvas, this);
                        return;
                    case CellErrorValue.Value2049:
                        PointGeometry.RenderShapeBa(canvas, this);
                        return;
                    case CellErrorValue.Value2050:
                        PointGeometry.RenderShapeBb(canvas, this);
                        return;
                    case CellErrorValue.Value2051:
                        PointGeometry.RenderShapeBc(canvas, this);
                        return;
                    case CellErrorValue.Value2052:
                        PointGeometry.RenderShapeCz(canvas, this);
                        return;
                    case CellErrorValue.Value2053:
                        PointGeometry.RenderShapeDa(canvas, this);
                        return;
                    case CellErrorValue.Value2054:
                        PointGeometry.RenderShapeDc(canvas, this);
                        return;
                    case CellErrorValue.Value2055:
                        PointGeometry.RenderShapeDd(canvas, this);
                        return;
                    case CellErrorValue.Value2056:
                        PointGeometry.RenderShapeP(canvas, this);
                        return;
                    case CellErrorValue.Value2057:
                        PointGeometry.RenderShapeQ(canvas, this);
                        return;
                    case CellErrorValue.Value2058:
                        PointGeometry.RenderShapeR(canvas, this);
                        return;
                    case CellErrorValue.Value2059:
                        PointGeometry.RenderShapeO(canvas, this);
                        return;
                    case CellErrorValue.Value2060:
                        PointGeometry.RenderShapeE(canvas, this);
                        return;
                    case CellErrorValue.Value2061:
                        PointGeometry.RenderShapeM(canvas, this);
                        return;
                    case CellErrorValue.Value2062:
                        PointGeometry.RenderShapeN(canvas, this);
                        return;
                    case CellErrorValue.Value2063:
                        PointGeometry.RenderShapeBf(canvas, this);
                        return;
                    case CellErrorValue.Value2064:
                        PointGeometry.RenderShapeBd(canvas, this);
                        return;
                    case CellErrorValue.Value2065:
                        PointGeometry.RenderShapeAf(canvas, this);
                        return;
                    case CellErrorValue.Value2066:
                        PointGeometry.RenderShapeAm(canvas, this);
                        return;
                    case CellErrorValue.Value2067:
                        PointGeometry.RenderShapeAl(canvas, this);
                        return;
                    case CellErrorValue.Value2068:
                        PointGeometry.RenderShapeAe(canvas, this);
                        return;
                    case CellErrorValue.Value2069:
                        PointGeometry.RenderShapeBe(canvas, this);
                        return;
                    case CellErrorValue.Value2070:
                        PointGeometry.RenderShapeCi(canvas, this);
                        return;
                    case CellErrorValue.Value2071:
                        PointGeometry.RenderShapeAt(canvas, this);
                        return;
                    case CellErrorValue.Value2072:
                        PointGeometry.RenderShapeAu(canvas, this);
                        return;
                    case CellErrorValue.Value2073:
                        PointGeometry.RenderShapeAv(canvas, this);
                        return;
                    case CellErrorValue.Value2074:
                        PointGeometry.RenderShapeAx(canvas, this);
                        return;
                    case CellErrorValue.Value2075:
                        PointGeometry.RenderShapeAw(canvas, this);
                        return;
                    case CellErrorValue.Value2076:
                        PointGeometry.RenderShapeDm(canvas, this);
                        return;
                }
                // A style with no case above draws nothing.
                return;
        }
    }

    /// <summary>
    /// Computes layoutBounds from the current frame by Kind, and for AutoShape also by Style, then
    /// sets boundsComputed. Some branches change the shape itself. Value0 raises a zero width or
    /// height to 1. Styles Value33 to Value40 add 2 to a width or height of at most 1, and those
    /// styles also store their box in the bounds field.
    /// </summary>
    private void UpdateLayoutBounds()
    {
        // rect collects the AutoShape result. The other kinds write layoutBounds directly and
        // never read rect.
        System.Drawing.RectangleF rect = default(System.Drawing.RectangleF);
        layoutBounds = Frame;
        switch (Kind)
        {
            case ShadowKind.Group:
                // For a Group, width and height each gain the padding scale, and the inflate then
                // moves the corner out by half of it. A frame (0, 0, 100, 50) with scale 4 becomes
                // (-2, -2, 108, 58).
                layoutBounds = new System.Drawing.RectangleF(Frame.X, Frame.Y, Frame.Width + padding.Scale(), Frame.Height + padding.Scale());
                layoutBounds.Inflate(padding.Scale() / 2f, padding.Scale() / 2f);
                break;
            case ShadowKind.Connector:
                layoutBounds = CapRenderer.GetBounds(this);
                break;
            case ShadowKind.Basic:
            case ShadowKind.Rotated:
            case ShadowKind.Compound:
            case ShadowKind.CheckBox:
            case ShadowKind.RadioButton:
                // These kinds are inflated only while Padding.IsVisible is false, and otherwise
                // keep the bare frame. Half the scale on each side adds the full scale to each
                // dimension.
                if (!Padding.IsVisible)
                {
                    layoutBounds.Inflate(padding.Scale() / 2f, padding.Scale() / 2f);
                }
                break;
            case ShadowKind.RaisedFrame:
            case ShadowKind.Grid:
            case ShadowKind.ScrollBar:
                // These kinds add a fixed half pixel per side. A frame (0, 0, 100, 50) becomes
                // (-0.5, -0.5, 101, 51).
                layoutBounds.Inflate(0.5f, 0.5f);
                break;
            case ShadowKind.Picture:
            case ShadowKind.StreamImage:
                if (!Padding.IsVisible)
                {
                    // Images are inflated by the full scale on each side, twice the Basic amount.
                    // With scale 4 a 100 by 50 frame becomes 108 by 58.
                    layoutBounds.Inflate(padding.Scale(), padding.Scale());
                }
                break;
            case ShadowKind.FoldedTab:
                // When there is text, the top edge is raised by half the font height while the
                // bottom edge stays put. With a 12-pixel font, a frame (0, 10, 100, 50) becomes
                // (-0.5, 3.5, 101, 57).
                float textHeight = 0f;
                if (!string.IsNullOrEmpty(Text()))
                {
                    textHeight = Font().Height;
                }
                layoutBounds.Inflate(0.5f, 0.5f);
                layoutBounds.Y -= textHeight / 2f;
                layoutBounds.Height += textHeight / 2f;
                break;
            case ShadowKind.AutoShape:
                CellErrorValue shapeStyle = Style;
                // The enum values are compared by their underlying numbers. Above Value63, every
                // style except Value106, Value178 and Value180 gets the half-scale inflation.
                if (shapeStyle > CellErrorValue.Value63)
                {
                    if (shapeStyle == CellErrorValue.Value106)
                    {
                        rect = CapRenderer.GetArrowBounds(this);
                    }
                    else if (shapeStyle == CellErrorValue.Value178 || shapeStyle == CellErrorValue.Value180)
                    {
                        rect = CapRenderer.GetLabelBounds(this);
                    }
                    else
                    {
                        layoutBounds.Inflate(padding.Scale() / 2f, padding.Scale() / 2f);
                        rect = layoutBounds;
                    }
                }
                else if (shapeStyle == CellErrorValue.Value0)
                {
                    // The zero size is raised to 1 on the fields, but layoutBounds was copied from
                    // the frame before that, so the box does not include the 1. Width 0 with scale
                    // 2 gives a layout width of 2, while the shape's width becomes 1.
                    if (Width() == 0f)
                    {
                        width++;
                    }
                    if (Height() == 0f)
                    {
                        height++;
                    }
                    layoutBounds.Inflate(padding.Scale() / 2f, padding.Scale() / 2f);
                    rect = layoutBounds;
                }
                else
                {
                    switch (shapeStyle)
                    {
                        case CellErrorValue.Value20:
                        case CellErrorValue.Value32:
                            // A padding scale of at most 1 uses ComputeElementBounds. A larger one
                            // uses GetBounds, the same helper as the Connector kind.
                            if (Padding.Scale() <= 1f)
                            {
                                rect = CapRenderer.ComputeElementBounds(this);
                            }
                            else
                            {
                                rect = CapRenderer.GetBounds(this);
                            }
                            // Only exactly 90 and 270 cause the swap. The setter stores -90 as
                            // 270, so that angle swaps too.
                            if (swapOnRotation && (Rotation() == 90 || Rotation() == 270))
                            {
                                float swappedWidth = rect.Height;
                                float swappedHeight = rect.Width;
                                rect.Width = swappedWidth;
                                rect.Height = swappedHeight;
                            }
                            break;
                        case CellErrorValue.Value33:
                        case CellErrorValue.Value36:
                            // A width or height of at most 1 gains 2 before measuring, so 0.5
                            // becomes 2.5. The growth stays on the shape.
                            if (Width() <= 1f)
                            {
                                width += 2f;
                            }
                            if (Height() <= 1f)
                            {
                                height += 2f;
                            }
                            // No code shown stores a negative angle, so this test matches only an
                            // unrotated shape.
                            if (Rotation() <= 0)
                            {
                                rect = CapRenderer.BuildShapeBounds(this);
                            }
                            else
                            {
                                rect = CapRenderer.GetRotatedBoundsWithMargin(this);
                            }
                            // The same box is kept in bounds, where Bounds() returns it.
                            bounds = rect;
                            break;
                        case CellErrorValue.Value34:
                            if (Width() <= 1f)
                            {
                                width += 2f;
                            }
                            if (Height() <= 1f)
                            {
                                height += 2f;
                            }
                            // At 0 or 180 the measured box goes into bounds first, and the layout
                            // box is then rebuilt at (0, 0) with 5 added to its height. A measured
                            // box (10, 20, 30, 40) gives bounds (10, 20, 30, 40) and layoutBounds
                            // (0, 0, 30, 45).
                            if (Rotation() <= 0 || Rotation() == 180)
                            {
                                rect = CapRenderer.BuildShapeBounds(this);
                                bounds = rect;
                                rect = new System.Drawing.RectangleF(0f, 0f, rect.Width, rect.Height + 5f);
                            }
                            else
                            {
                                rect = CapRenderer.GetRotatedBoundsWithMargin(this);
                                bounds = rect;
                            }
                            break;
                        case CellErrorValue.Value35:
                            if (Width() <= 1f)
                            {
                                width += 2f;
                            }
                            if (Height() <= 1f)
                            {
                                height += 2f;
                            }
                            // Value35 uses its own pair of helpers: GetShapeBounds when unrotated
                            // and GetRotatedBoundsInflated otherwise.
                            if (Rotation() <= 0)
                            {
                                rect = CapRenderer.GetShapeBounds(this);
                            }
                            else
                            {
                                rect = CapRenderer.GetRotatedBoundsInflated(this);
                            }
                            bounds = rect;
                            break;
                        case CellErrorValue.Value37:
                        case CellErrorValue.Value38:
                        case CellErrorValue.Value39:
                        case CellErrorValue.Value40:
                            if (Width() <= 1f)
                            {
                                width += 2f;
                            }
                            if (Height() <= 1f)
                            {
                                height += 2f;
                            }
                            // As with Value34, an angle of 180 counts as unrotated here, so
                            // GetShapeBounds2 serves both 0 and 180.
                            if (Rotation() <= 0 || Rotation() == 180)
                            {
                                rect = CapRenderer.GetShapeBounds2(this);
                            }
                            else
                            {
                                rect = CapRenderer.GetRotatedBoundsWithMargin(this);
                            }
                            bounds = rect;
                            break;
                        // The styles below come in pairs that share one CapRenderer helper. None
                        // of these cases changes width, height or bounds.
                        case CellErrorValue.Value42:
                        case CellErrorValue.Value48:
                            rect = CapRenderer.GetInnerBounds2(this);
                            break;
                        case CellErrorValue.Value43:
                        case CellErrorValue.Value49:
                            rect = CapRenderer.GetOuterBounds(this);
                            break;
                        case CellErrorValue.Value44:
                        case CellErrorValue.Value50:
                            rect = CapRenderer.GetCompactBounds(this);
                            break;
                        case CellErrorValue.Value45:
                        case CellErrorValue.Value51:
                            rect = CapRenderer.GetMarginBounds(this);
                            break;
                        case CellErrorValue.Value46:
                        case CellErrorValue.Value52:
                            rect = CapRenderer.GetBorderRectangle(this);
                            break;
                        case CellErrorValue.Value61:
                        case CellErrorValue.Value62:
                        case CellErrorValue.Value63:
                            rect = CapRenderer.GetInnerBounds(this);
                            break;
                        // Any other style up to Value63 gets half-scale inflation of the frame.
                        default:
                            layoutBounds.Inflate(padding.Scale() / 2f, padding.Scale() / 2f);
                            rect = layoutBounds;
                            break;
                    }
                }
                // Every AutoShape branch sets rect, so the box computed above replaces
                // layoutBounds here.
                layoutBounds = rect;
                break;
        }
        // The flag is set for every Kind, including kinds with no case, which keep the frame copy
        // made at the top.
        boundsComputed = true;
    }

    /// <summary>
    /// Moves the shape by the gap between its X, Y and the layout box corner, and moves the cached
    /// box by the same gap. With X = 10 and a layout box at X = 7, the gap is 3, so the shape moves
    /// to 13 and the box to 10, the shape's former position. Reading ComputeLayoutBounds here
    /// computes the box first if needed.
    /// </summary>
    private void AlignToLayout()
    {
        float offsetX = X() - ComputeLayoutBounds.X;
        float offsetY = Y() - ComputeLayoutBounds.Y;
        X(X() + offsetX);
        Y(Y() + offsetY);
        layoutBounds.X += offsetX;
        layoutBounds.Y += offsetY;
    }

    /// <summary>
    /// Does nothing once the layout bounds have been computed.
    /// </summary>
    public void Refresh()
    {
        if (!boundsComputed)
        {
            UpdateLayoutBounds();
        }
    }

    /// <summary>
    /// Does nothing once the content bounds have been computed.
    /// </summary>
    public void RefreshContent()
    {
        if (!contentBoundsComputed)
        {
            UpdateContentBounds();
        }
    }

    public Canvas Renderer
    {
        get { return renderer; }
        set { renderer = value; }
    }

    /// <summary>
    /// Renders on Renderer with alignment on, so each call runs AlignToLayout before drawing.
    /// </summary>
    public void Draw()
    {
        Render(Renderer, true);
    }

    /// <summary>
    /// Reports whether the shape has a usable layout box. Styles Value20, Value32 and Value34
    /// return true at once without computing anything. For other styles it returns false when the
    /// layout box has zero or negative width or height, computing the box first if that has not
    /// been done.
    /// </summary>
    internal bool TryGrowToFit()
    {
        if (Style == CellErrorValue.Value20)
        {
            return true;
        }
        if (Style == CellErrorValue.Value32)
        {
            return true;
        }
        if (Style == CellErrorValue.Value34)
        {
            return true;
        }
        // Value0 grows by 1 on every call, both in the cached box and on the fields. If the box is
        // not computed yet, the read below rebuilds it from the frame, so only the field growth
        // survives. Width 0 becomes 1, UpdateLayoutBounds then finds a non-zero width, and it does
        // not add another 1.
        if (Style == CellErrorValue.Value0)
        {
            layoutBounds.Width += 1f;
            layoutBounds.Height += 1f;
            Width(Width() + 1f);
            Height(Height() + 1f);
        }
        if (ComputeLayoutBounds.Width <= 0f)
        {
            return false;
        }
        if (ComputeLayoutBounds.Height <= 0f)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// This mirrors UpdateLayoutBounds for contentBounds. It differs for presets 33 to 40, which
    /// always use the rotated box and leave bounds untouched, and in the Preset20/32 shift at the
    /// end. It sets its own computed flag.
    /// </summary>
    private void UpdateContentBounds()
    {
        System.Drawing.RectangleF rect = default(System.Drawing.RectangleF);
        contentBounds = Frame;
        switch (Kind)
        {
            // The kinds from Group through FoldedTab follow UpdateLayoutBounds step for step,
            // writing contentBounds instead of layoutBounds.
            case ShadowKind.Group:
                contentBounds = new System.Drawing.RectangleF(Frame.X, Frame.Y, Frame.Width + padding.Scale(), Frame.Height + padding.Scale());
                contentBounds.Inflate(padding.Scale() / 2f, padding.Scale() / 2f);
                break;
            case ShadowKind.Connector:
                contentBounds = CapRenderer.GetBounds(this);
                break;
            case ShadowKind.Basic:
            case ShadowKind.Rotated:
            case ShadowKind.Compound:
            case ShadowKind.CheckBox:
            case ShadowKind.RadioButton:
                if (!Padding.IsVisible)
                {
                    contentBounds.Inflate(padding.Scale() / 2f, padding.Scale() / 2f);
                }
                break;
            case ShadowKind.RaisedFrame:
            case ShadowKind.Grid:
            case ShadowKind.ScrollBar:
                contentBounds.Inflate(0.5f, 0.5f);
                break;
            case ShadowKind.Picture:
            case ShadowKind.StreamImage:
                if (!Padding.IsVisible)
                {
                    contentBounds.Inflate(padding.Scale(), padding.Scale());
                }
                break;
            case ShadowKind.FoldedTab:
                float textHeight = 0f;
                if (!string.IsNullOrEmpty(Text()))
                {
                    textHeight = Font().Height;
                }
                contentBounds.Inflate(0.5f, 0.5f);
                contentBounds.Y -= textHeight / 2f;
                contentBounds.Height += textHeight / 2f;
                break;
            case ShadowKind.AutoShape:
                CellErrorValue shapeStyle = Style;
                if (shapeStyle > CellErrorValue.Value63)
                {
                    if (shapeStyle == CellErrorValue.Value106)
                    {
                        rect = CapRenderer.GetArrowBounds(this);
                    }
                    else if (shapeStyle == CellErrorValue.Value178 || shapeStyle == CellErrorValue.Value180)
                    {
                        rect = CapRenderer.GetLabelBounds(this);
                    }
                    else
                    {
                        contentBounds.Inflate(padding.Scale() / 2f, padding.Scale() / 2f);
                        rect = contentBounds;
                    }
                }
                else if (shapeStyle == CellErrorValue.Value0)
                {
                    // Whichever pass runs first raises a zero size to 1. The other pass then finds
                    // a non-zero size and adds nothing.
                    if (Width() == 0f)
                    {
                        width++;
                    }
                    if (Height() == 0f)
                    {
                        height++;
                    }
                    contentBounds.Inflate(padding.Scale() / 2f, padding.Scale() / 2f);
                    rect = contentBounds;
                }
                else
                {
                    switch (shapeStyle)
                    {
                        case CellErrorValue.Value20:
                        case CellErrorValue.Value32:
                            if (Padding.Scale() <= 1f)
                            {
                                rect = CapRenderer.ComputeElementBounds(this);
                            }
                            else
                            {
                                rect = CapRenderer.GetBounds(this);
                            }
                            if (swapOnRotation && (Rotation() == 90 || Rotation() == 270))
                            {
                                float swappedWidth = rect.Height;
                                float swappedHeight = rect.Width;
                                rect.Width = swappedWidth;
                                rect.Height = swappedHeight;
                            }
                            break;
                        case CellErrorValue.Value33:
                        case CellErrorValue.Value34:
                        case CellErrorValue.Value35:
                        case CellErrorValue.Value36:
                        case CellErrorValue.Value37:
                        case CellErrorValue.Value38:
                        case CellErrorValue.Value39:
                        case CellErrorValue.Value40:
                            // The growth again lands on the shape fields. If the layout pass
                            // already raised 0.5 to 2.5, this pass sees 2.5 and adds nothing.
                            if (Width() <= 1f)
                            {
                                width += 2f;
                            }
                            if (Height() <= 1f)
                            {
                                height += 2f;
                            }
                            rect = CapRenderer.GetRotatedBounds2(this);
                            break;
                        case CellErrorValue.Value42:
                        case CellErrorValue.Value48:
                            rect = CapRenderer.GetInnerBounds2(this);
                            break;
                        case CellErrorValue.Value43:
                        case CellErrorValue.Value49:
                            rect = CapRenderer.GetOuterBounds(this);
                            break;
                        case CellErrorValue.Value44:
                        case CellErrorValue.Value50:
                            rect = CapRenderer.GetCompactBounds(this);
                            break;
                        case CellErrorValue.Value45:
                        case CellErrorValue.Value51:
                            rect = CapRenderer.GetMarginBounds(this);
                            break;
                        case CellErrorValue.Value46:
                        case CellErrorValue.Value52:
                            rect = CapRenderer.GetBorderRectangle(this);
                            break;
                        case CellErrorValue.Value61:
                        case CellErrorValue.Value62:
                        case CellErrorValue.Value63:
                            rect = CapRenderer.GetInnerBounds(this);
                            break;
                        default:
                            contentBounds.Inflate(padding.Scale() / 2f, padding.Scale() / 2f);
                            rect = contentBounds;
                            break;
                    }
                }
                contentBounds = rect;
                // For Value20 and Value32 with a padding scale of at most 1, a thin shape has its
                // box centred on the line. A height of at most 1 moves the box up by half its
                // height, and a width of at most 1 moves it left by half its width.
                if (Style == CellErrorValue.Value20 || Style == CellErrorValue.Value32)
                {
                    if (height <= 1f)
                    {
                        if (padding.Scale() <= 1f)
                        {
                            contentBounds = new System.Drawing.RectangleF(rect.X, rect.Y - rect.Height / 2f, rect.Width, rect.Height);
                        }
                        else
                        {
                            contentBounds = rect;
                        }
                    }
                    // This branch starts again from rect, not from the result above. When width
                    // and height are both at most 1, only the horizontal shift remains, so rect
                    // (10, 20, 8, 4) ends as (6, 20, 8, 4).
                    if (width <= 1f)
                    {
                        if (padding.Scale() <= 1f)
                        {
                            contentBounds = new System.Drawing.RectangleF(rect.X - rect.Width / 2f, rect.Y, rect.Width, rect.Height);
                        }
                        else
                        {
                            contentBounds = rect;
                        }
                    }
                }
                break;
        }
        // Once set, the content getter will not recompute.
        contentBoundsComputed = true;
    }
}
