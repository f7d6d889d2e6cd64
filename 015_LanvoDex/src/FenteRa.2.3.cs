using System;
using System.Collections;
using System.Collections.Specialized;

/// <summary>
/// CacheItem fills its view bounds, layout info and cache timeout lazily from the request context's
/// page on first use. When the context is a WebContext, it uses fixed defaults instead, and the
/// setters replace any of these values directly.
/// </summary>
internal class CacheItem : CacheItemBase
{
	private RequestContext context;

	private uint cacheTimeout;

	private GlyphBounds viewBounds;

	private LayoutInfo layoutInfo;

	private string title;

	private string path;

	private string label;

	private double width;

	private double height;

	private double minX;

	private double minY;

	private double maxX;

	private double scale;

	private double offset;

	private object boundsLock = new object();
	private object layoutLock = new object();
	/// <summary>
	/// double.MinValue marks a width not yet computed. GetCachedWidth fills it from the view bounds
	/// on first call, and cachedHeight works the same way.
	/// </summary>
	internal double cachedWidth = double.MinValue;
	internal double cachedHeight = double.MinValue;

	public CacheItem(RequestContext A_0)
	{
		context = A_0;
	}

	public new string GetTitle()
	{
		return title;
	}

	public new void SetTitle(string A_0)
	{
		title = A_0;
	}

	public new string GetPath()
	{
		return path;
	}

	public new void SetPath(string A_0)
	{
		path = A_0;
	}

	public new string GetLabel()
	{
		return label;
	}

	public new void SetLabel(string A_0)
	{
		label = A_0;
	}

	public new double GetWidth()
	{
		return width;
	}

	public new void SetWidth(double A_0)
	{
		width = A_0;
	}

	public new double GetHeight()
	{
		return height;
	}

	public new void SetHeight(double A_0)
	{
		height = A_0;
	}

	public new double GetMinX()
	{
		return minX;
	}

	public new void SetMinX(double A_0)
	{
		minX = A_0;
	}

	public new double GetMinY()
	{
		return minY;
	}

	public new void SetMinY(double A_0)
	{
		minY = A_0;
	}

	public new double GetMaxX()
	{
		return maxX;
	}

	public new void SetMaxX(double A_0)
	{
		maxX = A_0;
	}

	public override double GetCachedWidth()
	{
		// The width is copied once, so a later SetViewBounds does not change the value returned
		// here.
		if (cachedWidth == double.MinValue)
		{
			cachedWidth = GetViewBounds().Width;
		}
		return cachedWidth;
	}

	public override double GetCachedHeight()
	{
		if (cachedHeight == double.MinValue)
		{
			cachedHeight = GetViewBounds().Height;
		}
		return cachedHeight;
	}

	public double GetScale()
	{
		return scale;
	}

	public void SetScale(double A_0)
	{
		scale = A_0;
	}

	public double GetOffset()
	{
		return offset;
	}

	public void SetOffset(double A_0)
	{
		offset = A_0;
	}

	public override GlyphBounds GetViewBounds()
	{
		// The outer check skips the lock once bounds exist. The inner check stops a second waiting
		// thread from building the bounds again.
		if (viewBounds == null)
		{
			lock (boundsLock)
			{
				if (viewBounds == null)
				{
					if (this.context is WebContext)
					{
						viewBounds = new GlyphBounds();
					}
					else
					{
						// The four media box values are passed in index order 0 to 3 as the four
						// constructor arguments.
						this.viewBounds = new GlyphBounds(this.context.GetPage().GetMediaBox().GetValues()[0], this.context.GetPage().GetMediaBox().GetValues()[1], this.context.GetPage().GetMediaBox().GetValues()[2], this.context.GetPage().GetMediaBox().GetValues()[3]);
					}
				}
			}
		}
		return viewBounds;
	}

	public override void SetViewBounds(GlyphBounds A_0)
	{
		viewBounds = A_0;
	}

	public override LayoutInfo GetLayoutInfo()
	{
		if (layoutInfo == null)
		{
			lock (layoutLock)
			{
				if (layoutInfo == null)
				{
					if (this.context is WebContext)
					{
						layoutInfo = new LayoutInfo();
					}
					else
					{
						// Non-web contexts take their layout from the page transform values, under
						// a separate lock from the bounds.
						layoutInfo = new LayoutInfo(this.context.GetPage().GetTransform().GetValues());
					}
				}
			}
		}
		return layoutInfo;
	}

	public override void SetLayoutInfo(LayoutInfo A_0)
	{
		layoutInfo = A_0;
	}

	public override uint GetCacheTimeout()
	{
		// Zero means not yet computed, and this check shares boundsLock with GetViewBounds.
		if (cacheTimeout == 0)
		{
			lock (boundsLock)
			{
				if (cacheTimeout == 0)
				{
					if (this.context is WebContext)
					{
						cacheTimeout = 1000u;
					}
					else
					{
						// The cast truncates. For example, a first transform value of 0.25 gives
						// 1/0.25 = 4, while 2 gives 0.5, which truncates to 0 and is recomputed on
						// the next call.
						this.cacheTimeout = (uint)(1d / this.context.GetPage().GetTransform().GetValues()[0]);
					}
				}
			}
		}
		return cacheTimeout;
	}

	public override void SetCacheTimeout(uint A_0)
	{
		cacheTimeout = A_0;
	}

	/// <summary>
	/// KeyedItem instances hash by their inner key, so two with equal keys get the same hash. Other
	/// keys use their own hash.
	/// </summary>
	public override int ComputeKeyHash(CacheKey A_0)
	{
		KeyedItem keyedItem = A_0 as KeyedItem;
		if (CacheKey.NotEqual(keyedItem, null))
		{
			return keyedItem.GetKey().GetHashCode();
		}
		return A_0.GetHashCode();
	}

	public override double ResolveExtent(CacheKey A_0)
	{
		double num = base.ResolveExtent(A_0);
		// A base result of 0 counts as unresolved. Non-web contexts then try the matching source's
		// extent and return 0 if none is found.
		if (num == 0.0)
		{
			if (!(this.context is WebContext))
			{
				DocumentSource source = this.context.FindSource(A_0);
				if (source != null)
				{
					return source.GetExtent();
				}
			}
		}
		return num;
	}
}
/// <summary>
/// ObjectRegistry keeps items in insertion order beside a name-to-value index that FlushTo consults
/// when writing.
/// </summary>
internal class ObjectRegistry
{
	internal ArrayList Entries;

	internal Hashtable Index;
	internal ObjectRegistry()
	{
		Entries = new ArrayList();
		// Names match case-insensitively, so "Font" and "font" share one slot.
		Index = CollectionsUtil.CreateCaseInsensitiveHashtable();
	}

	internal void AddEntry(StoredItem A_0)
	{
		try
		{
			Entries.Add(A_0);
		}
		catch
		{
		}
	}

	internal void AddNamed(string A_0, StoredValue A_1)
	{
		try
		{
			// Assigning through the indexer replaces any earlier value stored under the same name.
			Index[A_0] = A_1;
		}
		catch
		{
		}
	}

	internal void FlushTo(ContentWriter A_0)
	{
		// Items are written in AddEntry order. Named values are looked up only here, so AddNamed
		// may follow AddEntry as long as it comes before FlushTo. A name with no entry yields
		// null.
		for (int i = 0; i < Entries.Count; i++)
		{
			StoredItem item = (StoredItem)Entries[i];
			if (item.HasName())
			{
				item.SetValue((StoredValue)Index[item.GetName()]);
			}
			item.WriteTo(A_0);
		}
	}
}
/// <summary>
/// DefaultHandler adds only a parameterless constructor to HandlerBase.
/// </summary>
internal class DefaultHandler : HandlerBase
{
	public DefaultHandler()
	{
	}
}
