/*
 * Wraps a base resource table, passes key lookups through only when the page handler holds the
 * key, and turns change notifications into name updates on the page sink. The naming, style,
 * source and context members read baseTable, which SetBase assigns. Each sink call is wrapped in
 * BeginUpdate and EndUpdate, with EndUpdate in a finally block.
 */
using LanvoDex.General.Paper.Font.Common;

internal partial class DocumentStore : ResourceTable, IPageAccess, IChangeListener, IDisplayable, IStyled
{
	public override string Name()
	{
		return baseTable.Name();
	}

	public override string Description()
	{
		return baseTable.Description();
	}

	public override FontStyle Style()
	{
		return baseTable.Style();
	}

	public override string Label()
	{
		return baseTable.Label();
	}

	public override Owner Source()
	{
		return baseTable.Source();
	}

	public override CharMap Context()
	{
		return baseTable.Context();
	}

	public PageHandler Provider()
	{
		return pageHandler;
	}

	internal PageSink Sink()
	{
		return pageSink;
	}

	public virtual SyncHandle Instance()
	{
		return WaitForBase();
	}

	/// <summary>
	/// Keys the page handler does not contain give null, so the base lookup only sees keys it
	/// holds.
	/// </summary>
	public override DocumentContext Lookup(ItemKey key)
	{
		if (Provider().Contains(key))
		{
			return base.Lookup(key);
		}
		return null;
	}

	protected void SetBase(ResourceTable table)
	{
		baseTable = table;
		isInitialized = true;
	}

	public void Finish(object sender)
	{
		// EndUpdate sits in finally so the update is closed even when Complete throws.
		try
		{
			pageSink.BeginUpdate();
			pageSink.Complete();
		}
		finally
		{
			pageSink.EndUpdate();
		}
	}

	public void Append(object sender, ChangeArgs e)
	{
		try
		{
			pageSink.BeginUpdate();
			pageSink.AddName(ResolveName(e.Key));
		}
		finally
		{
			pageSink.EndUpdate();
		}
	}

	public void Record(object sender, ChangeArgs e)
	{
		try
		{
			pageSink.BeginUpdate();
			pageSink.UpdateName(ResolveName(e.Key));
		}
		finally
		{
			pageSink.EndUpdate();
		}
	}

	/// <summary>
	/// Change events from the interface take the Record path, which updates a name instead of
	/// adding one.
	/// </summary>
	void IChangeListener.OnChanged(object sender, ChangeArgs e)
	{
		this.Record(sender, e);
	}

	/// <summary>
	/// Char keys are mapped through the context's char map and give null when unmapped. CharCode
	/// keys give their own name, and any other key gives the default CharCode name.
	/// </summary>
	internal string ResolveName(ItemKey key)
	{
		CharKey charKey = key as CharKey;
		if (charKey != null)
		{
			CharCode mapped = Context().Find((char)charKey.Code()) as CharCode;
			if (mapped != null)
			{
				return mapped.Name();
			}
			return null;
		}
		CharCode charCode = key as CharCode;
		if (charCode != null)
		{
			return charCode.Name();
		}
		return CharCode.Default.Name();
	}
}
