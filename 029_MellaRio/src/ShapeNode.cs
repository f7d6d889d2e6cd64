using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal partial class ShapeNode : ConverterContext
{
    private Font font = PaintFactory.DefaultFont;

    private Color foreColor = Color.Black;

    private ShapeKind2 startKind = ShapeKind2.Left;

    private ShapeKind2 endKind = ShapeKind2.Top;

    private ResizeMode resizeMode = ResizeMode.Both;

    private float width;

    private float height;

    private float x;

    private float y;

    private ShapeCollection2 collection;

    private bool enabled = true;

    private string text = "";

    private ArrayList segments = new ArrayList();

    private float marginLeft;

    private float marginTop;

    private float marginRight;

    private float marginBottom;

    private Brush2 brush;

    private PointF anchor = PointF.Empty;

    /// <summary>
    /// PrimaryList, SecondaryList and Items start empty rather than null, so callers can enumerate
    /// them without checking.
    /// </summary>
    private IList primaryList = new ArrayList();

    private IList secondaryList = new ArrayList();

    private string caption = "";

    private int rotation;

    private int index;

    public int Level = 1;

    public ArrayList Items = new ArrayList();

    public PointF StartPoint = PointF.Empty;

    public PointF EndPoint = PointF.Empty;

    private bool boundsDirty = true;

    private bool isChecked;

    private bool highlighted;

    private ElementStyle2 fill;

    private ShapeStyle2 border;

    private Pen2 pen;

    private ShapeStyle2 style;

    private TextLabel4 label;

    private Margins marker;

    public ShapeNode Parent;

    public bool Embedded;

    public bool RenderAsImage;

    public bool Linked;

#if MELLARIO_SHAPENODE_DRAW // read only by Draw (under the same #if below), set by no file; its chart type SheetModel (Worksheet2.2.cs) is out
    public SheetModel Exporter;
#endif

#if MELLARIO_CELLSTYLE9_SHAPE // a shape CellStyle9 (out, project file); read and set by no file
    public CellStyle9 BorderSettings;
#endif

    private RectangleF outerBounds;

    public ParameterList Cursor;

    private ShapeData kind;

    private Hyperlink hyperlink;

    private CellErrorValue command;

    private Canvas context;

    /// <summary>
    /// Fill and border are always created here, so ComputeBounds can read border.Width without a
    /// null check. Collection may be null when the single-argument constructor is used.
    /// </summary>
    public ShapeNode(ShapeCollection2 collection, ShapeData kind)
    {
        this.collection = collection;
        this.kind = kind;
        fill = new ElementStyle2(this);
        border = new ShapeStyle2(this);
    }

    public ShapeNode(ShapeData kind)
        : this((ShapeCollection2)null, kind)
    {
    }

    internal Pen2 Pen
    {
        get { return pen; }
        set { pen = value; }
    }

    internal ShapeStyle2 Style
    {
        get { return style; }
        set { style = value; }
    }

    internal TextLabel4 Label
    {
        get { return label; }
        set { label = value; }
    }

    internal Margins Marker
    {
        get { return marker; }
        set { marker = value; }
    }

    public ShapeCollection2 Collection
    {
        get { return collection; }
    }

    public ShapeData Kind
    {
        get { return kind; }
    }

    public float Width
    {
        get { return width; }
        set { width = value; }
    }

    public float Height
    {
        get { return height; }
        set { height = value; }
    }

    public float X
    {
        get { return x; }
        set { x = value; }
    }

    public float Y
    {
        get { return y; }
        set { y = value; }
    }

    /// <summary>
    /// Keeps rotation within 0 to 360. For example, -90 becomes 270 and 450 becomes 90. 360 itself
    /// is kept as 360, and a negative multiple of 360 such as -360 becomes 360 rather than 0.
    /// </summary>
    public int Rotation
    {
        get { return rotation; }
        set
        {
            if (value < 0)
            {
                rotation = 360 + value % 360;
            }
            else if (value <= 360)
            {
                rotation = value;
            }
            else
            {
                rotation = value % 360;
            }
        }
    }

    public RectangleF Bounds
    {
        get { return new RectangleF(x, y, width, height); }
    }

    public ElementStyle2 Fill
    {
        get { return fill; }
        set { fill = value; }
    }

    public ShapeStyle2 Border
    {
        get { return border; }
        set { border = value; }
    }

    public Font Font
    {
        get { return font; }
        set { font = value; }
    }

    public Color ForeColor
    {
        get { return foreColor; }
        set { foreColor = value; }
    }

    public ShapeKind2 StartKind
    {
        get { return startKind; }
        set { startKind = value; }
    }

    public ShapeKind2 EndKind
    {
        get { return endKind; }
        set { endKind = value; }
    }

    public Brush2 Brush
    {
        get { return brush; }
        set { brush = value; }
    }

    public ResizeMode ResizeMode
    {
        get { return resizeMode; }
        set { resizeMode = value; }
    }

    private bool Enabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    public float MarginLeft
    {
        get { return marginLeft; }
        set { marginLeft = value; }
    }

    public float MarginTop
    {
        get { return marginTop; }
        set { marginTop = value; }
    }

    public float MarginRight
    {
        get { return marginRight; }
        set { marginRight = value; }
    }

    public float MarginBottom
    {
        get { return marginBottom; }
        set { marginBottom = value; }
    }

    public string Text
    {
        get { return text; }
        set { text = value; }
    }

    public ArrayList Segments
    {
        get { return segments; }
    }

    public Hyperlink Hyperlink
    {
        get { return hyperlink; }
        set { hyperlink = value; }
    }

    public IList PrimaryList
    {
        get { return primaryList; }
        set { primaryList = value; }
    }

    public int Index
    {
        get { return index; }
        set { index = value; }
    }

    public IList SecondaryList
    {
        get { return secondaryList; }
        set { secondaryList = value; }
    }

    public string Caption
    {
        get { return caption; }
        set { caption = value; }
    }

    public bool Checked
    {
        get { return isChecked; }
        set { isChecked = value; }
    }

    public bool Highlighted
    {
        get { return highlighted; }
        set { highlighted = value; }
    }

    /// <summary>
    /// Computed lazily. The first read fills the cache, which later reads return unchanged.
    /// </summary>
    internal RectangleF OuterBounds
    {
        get
        {
            if (boundsDirty)
            {
                ComputeBounds();
            }
            return outerBounds;
        }
    }

    public CellErrorValue Command
    {
        get { return command; }
        set { command = value; }
    }

    public Canvas Context
    {
        get { return context; }
        set { context = value; }
    }

#if MELLARIO_SHAPENODE_DRAW // Draw is called only by itself, Repaint and ShapeCollection2.ApplyToAll, which no file calls; its painter half CellPainter.2.cs is out (project file). Drawing objects are drawn as Shape (ShapeConverter, CellPainter.cs).
    /// <summary>
    /// Paints the shape by its kind. Auto shapes are then handled by their Command, and anything
    /// left over is painted as a text box if it has label runs. Bounds are made current first,
    /// because ApplyOffset and the painters read OuterBounds. When applyOffset is true the shape's
    /// X and Y are moved for good, so calling Draw twice with true shifts the shape again each
    /// time.
    /// </summary>
    public virtual void Draw(Canvas context, bool applyOffset)
    {
        if (boundsDirty)
        {
            ComputeBounds();
        }
        if (applyOffset)
        {
            ApplyOffset();
        }
        // The context state is reset before each shape, so clipping or transforms left by the
        // previous shape do not leak in.
        context.ResetState();
        switch (Kind)
        {
            case ShapeData.Group:
                for (int i = 0; i < Items.Count; i++)
                {
                    ShapeNode item = (ShapeNode)Items[i];
                    // Children are drawn with applyOffset false, so a child's position is used as
                    // stored and is not shifted.
                    if (!item.RenderAsImage)
                    {
                        item.Draw(context, false);
                    }
                    else
                    {
                        // Children marked RenderAsImage are exported to an EMF in memory and
                        // stretched over the child's plain Bounds, not its outer bounds. Exporter
                        // must be set for such children.
                        SheetModel exporter = item.Exporter;
                        MemoryStream memoryStream = new MemoryStream();
                        exporter.SaveToStream(memoryStream, System.Drawing.Imaging.ImageFormat.Emf);
                        Image image = Image.FromStream(memoryStream);
                        RectangleF srcRect = new RectangleF(0f, 0f, image.Width, image.Height);
                        RectangleF rectangleF = item.Bounds;
                        context.DrawImage(image, rectangleF, srcRect, GraphicsUnit.Pixel);
                        // The stream and image are released for every child, so memory does not
                        // build up across large groups. If DrawImage throws, neither is released.
                        memoryStream.Close();
                        image.Dispose();
                    }
                }
                return;
            case ShapeData.ArrowConnector:
                CellPainter.PaintArrowConnector(context, this);
                return;
            case ShapeData.GroupBox:
                CellPainter.PaintRectangle(context, this);
                return;
            case ShapeData.LabelCell:
                CellPainter.PaintLabelCell(context, this);
                return;
            case ShapeData.HeaderCell:
                CellPainter.PaintHeaderCell(context, this);
                return;
            case ShapeData.BevelFrame:
                CellPainter.PaintBevelFrame(context, this);
                return;
            case ShapeData.Picture:
                CellPainter.PaintPicture(context, this);
                return;
            case ShapeData.TextBox:
                CellPainter.PaintAutoShape2(context, this);
                return;
            case ShapeData.CheckBox:
                CellPainter.PaintCheckBox(context, this);
                return;
            case ShapeData.RadioButton:
                CellPainter.PaintRadioButton(context, this);
                return;
            case ShapeData.PlainCell:
                CellPainter.PaintPlainCell(context, this);
                return;
            case ShapeData.ListGrid:
                CellPainter.PaintListGrid(context, this);
                return;
            case ShapeData.DimensionLine:
                CellPainter.PaintDimensionLine(context, this);
                return;
            case ShapeData.ComboBox:
                CellPainter.PaintComboBox(context, this);
                return;
            case ShapeData.EmbeddedImage:
                CellPainter.PaintEmbeddedImage(context, this);
                return;
            case ShapeData.ArrowLine:
                CellPainter.PaintArrowLine(context, this);
                return;
            case ShapeData.AutoShape:
                // Only AutoShape goes on to the Command switch. Every other kind not listed above
                // draws nothing.
                break;
            default:
                return;
        }
        switch (Command)
        {
            case CellErrorValue.NotPrimitive:
                CellPainter.PaintAutoShape2(context, this);
                return;
            case CellErrorValue.Rectangle:
                CellPainter.PaintFooterCell(context, this);
                return;
            case CellErrorValue.Value2:
                CellPainter.PaintRoundRect(context, this);
                return;
            case CellErrorValue.Value3:
                CellPainter.PaintAutoShape45(context, this);
                return;
            case CellErrorValue.Value4:
                CellPainter.PaintDiamond(context, this);
                return;
            case CellErrorValue.Value5:
                CellPainter.PaintAutoShape44(context, this);
                return;
            case CellErrorValue.Value6:
                CellPainter.PaintTriangle2(context, this);
                return;
            case CellErrorValue.Value7:
                CellPainter.PaintAutoShape40(context, this);
                return;
            case CellErrorValue.Value8:
                CellPainter.PaintAutoShape41(context, this);
                return;
            case CellErrorValue.Value9:
                CellPainter.PaintAutoShape46(context, this);
                return;
            case CellErrorValue.Value10:
                CellPainter.PaintAutoShape43(context, this);
                return;
            case CellErrorValue.Value11:
                CellPainter.PaintShape11(context, this);
                return;
            case CellErrorValue.Value12:
                CellPainter.PaintAutoShape69(context, this);
                return;
            case CellErrorValue.Value13:
                CellPainter.PaintAutoShape8(context, this);
                return;
            case CellErrorValue.Value15:
                CellPainter.PaintAutoShape15(context, this);
                return;
            case CellErrorValue.Value16:
                CellPainter.PaintAutoShape49(context, this);
                return;
            case CellErrorValue.Value19:
                CellPainter.PaintConnector(context, this);
                return;
            case CellErrorValue.Line:
                CellPainter.PaintArrowConnector(context, this);
                return;
            case CellErrorValue.Value21:
                CellPainter.PaintAutoShape54(context, this);
                return;
            case CellErrorValue.Value22:
                CellPainter.PaintAutoShape48(context, this);
                return;
            case CellErrorValue.Value23:
                CellPainter.PaintRing(context, this);
                return;
            case CellErrorValue.StraightConnector1:
                CellPainter.PaintShapeA(context, this);
                return;
            case CellErrorValue.Value33:
                CellPainter.PaintTriangle(context, this);
                return;
            case CellErrorValue.Value34:
                CellPainter.PaintAutoShape1(context, this);
                return;
            case CellErrorValue.Value35:
                CellPainter.PaintAutoShape3(context, this);
                return;
            case CellErrorValue.Value36:
                CellPainter.PaintAutoShape4(context, this);
                return;
            case CellErrorValue.Value37:
                CellPainter.PaintAutoShape5(context, this);
                return;
            case CellErrorValue.Value38:
                CellPainter.PaintArc(context, this);
                return;
            case CellErrorValue.Value39:
                CellPainter.PaintAutoShape6(context, this);
                return;
            case CellErrorValue.Value40:
                CellPainter.PaintAutoShape7(context, this);
                return;
            case CellErrorValue.Value41:
                CellPainter.PaintBorder(context, this);
                return;
            case CellErrorValue.Value42:
                CellPainter.PaintGuidedPreset(context, this);
                return;
            case CellErrorValue.Value43:
                CellPainter.PaintCustomGeometry2(context, this);
                return;
            case CellErrorValue.Value44:
                CellPainter.PaintAutoShape90(context, this);
                return;
            case CellErrorValue.Value45:
                CellPainter.PaintAutoShape88(context, this);
                return;
            case CellErrorValue.Value46:
                CellPainter.PaintPreset4(context, this);
                return;
            case CellErrorValue.Value47:
                CellPainter.PaintPreset3(context, this);
                return;
            case CellErrorValue.Value48:
                CellPainter.PaintAutoShape84(context, this);
                return;
            case CellErrorValue.Value49:
                CellPainter.PaintAutoShape85(context, this);
                return;
            case CellErrorValue.Value50:
                CellPainter.PaintAutoShape87(context, this);
                return;
            case CellErrorValue.Value51:
                CellPainter.PaintAutoShape91(context, this);
                return;
            case CellErrorValue.Value52:
                CellPainter.PaintAutoShape89(context, this);
                return;
            case CellErrorValue.Value53:
                CellPainter.PaintShape53(context, this);
                return;
            case CellErrorValue.Value54:
                CellPainter.PaintShape54(context, this);
                return;
            case CellErrorValue.Value55:
                CellPainter.PaintChevron(context, this);
                return;
            case CellErrorValue.Value56:
                CellPainter.PaintAutoShape47(context, this);
                return;
            case CellErrorValue.Value57:
                CellPainter.PaintAutoShape65(context, this);
                return;
            case CellErrorValue.Value58:
                CellPainter.PaintAutoShape70(context, this);
                return;
            case CellErrorValue.Value59:
                CellPainter.PaintDialShape(context, this);
                return;
            case CellErrorValue.Value60:
                CellPainter.PaintAutoShape72(context, this);
                return;
            case CellErrorValue.Value61:
                CellPainter.PaintAutoShape80(context, this);
                return;
            case CellErrorValue.Value62:
                CellPainter.PaintAutoShape81(context, this);
                return;
            case CellErrorValue.Value63:
                CellPainter.PaintAutoShape82(context, this);
                return;
            case CellErrorValue.Value64:
                CellPainter.PaintAutoShape75(context, this);
                return;
            case CellErrorValue.Value65:
                CellPainter.PaintCutCorner(context, this);
                return;
            case CellErrorValue.Value66:
                CellPainter.PaintAutoShape9(context, this);
                return;
            case CellErrorValue.Value67:
                CellPainter.PaintArrowTab(context, this);
                return;
            case CellErrorValue.Value68:
                CellPainter.PaintAutoShape10(context, this);
                return;
            case CellErrorValue.Value69:
                CellPainter.PaintMultiPath(context, this);
                return;
            case CellErrorValue.Value70:
                CellPainter.PaintAutoShape11(context, this);
                return;
            case CellErrorValue.Value71:
                CellPainter.PaintAutoShape67(context, this);
                return;
            case CellErrorValue.Value72:
                CellPainter.PaintAutoShape68(context, this);
                return;
            case CellErrorValue.Value73:
                CellPainter.PaintAutoShape52(context, this);
                return;
            case CellErrorValue.Value74:
                CellPainter.PaintShape74(context, this);
                return;
            case CellErrorValue.Value76:
                CellPainter.PaintAutoShape12(context, this);
                return;
            case CellErrorValue.Value77:
                CellPainter.PaintAutoShape18(context, this);
                return;
            case CellErrorValue.Value78:
                CellPainter.PaintAutoShape17(context, this);
                return;
            case CellErrorValue.Value79:
                CellPainter.PaintAutoShape19(context, this);
                return;
            case CellErrorValue.Value80:
                CellPainter.PaintAutoShape20(context, this);
                return;
            case CellErrorValue.Value81:
                CellPainter.PaintAutoShape21(context, this);
                return;
            case CellErrorValue.Value82:
                CellPainter.PaintPolygon(context, this);
                return;
            case CellErrorValue.Value83:
                CellPainter.PaintAutoShape22(context, this);
                return;
            case CellErrorValue.Value84:
                CellPainter.PaintAutoShape50(context, this);
                return;
            case CellErrorValue.Value85:
                CellPainter.PaintPresetGeometry2(context, this);
                return;
            case CellErrorValue.Value86:
                CellPainter.PaintAutoShape66(context, this);
                return;
            case CellErrorValue.Value87:
                CellPainter.PaintAutoShape55(context, this);
                return;
            case CellErrorValue.Value88:
                CellPainter.PaintAutoShape56(context, this);
                return;
            case CellErrorValue.Value89:
                CellPainter.PaintAutoShape13(context, this);
                return;
            case CellErrorValue.Value90:
                CellPainter.PaintAutoShape14(context, this);
                return;
            case CellErrorValue.Value91:
                CellPainter.PaintCallout(context, this);
                return;
            case CellErrorValue.Value92:
                CellPainter.PaintAutoShape71(context, this);
                return;
            case CellErrorValue.Value93:
                CellPainter.PaintAutoShape16(context, this);
                return;
            case CellErrorValue.Value94:
                CellPainter.PaintArrowGeometry(context, this);
                return;
            case CellErrorValue.Value95:
                CellPainter.PaintPresetGeometry(context, this);
                return;
            case CellErrorValue.Value96:
                CellPainter.PaintDial(context, this);
                return;
            case CellErrorValue.Value97:
                CellPainter.PaintShape97(context, this);
                return;
            case CellErrorValue.Value98:
                CellPainter.PaintShape98(context, this);
                return;
            case CellErrorValue.Value99:
                CellPainter.PaintAutoShape64(context, this);
                return;
            case CellErrorValue.Value101:
                CellPainter.PaintAutoShape77(context, this);
                return;
            case CellErrorValue.Value102:
                CellPainter.PaintAutoShape62(context, this);
                return;
            case CellErrorValue.Value103:
                CellPainter.PaintPreset(context, this);
                return;
            case CellErrorValue.Value104:
                CellPainter.PaintShape104(context, this);
                return;
            case CellErrorValue.Value105:
                CellPainter.PaintShape105(context, this);
                return;
            case CellErrorValue.Value106:
                CellPainter.PaintAutoShape83(context, this);
                return;
            case CellErrorValue.Value107:
                CellPainter.PaintAdjustable(context, this);
                return;
            case CellErrorValue.Value108:
                CellPainter.PaintAutoShape78(context, this);
                return;
            case CellErrorValue.Value109:
                CellPainter.PaintRectangle(context, this);
                return;
            case CellErrorValue.Value110:
                CellPainter.PaintDiamond(context, this);
                return;
            case CellErrorValue.Value111:
                CellPainter.PaintAutoShape25(context, this);
                return;
            case CellErrorValue.Value112:
                CellPainter.PaintSegmentedBar(context, this);
                return;
            case CellErrorValue.Value113:
                CellPainter.PaintAutoShape28(context, this);
                return;
            case CellErrorValue.Value114:
                CellPainter.PaintBanner(context, this);
                return;
            case CellErrorValue.Value115:
                CellPainter.PaintThumbIcon(context, this);
                return;
            case CellErrorValue.Value116:
                CellPainter.PaintAutoShape34(context, this);
                return;
            case CellErrorValue.Value117:
                CellPainter.PaintAutoShape39(context, this);
                return;
            case CellErrorValue.Value118:
                CellPainter.PaintCutCorner2(context, this);
                return;
            case CellErrorValue.Value119:
                CellPainter.PaintAutoShape29(context, this);
                return;
            case CellErrorValue.Value120:
                CellPainter.PaintEllipse(context, this);
                return;
            case CellErrorValue.Value121:
                CellPainter.PaintCutCornerPath(context, this);
                return;
            case CellErrorValue.Value122:
                CellPainter.PaintRoundedTab(context, this);
                return;
            case CellErrorValue.Value123:
                CellPainter.PaintAutoShape36(context, this);
                return;
            case CellErrorValue.Value124:
                CellPainter.PaintAutoShape35(context, this);
                return;
            case CellErrorValue.Value125:
                CellPainter.PaintAutoShape24(context, this);
                return;
            case CellErrorValue.Value126:
                CellPainter.PaintAutoShape33(context, this);
                return;
            case CellErrorValue.Value127:
                CellPainter.PaintAutoShape38(context, this);
                return;
            case CellErrorValue.Value128:
                CellPainter.PaintAutoShape30(context, this);
                return;
            case CellErrorValue.Value130:
                CellPainter.PaintScroll(context, this);
                return;
            case CellErrorValue.Value131:
                CellPainter.PaintAutoShape32(context, this);
                return;
            case CellErrorValue.Value132:
                CellPainter.PaintCylinder(context, this);
                return;
            case CellErrorValue.Value133:
                CellPainter.PaintScroll2(context, this);
                return;
            case CellErrorValue.Value134:
                CellPainter.PaintAutoShape27(context, this);
                return;
            case CellErrorValue.Value135:
                CellPainter.PaintAutoShape26(context, this);
                return;
            case CellErrorValue.Value136:
            // Shape172 shares the Shape136 painter.
            case CellErrorValue.Value172:
                CellPainter.PaintAutoShape92(context, this);
                return;
            case CellErrorValue.Value176:
                CellPainter.PaintAutoShape37(context, this);
                return;
            case CellErrorValue.Value177:
                CellPainter.PaintAutoShape31(context, this);
                return;
            case CellErrorValue.Value178:
                CellPainter.PaintPreset2(context, this);
                return;
            case CellErrorValue.Value179:
                CellPainter.PaintCustomGeometry(context, this);
                return;
            case CellErrorValue.Value180:
                CellPainter.PaintAutoShape79(context, this);
                return;
            case CellErrorValue.Value181:
                CellPainter.PaintAutoShape86(context, this);
                return;
            case CellErrorValue.Value182:
                CellPainter.PaintAutoShape23(context, this);
                return;
            case CellErrorValue.Value183:
                CellPainter.PaintAutoShape53(context, this);
                return;
            case CellErrorValue.Value184:
                CellPainter.PaintAutoShape61(context, this);
                return;
            case CellErrorValue.Value185:
                CellPainter.PaintAutoShape58(context, this);
                return;
            case CellErrorValue.Value186:
                CellPainter.PaintAutoShape57(context, this);
                return;
            case CellErrorValue.Value187:
                CellPainter.PaintRadialSegment(context, this);
                return;
            case CellErrorValue.Value188:
                CellPainter.PaintAutoShape76(context, this);
                return;
            case CellErrorValue.Value202:
                CellPainter.PaintHeaderCell(context, this);
                return;
        }
        // Fallback for an auto shape with an unlisted Command. It is drawn as a text box only when
        // it has a label with at least one run, and otherwise nothing is drawn.
        if (Label == null)
        {
            return;
        }
        if (Label.Runs.Count <= 0)
        {
            return;
        }
        CellPainter.PaintAutoShape2(context, this);
    }
#endif

    /// <summary>
    /// Works out the rectangle the shape really covers once its border, extra text room or rotation
    /// is taken into account, and caches it in outerBounds. Kinds without a case keep the plain
    /// Bounds. Nothing in this class sets boundsDirty back to true, so later changes to size,
    /// position, border or rotation are not picked up by a second call.
    /// </summary>
    private void ComputeBounds()
    {
        outerBounds = Bounds;
        switch (Kind)
        {
            case ShapeData.Group:
            case ShapeData.GroupBox:
                // The border width is added to the size and then half of it is added on every
                // side, so a 100 x 50 group with a border of 2 covers 104 x 54, starting 1 unit up
                // and to the left.
                outerBounds = new RectangleF(x, y, width + border.Width(), height + border.Width());
                outerBounds.Inflate(border.Width() / 2f, border.Width() / 2f);
                break;
            case ShapeData.ArrowConnector:
                outerBounds = PaintFactory.GetConnectorBounds(this);
                break;
            case ShapeData.LabelCell:
            case ShapeData.HeaderCell:
            case ShapeData.CheckBox:
            case ShapeData.RadioButton:
                // Controls with no border keep their plain bounds. Otherwise half the border width
                // goes on each side, because the stroke is centred on the edge.
                if (!Border.IsNone())
                {
                    outerBounds.Inflate(border.Width() / 2f, border.Width() / 2f);
                }
                break;
            case ShapeData.BevelFrame:
            case ShapeData.ListGrid:
            case ShapeData.ComboBox:
                outerBounds = new RectangleF(x, y, width + border.Width(), height + border.Width());
                // These kinds grow by the border width and then by a fixed half unit on each side,
                // whatever the border width is.
                outerBounds.Inflate(0.5f, 0.5f);
                break;
            case ShapeData.Picture:
            case ShapeData.EmbeddedImage:
                if (!Border.IsNone())
                {
                    // Pictures inflate by the full border width on each side, not half, so a
                    // border of 2 adds 4 to each dimension.
                    outerBounds.Inflate(border.Width(), border.Width());
                }
                break;
            case ShapeData.DimensionLine:
                {
                    // A dimension line with text gets half of a 12-unit text offset as extra room
                    // above its top edge. Null and empty text both count as no text.
                    float textOffset = 0f;
                    if (Text != null && Text != "")
                    {
                        textOffset = 12f;
                    }
                    outerBounds = new RectangleF(x, y, width + border.Width(), height + border.Width());
                    outerBounds.Inflate(0.5f, 0.5f);
                    // Y moves up by 6 but Height grows by only 6 as well, so the rectangle gains
                    // room above while its bottom edge stays where it was after inflating.
                    outerBounds.Y -= textOffset / 2f;
                    outerBounds.Height += textOffset / 2f;
                    break;
                }
            case ShapeData.AutoShape:
                {
                    CellErrorValue id = Command;
                    RectangleF rect;
                    // This relies on the numeric order of CellErrorValue. Every id after Value68 takes
                    // one of the three branches below, and the switch handles only ids up to
                    // Shape68.
                    if (id > CellErrorValue.Value68)
                    {
                        if (id == CellErrorValue.Value136)
                        {
                            // The extra 25 units of width are added on the right only, with no
                            // inflation.
                            rect = new RectangleF(x, y, width + border.Width() + 25f, height + border.Width());
                        }
                        else if (id == CellErrorValue.Value180)
                        {
                            rect = PaintFactory.GetCurveBounds(this);
                        }
                        else
                        {
                            outerBounds = new RectangleF(x, y, width + border.Width(), height + border.Width());
                            outerBounds.Inflate(border.Width() / 2f, border.Width() / 2f);
                            rect = outerBounds;
                        }
                    }
                    else
                    {
                        switch (id)
                        {
                            case CellErrorValue.StraightConnector1:
                                // A line with a border of 1 or less uses the thin-line bounds. A
                                // thicker line uses the connector bounds.
                                if (border.Width() <= 1f)
                                {
                                    rect = PaintFactory.GetThinLineBounds(this);
                                }
                                else
                                {
                                    rect = PaintFactory.GetConnectorBounds(this);
                                }
                                break;
                            case CellErrorValue.Value33:
                            case CellErrorValue.Value34:
                            case CellErrorValue.Value35:
                            case CellErrorValue.Value36:
                                // Shapes 1 unit wide or less are widened by 2 so that they have
                                // area. This changes the stored width and height, so the shape is
                                // drawn larger from here on.
                                if (Width <= 1f)
                                {
                                    width += 2f;
                                }
                                if (Height <= 1f)
                                {
                                    height += 2f;
                                }
                                // Rotation is kept in the range 0 to 360, so "<= 0" only matches
                                // 0. A rotation of 0 or 180 leaves the axis-aligned box unchanged,
                                // and any other angle uses the rotated bounds.
                                if (Rotation <= 0 || Rotation == 180)
                                {
                                    rect = PaintFactory.GetBoxBounds(this);
                                }
                                else
                                {
                                    rect = PaintFactory.GetRotatedBounds(this);
                                }
                                break;
                            case CellErrorValue.Value37:
                            case CellErrorValue.Value38:
                            case CellErrorValue.Value39:
                            case CellErrorValue.Value40:
                                if (Width <= 1f)
                                {
                                    width += 2f;
                                }
                                if (Height <= 1f)
                                {
                                    height += 2f;
                                }
                                if (Rotation <= 0 || Rotation == 180)
                                {
                                    rect = PaintFactory.GetFrameBounds(this);
                                }
                                else
                                {
                                    rect = PaintFactory.GetRotatedBounds(this);
                                }
                                break;
                            case CellErrorValue.Value61:
                            case CellErrorValue.Value62:
                            case CellErrorValue.Value63:
                                rect = PaintFactory.GetArcBounds(this);
                                break;
                            case CellErrorValue.Value66:
                            case CellErrorValue.Value67:
                            case CellErrorValue.Value68:
                                // These three shapes add the border width to the size but do not
                                // inflate around the origin.
                                rect = new RectangleF(x, y, width + border.Width(), height + border.Width());
                                break;
                            default:
                                outerBounds = new RectangleF(x, y, width + border.Width(), height + border.Width());
                                outerBounds.Inflate(border.Width() / 2f, border.Width() / 2f);
                                rect = outerBounds;
                                break;
                        }
                    }
                    outerBounds = rect;
                    break;
                }
        }
        // Runs on every path, including kinds with no case, so the cache is not computed again
        // until boundsDirty is set.
        boundsDirty = false;
    }

    /// <summary>
    /// Shifts the shape so its outer bounds start where the shape itself started, by moving X and Y
    /// by the gap between the two. With X = 10 and an outer X of 8.5 (a border of width 3 inflated
    /// by half), the offset is 1.5, so X becomes 11.5 and the outer X becomes 10. The outer
    /// rectangle is moved by hand rather than marked dirty, so it keeps its size and is not
    /// recomputed.
    /// </summary>
    private void ApplyOffset()
    {
        // OuterBounds may run ComputeBounds here, so the offset is always measured against current
        // bounds rather than stale ones.
        float offsetX = X - OuterBounds.X;
        float offsetY = Y - OuterBounds.Y;
        X = X + offsetX;
        Y = Y + offsetY;
        // This writes the cached field directly; going through OuterBounds would not move the
        // cached rectangle.
        outerBounds.X += offsetX;
        outerBounds.Y += offsetY;
    }

    public void UpdateBounds()
    {
        if (boundsDirty)
        {
            ComputeBounds();
        }
    }

#if MELLARIO_SHAPENODE_DRAW // Repaint paints through Draw (above).
    /// <summary>
    /// Draws on the stored Context and applies the offset, so every Repaint moves X and Y again by
    /// the current gap. Context must be set before this is called.
    /// </summary>
    public void Repaint()
    {
        if (!IsDrawable())
        {
            return;
        }
        Draw(Context, true);
    }
#endif

    /// <summary>
    /// Connector lines and ShapeA are always drawn, because a straight line can have a zero width
    /// or height. Any other shape is skipped when its outer bounds have no width or no height.
    /// </summary>
    internal bool IsDrawable()
    {
        if (Command == CellErrorValue.Line)
        {
            return true;
        }
        if (Command == CellErrorValue.StraightConnector1)
        {
            return true;
        }
        RectangleF widthBounds = OuterBounds;
        if (widthBounds.Width <= 0f)
        {
            return false;
        }
        RectangleF heightBounds = OuterBounds;
        if (heightBounds.Height <= 0f)
        {
            return false;
        }
        return true;
    }
}
