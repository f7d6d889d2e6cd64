/*
 * Holds the position, size, style and kind of one drawable shape, and paints it onto a Canvas. The
 * position and size setters mark a cached drawing area stale, and GetBounds, PaintWith, Refresh
 * and IsPaintable rebuild it through UpdateBounds. The padding it adds depends on the kind, the
 * border width from handleStyle and, for AutoShape, the tool mode. Render is the usual entry
 * point: it checks IsPaintable, shifts the shape so its padded area starts at the stored position,
 * paints through the canvas set with setPainter, then restores x and y and marks the cache stale.
 * PaintWith picks a CellPainter routine by kind and tool mode, and a group paints its members one
 * after another.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class Shape : IObjectReference
{
	/// <summary>
	/// Collection passed to the first constructor; the one-argument constructor leaves it null.
	/// </summary>
	private ShapeCollection3 owner;

	/// <summary>
	/// Top-level kind; chooses both the painter in PaintWith and the padding rule in UpdateBounds.
	/// </summary>
	private ErrorCode6 kind;

	private float width;

	private float height;

	private float x;

	private float y;

	private int angle;

	/// <summary>
	/// Built in the constructor with a back-reference to this shape.
	/// </summary>
	private ShapeFormat3 selectionHandler;

	/// <summary>
	/// Also built in the constructor. UpdateBounds reads its BorderWidth and IsActive, so it must
	/// not be replaced with null before bounds are computed.
	/// </summary>
	private ShapeStyle3 handleStyle;

	private Font font = GraphicsHelper.DefaultFont;

	private Color color = Color.Black;

	private ShapeStyleKind startCap = ShapeStyleKind.Top;

	private ShapeStyleKind endCap = ShapeStyleKind.Left;

	private CursorKind layout;

	private ValueKind7 alignment = ValueKind7.Solid;

	private float opacity;

	private float margin;

	private float padding;

	private float spacing;

	private ViewState brush;

	private ShapeStyle6 outline;

	private ItemHolder groups;

	private Insets shadow;

	private string label = "";

	private ArrayList items = new ArrayList();

	private SheetState2 textStyle;

	private IList children = new ArrayList();

	private int index;

	private IList links = new ArrayList();

	private string text = "";

	private bool isLocked;

	private bool isHidden;

	/// <summary>
	/// Cached drawing area: the raw rectangle widened for border and kind. Read it through
	/// GetBounds so a stale value is rebuilt first.
	/// </summary>
	private RectangleF bounds;

	/// <summary>
	/// Sub-kind that PaintWith and UpdateBounds consult only when kind is AutoShape; IsPaintable
	/// checks it for every kind.
	/// </summary>
	private CellErrorValue toolMode;

	/// <summary>
	/// Canvas that Render paints on; it must be set before Render reaches PaintWith.
	/// </summary>
	private Canvas painter;

	public int level = 1;

	public Shape parent;

	/// <summary>
	/// Shapes painted in list order when kind is Group; each entry is cast to Shape.
	/// </summary>
	public ArrayList members = new ArrayList();

	public bool isMarked;

	/// <summary>
	/// For a group member, switches painting from a direct PaintWith call to drawing an image saved
	/// from its sheetContext.
	/// </summary>
	public bool isSelected;

	public bool isGrouped;

	/// <summary>
	/// Read only for selected group members, which it must be non-null for.
	/// </summary>
	public SheetContext sheetContext;

	public DrawingObject drawingObject;

	public PointF anchor = PointF.Empty;

	public PointF pivot = PointF.Empty;

	/// <summary>
	/// Starts true, so the first read of the bounds computes them. setX, setY, setWidth, setHeight
	/// and Render set it; UpdateBounds clears it.
	/// </summary>
	private bool boundsDirty = true;

	public ItemList3 canvas;

	[System.Runtime.CompilerServices.SpecialName]
	internal ViewState getBrush()
	{
		return brush;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void setBrush(ViewState A_0)
	{
		brush = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ShapeStyle6 getOutline()
	{
		return outline;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void setOutline(ShapeStyle6 A_0)
	{
		outline = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ItemHolder getGroups()
	{
		return groups;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void setGroups(ItemHolder A_0)
	{
		this.groups = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Insets getShadow()
	{
		return shadow;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void setShadow(Insets A_0)
	{
		shadow = A_0;
	}

	/// <summary>
	/// Both helper objects are created here, so handleStyle exists before UpdateBounds first asks
	/// it for a border width.
	/// </summary>
	public Shape(ShapeCollection3 A_0, ErrorCode6 A_1)
	{
		owner = A_0;
		kind = A_1;
		selectionHandler = new ShapeFormat3(this);
		handleStyle = new ShapeStyle3(this);
	}

	/// <summary>
	/// Builds a shape with no owning collection.
	/// </summary>
	public Shape(ErrorCode6 A_0):this(null, A_0)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ShapeCollection3 getOwner()
	{
		return owner;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ErrorCode6 getKind()
	{
		return kind;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float getWidth()
	{
		return width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setWidth(float A_0)
	{
		width = A_0;
		// Among the style and geometry setters here, only the four for position and size mark the
		// cache stale.
		boundsDirty = true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float getHeight()
	{
		return height;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setHeight(float A_0)
	{
		height = A_0;
		boundsDirty = true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float getX()
	{
		return x;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setX(float A_0)
	{
		x = A_0;
		boundsDirty = true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float getY()
	{
		return y;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setY(float A_0)
	{
		y = A_0;
		boundsDirty = true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int getAngle()
	{
		return angle;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setAngle(int A_0)
	{
		// Maps the input into 0..360. Examples: -30 gives 360 + (-30) = 330, -400 gives 360 +
		// (-40) = 320, 400 gives 40, and 720 gives 0. An input of 360, or a negative multiple of
		// 360 such as -360, is stored as 360. Negative inputs therefore land in 1..360 and
		// positive ones in 0..360, and the cached bounds are not marked stale.
		if (A_0 < 0)
		{
			angle = 360 + A_0 % 360;
		}
		else
		{
			if (A_0 > 360)
			{
				angle = A_0 % 360;
			}
			else
			{
				angle = A_0;
			}
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public RectangleF getBoundsRect()
	{
		return new RectangleF(x, y, width, height);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ShapeFormat3 getSelectionHandler()
	{
		return selectionHandler;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setSelectionHandler(ShapeFormat3 A_0)
	{
		selectionHandler = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ShapeStyle3 getHandleStyle()
	{
		return handleStyle;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setHandleStyle(ShapeStyle3 A_0)
	{
		handleStyle = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Font getFont()
	{
		return font;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setFont(Font A_0)
	{
		font = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Color getColor()
	{
		return color;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setColor(Color A_0)
	{
		color = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ShapeStyleKind getStartCap()
	{
		return startCap;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setStartCap(ShapeStyleKind A_0)
	{
		startCap = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ShapeStyleKind getEndCap()
	{
		return endCap;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setEndCap(ShapeStyleKind A_0)
	{
		endCap = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CursorKind getLayout()
	{
		return layout;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setLayout(CursorKind A_0)
	{
		layout = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ValueKind7 getAlignment()
	{
		return alignment;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setAlignment(ValueKind7 A_0)
	{
		alignment = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float getOpacity()
	{
		return opacity;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setOpacity(float A_0)
	{
		opacity = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float getMargin()
	{
		return margin;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setMargin(float A_0)
	{
		margin = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float getPadding()
	{
		return padding;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setPadding(float A_0)
	{
		padding = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float getSpacing()
	{
		return spacing;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setSpacing(float A_0)
	{
		spacing = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string getLabel()
	{
		return label;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setLabel(string A_0)
	{
		label = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ArrayList getItems()
	{
		return items;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public SheetState2 getTextStyle()
	{
		return textStyle;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setTextStyle(SheetState2 A_0)
	{
		textStyle = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IList getChildren()
	{
		return children;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setChildren(IList A_0)
	{
		children = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int getIndex()
	{
		return index;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setIndex(int A_0)
	{
		index = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IList getLinks()
	{
		return links;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setLinks(IList A_0)
	{
		links = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string getText()
	{
		return text;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setText(string A_0)
	{
		text = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool getIsLocked()
	{
		return isLocked;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setIsLocked(bool A_0)
	{
		isLocked = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool getIsHidden()
	{
		return isHidden;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setIsHidden(bool A_0)
	{
		isHidden = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal RectangleF GetBounds()
	{
		// Lazy rebuild. Callers always get bounds that match the current x, y, width and height.
		if (boundsDirty)
		{
			UpdateBounds();
		}
		return bounds;
	}

	/// <summary>
	/// Paints this shape on A_0. When A_1 is true, the shape and its bounds are first shifted by
	/// the gap between the shape origin and the bounds origin. ResetTransform is called even for kinds
	/// that draw nothing.
	/// </summary>
	public virtual void PaintWith(Canvas A_0, bool A_1)
	{
		// OffsetToBounds below reads the bounds, so they must be current before the shift.
		if (boundsDirty)
		{
			UpdateBounds();
		}
		if (A_1)
		{
			// Render passes true here and afterwards puts x and y back. Group members are painted
			// with false and keep their own positions.
			OffsetToBounds();
		}
		A_0.ResetTransform();
		ErrorCode6 l = getKind();
		switch (l)
		{
		case ErrorCode6.Group:
			for (int i = 0; i < members.Count; i++)
			{
				Shape member = (Shape)members[i];
				// Unselected members paint themselves recursively, so a nested group walks its own
				// members in the same way.
				if (!member.isSelected)
				{
					member.PaintWith(A_0, false);
				}
				else
				{
					// A selected member is written into a memory stream in EMF format and read
					// back as an Image, instead of being drawn through its own PaintWith.
					MemoryStream stream = new MemoryStream();
					member.sheetContext.Save(stream, ImageFormat.Emf);
					Image image = Image.FromStream(stream);
					// The source rectangle is the whole image in pixels. The target is the
					// member's raw rectangle, not its padded bounds, so the image is scaled to x,
					// y, width, height.
					RectangleF rectangle = new RectangleF(0f, 0f, image.Width, image.Height);
					RectangleF rectangleF = member.getBoundsRect();
					A_0.DrawImage(image, rectangleF, rectangle, GraphicsUnit.Pixel);
					// The stream and the image are released after each member, once DrawImage has
					// used them.
					stream.Close();
					image.Dispose();
				}
			}
			return;
		case ErrorCode6.Line:
			CellPainter.DrawConnector(A_0, this);
			return;
		case ErrorCode6.Rectangle:
			CellPainter.DrawRectangleShape2(A_0, this);
			return;
		case ErrorCode6.Oval:
			CellPainter.DrawFilledCell(A_0, this);
			return;
		case ErrorCode6.TextBox:
			CellPainter.DrawTextCell(A_0, this);
			return;
		case ErrorCode6.Button:
			CellPainter.DrawRaisedBorder(A_0, this);
			return;
		case ErrorCode6.Picture:
			CellPainter.DrawPictureCell(A_0, this);
			return;
		case ErrorCode6.Polygon:
			CellPainter.DrawMultiPathShape(A_0, this);
			return;
		case ErrorCode6.CheckBox:
			CellPainter.DrawCheckBox(A_0, this);
			return;
		case ErrorCode6.OptionButton:
			CellPainter.DrawRadioButton(A_0, this);
			return;
		case ErrorCode6.Label:
			CellPainter.DrawCenteredText(A_0, this);
			return;
		case ErrorCode6.ListBox:
			CellPainter.DrawScrollableList(A_0, this);
			return;
		case ErrorCode6.GroupBox:
			CellPainter.DrawBorderedLabel(A_0, this);
			return;
		case ErrorCode6.ComboBox:
			CellPainter.DrawComboBox(A_0, this);
			return;
		case ErrorCode6.OleObject:
			CellPainter.DrawBinaryImage(A_0, this);
			return;
		case ErrorCode6.Comment:
			CellPainter.DrawArrowLine(A_0, this);
			return;
		case ErrorCode6.AutoShape:
			// AutoShape hands the choice over to the tool mode. Several tool modes reuse the
			// painter of a top-level kind.
			switch (getToolMode())
			{
			// Same routine as the Polygon kind.
			case CellErrorValue.NotPrimitive:
				CellPainter.DrawMultiPathShape(A_0, this);
				return;
			case CellErrorValue.Rectangle:
				CellPainter.DrawPaddedTextCell(A_0, this);
				return;
			case CellErrorValue.RoundRectangle:
				CellPainter.DrawRoundedRectangleRenderer(A_0, this);
				return;
			case CellErrorValue.Ellipse:
				CellPainter.DrawEllipseShape2(A_0, this);
				return;
			case CellErrorValue.Diamond:
				CellPainter.DrawDiamondShape6(A_0, this);
				return;
			case CellErrorValue.IsoscelesTriangle:
				CellPainter.DrawTrianglePathBuilder2(A_0, this);
				return;
			case CellErrorValue.RightTriangle:
				CellPainter.DrawTriangleShapeGeometry(A_0, this);
				return;
			case CellErrorValue.Parallelogram:
				CellPainter.DrawTrapezoidShape4(A_0, this);
				return;
			case CellErrorValue.Trapezoid:
				CellPainter.DrawTrapezoidPath(A_0, this);
				return;
			case CellErrorValue.Hexagon:
				CellPainter.DrawHexagonShape4(A_0, this);
				return;
			case CellErrorValue.Octagon:
				CellPainter.DrawBeveledRectangleShape(A_0, this);
				return;
			case CellErrorValue.Plus:
				CellPainter.DrawPlus(A_0, this);
				return;
			case CellErrorValue.Star:
				CellPainter.DrawPentagonRenderer(A_0, this);
				return;
			case CellErrorValue.Arrow:
				CellPainter.DrawArrowShape8(A_0, this);
				return;
			case CellErrorValue.HomePlate:
				CellPainter.DrawChevronShape(A_0, this);
				return;
			case CellErrorValue.Cube:
				CellPainter.DrawPresetShapeRenderer(A_0, this);
				return;
			case CellErrorValue.Arc:
				CellPainter.DrawShapeTypeRenderer(A_0, this);
				return;
			// Same routine as the Line kind.
			case CellErrorValue.Line:
				CellPainter.DrawConnector(A_0, this);
				return;
			case CellErrorValue.Plaque:
				CellPainter.DrawRoundedRectangleShape2(A_0, this);
				return;
			case CellErrorValue.Can:
				CellPainter.DrawCapsuleBorderPainter(A_0, this);
				return;
			case CellErrorValue.Donut:
				CellPainter.DrawEllipseRingGeometry(A_0, this);
				return;
			case CellErrorValue.StraightConnector1:
				CellPainter.DrawArrowShape2(A_0, this);
				return;
			case CellErrorValue.BentConnector2:
				CellPainter.DrawRightTriangleShape(A_0, this);
				return;
			case CellErrorValue.BentConnector3:
				CellPainter.DrawArcShape2(A_0, this);
				return;
			case CellErrorValue.BentConnector4:
				CellPainter.DrawShapeDrawer3(A_0, this);
				return;
			case CellErrorValue.BentConnector5:
				CellPainter.DrawRightArrowShape(A_0, this);
				return;
			case CellErrorValue.CurvedConnector2:
				CellPainter.DrawGuidedShape(A_0, this);
				return;
			case CellErrorValue.CurvedConnector3:
				CellPainter.DrawPresetGeometryShape(A_0, this);
				return;
			case CellErrorValue.CurvedConnector4:
				CellPainter.DrawCalloutLayout(A_0, this);
				return;
			case CellErrorValue.CurvedConnector5:
				CellPainter.DrawSweepShape(A_0, this);
				return;
			case CellErrorValue.Callout1:
				CellPainter.DrawAdjustableShape(A_0, this);
				return;
			case CellErrorValue.Callout2:
				CellPainter.DrawRibbonShapeCompact(A_0, this);
				return;
			case CellErrorValue.Callout3:
				CellPainter.DrawRibbonShape(A_0, this);
				return;
			case CellErrorValue.AccentCallout1:
				CellPainter.DrawSimplePathShape(A_0, this);
				return;
			case CellErrorValue.AccentCallout2:
				CellPainter.DrawFrameShape2(A_0, this);
				return;
			case CellErrorValue.AccentCallout3:
				CellPainter.DrawPresetShapeTwo(A_0, this);
				return;
			case CellErrorValue.BorderCallout1:
				CellPainter.DrawBlockArrowShape2(A_0, this);
				return;
			case CellErrorValue.BorderCallout2:
				CellPainter.DrawAdjustablePathShape(A_0, this);
				return;
			case CellErrorValue.BorderCallout3:
				CellPainter.DrawPresetShapeOne(A_0, this);
				return;
			case CellErrorValue.AccentBorderCallout1:
				CellPainter.DrawCalloutShape(A_0, this);
				return;
			case CellErrorValue.AccentBorderCallout2:
				CellPainter.DrawFrameShape(A_0, this);
				return;
			case CellErrorValue.AccentBorderCallout3:
				CellPainter.DrawWaveRibbonShape(A_0, this);
				return;
			case CellErrorValue.Ribbon:
				CellPainter.DrawShapeCompositeElement(A_0, this);
				return;
			case CellErrorValue.Ribbon2:
				CellPainter.DrawRoundedTabShape(A_0, this);
				return;
			case CellErrorValue.Chevron:
				CellPainter.DrawHexagonArrowShape(A_0, this);
				return;
			case CellErrorValue.Pentagon:
				CellPainter.DrawFivePointPathShape(A_0, this);
				return;
			case CellErrorValue.NoSmoking:
				CellPainter.DrawPresetShape3(A_0, this);
				return;
			case CellErrorValue.Seal8:
				CellPainter.DrawRayDialElement(A_0, this);
				return;
			case CellErrorValue.Seal16:
				CellPainter.DrawRadialGauge(A_0, this);
				return;
			case CellErrorValue.Seal32:
				CellPainter.DrawTickRingShape(A_0, this);
				return;
			case CellErrorValue.WedgeRectCallout:
				CellPainter.DrawShapeGeometry(A_0, this);
				return;
			case CellErrorValue.WedgeRRectCallout:
				CellPainter.DrawRoundedCalloutShape(A_0, this);
				return;
			case CellErrorValue.WedgeEllipseCallout:
				CellPainter.DrawArcShape3(A_0, this);
				return;
			case CellErrorValue.Wave:
				CellPainter.DrawWaveShape(A_0, this);
				return;
			case CellErrorValue.FoldedCorner:
				CellPainter.DrawFoldedCornerShape(A_0, this);
				return;
			case CellErrorValue.LeftArrow:
				CellPainter.DrawShapeOutline(A_0, this);
				return;
			case CellErrorValue.DownArrow:
				CellPainter.DrawHeptagonShape(A_0, this);
				return;
			case CellErrorValue.UpArrow:
				CellPainter.DrawChevronPathBuilder(A_0, this);
				return;
			case CellErrorValue.LeftRightArrow:
				CellPainter.DrawArrowShapeGeometry(A_0, this);
				return;
			case CellErrorValue.UpDownArrow:
				CellPainter.DrawDecagonShape(A_0, this);
				return;
			case CellErrorValue.IrregularSeal1:
				CellPainter.DrawStarShape5(A_0, this);
				return;
			case CellErrorValue.IrregularSeal2:
				CellPainter.DrawStarShapeElement(A_0, this);
				return;
			case CellErrorValue.LightningBolt:
				CellPainter.DrawStarShape3(A_0, this);
				return;
			case CellErrorValue.Heart:
				CellPainter.DrawHeart(A_0, this);
				return;
			case CellErrorValue.QuadArrow:
				CellPainter.DrawCrossShape(A_0, this);
				return;
			case CellErrorValue.LeftArrowCallout:
				CellPainter.DrawPolygonShapeGeometry(A_0, this);
				return;
			case CellErrorValue.RightArrowCallout:
				CellPainter.DrawParametricPolygonShape(A_0, this);
				return;
			case CellErrorValue.UpArrowCallout:
				CellPainter.DrawNotchedRectangleShape(A_0, this);
				return;
			case CellErrorValue.DownArrowCallout:
				CellPainter.DrawAdjustablePolygonShape(A_0, this);
				return;
			case CellErrorValue.LeftRightArrowCallout:
				CellPainter.DrawCompositeArrowShape(A_0, this);
				return;
			case CellErrorValue.UpDownArrowCallout:
				CellPainter.DrawArrowCalloutShape(A_0, this);
				return;
			case CellErrorValue.QuadArrowCallout:
				CellPainter.DrawOctagonPathShape(A_0, this);
				return;
			case CellErrorValue.Bevel:
				CellPainter.DrawQuadrilateralRenderer(A_0, this);
				return;
			case CellErrorValue.LeftBracket:
				CellPainter.DrawShapeRenderer12(A_0, this);
				return;
			case CellErrorValue.RightBracket:
				CellPainter.DrawShapeDrawer2(A_0, this);
				return;
			case CellErrorValue.LeftBrace:
				CellPainter.DrawCanShape(A_0, this);
				return;
			case CellErrorValue.RightBrace:
				CellPainter.DrawScrollShape(A_0, this);
				return;
			case CellErrorValue.LeftUpArrow:
				CellPainter.DrawFlippedShape(A_0, this);
				return;
			case CellErrorValue.BentUpArrow:
				CellPainter.DrawMultiAdjustPath(A_0, this);
				return;
			case CellErrorValue.BentArrow:
				CellPainter.DrawDualAdjustShape(A_0, this);
				return;
			case CellErrorValue.Seal24:
				CellPainter.DrawFineDialElement(A_0, this);
				return;
			case CellErrorValue.StripedRightArrow:
				CellPainter.DrawDualBarIndicator(A_0, this);
				return;
			case CellErrorValue.NotchedRightArrow:
				CellPainter.DrawArrowPathShape(A_0, this);
				return;
			case CellErrorValue.BlockArc:
				CellPainter.DrawShapeRenderer3(A_0, this);
				return;
			case CellErrorValue.SmileyFace:
				CellPainter.DrawArcShapeRenderer(A_0, this);
				return;
			case CellErrorValue.VerticalScroll:
				CellPainter.DrawCornerFrameElement(A_0, this);
				return;
			case CellErrorValue.HorizontalScroll:
				CellPainter.DrawShapeRenderer8(A_0, this);
				return;
			case CellErrorValue.CircularArrow:
				CellPainter.DrawShapeRenderer10(A_0, this);
				return;
			case CellErrorValue.UturnArrow:
				CellPainter.DrawMirroredShape(A_0, this);
				return;
			case CellErrorValue.CurvedRightArrow:
				CellPainter.DrawTripleAdjustShape(A_0, this);
				return;
			case CellErrorValue.CurvedLeftArrow:
				CellPainter.DrawShapeRenderer6(A_0, this);
				return;
			case CellErrorValue.CurvedUpArrow:
				CellPainter.DrawShapeSeven(A_0, this);
				return;
			case CellErrorValue.CurvedDownArrow:
				CellPainter.DrawShapeEight(A_0, this);
				return;
			case CellErrorValue.CloudCallout:
				CellPainter.DrawPresetShape(A_0, this);
				return;
			case CellErrorValue.EllipseRibbon:
				CellPainter.DrawGeometryShape(A_0, this);
				return;
			case CellErrorValue.EllipseRibbon2:
				CellPainter.DrawArcShape4(A_0, this);
				return;
			// Same routine as the Rectangle kind, just as FlowChartDecision shares its routine
			// with Diamond.
			case CellErrorValue.FlowChartProcess:
				CellPainter.DrawRectangleShape2(A_0, this);
				return;
			case CellErrorValue.FlowChartDecision:
				CellPainter.DrawDiamondShape6(A_0, this);
				return;
			case CellErrorValue.FlowChartInputOutput:
				CellPainter.DrawParallelogramShape(A_0, this);
				return;
			case CellErrorValue.FlowChartPredefinedProcess:
				CellPainter.DrawGridCellPainter(A_0, this);
				return;
			case CellErrorValue.FlowChartInternalStorage:
				CellPainter.DrawGridFrameShape2(A_0, this);
				return;
			case CellErrorValue.FlowChartDocument:
				CellPainter.DrawCurvedTabShape2(A_0, this);
				return;
			case CellErrorValue.FlowChartMultidocument:
				CellPainter.DrawCalloutShape3(A_0, this);
				return;
			case CellErrorValue.FlowChartTerminator:
				CellPainter.DrawScrollShape2(A_0, this);
				return;
			case CellErrorValue.FlowChartPreparation:
				CellPainter.DrawHexagonShape3(A_0, this);
				return;
			case CellErrorValue.FlowChartManualInput:
				CellPainter.DrawChamferedPathBuilder(A_0, this);
				return;
			case CellErrorValue.FlowChartManualOperation:
				CellPainter.DrawTrapezoidShape3(A_0, this);
				return;
			case CellErrorValue.FlowChartConnector:
				CellPainter.DrawEllipsePathShape(A_0, this);
				return;
			case CellErrorValue.FlowChartPunchedCard:
				CellPainter.DrawPolygonShape2(A_0, this);
				return;
			case CellErrorValue.FlowChartPunchedTape:
				CellPainter.DrawOutlineShape(A_0, this);
				return;
			case CellErrorValue.FlowChartSummingJunction:
				CellPainter.DrawClockFaceElement(A_0, this);
				return;
			case CellErrorValue.FlowChartOr:
				CellPainter.DrawShapePainter(A_0, this);
				return;
			case CellErrorValue.FlowChartCollate:
				CellPainter.DrawRectanglePolygonShape(A_0, this);
				return;
			case CellErrorValue.FlowChartSort:
				CellPainter.DrawDiamondShape5(A_0, this);
				return;
			case CellErrorValue.FlowChartExtract:
				CellPainter.DrawTriangleShape(A_0, this);
				return;
			case CellErrorValue.FlowChartMerge:
				CellPainter.DrawTrianglePathBuilder(A_0, this);
				return;
			case CellErrorValue.FlowChartOnlineStorage:
				CellPainter.DrawScrollPathShape(A_0, this);
				return;
			case CellErrorValue.FlowChartMagneticTape:
				CellPainter.DrawArcCornerShape(A_0, this);
				return;
			case CellErrorValue.FlowChartMagneticDisk:
				CellPainter.DrawCylinderShape3(A_0, this);
				return;
			case CellErrorValue.FlowChartMagneticDrum:
				CellPainter.DrawArcFrameShape(A_0, this);
				return;
			case CellErrorValue.FlowChartDisplay:
				CellPainter.DrawSplitArrowShape(A_0, this);
				return;
			case CellErrorValue.FlowChartDelay:
				CellPainter.DrawBracketShape2(A_0, this);
				return;
			// PlainText and TextSlantUp share a single routine.
			case CellErrorValue.PlainText:
			case CellErrorValue.TextSlantUp:
				CellPainter.DrawTextLabelShape(A_0, this);
				return;
			case CellErrorValue.FlowChartAlternateProcess:
				CellPainter.DrawRoundedRectangleShape3(A_0, this);
				return;
			case CellErrorValue.FlowChartOffpageConnector:
				CellPainter.DrawPentagonShape3(A_0, this);
				return;
			case CellErrorValue.Callout90:
				CellPainter.DrawComplexPathShape(A_0, this);
				return;
			case CellErrorValue.AccentCallout90:
				CellPainter.DrawBlockArrowVariantShape(A_0, this);
				return;
			case CellErrorValue.BorderCallout90:
				CellPainter.DrawShapePainter4(A_0, this);
				return;
			case CellErrorValue.AccentBorderCallout90:
				CellPainter.DrawArrowShape5(A_0, this);
				return;
			case CellErrorValue.LeftRightUpArrow:
				CellPainter.DrawComplexCrossShape(A_0, this);
				return;
			case CellErrorValue.Sun:
				CellPainter.DrawWaveShape2(A_0, this);
				return;
			case CellErrorValue.Moon:
				CellPainter.DrawShapeRenderer11(A_0, this);
				return;
			case CellErrorValue.BracketPair:
				CellPainter.DrawPresetShape2(A_0, this);
				return;
			case CellErrorValue.BracePair:
				CellPainter.DrawRadialGauge2(A_0, this);
				return;
			case CellErrorValue.Seal4:
				CellPainter.DrawZigzagRingShape(A_0, this);
				return;
			case CellErrorValue.DoubleWave:
				CellPainter.DrawWavyRibbonElement(A_0, this);
				return;
			// Same routine as the TextBox kind.
			case CellErrorValue.HostControl:
				CellPainter.DrawTextCell(A_0, this);
				return;
			default:
				// Any other tool mode draws only when the groups holder exists and reports at
				// least one item; otherwise nothing is painted.
				if (getGroups() != null && getGroups().Items().Count > 0)
				{
					CellPainter.DrawMultiPathShape(A_0, this);
				}
				return;
			}
		// Kinds without a case draw nothing. Only the bounds update, the optional shift and
		// ResetTransform happen for them.
		default:
			return;
		}
	}

	/// <summary>
	/// Recomputes the cached drawing area from position, size, border width and kind, and then
	/// marks it clean. setX, setY, setWidth and setHeight mark it stale again.
	/// </summary>
	private void UpdateBounds()
	{
		// Stays zero except for a GroupBox with a non-empty label.
		float gap = 0f;
		RectangleF rectangle;
		// RectangleF is a struct, so bounds and box are separate copies. Kinds without a case
		// below, such as Polygon, Label or Comment, keep this plain rectangle.
		bounds = getBoundsRect();
		RectangleF box = getBoundsRect();
		// Read once for the padding rules. The StraightConnector1 case reads it again for its own
		// threshold.
		float border = handleStyle.BorderWidth();
		ErrorCode6 l = getKind();
		switch (l)
		{
		case ErrorCode6.Group:
		case ErrorCode6.Rectangle:
			// Widen by the border, then grow half a border on every side. With x=10, y=20,
			// width=100, height=50 and border 2, (10,20,102,52) becomes (9,19,104,54).
			bounds = new RectangleF(box.X, box.Y, box.Width + border, box.Height + border);
			bounds.Inflate(border / 2f, border / 2f);
			break;
		case ErrorCode6.Line:
			// The Line kind takes its area entirely from a helper instead of from the padding
			// rules.
			bounds = GraphicsHelper.CalculateTextBounds(this);
			break;
		case ErrorCode6.Oval:
		case ErrorCode6.TextBox:
		case ErrorCode6.CheckBox:
		case ErrorCode6.OptionButton:
			// Pads by half a border on each side only while the handle style is inactive. With the
			// numbers above, the result is (9,19,102,52); when it is active, the raw
			// (10,20,100,50) stays.
			if (!getHandleStyle().IsActive())
			{
				bounds.Inflate(border / 2f, border / 2f);
			}
			break;
		case ErrorCode6.Button:
		case ErrorCode6.ListBox:
		case ErrorCode6.ComboBox:
			// Fixed half-unit margin instead of a border-based one: with border 2, (10,20,102,52)
			// becomes (9.5,19.5,103,53).
			bounds = new RectangleF(box.X, box.Y, box.Width + border, box.Height + border);
			bounds.Inflate(0.5f, 0.5f);
			break;
		case ErrorCode6.Picture:
		case ErrorCode6.OleObject:
			// Pads by a full border on each side while inactive: (10,20,100,50) with border 2
			// becomes (8,18,104,54).
			if (!getHandleStyle().IsActive())
			{
				bounds.Inflate(border, border);
			}
			break;
		case ErrorCode6.GroupBox:
			// A non-empty label reserves 12 units, half of which is added above the box. With
			// border 2, (9.5,19.5,103,53) becomes (9.5,13.5,103,59).
			if (getLabel() != null && getLabel() != "")
			{
				gap = 12f;
			}
			bounds = new RectangleF(box.X, box.Y, box.Width + border, box.Height + border);
			bounds.Inflate(0.5f, 0.5f);
			bounds.Y -= gap / 2f;
			bounds.Height += gap / 2f;
			break;
		case ErrorCode6.AutoShape:
			switch (getToolMode())
			{
			case CellErrorValue.StraightConnector1:
				// A border of 1 or less picks one helper; anything thicker picks the other.
				if (getHandleStyle().BorderWidth() <= 1f)
				{
					rectangle = GraphicsHelper.GetDataLabelBounds(this);
				}
				else
				{
					rectangle = GraphicsHelper.CalculateTextBounds(this);
				}
				break;
			case CellErrorValue.BentConnector2:
			case CellErrorValue.BentConnector3:
			case CellErrorValue.BentConnector4:
			case CellErrorValue.BentConnector5:
				if (getWidth() <= 1f)
				{
					// Writes the fields directly, not through setWidth or setHeight, so the cache
					// is not marked stale again. The growth lasts: a width of 0.5 becomes 2.5, is
					// not restored by Render, and is not grown again next time because it is then
					// above 1.
					width += 2f;
				}
				if (getHeight() <= 1f)
				{
					height += 2f;
				}
				// setAngle keeps angles in 0..360, so this holds for 0 and 180. Angles such as 90
				// or 270 use the rotated helper.
				if (getAngle() <= 0 || getAngle() == 180)
				{
					rectangle = GraphicsHelper.GetLegendBounds(this);
				}
				else
				{
					rectangle = GraphicsHelper.GetRotatedBounds(this);
				}
				break;
			case CellErrorValue.CurvedConnector2:
			case CellErrorValue.CurvedConnector3:
			case CellErrorValue.CurvedConnector4:
			case CellErrorValue.CurvedConnector5:
				if (getWidth() <= 1f)
				{
					width += 2f;
				}
				if (getHeight() <= 1f)
				{
					height += 2f;
				}
				if (getAngle() <= 0 || getAngle() == 180)
				{
					rectangle = GraphicsHelper.GetExtendedBounds(this);
				}
				else
				{
					rectangle = GraphicsHelper.GetRotatedBounds(this);
				}
				break;
			case CellErrorValue.WedgeRectCallout:
			case CellErrorValue.WedgeRRectCallout:
			case CellErrorValue.WedgeEllipseCallout:
				rectangle = GraphicsHelper.GetLabelRectangle(this);
				break;
			case CellErrorValue.LeftArrow:
			case CellErrorValue.DownArrow:
			case CellErrorValue.UpArrow:
				// These three arrows are widened by the border but not inflated: (10,20,100,50)
				// with border 2 gives (10,20,102,52).
				rectangle = new RectangleF(box.X, box.Y, box.Width + border, box.Height + border);
				break;
			case CellErrorValue.PlainText:
				// PlainText gets 25 extra units of width on top of the border: (10,20,100,50) with
				// border 2 gives (10,20,127,52).
				rectangle = new RectangleF(box.X, box.Y, box.Width + border + 25f, box.Height + border);
				break;
			case CellErrorValue.BorderCallout90:
				rectangle = GraphicsHelper.GetPaddedBounds(this);
				break;
			default:
				// Every other tool mode uses the same rule as Group and Rectangle.
				rectangle = new RectangleF(box.X, box.Y, box.Width + border, box.Height + border);
				rectangle.Inflate(border / 2f, border / 2f);
				break;
			}
			// Every inner case assigns rectangle, so the value here is always the one its case
			// chose.
			bounds = rectangle;
			break;
		}
		// Cleared for every kind, including kinds that kept the plain rectangle.
		boundsDirty = false;
	}

	private void OffsetToBounds()
	{
		// Gap between the stored origin and the padded origin. For a Rectangle at x=10 with border
		// 2, bounds.X is 9, so the gap is 1. The bounds are already clean when PaintWith calls
		// this, so GetBounds does not rebuild them.
		float num = getX() - GetBounds().X;
		float num2 = getY() - GetBounds().Y;
		x += num;
		y += num2;
		// Fields are moved directly, without setters, so boundsDirty stays false. The cache moves
		// with the shape: x becomes 11 and bounds.X becomes 10, so the padded area now starts at
		// the original x.
		bounds.X += num;
		bounds.Y += num2;
	}

	public void Refresh()
	{
		// Brings the cached bounds up to date without painting.
		if (boundsDirty)
		{
			UpdateBounds();
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CellErrorValue getToolMode()
	{
		return toolMode;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setToolMode(CellErrorValue A_0)
	{
		toolMode = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Canvas getPainter()
	{
		return painter;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setPainter(Canvas A_0)
	{
		painter = A_0;
	}

	public void Render()
	{
		// Shapes that fail the size test are skipped before anything is changed.
		if (!IsPaintable())
		{
			return;
		}
		// The position is saved because PaintWith with true moves x and y through OffsetToBounds.
		float savedX = x;
		float savedY = y;
		// An unset painter makes the ResetTransform call inside PaintWith fail.
		PaintWith(getPainter(), true);
		x = savedX;
		y = savedY;
		// After the restore, the shifted bounds field no longer matches x and y, so the next read
		// must rebuild it.
		boundsDirty = true;
	}

	internal bool IsPaintable()
	{
		// The Line and StraightConnector1 tool modes pass even with zero width or height. All
		// other shapes need padded bounds of positive width and height. GetBounds here may run
		// UpdateBounds, which can enlarge thin connectors before the test.
		return getToolMode() == CellErrorValue.Line || getToolMode() == CellErrorValue.StraightConnector1 || (GetBounds().Width > 0f && GetBounds().Height > 0f);
	}
}
