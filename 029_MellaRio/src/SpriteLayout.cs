/*
 * Holds the layout of a legend: a LayoutState built with legend options, a label position, and two
 * Buckets of ItemEntry objects, items and pending. The sizing helpers scale state.irc() by fixed
 * factors and clamp the result, and each returns 0 when state.__n670671cd97404156226e5079() is
 * null. The base height depends on a scan of the pending entries. Dispose releases the state and
 * every entry in both buckets.
 */
using System;
using System.Collections;
using System.Drawing;

internal class SpriteLayout : IFrozenPanes
{
	private LayoutState state;

	private LabelPosition labelPosition;

	private Bucket items;

	private Bucket pending;

	internal ArrayList Entries = new ArrayList();

	internal bool IsVisible;

	private bool autoSize = true;

	private bool enabled = true;

	internal bool IsEnabled;

	private bool disposed;

	internal SpriteLayout(SheetPreview preview, object owner, LayoutOptions options)
	{
		state = new LayoutState(preview, owner, LayoutOptions.Legend, ColorKind2.Legend);
		// Labels start on the right, and both buckets are built on the same preview.
		labelPosition = LabelPosition.Right;
		items = new Bucket(preview);
		pending = new Bucket(preview);
	}

	internal LayoutState GetModel()
	{
		return state;
	}

	public IRenderHost GetModelBase()
	{
		return state;
	}

	public LabelPosition GetMode()
	{
		return labelPosition;
	}

	public void SetMode(LabelPosition position)
	{
		labelPosition = position;
	}

	internal Bucket GetPending()
	{
		return pending;
	}

	public ISegmentList GetSegments()
	{
		return items;
	}

	internal Bucket GetItemList()
	{
		return items;
	}

	internal bool GetAutoSize()
	{
		return autoSize;
	}

	internal void SetAutoSize(bool value)
	{
		autoSize = value;
	}

	public bool GetEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	internal int ComputeOffset()
	{
		if (state.__n670671cd97404156226e5079() != null)
		{
			return DrawingUtils.RoundHalfUp(state.irc() * 0.2f);
		}
		return 0;
	}

	internal int ComputeColumns()
	{
		if (state.__n670671cd97404156226e5079() != null)
		{
			// Scales irc() by 0.2 with a floor of 4, so irc() 15 gives 3, which becomes 4, while
			// irc() 30 gives 6.
			int num = DrawingUtils.RoundHalfUp(state.irc() * 0.2f);
			if (num < 4)
			{
				return 4;
			}
			return num;
		}
		return 0;
	}

	internal int ComputeWidth()
	{
		if (state.__n670671cd97404156226e5079() != null)
		{
			// The factor is 0.6 when Size is at most 6 and 0.465 above that, so irc() 20 with Size
			// 8 gives 9.3, which rounds to 9, and the floor is 3.
			int num = DrawingUtils.RoundHalfUp(state.irc() * ((!(state.__n670671cd97404156226e5079().Size > 6f)) ? 0.6f : 0.465f));
			if (num < 3)
			{
				return 3;
			}
			return num;
		}
		return 0;
	}

	internal int GetBaseHeight()
	{
		// An empty pending bucket, or one without a wide symbol, gives 27.
		return NeedsWideSymbol() ? 36 : 27;
	}

	internal SizeF GetSize()
	{
		// Width is the base height and height is irc().
		return new SizeF(GetBaseHeight(), state.irc());
	}

	internal float ComputeSpacing()
	{
		float num = 0f;
		if (state.__n670671cd97404156226e5079() != null)
		{
			// irc() 4 gives 1, which is raised to 2, and the method returns -2.
			num = state.irc() * 0.25f;
			if (num < 2f)
			{
				num = 2f;
			}
		}
		return 0f - num;
	}

	internal float ComputeMargin()
	{
		float num = 0f;
		if (state.__n670671cd97404156226e5079() != null)
		{
			// Size 10 gives a factor of 0.01 + 0.2 = 0.21, so irc() 20 yields -4.2, and the result
			// is never below -10.
			num = state.irc() * ((!(state.__n670671cd97404156226e5079().Size > 6f)) ? 0f : (0.01f + state.__n670671cd97404156226e5079().Size * 0.02f));
			if (num > 10f)
			{
				num = 10f;
			}
		}
		return 0f - num;
	}

	private bool NeedsWideSymbol()
	{
		// Returns on the first pending entry whose parent mode is not None, and skips entries for
		// which __ne7f6c011776e8db7cd330b54() is true.
		foreach (ItemEntry entry in GetPending())
		{
			if (entry.aasb() == CellKind2.Point)
			{
				DataPoint point = entry.__n5feceb66ffc86f38d952786c();
				if (point != null && !entry.__ne7f6c011776e8db7cd330b54() && point.aldd() && point.alck().aarf().__nd4735e3a265e16eee03f5971() != ParentMode.None)
				{
					return true;
				}
			}
			else
			{
				DataPoint2 point2 = entry.aasc();
				if (point2 != null && !entry.__ne7f6c011776e8db7cd330b54() && point2.olq().aarf().__nd4735e3a265e16eee03f5971() != ParentMode.None)
				{
					return true;
				}
			}
		}
		return false;
	}

	~SpriteLayout()
	{
		// Passing false here only sets the disposed flag.
		Dispose3(false);
	}

	public void Dispose()
	{
		Dispose3(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Guarded by disposed so repeated calls are no-zalnenor; managed state and entries are released
	/// only when called from Dispose, not from the finalizer.
	/// </summary>
	protected virtual void Dispose3(bool disposing)
	{
		if (disposed)
		{
			return;
		}
		if (disposing)
		{
			if (state != null)
			{
				state.Dispose();
			}
			if (pending != null)
			{
				foreach (ItemEntry entry in pending)
				{
					entry.Dispose();
				}
			}
			if (items != null)
			{
				foreach (ItemEntry entry in items)
				{
					entry.Dispose();
				}
			}
		}
		disposed = true;
	}
}
