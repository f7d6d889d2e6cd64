/*
 * Holds layout values for a page. Margins, size and resolution are computed from the holder on
 * first read; an EmptyDocumentContext holder gives defaults instead. Margins and Resolution share
 * syncRoot for double-checked initialization, and Size uses its own lock. Volatile fields let the
 * unlocked first read see a finished object. Setters skip the locks and simply replace the cached
 * value. Evaluate prefers the base value and falls back to the holder's parse result.
 */
using System.Threading;

internal class PageLayoutInfo : LayoutInfoBase
{
	/// <summary>
	/// double.MinValue marks "not computed", and the first Width read fills it from the kmn value.
	/// </summary>
	private double width;

	private double height;

	private readonly object syncRoot;

	private readonly object sizeSyncRoot;

	private volatile PageMargins margins;

	private volatile PageSize size;

	private volatile uint resolution;

	private readonly FontProgramHolder holder;

	public string Title { get; set; }

	public string Author { get; set; }

	public string Subject { get; set; }

	public double Top { get; set; }

	public double Left { get; set; }

	public double Right { get; set; }

	public double Bottom { get; set; }

	public double LineSpacing { get; set; }

	public override double Width
	{
		get
		{
			if (this.width == -1.7976931348623158E+308)
			{
				this.width = __n6b86b273ff34fce19d6b804e().kmn;
			}
			return this.width;
		}
	}

	public override double Height
	{
		get
		{
			if (this.height == -1.7976931348623158E+308)
			{
				this.height = __n6b86b273ff34fce19d6b804e().kml;
			}
			return this.height;
		}
	}

	public double Zoom { get; set; }

	public double Rotation { get; set; }

	public PageLayoutInfo(FontProgramHolder holder)
	{
		syncRoot = new object();
		sizeSyncRoot = new object();
		width = double.MinValue;
		height = double.MinValue;
		this.holder = holder;
	}

	public override PageMargins Margins
	{
		get
		{
			PageMargins result = margins;
			if (result == null)
			{
				object obj = syncRoot;
				Monitor.Enter(obj);
				try
				{
					result = margins;
					if (result == null)
					{
						// The four margin values come from the first four entries of pkq(), in
						// order.
						result = (margins = ((holder is EmptyDocumentContext) ? new PageMargins() : new PageMargins(holder.__n19581e27de7ced00ff1ce50b().adfd().pkq()[0], holder.__n19581e27de7ced00ff1ce50b().adfd().pkq()[1], holder.__n19581e27de7ced00ff1ce50b().adfd().pkq()[2], holder.__n19581e27de7ced00ff1ce50b().adfd().pkq()[3])));
					}
				}
				finally
				{
					Monitor.Exit(obj);
				}
			}
			return result;
		}
		set
		{
			margins = value;
		}
	}

	public override PageSize Size
	{
		get
		{
			PageSize result = size;
			if (result == null)
			{
				object obj = sizeSyncRoot;
				Monitor.Enter(obj);
				try
				{
					result = size;
					if (result == null)
					{
						result = (size = ((holder is EmptyDocumentContext) ? new PageSize() : new PageSize(holder.__n19581e27de7ced00ff1ce50b().adfc().aiik())));
					}
				}
				finally
				{
					Monitor.Exit(obj);
				}
			}
			return result;
		}
		set
		{
			size = value;
		}
	}

	public override uint Resolution
	{
		get
		{
			if (resolution == 0)
			{
				object obj = syncRoot;
				Monitor.Enter(obj);
				try
				{
					if (resolution == 0)
					{
						// The reciprocal of the first size entry is truncated to uint; for
						// example, 0.001 gives 1000. A result of 0, as from an entry above 1,
						// leaves the field unset, so the computation runs again on the next read.
						resolution = ((!(holder is EmptyDocumentContext)) ? ((uint)(1.0 / holder.__n19581e27de7ced00ff1ce50b().adfc().aiik()[0])) : 1000u);
					}
				}
				finally
				{
					Monitor.Exit(obj);
				}
			}
			return resolution;
		}
		set
		{
			resolution = value;
		}
	}

	public override int GetKeyHash(ObjectFlag key)
	{
		// When plr accepts the key cast to ObjectFlags, the hash comes from its sdp() value rather
		// than from the key itself.
		if (ObjectFlag.plr(key as ObjectFlags, null))
		{
			return ((ObjectFlags)key).sdp().GetHashCode();
		}
		return key.GetHashCode();
	}

	public override double Evaluate(ObjectFlag key)
	{
		double num = base.__n5feceb66ffc86f38d952786c(key);
		// A zero base value counts as missing. A nonzero value, or an empty context, is returned
		// directly.
		if (num != 0.0 || holder is EmptyDocumentContext)
		{
			return num;
		}
		ParseResult result = holder.__n5feceb66ffc86f38d952786c(key);
		if (result == null)
		{
			// With no parse result from the holder, the zero base value is returned.
			return num;
		}
		return result.sen();
	}
}
