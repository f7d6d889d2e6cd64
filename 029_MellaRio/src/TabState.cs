/*
 * Holds per-tab view settings for a CellEntry and lazily builds an override snapshot (ViewState2)
 * seeded from the entry's format info or, failing that, from the current record's details. Several
 * getters use the snapshot only when it already exists and otherwise fall back to the entry. The
 * style accessors go through Appearance, which creates the snapshot on first use. The adapter and
 * observers are also built on demand, and CopyFrom rebuilds only the parts the source had created.
 * Origin and extent are plain stored values.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;

internal class TabState
{
	private CellEntry context;

	private ViewState2 snapshot;

	internal int Version;

	private CellFormat3 adapter;

	private object tag;

	private object userData;

	private ChartItem observers;

	private int originX;

	private int originY;

	private int extentX;

	private int extentY;

	internal TabState(CellEntry entry, int version)
	{
		context = entry;
		Version = version;
	}

	internal CellEntry Context()
	{
		return context;
	}

	internal FunctionId ActiveHandle()
	{
		return context.ValueKind();
	}

	/// <summary>
	/// Builds the snapshot once and returns the same instance afterwards. Seeding prefers the
	/// entry's own format info over the record details; with neither, the snapshot keeps its
	/// constructor defaults.
	/// </summary>
	internal ViewState2 EnsureSnapshot()
	{
		if (snapshot == null)
		{
			snapshot = new ViewState2(context);
			if (context.PeekFormatInfo() != null)
			{
				snapshot.CopyFrom(context.EnsureFormat);
			}
			else if (context.CurrentRecord().Details() != null)
			{
				snapshot.CopyFrom(context.CurrentRecord().Details());
			}
		}
		return snapshot;
	}

	internal void SetSnapshot(ViewState2 value)
	{
		snapshot = value;
	}

	/// <summary>
	/// Checking the snapshot field before calling EnsureSnapshot keeps this read from creating one.
	/// An existing zoom part's level wins; otherwise the entry's IndentLevel is used, or 0 when
	/// there is no entry.
	/// </summary>
	public int ItemCount()
	{
		if (snapshot != null && EnsureSnapshot().GetZoomDirect() != null)
		{
			return EnsureSnapshot().GetZoom().GetLevel();
		}
		if (context == null)
		{
			return 0;
		}
		return context.IndentLevel;
	}

	public void SelectItem(int level)
	{
		// Only text-based handles take the level; any other kind ignores the call.
		if (ShapeCollection2.IsTextBased(ActiveHandle()))
		{
			EnsureSnapshot().GetZoom().SetLevel(level);
		}
	}

	internal bool IsReady()
	{
		// An existing zoom part forces false; otherwise the entry's HasMergedRange decides, and a
		// missing entry gives true.
		if (snapshot != null && EnsureSnapshot().GetZoomDirect() != null)
		{
			return false;
		}
		if (context == null)
		{
			return true;
		}
		return context.HasMergedRange;
	}

	public bool IsEnabled()
	{
		// Without a snapshot the suspended flag comes from the entry's format info, or false when
		// it has none, so reading never creates a snapshot.
		if (snapshot != null)
		{
			return EnsureSnapshot().GetSuspended();
		}
		if (context.PeekFormatInfo() == null)
		{
			return false;
		}
		return context.EnsureFormat.GetSuspended();
	}

	public void SetEnabled(bool value)
	{
		// Writing goes through EnsureSnapshot, so the first write creates a seeded snapshot before
		// changing it.
		EnsureSnapshot().SetSuspended(value);
	}

	internal bool IsDirty()
	{
		// With no snapshot this reports true; otherwise it returns the snapshot's enabled flag.
		if (snapshot == null)
		{
			return true;
		}
		return snapshot.GetEnabled();
	}

	public ElementRecord Bounds()
	{
		return EnsureSnapshot().GetPresenter();
	}

	/// <summary>
	/// Unlike Bounds, this returns null instead of creating a snapshot; the Resolve, Find and
	/// Active accessors below follow the same pattern.
	/// </summary>
	internal ElementRecord ResolveBounds()
	{
		if (snapshot == null)
		{
			return null;
		}
		return EnsureSnapshot().GetPresenterDirect();
	}

	public ShapeColorFormat Anchor()
	{
		return EnsureSnapshot().GetCanvas();
	}

	internal ShapeColorFormat ResolveAnchor()
	{
		if (snapshot == null)
		{
			return null;
		}
		return EnsureSnapshot().GetCanvasDirect();
	}

	public ShapeStyle7 Appearance()
	{
		// The layout is seeded from the entry's format properties only if no layout existed, so
		// the first read reflects the entry's style.
		if (FindAppearance() == null && Context() != null && Context().PeekFormatProperties() != null)
		{
			ShapeStyle7 obj = EnsureSnapshot().GetLayout();
			obj.CopyFrom(Context().FormatProperties());
		}
		return EnsureSnapshot().GetLayout();
	}

	internal ShapeStyle7 FindAppearance()
	{
		if (snapshot == null)
		{
			return null;
		}
		return EnsureSnapshot().GetLayoutDirect();
	}

	internal ZoomState ActiveLayer()
	{
		if (snapshot == null)
		{
			return null;
		}
		return EnsureSnapshot().GetZoomDirect();
	}

	/// <summary>
	/// Every style accessor calls Appearance, so even a read can create the snapshot and its
	/// layout.
	/// </summary>
	public FontWeight Padding()
	{
		return Appearance().Kind;
	}

	public void Padding(FontWeight value)
	{
		Appearance().Kind = value;
	}

	public int Spacing()
	{
		return Appearance().FontSize;
	}

	public void Spacing(int value)
	{
		// Sizes outside 2 to 72 are dropped silently; 1 or 73 leaves the current size unchanged.
		if (value < 2 || value > 72)
		{
			return;
		}
		Appearance().FontSize = value;
	}

	public Color Tint()
	{
		return Appearance().FillColor;
	}

	public void Tint(Color value)
	{
		Appearance().FillColor = value;
	}

	public ColorKind Justify()
	{
		return Appearance().FillKind;
	}

	public void Justify(ColorKind value)
	{
		Appearance().FillKind = value;
	}

	public Color Highlight()
	{
		return Appearance().LineColor;
	}

	public void Highlight(Color value)
	{
		Appearance().LineColor = value;
	}

	public ColorKind Overflow()
	{
		return Appearance().LineKind;
	}

	public void Overflow(ColorKind value)
	{
		Appearance().LineKind = value;
	}

	public CellFormat3 Adapter()
	{
		// On first use the adapter copies the entry's merge region when one exists, and isExplicit
		// is cleared after that copy.
		if (adapter == null)
		{
			adapter = new CellFormat3(this, context.SheetRows().Host);
			if (context.PeekMergeRegion() != null)
			{
				adapter.CopyFrom(context.MergeRegion());
				adapter.isExplicit = false;
			}
		}
		return adapter;
	}

	internal CellFormat3 CurrentAdapter()
	{
		return adapter;
	}

	public object Tag()
	{
		return tag;
	}

	public void Tag(object value)
	{
		tag = value;
	}

	public object UserData()
	{
		return userData;
	}

	public void UserData(object value)
	{
		userData = value;
	}

	/// <summary>
	/// Only parts the source had are rebuilt as new instances bound to this object; parts it lacks
	/// are left as they are here. Tag, user data, origin and extent are not copied.
	/// </summary>
	internal void CopyFrom(TabState source)
	{
		Version = source.Version;
		if (source.snapshot != null)
		{
			snapshot = new ViewState2(context);
			snapshot.CopyFrom(source.snapshot);
		}
		if (source.observers != null)
		{
			observers = new ChartItem(Context().CurrentRecord().Owner().GetOwner(), this, ChartElementType.Tab);
			observers.CopyFrom(source.observers);
		}
		if (source.adapter != null)
		{
			adapter = new CellFormat3(this, context.SheetRows().Host);
			adapter.CopyFrom(source.adapter);
		}
	}

	public ChartItem Observers()
	{
		if (observers == null)
		{
			// The owner is reached through the context's current record, so this needs a context
			// with a current record.
			observers = new ChartItem(Context().CurrentRecord().Owner().GetOwner(), this, ChartElementType.Tab);
		}
		return observers;
	}

	internal ChartItem CurrentObservers()
	{
		return observers;
	}

	public int OriginX()
	{
		return originX;
	}

	public int OriginY()
	{
		return originY;
	}

	public int ExtentX()
	{
		return extentX;
	}

	public int ExtentY()
	{
		return extentY;
	}

	/// <summary>
	/// Origin and extent change only through these internal setters; the public accessors only read
	/// them.
	/// </summary>
	internal void SetOrigin(int x, int y)
	{
		originX = x;
		originY = y;
	}

	internal void SetExtent(int x, int y)
	{
		extentX = x;
		extentY = y;
	}
}
