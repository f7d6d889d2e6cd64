/// <summary>
/// Holds the layout state of one chart or sheet element: its bounds, margins, padding, a byte of
/// boolean flags, auto-size and fixed switches, and lazily built surface, layer, transition and
/// display objects, all tied to one SheetContext. BuildDisplay resolves the display once and caches
/// it in Display. The source is a context default when Index is -1, or the workbook entry at Index
/// otherwise. Public bound setters mark the node dirty, clear needsRefresh and switch off
/// auto-sizing, while the Raw setters only store the value. CopyFrom deep-copies another node and
/// turns its display into a private copy.
/// </summary>
internal class ViewNode 
{
	public virtual FontInfo2 GetDisplay()
	{
		return BuildDisplay();
	}

	/// <summary>
	/// Once Display is set it is returned unchanged, so later changes to Index or IsEnabled do not
	/// rebuild it. Otherwise a new display with size 10 is filled from one of two sources.
	/// </summary>
	public virtual FontInfo2 BuildDisplay()
	{
		FontInfo2 resultArray;
		LayoutCursor selectedScheme;
		if (Display != null)
		{
			return Display;
		}
		Display = new FontInfo2(context.Workbook, null, true);
		Display.SetSize(10d);
		// With Index -1 there is no workbook entry. A TextBlock2 applies its text style and
		// returns early when the workbook check holds, which skips the enabled tag below.
		if (Index == -1)
		{
			if (context.Workbook.rgl().adcb() && this is TextBlock2)
			{
				TextBlock2.ApplyTextStyle(context, Display, ((TextBlock2)(object)this).format == null);
				return Display;
			}
			resultArray = context.pum().BuildDisplay();
			Display.CopyFrom(resultArray);
			if (GetIsEnabled())
			{
				Display.Tag(new LayoutCursor(GetEnvironment(), 10, true));
			}
		}
		else 
		{
			// With an index, the entry is copied and marked theme-based. If pto returns a cursor
			// for the same index, a copy built on that cursor's own Host is attached, so this
			// display never shares the scheme instance.
			resultArray = GetEnvironment().Workbook.rgc(Index);
			Display.CopyFrom(resultArray);
			Display.formatData.IsThemeBased = true;
			selectedScheme = GetEnvironment().pto(Index);
			if (selectedScheme != null)
			{
				LayoutCursor commonClr = new LayoutCursor(selectedScheme.Host, 0, false);
				commonClr.CopyFrom(selectedScheme);
				Display.Tag(commonClr);
			}
		}
		return Display;
	}

	internal ChartAnchorRecord Owner;

	/// <summary>
	/// Bit 1 is pinned, 2 expanded, 4 selectable, 8 read-only and 16 collapsed.
	/// </summary>
	private byte flags;

	private bool isDirty;

	private bool hasMargin;

	private bool hasPadding;

	private int marginLeft;

	private int marginTop;
	private int marginRight;

	private int marginBottom;

	private int paddingLeft;

	private int paddingTop;

	private int paddingRight;

	private int paddingBottom;
	private int left;

	private int top;

	private int right;

	private int bottom;

	private ErrorCode3 styleSheet;

	private SheetContext context;

	private ElementRecord surface;

	private ShapeColorFormat layer;
	protected FontInfo2 Display;
	protected internal bool IsHorizontalAuto = true;
	protected internal bool IsVerticalAuto = true;
	/// <summary>
	/// -1 means the display comes from no workbook entry; CopyFrom always resets it to this.
	/// </summary>
	protected int Index = -1;
	protected bool IsEnabled = true;
	protected  CellStyle3 Handler;

	protected internal bool IsFixed = true;

	internal bool IsHidden;

	/// <summary>
	/// Starts true. It is cleared by ResetRefreshPending, SetSurface, SetLayer, the public bound
	/// setters and a change of IsHidden.
	/// </summary>
	private bool needsRefresh = true;

	private IntQuad clipBounds;

	private ChartItem transition;

	internal void ResetRefreshPending(object A_0)
	{
		needsRefresh = false;
	}

	public bool GetIsCollapsed()
	{
		return (flags & 16) != 0;
	}

	public void SetIsCollapsed(bool A_0)
	{
		if (A_0)
		{
			flags |= 16;
			return;
		}
		// 239 keeps every bit but 16; for example flags 19 becomes 3.
		flags &= 239;
	}

	public bool GetIsPinned()
	{
		return GetIsPinnedCore();
	}

	public void SetIsPinned(bool A_0)
	{
		SetIsPinnedCore(A_0);
	}

	public bool GetIsExpanded()
	{
		return GetIsExpandedCore();
	}

	public void SetIsExpanded(bool A_0)
	{
		SetIsExpandedCore(A_0);
	}

	internal bool GetIsPinnedCore()
	{
		return (flags & 1) != 0;
	}

	internal void SetIsPinnedCore(bool A_0)
	{
		if (A_0)
		{
			flags |= 1;
			return;
		}
		flags &= 254;
	}

	internal bool GetIsExpandedCore()
	{
		return (flags & 2) != 0;
	}

	internal void SetIsExpandedCore(bool A_0)
	{
		if (A_0)
		{
			flags |= 2;
			return;
		}
		flags &= 253;
	}

	internal bool GetIsSelectable()
	{
		return (flags & 4) != 0;
	}

	internal void SetIsSelectable(bool A_0)
	{
		if (A_0)
		{
			flags |= 4;
			return;
		}
		flags &= 251;
	}

	internal bool GetIsReadOnly()
	{
		return (flags & 8) != 0;
	}

	internal void SetIsReadOnly(bool A_0)
	{
		if (A_0)
		{
			flags |= 8;
			return;
		}
		flags &= 247;
	}

	internal SheetContext GetEnvironment()
	{
		return context;
	}

	internal ViewNode(SheetContext A_0)
	{
		context = A_0;
	}

	internal ErrorCode3 GetStyleSheet()
	{
		return styleSheet;
	}

	internal void SetStyleSheet(ErrorCode3 A_0)
	{
		styleSheet = A_0;
	}

	/// <summary>
	/// Sets only the four bounds; flags, auto switches and isDirty are untouched.
	/// </summary>
	internal void ResetBounds()
	{
		left = 365 ;
		top = 213 ;
		right = 3270 ;
		bottom = 3574 ;
	}

	public ElementRecord GetSurface()
	{
		if (surface == null)
		{
			// needsRefresh is saved before construction and restored afterward, so creating the
			// surface lazily leaves the flag as it was.
			bool pending = needsRefresh;
			surface = new ElementRecord(context, this);
			// A CellFormat3 node gets its surface hidden at creation.
			if (this is CellFormat3)
			{
				surface.SetVisible(false);
			}
			needsRefresh = pending;
		}
		return surface;
	}

	internal ElementRecord GetSurfaceCached()
	{
		return surface;
	}

	/// <summary>
	/// Links the surface back to this node through aoko and clears needsRefresh, even when null is
	/// passed.
	/// </summary>
	internal void SetSurface(ElementRecord A_0)
	{
		surface = A_0;
		if (A_0 != null)
		{
			A_0.aoko(this);
		}
		needsRefresh = false;
	}

	public ShapeColorFormat GetLayer()
	{
		if (layer == null)
		{
			// Same save-and-restore of needsRefresh as in GetSurface; a CellFormat3 layer is set
			// to the RGB color type.
			bool pending = needsRefresh;
			layer = new ShapeColorFormat(context, this);
			if (this is CellFormat3)
			{
				layer.ColorType(ColorKind.Rgb);
			}
			needsRefresh = pending;
		}
		return layer;
	}

	internal ShapeColorFormat GetLayerCached()
	{
		return layer;
	}

    internal void SetLayer(ShapeColorFormat A_0)
    {
        layer = A_0;
        if (A_0 != null)
        {
            layer.target = this;
        }
		needsRefresh = false;
    }

	/// <summary>
	/// Unlike BuildDisplay, this returns the workbook entry directly when nothing is built yet, and
	/// it neither creates nor caches Display.
	/// </summary>
	internal FontInfo2 ResolveDisplay()
	{
		if (Display == null && Index != -1)
		{
			return context.Workbook.rgc(Index);
		}
		return Display;
	}

	internal int GetIndex()
	{
		return Index;
	}

	internal void SetIndex(int A_0)
	{
		Index = A_0;
	}

	public virtual bool GetIsEnabled()
	{
		return IsEnabled;
	}

	/// <summary>
	/// Does nothing when the value is unchanged. Enabling tags an existing Display with a cursor
	/// sized from its integer size, and tags nothing if Display is not built yet. Disabling builds
	/// Display first, then clears its tag.
	/// </summary>
	public virtual void SetIsEnabled(bool A_0)
	{
		LayoutCursor commonClr;
		if (IsEnabled == A_0)
		{
			return;
		}
		if (A_0)
		{
			if (Display != null)
			{
				commonClr = new LayoutCursor(context, Display.IntegerSize(), true);
				Display.Tag(commonClr);
			}
		}
		else
		{
			BuildDisplay().Tag(null);
		}
		IsEnabled = A_0;
	}

	/// <summary>
	/// Sets IsEnabled even when it is unchanged, and changes the tag only if Display already
	/// exists.
	/// </summary>
	internal void SetDisplayItem(bool A_0, LayoutCursor A_1)
	{
		IsEnabled = A_0;
		if (Display == null)
		{
			return;
		}
		if (A_0)
		{
			Display.Tag(A_1);
		}
		else
		{
			Display.Tag(null);
		}
	}

	public CellStyle3 GetHandler()
	{
		return Handler;
	}

	public void SetHandler(CellStyle3 A_0)
	{
		Handler = A_0;
	}

	public CellStyle3 GetHandlerCached()
	{
		return Handler;
	}

	public void SetHandlerValue(CellStyle3 A_0)
	{
		Handler = A_0;
	}

	internal void SetHandlerRaw(CellStyle3 A_0)
	{
		Handler = A_0;
	}

	/// <summary>
	/// True when either direction is auto; for example, horizontal false and vertical true gives
	/// true.
	/// </summary>
	internal bool GetIsAutoSized()
	{
		if (!IsHorizontalAuto)
		{
			return IsVerticalAuto;
		}
		return true;
	}

	internal bool GetIsHorizontalAuto()
	{
		return IsHorizontalAuto;
	}

	internal void SetIsHorizontalAuto(bool A_0)
	{
		IsHorizontalAuto = A_0;
	}

	internal bool GetIsVerticalAuto()
	{
		return IsVerticalAuto;
	}

	internal void SetIsVerticalAuto(bool A_0)
	{
		IsVerticalAuto = A_0;
	}

	internal bool GetIsFixedCore()
	{
		return IsFixed;
	}

	/// <summary>
	/// Clearing IsFixed also clears needsRefresh; setting it true leaves needsRefresh alone.
	/// </summary>
	internal void SetIsFixedCore(bool A_0)
	{
		IsFixed = A_0;
		if (!A_0)
		{
			SetNeedsRefresh(false);
		}
	}

	public bool GetIsFixed()
	{
		return IsFixed;
	}

	public void SetIsFixed(bool A_0)
	{
		SetIsFixedCore(A_0);
	}

	public virtual int GetLeft()
	{
		return left;
	}

	/// <summary>
	/// Besides storing the value, this pins the node, turns off horizontal auto-sizing and marks it
	/// dirty.
	/// </summary>
	public virtual void SetLeft(int A_0)
	{
		left = A_0;
		SetNeedsRefresh(false);
		IsHorizontalAuto = false;
		SetIsPinnedCore(true);
		isDirty = true;
	}

	internal void SetLeftRaw(int A_0)
	{
		left = A_0;
	}

	internal int GetLeftRaw()
	{
		return left;
	}

	public virtual int GetTop()
	{
		return top;
	}

	/// <summary>
	/// Unlike SetLeft, this turns off both auto-size switches.
	/// </summary>
	public virtual void SetTop(int A_0)
	{
		top = A_0;
		SetNeedsRefresh(false);
		IsVerticalAuto = false;
		IsHorizontalAuto = false;
		SetIsPinnedCore(true);
		isDirty = true;
	}

	internal void SetTopRaw(int A_0)
	{
		top = A_0;
	}

	internal int GetTopRaw()
	{
		return top;
	}

	public virtual int GetRight()
	{
		return right;
	}

	/// <summary>
	/// Clears IsFixed directly instead of going through SetIsFixedCore; pinning and auto switches
	/// stay as they are.
	/// </summary>
	public virtual void SetRight(int A_0)
	{
		right = A_0;
		SetNeedsRefresh(false);
		IsFixed = false;
		isDirty = true;
	}

	internal int GetRightRaw()
	{
		return right;
	}

	internal void SetRightRaw(int A_0)
	{
		right = A_0;
	}

	public virtual int GetBottom()
	{
		return bottom;
	}

	public virtual void SetBottom(int A_0)
	{
		bottom = A_0;
		SetNeedsRefresh(false);
		IsFixed = false;
		isDirty = true;
	}

	internal void SetBottomRaw(int A_0)
	{
		bottom = A_0;
	}

	internal int GetBottomRaw()
	{
		return bottom;
	}

	/// <summary>
	/// Arguments come in the order left, top, bottom, right, while SetPadding and SetMargins take
	/// left, top, right, bottom. No flags or dirty state are touched.
	/// </summary>
	internal void SetBounds(int A_0, int A_1, int A_2, int A_3)
	{
		left = A_0;
		top = A_1;
		bottom = A_2;
		right = A_3;
	}

	public bool GetIsHidden()
	{
		return IsHidden;
	}

	/// <summary>
	/// Only a real change clears needsRefresh.
	/// </summary>
	public void SetIsHidden(bool A_0)
	{
		if (IsHidden != A_0)
		{
			SetNeedsRefresh(false);
		}
		IsHidden = A_0;
	}

	internal bool GetNeedsRefresh()
	{
		return needsRefresh;
	}

	internal void SetNeedsRefresh(bool A_0)
	{
		needsRefresh = A_0;
	}

	/// <summary>
	/// needsRefresh is copied first. GetLayer and GetSurface restore it around their construction,
	/// so the copied value survives.
	/// </summary>
	internal void CopyFrom(ViewNode A_0)
	{
		needsRefresh = A_0.needsRefresh;
		if (A_0.layer != null)
		{
            // The field is nulled so GetLayer builds a fresh layer bound to this node, which then
            // takes the source's values.
            layer = null;
            GetLayer().CopyFrom(A_0.layer);
		}
		else
		{
			layer = null;
		}
		if (A_0.surface != null)
		{
            surface = null;
            GetSurface().aoko(A_0.surface);
		}
		else
		{
			surface = null;
		}
        IsEnabled = A_0.IsEnabled;
        Handler = A_0.Handler;
        // The copy never refers to the source's workbook entry; it gets a private Display instead.
        Index = -1;
		if (A_0.Display != null || A_0.Index != -1)
		{
			Display = new FontInfo2(context.Workbook, null, true);
			// Calling the source's BuildDisplay caches a Display on the source as a side effect.
			Display.CopyFrom(A_0.BuildDisplay());
			// The cursor tag is copied only when the source is enabled; otherwise the new Display
			// has no tag.
			if (A_0.BuildDisplay().Tag() != null && A_0.IsEnabled)
			{
				LayoutCursor selectedSchemeClr = (LayoutCursor)A_0.BuildDisplay().Tag();
				LayoutCursor commonClr = new LayoutCursor(context, 0, false);
	            commonClr.CopyFrom(selectedSchemeClr);
				Display.Tag(commonClr);
			}
		}
        right = A_0.right;
        bottom = A_0.bottom;
        left = A_0.left;
        top = A_0.top;
        IsHorizontalAuto = A_0.IsHorizontalAuto;
        IsVerticalAuto = A_0.IsVerticalAuto;
        IsFixed = A_0.IsFixed;
        IsHidden = A_0.IsHidden;
        // Copies the whole flag byte, replacing every bit this node had.
        flags = A_0.flags;
        paddingLeft = A_0.paddingLeft;
        paddingTop = A_0.paddingTop;
        paddingRight = A_0.paddingRight;
        paddingBottom = A_0.paddingBottom;
        hasPadding = A_0.hasPadding;
        marginLeft = A_0.marginLeft;
        marginTop = A_0.marginTop;
        marginRight = A_0.marginRight;
        marginBottom = A_0.marginBottom;
        hasMargin = A_0.hasMargin;
        isDirty = A_0.isDirty;
		// The clip bounds are copied by value. When the source has none, this node keeps its
		// current clipBounds, and the same holds for transition.
		if (A_0.clipBounds != null)
		{
			clipBounds = new IntQuad();
            clipBounds.FirstValue = A_0.clipBounds.FirstValue;
            clipBounds.SecondValue = A_0.clipBounds.SecondValue;
            clipBounds.ThirdValue = A_0.clipBounds.ThirdValue;
            clipBounds.FourthValue = A_0.clipBounds.FourthValue;
		}
		if (A_0.transition != null)
		{
            // A fresh transition bound to this node takes the source transition's values.
            transition = new ChartItem(context, this, ChartElementType.Shape);
            transition.CopyFrom(A_0.transition);
		}
	}

	internal IntQuad GetClipBounds()
	{
		return clipBounds;
	}

	internal void SetClipBounds(IntQuad A_0)
	{
		clipBounds = A_0;
	}

	/// <summary>
	/// Created on first access and bound to this node as a Shape element.
	/// </summary>
	public ChartItem GetTransition()
	{
		if (transition == null)
		{
			transition = new ChartItem(context, this, ChartElementType.Shape);
		}
		return transition;
	}

	internal bool GetIsDirty()
	{
		return isDirty;
	}

	public bool GetHasPadding()
	{
		return hasPadding;
	}

	public int GetPaddingLeft()
	{
		return paddingLeft;
	}

	public int GetPaddingTop()
	{
		return paddingTop;
	}

	public int GetPaddingRight()
	{
		return paddingRight;
	}

	public int GetPaddingBottom()
	{
		return paddingBottom;
	}

	/// <summary>
	/// Sets hasPadding together with the four values.
	/// </summary>
	internal void SetPadding(int A_0, int A_1, int A_2, int A_3)
	{
		hasPadding = true;
		paddingLeft = A_0;
		paddingTop = A_1;
		paddingRight = A_2;
		paddingBottom = A_3;
	}

	internal bool GetHasMargin()
	{
		return hasMargin;
	}

	internal int GetMarginLeft()
	{
		return marginLeft;
	}

	/// <summary>
	/// Each single margin setter sets hasMargin.
	/// </summary>
	internal void SetMarginLeft(int A_0)
	{
		hasMargin = true;
		marginLeft = A_0;
	}

	internal int GetMarginTop()
	{
		return marginTop;
	}

	internal void SetMarginTop(int A_0)
	{
		hasMargin = true;
		marginTop = A_0;
	}

	internal int GetMarginRight()
	{
		return marginRight;
	}

	internal void SetMarginRight(int A_0)
	{
		hasMargin = true;
		marginRight = A_0;
	}

	internal int GetMarginBottom()
	{
		return marginBottom;
	}

	internal void SetMarginBottom(int A_0)
	{
		hasMargin = true;
		marginBottom = A_0;
	}

	/// <summary>
	/// Unlike the single setters, this leaves hasMargin unchanged.
	/// </summary>
	internal void SetMargins(int A_0, int A_1, int A_2, int A_3)
	{
		marginLeft = A_0;
		marginTop = A_1;
		marginRight = A_2;
		marginBottom = A_3;
	}
}
