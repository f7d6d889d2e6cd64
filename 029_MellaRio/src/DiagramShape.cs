using System.Drawing;

internal class DiagramShape : ElementBase
{
	private Canvas4 canvas;

	private ShapeKind kind;

	private float width;

	private float height;

	private float x;

	private float y;

	private int angle;

	private FillSpec2 handles;

	private LineStyle3 spacing;

	private Font font = ChartPainter3.DefaultFont;

	private Color color = System.Drawing.Color.Black;

	private ShapeKind2 alignment = (ShapeKind2)7;

	private ShapeKind2 anchor = (ShapeKind2)9;

	private Effect fill;

	private BorderStyle8 weight = (BorderStyle8)2;

	private bool visible = true;

	private DisplaySettings parent;

	private Layer layer;

	private Link link;

	private Margins selection;

	private string text = "";

	private System.Collections.ArrayList children = new System.Collections.ArrayList();

	private float scaleX;

	private float scaleY;

	private float thickness;

	private float margin;

	private PointF location = PointF.Empty;

	private Hint hint;

	private System.Collections.IList points = new System.Collections.ArrayList();

	private int zone;

	private System.Collections.IList segments = new System.Collections.ArrayList();

	private string label = "";

	private bool locked;

	private bool hidden;

	public DiagramShape CurrentSubShape;

	/// <summary>
	/// Starts at 1, not 0.
	/// </summary>
	public int SubShapeIndex = 1;

	public System.Collections.ArrayList SubShapes = new System.Collections.ArrayList();

	public bool Marked;

	public bool RenderAsImage;

	public bool Flagged;

	public Worksheet2 Sheet;

#if MELLARIO_CELLSTYLE9_SHAPE // the source shape CellStyle9 (out, project file); set only by the out ShapeRenderer4.2.cs
	public CellStyle9 Tag;
#endif

	public PointF Offset = PointF.Empty;

	public PointF Pivot = PointF.Empty;

	private RectangleF frame;

	private bool frameDirty = true;

	public ParameterList Parameters;

	private ShapeKind5 tool;

	private Canvas renderContext;

	internal DisplaySettings Parent()
	{
		return parent;
	}

	internal void SetParent(DisplaySettings value)
	{
		parent = value;
	}

	internal Layer Layer()
	{
		return layer;
	}

	internal void SetLayer(Layer value)
	{
		layer = value;
	}

	internal Link Link()
	{
		return link;
	}

	internal void SetLink(Link value)
	{
		link = value;
	}

	internal Margins Selection()
	{
		return selection;
	}

	internal void SetSelection(Margins value)
	{
		selection = value;
	}

	/// <summary>
	/// Handles and Spacing are built with this shape as owner. UpdateFrame reads spacing, so it
	/// must not be null.
	/// </summary>
	public DiagramShape(Canvas4 canvas, ShapeKind kind)
	{
		this.canvas = canvas;
		this.kind = kind;
		handles = new FillSpec2(this);
		spacing = new LineStyle3(this);
	}

	public DiagramShape(ShapeKind kind)
		: this(null, kind)
	{
	}

	public Canvas4 Canvas()
	{
		return canvas;
	}

	public ShapeKind Kind()
	{
		return kind;
	}

	public float Width()
	{
		return width;
	}

	public void SetWidth(float value)
	{
		width = value;
	}

	public float Height()
	{
		return height;
	}

	public void SetHeight(float value)
	{
		height = value;
	}

	public float X()
	{
		return x;
	}

	public void SetX(float value)
	{
		x = value;
	}

	public float Y()
	{
		return y;
	}

	public void SetY(float value)
	{
		y = value;
	}

	public int Angle()
	{
		return angle;
	}

	public void SetAngle(int value)
	{
		// Keeps the angle in 0..360. 360 itself is kept, while values above wrap, so 370 becomes
		// 10. A negative value counts back from 360, so -30 becomes 330. A negative multiple of
		// 360 such as -360 gives 360, not 0.
		if (value >= 0)
		{
			if (value <= 360)
			{
				angle = value;
			}
			else
			{
				angle = value % 360;
			}
		}
		else
		{
			angle = 360 + value % 360;
		}
	}

	public RectangleF Bounds()
	{
		return new RectangleF(x, y, width, height);
	}

	public FillSpec2 Handles()
	{
		return handles;
	}

	public void SetHandles(FillSpec2 value)
	{
		handles = value;
	}

	public LineStyle3 Spacing()
	{
		return spacing;
	}

	public void SetSpacing(LineStyle3 value)
	{
		spacing = value;
	}

	public Font Font()
	{
		return font;
	}

	public void SetFont(Font value)
	{
		font = value;
	}

	public Color Color()
	{
		return color;
	}

	public void SetColor(Color value)
	{
		color = value;
	}

	public ShapeKind2 Alignment()
	{
		return alignment;
	}

	public void SetAlignment(ShapeKind2 value)
	{
		alignment = value;
	}

	public ShapeKind2 Anchor()
	{
		return anchor;
	}

	public void SetAnchor(ShapeKind2 value)
	{
		anchor = value;
	}

	public Effect Fill()
	{
		return fill;
	}

	public void SetFill(Effect value)
	{
		fill = value;
	}

	public BorderStyle8 Weight()
	{
		return weight;
	}

	public void SetWeight(BorderStyle8 value)
	{
		weight = value;
	}

	private bool IsVisible()
	{
		return visible;
	}

	private void SetVisible(bool value)
	{
		visible = value;
	}

	public float ScaleX()
	{
		return scaleX;
	}

	public void SetScaleX(float value)
	{
		scaleX = value;
	}

	public float ScaleY()
	{
		return scaleY;
	}

	public void SetScaleY(float value)
	{
		scaleY = value;
	}

	public float Thickness()
	{
		return thickness;
	}

	public void SetThickness(float value)
	{
		thickness = value;
	}

	public float Margin()
	{
		return margin;
	}

	public void SetMargin(float value)
	{
		margin = value;
	}

	public string Text()
	{
		return text;
	}

	public void SetText(string value)
	{
		text = value;
	}

	public System.Collections.ArrayList Children()
	{
		return children;
	}

	public Hint Hint()
	{
		return hint;
	}

	public void SetHint(Hint value)
	{
		hint = value;
	}

	public System.Collections.IList Points()
	{
		return points;
	}

	public void SetPoints(System.Collections.IList value)
	{
		points = value;
	}

	public int Zone()
	{
		return zone;
	}

	public void SetZone(int value)
	{
		zone = value;
	}

	public System.Collections.IList Segments()
	{
		return segments;
	}

	public void SetSegments(System.Collections.IList value)
	{
		segments = value;
	}

	public string Label()
	{
		return label;
	}

	public void SetLabel(string value)
	{
		label = value;
	}

	public bool Locked()
	{
		return locked;
	}

	public void SetLocked(bool value)
	{
		locked = value;
	}

	public bool Hidden()
	{
		return hidden;
	}

	public void SetHidden(bool value)
	{
		hidden = value;
	}

	/// <summary>
	/// Returns the cached frame, building it first if stale. Nothing shown sets frameDirty back to
	/// true, so after the first build later changes to size or spacing do not alter the frame.
	/// </summary>
	internal RectangleF CurrentFrame()
	{
		while (frameDirty)
		{
			UpdateFrame();
			frameDirty = false;
		}
		return frame;
	}

#if MELLARIO_DIAGRAMSHAPE_DRAW // no built file constructs a DiagramShape (its maker ShapeRenderer4.2.cs is out, and Canvas4 is constructed by nothing); Draw is called only by itself, Render and Canvas4.AttachAll. Its painter "Painter" (hashed members) stands in no file; the drawn model is Shape/CellPainter.cs.
	/// <summary>
	/// Rebuilds the frame if it is stale, optionally moves the shape by its frame offset, then
	/// paints it with the routine chosen by Kind and, for kind 30, by Tool. Kinds with no case
	/// paint nothing.
	/// </summary>
	public virtual void Draw(Canvas context, bool applyOffset)
	{
		// This path leaves frameDirty untouched, though UpdateFrame clears it at its end anyway.
		if (frameDirty)
		{
			UpdateFrame();
		}
		if (applyOffset)
		{
			ApplyFrameOffset();
		}
		context.__n4e07408562bedb8b60ce05c1();
		switch (Kind())
		{
		case (ShapeKind)0:
			// A group paints its sub-shapes in list order, so later entries draw over earlier
			// ones. Sub-shapes are drawn without the offset step, keeping the positions the group
			// gave them.
			for (int index = 0; index < SubShapes.Count; index++)
			{
				DiagramShape child = (DiagramShape)SubShapes[index];
				if (child.RenderAsImage)
				{
					Worksheet2 sheet = child.Sheet;
					// The sheet is written to a memory stream as EMF and read back as an image,
					// which is then drawn whole into the child's bounds. The stream and image are
					// released only on the normal path. An exception skips that.
					System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
					sheet.pqn(memoryStream, System.Drawing.Imaging.ImageFormat.Emf);
					Image image = Image.FromStream(memoryStream);
					RectangleF srcRect = new RectangleF(0f, 0f, image.Width, image.Height);
					RectangleF destRect = child.Bounds();
					context.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
					memoryStream.Close();
					image.Dispose();
				}
				else
				{
					child.Draw(context, false);
				}
			}
			break;
		case (ShapeKind)1:
			Painter.abqx(context, this);
			break;
		case (ShapeKind)2:
			Painter.abtu(context, this);
			break;
		case (ShapeKind)3:
			Painter.abqz(context, this);
			break;
		case (ShapeKind)6:
			Painter.abqw(context, this);
			break;
		case (ShapeKind)7:
			Painter.abrc(context, this);
			break;
		case (ShapeKind)8:
			Painter.abrj(context, this);
			break;
		case (ShapeKind)9:
			Painter.abro(context, this);
			break;
		case (ShapeKind)11:
			Painter.abrd(context, this);
			break;
		case (ShapeKind)12:
			Painter.abre(context, this);
			break;
		case (ShapeKind)14:
			Painter.abra(context, this);
			break;
		case (ShapeKind)18:
			Painter.abrf(context, this);
			break;
		case (ShapeKind)19:
			Painter.abrb(context, this);
			break;
		case (ShapeKind)20:
			Painter.abrh(context, this);
			break;
		case (ShapeKind)24:
			Painter.abrk(context, this);
			break;
		case (ShapeKind)25:
			Painter.abri(context, this);
			break;
		case (ShapeKind)30:
			// For kind 30 each matched tool returns straight out of Draw. Only unmatched tools
			// reach the link check below.
			switch (Tool())
			{
			case (ShapeKind5)0:
				Painter.abro(context, this);
				return;
			case (ShapeKind5)1:
				Painter.abqy(context, this);
				return;
			case (ShapeKind5)2:
				Painter.abty(context, this);
				return;
			case (ShapeKind5)3:
				Painter.abuc(context, this);
				return;
			case (ShapeKind5)4:
				Painter.abtx(context, this);
				return;
			case (ShapeKind5)5:
				Painter.abua(context, this);
				return;
			case (ShapeKind5)6:
				Painter.abub(context, this);
				return;
			case (ShapeKind5)7:
				Painter.abtv(context, this);
				return;
			case (ShapeKind5)8:
				Painter.abtw(context, this);
				return;
			case (ShapeKind5)9:
				Painter.abud(context, this);
				return;
			case (ShapeKind5)10:
				Painter.abtz(context, this);
				return;
			case (ShapeKind5)11:
				Painter.abue(context, this);
				return;
			case (ShapeKind5)12:
				Painter.abvk(context, this);
				return;
			case (ShapeKind5)13:
				Painter.abrw(context, this);
				return;
			case (ShapeKind5)15:
				Painter.absh(context, this);
				return;
			case (ShapeKind5)16:
				Painter.abuh(context, this);
				return;
			case (ShapeKind5)19:
				Painter.abus(context, this);
				return;
			case (ShapeKind5)20:
				Painter.abqx(context, this);
				return;
			case (ShapeKind5)21:
				Painter.abuo(context, this);
				return;
			case (ShapeKind5)22:
				Painter.abug(context, this);
				return;
			case (ShapeKind5)23:
				Painter.abul(context, this);
				return;
			case (ShapeKind5)32:
				Painter.abrm(context, this);
				return;
			case (ShapeKind5)33:
				Painter.abrr(context, this);
				return;
			case (ShapeKind5)34:
				Painter.abrn(context, this);
				return;
			case (ShapeKind5)35:
				Painter.abrp(context, this);
				return;
			case (ShapeKind5)36:
				Painter.abrq(context, this);
				return;
			case (ShapeKind5)37:
				Painter.abrt(context, this);
				return;
			case (ShapeKind5)38:
				Painter.abrs(context, this);
				return;
			case (ShapeKind5)39:
				Painter.abru(context, this);
				return;
			case (ShapeKind5)40:
				Painter.abrv(context, this);
				return;
			case (ShapeKind5)41:
				Painter.abwn(context, this);
				return;
			case (ShapeKind5)42:
				Painter.abwo(context, this);
				return;
			case (ShapeKind5)43:
				Painter.abwp(context, this);
				return;
			case (ShapeKind5)44:
				Painter.abwj(context, this);
				return;
			case (ShapeKind5)45:
				Painter.abwk(context, this);
				return;
			case (ShapeKind5)46:
				Painter.abwl(context, this);
				return;
			case (ShapeKind5)47:
				Painter.abwb(context, this);
				return;
			case (ShapeKind5)48:
				Painter.abwc(context, this);
				return;
			case (ShapeKind5)49:
				Painter.abwd(context, this);
				return;
			case (ShapeKind5)50:
				Painter.abwf(context, this);
				return;
			case (ShapeKind5)51:
				Painter.abwg(context, this);
				return;
			case (ShapeKind5)52:
				Painter.abwh(context, this);
				return;
			case (ShapeKind5)53:
				Painter.abuv(context, this);
				return;
			case (ShapeKind5)54:
				Painter.abuu(context, this);
				return;
			case (ShapeKind5)55:
				Painter.absi(context, this);
				return;
			case (ShapeKind5)56:
				Painter.abuf(context, this);
				return;
			case (ShapeKind5)57:
				Painter.abve(context, this);
				return;
			case (ShapeKind5)58:
				Painter.abvl(context, this);
				return;
			case (ShapeKind5)59:
				Painter.abvm(context, this);
				return;
			case (ShapeKind5)60:
				Painter.abvo(context, this);
				return;
			case (ShapeKind5)61:
				Painter.abvx(context, this);
				return;
			case (ShapeKind5)62:
				Painter.abvy(context, this);
				return;
			case (ShapeKind5)63:
				Painter.abvz(context, this);
				return;
			case (ShapeKind5)64:
				Painter.abvr(context, this);
				return;
			case (ShapeKind5)65:
				Painter.abuj(context, this);
				return;
			case (ShapeKind5)66:
				Painter.abrx(context, this);
				return;
			case (ShapeKind5)67:
				Painter.abrz(context, this);
				return;
			case (ShapeKind5)68:
				Painter.absa(context, this);
				return;
			case (ShapeKind5)69:
				Painter.abry(context, this);
				return;
			case (ShapeKind5)70:
				Painter.absb(context, this);
				return;
			case (ShapeKind5)71:
				Painter.abvh(context, this);
				return;
			case (ShapeKind5)72:
				Painter.abvi(context, this);
				return;
			case (ShapeKind5)73:
				Painter.abum(context, this);
				return;
			case (ShapeKind5)74:
				Painter.abuy(context, this);
				return;
			case (ShapeKind5)76:
				Painter.absc(context, this);
				return;
			case (ShapeKind5)77:
				Painter.absl(context, this);
				return;
			case (ShapeKind5)78:
				Painter.absk(context, this);
				return;
			case (ShapeKind5)79:
				Painter.absm(context, this);
				return;
			case (ShapeKind5)80:
				Painter.absn(context, this);
				return;
			case (ShapeKind5)81:
				Painter.abso(context, this);
				return;
			case (ShapeKind5)82:
				Painter.absp(context, this);
				return;
			case (ShapeKind5)83:
				Painter.absq(context, this);
				return;
			case (ShapeKind5)84:
				Painter.abui(context, this);
				return;
			case (ShapeKind5)85:
				Painter.abvf(context, this);
				return;
			case (ShapeKind5)86:
				Painter.abvg(context, this);
				return;
			case (ShapeKind5)87:
				Painter.abup(context, this);
				return;
			case (ShapeKind5)88:
				Painter.abuq(context, this);
				return;
			case (ShapeKind5)89:
				Painter.abse(context, this);
				return;
			case (ShapeKind5)90:
				Painter.absf(context, this);
				return;
			case (ShapeKind5)91:
				Painter.absd(context, this);
				return;
			case (ShapeKind5)92:
				Painter.abvn(context, this);
				return;
			case (ShapeKind5)93:
				Painter.absj(context, this);
				return;
			case (ShapeKind5)94:
				Painter.absg(context, this);
				return;
			case (ShapeKind5)95:
				Painter.abuw(context, this);
				return;
			case (ShapeKind5)96:
				Painter.abuk(context, this);
				return;
			case (ShapeKind5)97:
				Painter.abvp(context, this);
				return;
			case (ShapeKind5)98:
				Painter.abvq(context, this);
				return;
			case (ShapeKind5)99:
				Painter.abvd(context, this);
				return;
			case (ShapeKind5)101:
				Painter.abvt(context, this);
				return;
			case (ShapeKind5)102:
				Painter.abuz(context, this);
				return;
			case (ShapeKind5)103:
				Painter.abva(context, this);
				return;
			case (ShapeKind5)104:
				Painter.abvc(context, this);
				return;
			case (ShapeKind5)105:
				Painter.abvb(context, this);
				return;
			case (ShapeKind5)106:
				Painter.abwa(context, this);
				return;
			case (ShapeKind5)107:
				Painter.abvu(context, this);
				return;
			case (ShapeKind5)108:
				Painter.abvv(context, this);
				return;
			case (ShapeKind5)109:
				Painter.abss(context, this);
				return;
			case (ShapeKind5)110:
				Painter.abtp(context, this);
				return;
			case (ShapeKind5)111:
				Painter.absv(context, this);
				return;
			case (ShapeKind5)112:
				Painter.abth(context, this);
				return;
			case (ShapeKind5)113:
				Painter.abta(context, this);
				return;
			case (ShapeKind5)114:
				Painter.absz(context, this);
				return;
			case (ShapeKind5)115:
				Painter.abtf(context, this);
				return;
			case (ShapeKind5)116:
				Painter.abtm(context, this);
				return;
			case (ShapeKind5)117:
				Painter.abts(context, this);
				return;
			case (ShapeKind5)118:
				Painter.abtc(context, this);
				return;
			case (ShapeKind5)119:
				Painter.abtd(context, this);
				return;
			case (ShapeKind5)120:
				Painter.abtt(context, this);
				return;
			case (ShapeKind5)121:
				Painter.abst(context, this);
				return;
			case (ShapeKind5)122:
				Painter.abti(context, this);
				return;
			case (ShapeKind5)123:
				Painter.abto(context, this);
				return;
			case (ShapeKind5)124:
				Painter.abtn(context, this);
				return;
			case (ShapeKind5)125:
				Painter.absu(context, this);
				return;
			case (ShapeKind5)126:
				Painter.abtk(context, this);
				return;
			case (ShapeKind5)127:
				Painter.abtr(context, this);
				return;
			case (ShapeKind5)128:
				Painter.abte(context, this);
				return;
			case (ShapeKind5)130:
				Painter.abtl(context, this);
				return;
			case (ShapeKind5)131:
				Painter.abtj(context, this);
				return;
			case (ShapeKind5)132:
				Painter.abtb(context, this);
				return;
			case (ShapeKind5)133:
				Painter.absx(context, this);
				return;
			case (ShapeKind5)134:
				Painter.absy(context, this);
				return;
			case (ShapeKind5)135:
				Painter.absw(context, this);
				return;
			case (ShapeKind5)136:
			// Tools 136 and 172 share one painting routine.
			case (ShapeKind5)172:
				Painter.abrg(context, this);
				return;
			case (ShapeKind5)176:
				Painter.abtq(context, this);
				return;
			case (ShapeKind5)177:
				Painter.abtg(context, this);
				return;
			case (ShapeKind5)178:
				Painter.abwm(context, this);
				return;
			case (ShapeKind5)179:
				Painter.abwi(context, this);
				return;
			case (ShapeKind5)180:
				Painter.abvw(context, this);
				return;
			case (ShapeKind5)181:
				Painter.abwe(context, this);
				return;
			case (ShapeKind5)182:
				Painter.absr(context, this);
				return;
			case (ShapeKind5)183:
				Painter.abun(context, this);
				return;
			case (ShapeKind5)184:
				Painter.abux(context, this);
				return;
			case (ShapeKind5)185:
				Painter.abut(context, this);
				return;
			case (ShapeKind5)186:
				Painter.abur(context, this);
				return;
			case (ShapeKind5)187:
				Painter.abvj(context, this);
				return;
			case (ShapeKind5)188:
				Painter.abvs(context, this);
				return;
			case (ShapeKind5)202:
				Painter.abqw(context, this);
				return;
			}
			// An unmatched tool still paints through the kind-9 routine when the shape has a link
			// with at least one entry.
			if (Link() != null && Link().vpj().Count > 0)
			{
				Painter.abro(context, this);
			}
			break;
		}
	}
#endif

	/// <summary>
	/// Works out the frame the shape covers from its bounds, widened by the Spacing width in a way
	/// that depends on Kind and Tool. Kinds with no case keep the plain bounds. It clears
	/// frameDirty on return.
	/// </summary>
	private void UpdateFrame()
	{
		float textOffset = 0f;
		RectangleF box = Bounds();
		frame = box;
		switch (Kind())
		{
		case (ShapeKind)0:
		case (ShapeKind)2:
			// The size grows by the spacing width w, then inflates by w/2 on each side. Example:
			// bounds 0,0,100,50 with w 2 become 2 wide and 2 high larger, then move out by 1,
			// giving -1,-1,104,54.
			frame = new RectangleF(box.X, box.Y, box.Width + spacing.avgb(), box.Height + spacing.avgb());
			frame.Inflate(spacing.avgb() / 2f, spacing.avgb() / 2f);
			break;
		case (ShapeKind)1:
			frame = ChartPainter3.CalculateSeriesBounds(this);
			break;
		case (ShapeKind)3:
		case (ShapeKind)6:
		case (ShapeKind)11:
		case (ShapeKind)12:
			// When the spacing flag is set, the frame is left at the plain bounds.
			if (!Spacing().avfu())
			{
				frame.Inflate(spacing.avgb() / 2f, spacing.avgb() / 2f);
			}
			break;
		case (ShapeKind)7:
		case (ShapeKind)18:
		case (ShapeKind)20:
			frame = new RectangleF(box.X, box.Y, box.Width + spacing.avgb(), box.Height + spacing.avgb());
			// Only a fixed half-unit margin is added here, not half the spacing width.
			frame.Inflate(0.5f, 0.5f);
			break;
		case (ShapeKind)8:
		case (ShapeKind)24:
			if (!Spacing().avfu())
			{
				frame.Inflate(spacing.avgb(), spacing.avgb());
			}
			break;
		case (ShapeKind)19:
			// A non-empty text raises the top by 6 and adds 6 to the height. This leaves room
			// above for a label.
			if (Text() != null && Text() != "")
			{
				textOffset = 12f;
			}
			frame = new RectangleF(box.X, box.Y, box.Width + spacing.avgb(), box.Height + spacing.avgb());
			frame.Inflate(0.5f, 0.5f);
			frame.Y -= textOffset / 2f;
			frame.Height += textOffset / 2f;
			break;
		case (ShapeKind)30:
		{
			ShapeKind5 toolKind = Tool();
			// Tools past 68 are settled here before the inner switch, so none of its cases above
			// 68 could ever match.
			if ((int)toolKind > 68)
			{
				if (toolKind == (ShapeKind5)136)
				{
					// Tool 136 gets 25 extra units of width and no inflate.
					frame = new RectangleF(box.X, box.Y, box.Width + spacing.avgb() + 25f, box.Height + spacing.avgb());
				}
				else if (toolKind == (ShapeKind5)180)
				{
					frame = ChartPainter3.GetValueBounds(this);
				}
				else
				{
					frame = new RectangleF(box.X, box.Y, box.Width + spacing.avgb(), box.Height + spacing.avgb());
					frame.Inflate(spacing.avgb() / 2f, spacing.avgb() / 2f);
				}
				break;
			}
			switch (toolKind)
			{
			case (ShapeKind5)32:
				// A spacing width of 1 or less uses the legend-entry bounds. Anything wider uses
				// the series bounds.
				frame = (Spacing().avgb() <= 1f) ? ChartPainter3.GetLegendEntryBounds(this) : ChartPainter3.CalculateSeriesBounds(this);
				break;
			case (ShapeKind5)33:
			case (ShapeKind5)34:
			case (ShapeKind5)35:
			case (ShapeKind5)36:
				// These tools write straight into width and height, so a size of 1 or less grows
				// by 2 each time the frame is rebuilt. A size of 0.5 becomes 2.5. The change stays
				// on the shape itself.
				if (Width() <= 1f)
				{
					width += 2f;
				}
				if (Height() <= 1f)
				{
					height += 2f;
				}
				// An angle of 0 or below, or exactly 180, uses the unrotated bounds. Every other
				// angle uses the rotated rectangle.
				frame = (Angle() <= 0 || Angle() == 180) ? ChartPainter3.GetAxisTitleBounds(this) : ChartPainter3.GetRotatedRectangle(this);
				break;
			case (ShapeKind5)37:
			case (ShapeKind5)38:
			case (ShapeKind5)39:
			case (ShapeKind5)40:
				if (Width() <= 1f)
				{
					width += 2f;
				}
				if (Height() <= 1f)
				{
					height += 2f;
				}
				frame = (Angle() <= 0 || Angle() == 180) ? ChartPainter3.GetSegmentBounds(this) : ChartPainter3.GetRotatedRectangle(this);
				break;
			case (ShapeKind5)61:
			case (ShapeKind5)62:
			case (ShapeKind5)63:
				frame = ChartPainter3.GetRotatedBounds(this);
				break;
			case (ShapeKind5)66:
			case (ShapeKind5)67:
			case (ShapeKind5)68:
				// No inflate here, so the extra spacing goes only to the right and bottom edges.
				frame = new RectangleF(box.X, box.Y, box.Width + spacing.avgb(), box.Height + spacing.avgb());
				break;
			default:
				frame = new RectangleF(box.X, box.Y, box.Width + spacing.avgb(), box.Height + spacing.avgb());
				frame.Inflate(spacing.avgb() / 2f, spacing.avgb() / 2f);
				break;
			}
			break;
		}
		}
		frameDirty = false;
	}

	/// <summary>
	/// Shifts the shape so that the left and top of its frame land where X and Y were, moving the
	/// frame by the same amount. Example: X 10 with a frame X of 8 gives an offset of 2, so X
	/// becomes 12 and the frame X becomes 10. Each call moves the shape again, so calling it twice
	/// shifts it twice.
	/// </summary>
	private void ApplyFrameOffset()
	{
		// The offset is read from CurrentFrame before X and Y change, so both deltas come from the
		// same frame.
		float num = X() - CurrentFrame().X;
		float num2 = Y() - CurrentFrame().Y;
		SetX(X() + num);
		SetY(Y() + num2);
		// The frame is moved by hand and not marked dirty, so it stays in step with the new X and
		// Y without a rebuild.
		frame.X += num;
		frame.Y += num2;
	}

	public void Refresh()
	{
		if (frameDirty)
		{
			UpdateFrame();
		}
	}

	public ShapeKind5 Tool()
	{
		return tool;
	}

	public void SetTool(ShapeKind5 value)
	{
		tool = value;
	}

	public Canvas Context()
	{
		return renderContext;
	}

	public void SetContext(Canvas value)
	{
		renderContext = value;
	}

#if MELLARIO_DIAGRAMSHAPE_DRAW // Render paints through Draw (above).
	/// <summary>
	/// Draws with the stored context, offset step included, only when IsRenderable allows. The
	/// context must be set first.
	/// </summary>
	public void Render()
	{
		if (!IsRenderable())
		{
			return;
		}
		Draw(Context(), true);
	}
#endif

	/// <summary>
	/// Tools 20 and 32 always render. Every other shape needs a frame with positive width and
	/// height, and building that frame may itself grow width and height.
	/// </summary>
	internal bool IsRenderable()
	{
		if (Tool() == (ShapeKind5)20 || Tool() == (ShapeKind5)32)
		{
			return true;
		}
		RectangleF current = CurrentFrame();
		if (current.Width <= 0f)
		{
			return false;
		}
		return !(current.Height <= 0f);
	}
}
