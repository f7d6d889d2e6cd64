using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class Shape : IObjectReference
{
	private ShapeCollection3 owner;

	private ErrorCode6 kind;

	private float width;

	private float height;

	private float x;

	private float y;

	private int angle;

	private ShapeFormat3 selectionHandler;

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

	private RectangleF bounds;

	private CellErrorValue toolMode;

	private Canvas painter;

	public int level = 1;

	public Shape parent;

	public ArrayList members = new ArrayList();

	public bool isMarked;

	public bool isSelected;

	public bool isGrouped;

	public SheetContext sheetContext;

	public DrawingObject drawingObject;

	public PointF anchor = PointF.Empty;

	public PointF pivot = PointF.Empty;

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
	/// Each new shape gets its own selection handler and handle style tied to it. The owner may be
	/// null, as the single-argument constructor shows.
	/// </summary>
	public Shape(ShapeCollection3 A_0, ErrorCode6 A_1)
	{
		owner = A_0;
		kind = A_1;
		selectionHandler = new ShapeFormat3(this);
		handleStyle = new ShapeStyle3(this);
	}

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
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int getAngle()
	{
		return angle;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void setAngle(int A_0)
	{
		if (A_0 < 0)
		{
			// Negative input is folded into the range 1..360, not 0..359: -90 gives 270, but -360
			// gives 360 + 0 = 360, the same as passing 360 directly.
			angle = 360 + A_0 % 360;
		}
		else
		{
			// Exactly 360 is kept as 360, while 361 and above wrap: 450 gives 90 and 720 gives 0.
			// So the stored angle ranges over 0..360 inclusive, and code that tests for 0 must
			// also allow for 360.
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

	/// <summary>
	/// Returns the cached drawing area, computing it on first use.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal RectangleF GetBounds()
	{
		if (boundsDirty)
		{
			UpdateBounds();
		}
		return bounds;
	}

	/// <summary>
	/// Paints this shape on A_0. When A_1 is true, the shape and its bounds are first shifted by
	/// the gap between the shape origin and the bounds origin. BeginPaint is called even for kinds
	/// that draw nothing.
	/// </summary>
	public virtual void PaintWith(Canvas A_0, bool A_1)
	{
		if (boundsDirty)
		{
			UpdateBounds();
		}
		if (A_1)
		{
			OffsetToBounds();
		}
		A_0.BeginPaint();
		ErrorCode6 l = getKind();
		switch (l)
		{
		case ErrorCode6.Group:
			// Members are painted in list order, so later members draw over earlier ones. Nested
			// members are painted with A_1 false, which means they are never shifted.
			for (int i = 0; i < members.Count; i++)
			{
				Shape member = (Shape)members[i];
				if (!member.isSelected)
				{
					member.PaintWith(A_0, false);
				}
				else
				{
					// A selected member is not painted as shapes. Its sheet context is saved as an
					// EMF and drawn as a picture, with the whole image scaled into the member's
					// own rectangle.
					MemoryStream stream = new MemoryStream();
					member.sheetContext.Save(stream, ImageFormat.Emf);
					Image image = Image.FromStream(stream);
					RectangleF rectangle = new RectangleF(0f, 0f, image.Width, image.Height);
					RectangleF rectangleF = member.getBoundsRect();
					A_0.DrawImage(image, rectangleF, rectangle, GraphicsUnit.Pixel);
					// The stream and the image are freed here for each member, but only when no
					// call above throws.
					stream.Close();
					image.Dispose();
				}
			}
			return;
		case ErrorCode6.Line:
			CellPainter.DrawConnector(A_0, this);
			return;
		case ErrorCode6.Rectangle:
			CellPainter.DrawRectangle(A_0, this);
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
			CellPainter.DrawFreeform(A_0, this);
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
			switch (getToolMode())
			{
			case CellErrorValue.NotPrimitive:
				CellPainter.DrawFreeform(A_0, this);
				return;
			case CellErrorValue.Rectangle:
				CellPainter.DrawPaddedTextCell(A_0, this);
				return;
			case CellErrorValue.RoundRectangle:
				CellPainter.DrawRoundRectangle(A_0, this);
				return;
			case CellErrorValue.Ellipse:
				CellPainter.DrawEllipse(A_0, this);
				return;
			case CellErrorValue.Diamond:
				CellPainter.DrawDiamond(A_0, this);
				return;
			case CellErrorValue.IsoscelesTriangle:
				CellPainter.DrawTriangle(A_0, this);
				return;
			case CellErrorValue.RightTriangle:
				CellPainter.DrawRightTriangle(A_0, this);
				return;
			case CellErrorValue.Parallelogram:
				CellPainter.DrawParallelogram(A_0, this);
				return;
			case CellErrorValue.Trapezoid:
				CellPainter.DrawTrapezoid(A_0, this);
				return;
			case CellErrorValue.Hexagon:
				CellPainter.DrawHexagon(A_0, this);
				return;
			case CellErrorValue.Octagon:
				CellPainter.DrawOctagon(A_0, this);
				return;
			case CellErrorValue.Plus:
				CellPainter.DrawPlus(A_0, this);
				return;
			case CellErrorValue.Star:
				CellPainter.DrawStar(A_0, this);
				return;
			case CellErrorValue.Arrow:
				CellPainter.DrawArrow(A_0, this);
				return;
			case CellErrorValue.HomePlate:
				CellPainter.DrawHomePlate(A_0, this);
				return;
			case CellErrorValue.Cube:
				CellPainter.DrawCube(A_0, this);
				return;
			case CellErrorValue.Arc:
				CellPainter.DrawArc(A_0, this);
				return;
			case CellErrorValue.Line:
				CellPainter.DrawConnector(A_0, this);
				return;
			case CellErrorValue.Plaque:
				CellPainter.DrawPlaque(A_0, this);
				return;
			case CellErrorValue.Can:
				CellPainter.DrawCan(A_0, this);
				return;
			case CellErrorValue.Donut:
				CellPainter.DrawDonut(A_0, this);
				return;
			case CellErrorValue.StraightConnector1:
				CellPainter.DrawStraightConnector(A_0, this);
				return;
			case CellErrorValue.BentConnector2:
				CellPainter.DrawBentConnector2(A_0, this);
				return;
			case CellErrorValue.BentConnector3:
				CellPainter.DrawBentConnector3(A_0, this);
				return;
			case CellErrorValue.BentConnector4:
				CellPainter.DrawBentConnector4(A_0, this);
				return;
			case CellErrorValue.BentConnector5:
				CellPainter.DrawBentConnector5(A_0, this);
				return;
			case CellErrorValue.CurvedConnector2:
				CellPainter.DrawCurvedConnector2(A_0, this);
				return;
			case CellErrorValue.CurvedConnector3:
				CellPainter.DrawCurvedConnector3(A_0, this);
				return;
			case CellErrorValue.CurvedConnector4:
				CellPainter.DrawCurvedConnector4(A_0, this);
				return;
			case CellErrorValue.CurvedConnector5:
				CellPainter.DrawCurvedConnector5(A_0, this);
				return;
			case CellErrorValue.Callout1:
				CellPainter.DrawCallout1(A_0, this);
				return;
			case CellErrorValue.Callout2:
				CellPainter.DrawCallout2(A_0, this);
				return;
			case CellErrorValue.Callout3:
				CellPainter.DrawCallout3(A_0, this);
				return;
			case CellErrorValue.AccentCallout1:
				CellPainter.DrawAccentCallout1(A_0, this);
				return;
			case CellErrorValue.AccentCallout2:
				CellPainter.DrawAccentCallout2(A_0, this);
				return;
			case CellErrorValue.AccentCallout3:
				CellPainter.DrawAccentCallout3(A_0, this);
				return;
			case CellErrorValue.BorderCallout1:
				CellPainter.DrawBorderCallout1(A_0, this);
				return;
			case CellErrorValue.BorderCallout2:
				CellPainter.DrawBorderCallout2(A_0, this);
				return;
			case CellErrorValue.BorderCallout3:
				CellPainter.DrawBorderCallout3(A_0, this);
				return;
			case CellErrorValue.AccentBorderCallout1:
				CellPainter.DrawAccentBorderCallout1(A_0, this);
				return;
			case CellErrorValue.AccentBorderCallout2:
				CellPainter.DrawAccentBorderCallout2(A_0, this);
				return;
			case CellErrorValue.AccentBorderCallout3:
				CellPainter.DrawAccentBorderCallout3(A_0, this);
				return;
			case CellErrorValue.Ribbon:
				CellPainter.DrawRibbon(A_0, this);
				return;
			case CellErrorValue.Ribbon2:
				CellPainter.DrawRibbon2(A_0, this);
				return;
			case CellErrorValue.Chevron:
				CellPainter.DrawChevron(A_0, this);
				return;
			case CellErrorValue.Pentagon:
				CellPainter.DrawPentagon(A_0, this);
				return;
			case CellErrorValue.NoSmoking:
				CellPainter.DrawNoSmoking(A_0, this);
				return;
			case CellErrorValue.Seal8:
				CellPainter.DrawSeal8(A_0, this);
				return;
			case CellErrorValue.Seal16:
				CellPainter.DrawSeal16(A_0, this);
				return;
			case CellErrorValue.Seal32:
				CellPainter.DrawSeal32(A_0, this);
				return;
			case CellErrorValue.WedgeRectCallout:
				CellPainter.DrawWedgeRectCallout(A_0, this);
				return;
			case CellErrorValue.WedgeRRectCallout:
				CellPainter.DrawWedgeRRectCallout(A_0, this);
				return;
			case CellErrorValue.WedgeEllipseCallout:
				CellPainter.DrawWedgeEllipseCallout(A_0, this);
				return;
			case CellErrorValue.Wave:
				CellPainter.DrawWave(A_0, this);
				return;
			case CellErrorValue.FoldedCorner:
				CellPainter.DrawFoldedCorner(A_0, this);
				return;
			case CellErrorValue.LeftArrow:
				CellPainter.DrawLeftArrow(A_0, this);
				return;
			case CellErrorValue.DownArrow:
				CellPainter.DrawDownArrow(A_0, this);
				return;
			case CellErrorValue.UpArrow:
				CellPainter.DrawUpArrow(A_0, this);
				return;
			case CellErrorValue.LeftRightArrow:
				CellPainter.DrawLeftRightArrow(A_0, this);
				return;
			case CellErrorValue.UpDownArrow:
				CellPainter.DrawUpDownArrow(A_0, this);
				return;
			case CellErrorValue.IrregularSeal1:
				CellPainter.DrawIrregularSeal1(A_0, this);
				return;
			case CellErrorValue.IrregularSeal2:
				CellPainter.DrawIrregularSeal2(A_0, this);
				return;
			case CellErrorValue.LightningBolt:
				CellPainter.DrawLightningBolt(A_0, this);
				return;
			case CellErrorValue.Heart:
				CellPainter.DrawHeart(A_0, this);
				return;
			case CellErrorValue.QuadArrow:
				CellPainter.DrawQuadArrow(A_0, this);
				return;
			case CellErrorValue.LeftArrowCallout:
				CellPainter.DrawLeftArrowCallout(A_0, this);
				return;
			case CellErrorValue.RightArrowCallout:
				CellPainter.DrawRightArrowCallout(A_0, this);
				return;
			case CellErrorValue.UpArrowCallout:
				CellPainter.DrawUpArrowCallout(A_0, this);
				return;
			case CellErrorValue.DownArrowCallout:
				CellPainter.DrawDownArrowCallout(A_0, this);
				return;
			case CellErrorValue.LeftRightArrowCallout:
				CellPainter.DrawLeftRightArrowCallout(A_0, this);
				return;
			case CellErrorValue.UpDownArrowCallout:
				CellPainter.DrawUpDownArrowCallout(A_0, this);
				return;
			case CellErrorValue.QuadArrowCallout:
				CellPainter.DrawQuadArrowCallout(A_0, this);
				return;
			case CellErrorValue.Bevel:
				CellPainter.DrawBevel(A_0, this);
				return;
			case CellErrorValue.LeftBracket:
				CellPainter.DrawLeftBracket(A_0, this);
				return;
			case CellErrorValue.RightBracket:
				CellPainter.DrawRightBracket(A_0, this);
				return;
			case CellErrorValue.LeftBrace:
				CellPainter.DrawLeftBrace(A_0, this);
				return;
			case CellErrorValue.RightBrace:
				CellPainter.DrawRightBrace(A_0, this);
				return;
			case CellErrorValue.LeftUpArrow:
				CellPainter.DrawLeftUpArrow(A_0, this);
				return;
			case CellErrorValue.BentUpArrow:
				CellPainter.DrawBentUpArrow(A_0, this);
				return;
			case CellErrorValue.BentArrow:
				CellPainter.DrawBentArrow(A_0, this);
				return;
			case CellErrorValue.Seal24:
				CellPainter.DrawSeal24(A_0, this);
				return;
			case CellErrorValue.StripedRightArrow:
				CellPainter.DrawStripedRightArrow(A_0, this);
				return;
			case CellErrorValue.NotchedRightArrow:
				CellPainter.DrawNotchedRightArrow(A_0, this);
				return;
			case CellErrorValue.BlockArc:
				CellPainter.DrawBlockArc(A_0, this);
				return;
			case CellErrorValue.SmileyFace:
				CellPainter.DrawSmileyFace(A_0, this);
				return;
			case CellErrorValue.VerticalScroll:
				CellPainter.DrawVerticalScroll(A_0, this);
				return;
			case CellErrorValue.HorizontalScroll:
				CellPainter.DrawHorizontalScroll(A_0, this);
				return;
			case CellErrorValue.CircularArrow:
				CellPainter.DrawCircularArrow(A_0, this);
				return;
			case CellErrorValue.UturnArrow:
				CellPainter.DrawUturnArrow(A_0, this);
				return;
			case CellErrorValue.CurvedRightArrow:
				CellPainter.DrawCurvedRightArrow(A_0, this);
				return;
			case CellErrorValue.CurvedLeftArrow:
				CellPainter.DrawCurvedLeftArrow(A_0, this);
				return;
			case CellErrorValue.CurvedUpArrow:
				CellPainter.DrawCurvedUpArrow(A_0, this);
				return;
			case CellErrorValue.CurvedDownArrow:
				CellPainter.DrawCurvedDownArrow(A_0, this);
				return;
			case CellErrorValue.CloudCallout:
				CellPainter.DrawCloudCallout(A_0, this);
				return;
			case CellErrorValue.EllipseRibbon:
				CellPainter.DrawEllipseRibbon(A_0, this);
				return;
			case CellErrorValue.EllipseRibbon2:
				CellPainter.DrawEllipseRibbon2(A_0, this);
				return;
			case CellErrorValue.FlowChartProcess:
				CellPainter.DrawFlowChartProcess(A_0, this);
				return;
			case CellErrorValue.FlowChartDecision:
				CellPainter.DrawFlowChartDecision(A_0, this);
				return;
			case CellErrorValue.FlowChartInputOutput:
				CellPainter.DrawFlowChartInputOutput(A_0, this);
				return;
			case CellErrorValue.FlowChartPredefinedProcess:
				CellPainter.DrawFlowChartPredefinedProcess(A_0, this);
				return;
			case CellErrorValue.FlowChartInternalStorage:
				CellPainter.DrawFlowChartInternalStorage(A_0, this);
				return;
			case CellErrorValue.FlowChartDocument:
				CellPainter.DrawFlowChartDocument(A_0, this);
				return;
			case CellErrorValue.FlowChartMultidocument:
				CellPainter.DrawFlowChartMultidocument(A_0, this);
				return;
			case CellErrorValue.FlowChartTerminator:
				CellPainter.DrawFlowChartTerminator(A_0, this);
				return;
			case CellErrorValue.FlowChartPreparation:
				CellPainter.DrawFlowChartPreparation(A_0, this);
				return;
			case CellErrorValue.FlowChartManualInput:
				CellPainter.DrawFlowChartManualInput(A_0, this);
				return;
			case CellErrorValue.FlowChartManualOperation:
				CellPainter.DrawFlowChartManualOperation(A_0, this);
				return;
			case CellErrorValue.FlowChartConnector:
				CellPainter.DrawFlowChartConnector(A_0, this);
				return;
			case CellErrorValue.FlowChartPunchedCard:
				CellPainter.DrawFlowChartPunchedCard(A_0, this);
				return;
			case CellErrorValue.FlowChartPunchedTape:
				CellPainter.DrawFlowChartPunchedTape(A_0, this);
				return;
			case CellErrorValue.FlowChartSummingJunction:
				CellPainter.DrawFlowChartSummingJunction(A_0, this);
				return;
			case CellErrorValue.FlowChartOr:
				CellPainter.DrawFlowChartOr(A_0, this);
				return;
			case CellErrorValue.FlowChartCollate:
				CellPainter.DrawFlowChartCollate(A_0, this);
				return;
			case CellErrorValue.FlowChartSort:
				CellPainter.DrawFlowChartSort(A_0, this);
				return;
			case CellErrorValue.FlowChartExtract:
				CellPainter.DrawFlowCharquasaVo(A_0, this);
				return;
			case CellErrorValue.FlowChartMerge:
				CellPainter.DrawFlowChartMerge(A_0, this);
				return;
			case CellErrorValue.FlowChartOnlineStorage:
				CellPainter.DrawFlowChartOnlineStorage(A_0, this);
				return;
			case CellErrorValue.FlowChartMagneticTape:
				CellPainter.DrawFlowChartMagneticTape(A_0, this);
				return;
			case CellErrorValue.FlowChartMagneticDisk:
				CellPainter.DrawFlowChartMagneticDisk(A_0, this);
				return;
			case CellErrorValue.FlowChartMagneticDrum:
				CellPainter.DrawFlowChartMagneticDrum(A_0, this);
				return;
			case CellErrorValue.FlowChartDisplay:
				CellPainter.DrawFlowChartDisplay(A_0, this);
				return;
			case CellErrorValue.FlowChartDelay:
				CellPainter.DrawFlowChartDelay(A_0, this);
				return;
			// PlainText and TextSlantUp share the same painter.
			case CellErrorValue.PlainText:
			case CellErrorValue.TextSlantUp:
				CellPainter.DrawPlainText(A_0, this);
				return;
			case CellErrorValue.FlowChartAlternateProcess:
				CellPainter.DrawFlowChartAlternateProcess(A_0, this);
				return;
			case CellErrorValue.FlowChartOffpageConnector:
				CellPainter.DrawFlowChartOffpageConnector(A_0, this);
				return;
			case CellErrorValue.Callout90:
				CellPainter.DrawCallout90(A_0, this);
				return;
			case CellErrorValue.AccentCallout90:
				CellPainter.DrawAccentCallout90(A_0, this);
				return;
			case CellErrorValue.BorderCallout90:
				CellPainter.DrawBorderCallout90(A_0, this);
				return;
			case CellErrorValue.AccentBorderCallout90:
				CellPainter.DrawAccentBorderCallout90(A_0, this);
				return;
			case CellErrorValue.LeftRightUpArrow:
				CellPainter.DrawLeftRightUpArrow(A_0, this);
				return;
			case CellErrorValue.Sun:
				CellPainter.DrawSun(A_0, this);
				return;
			case CellErrorValue.Moon:
				CellPainter.DrawMoon(A_0, this);
				return;
			case CellErrorValue.BracketPair:
				CellPainter.DrawBracketPair(A_0, this);
				return;
			case CellErrorValue.BracePair:
				CellPainter.DrawBracePair(A_0, this);
				return;
			case CellErrorValue.Seal4:
				CellPainter.DrawSeal4(A_0, this);
				return;
			case CellErrorValue.DoubleWave:
				CellPainter.DrawDoubleWave(A_0, this);
				return;
			// A host control is drawn in the same way as a text box.
			case CellErrorValue.HostControl:
				CellPainter.DrawTextCell(A_0, this);
				return;
			default:
				// For an auto shape type not listed above, something is drawn only when it has
				// grouped items, and then as a freeform. Otherwise nothing is drawn and no error
				// is raised.
				if (getGroups() != null && getGroups().Items().Count > 0)
				{
					CellPainter.DrawFreeform(A_0, this);
				}
				return;
			}
		// Any other kind draws nothing.
		default:
			return;
		}
	}

	/// <summary>
	/// Recomputes the cached drawing area from position, size, border width and kind, and then
	/// marks it clean. Nothing shown sets boundsDirty back to true, so setX, setWidth and the other
	/// setters do not trigger a recompute after the first one.
	/// </summary>
	private void UpdateBounds()
	{
		float gap = 0f;
		RectangleF rectangle;
		bounds = getBoundsRect();
		RectangleF box = getBoundsRect();
		float border = handleStyle.BorderWidth();
		ErrorCode6 l = getKind();
		switch (l)
		{
		case ErrorCode6.Group:
		case ErrorCode6.Rectangle:
			// The border is added to the size and then spread half to each side. With box
			// (10,10,100,50) and border 2 the result is (9,9,104,54), which covers the stroke
			// centred on the edge.
			bounds = new RectangleF(box.X, box.Y, box.Width + border, box.Height + border);
			bounds.Inflate(border / 2f, border / 2f);
			break;
		case ErrorCode6.Line:
			bounds = GraphicsHelper.CalculateTextBounds(this);
			break;
		case ErrorCode6.Oval:
		case ErrorCode6.TextBox:
		case ErrorCode6.CheckBox:
		case ErrorCode6.OptionButton:
			// A shape whose handle style is active keeps exactly its own rectangle. Otherwise half
			// the border is added on every side.
			if (!getHandleStyle().IsActive())
			{
				bounds.Inflate(border / 2f, border / 2f);
			}
			break;
		case ErrorCode6.Button:
		case ErrorCode6.ListBox:
		case ErrorCode6.ComboBox:
			bounds = new RectangleF(box.X, box.Y, box.Width + border, box.Height + border);
			bounds.Inflate(0.5f, 0.5f);
			break;
		case ErrorCode6.Picture:
		case ErrorCode6.OleObject:
			if (!getHandleStyle().IsActive())
			{
				bounds.Inflate(border, border);
			}
			break;
		case ErrorCode6.GroupBox:
			// A non-empty label adds 12 to the height, and half of that is moved above the top
			// edge to leave room for the caption. Both null and "" count as having no label.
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
				// These lines write the width and height fields directly, so working out the
				// bounds also enlarges the shape itself. A connector 0.5 wide becomes 2.5 wide,
				// and the new size remains for every later getWidth, getBoundsRect and paint.
				if (getWidth() <= 1f)
				{
					width += 2f;
				}
				if (getHeight() <= 1f)
				{
					height += 2f;
				}
				// Angles of 0 and 180, and also negative values, although setAngle never stores
				// one, take the unrotated bounds. Every other angle, 360 included, goes through
				// the rotated calculation.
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
				rectangle = new RectangleF(box.X, box.Y, box.Width + border, box.Height + border);
				break;
			case CellErrorValue.PlainText:
				// The extra 25 widens plain-text bounds to the right only, beyond the box and
				// border.
				rectangle = new RectangleF(box.X, box.Y, box.Width + border + 25f, box.Height + border);
				break;
			case CellErrorValue.BorderCallout90:
				rectangle = GraphicsHelper.GetPaddedBounds(this);
				break;
			default:
				// Auto shape types without a case of their own use the same border-inflated
				// rectangle as Rectangle.
				rectangle = new RectangleF(box.X, box.Y, box.Width + border, box.Height + border);
				rectangle.Inflate(border / 2f, border / 2f);
				break;
			}
			bounds = rectangle;
			break;
		}
		boundsDirty = false;
	}

	private void OffsetToBounds()
	{
		// Each call to GetBounds here returns the cached rectangle, because PaintWith has already
		// refreshed it. The offset is the gap between the shape origin and the bounds origin. For
		// a Rectangle with border 2 at x = 10, the bounds X is 9, so the offset is 1 and x becomes
		// 11.
		float num = getX() - GetBounds().X;
		float num2 = getY() - GetBounds().Y;
		// Shape and bounds move by the same offset so that boundsDirty can stay false. Every call
		// adds the offset again, so painting repeatedly with A_1 true moves the shape further each
		// time.
		setX(getX() + num);
		setY(getY() + num2);
		bounds.X += num;
		bounds.Y += num2;
	}

	public void Refresh()
	{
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

	/// <summary>
	/// Draws on the painter that was stored beforehand, and shifts the shape onto its bounds first.
	/// Shapes with an empty area are skipped.
	/// </summary>
	public void Render()
	{
		if (!IsPaintable())
		{
			return;
		}
		PaintWith(getPainter(), true);
	}

	internal bool IsPaintable()
	{
		// Lines and straight connectors are always paintable, even at zero width or height. Any
		// other shape needs a positive width and height in its computed bounds. This call can also
		// trigger the first bounds calculation.
		return getToolMode() == CellErrorValue.Line || getToolMode() == CellErrorValue.StraightConnector1 || (GetBounds().Width > 0f && GetBounds().Height > 0f);
	}
}
