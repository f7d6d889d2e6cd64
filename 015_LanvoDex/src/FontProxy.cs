/*
 * Wraps another DataSource, passing name, style, width and encoding queries to it, and keeps a
 * pending queue of glyph names in step with an observable descriptor list. The proxy registers
 * itself as the add, remove and clear handler on that list. Each change to the list is mirrored
 * into the queue, after the item is turned into a glyph name. The queue stays locked between
 * updates, and each handler unlocks it only around its own change. Glyph lookups return a result
 * only for items the descriptor contains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
 


internal partial class FontProxy : DataSource, IExtendedFontDefinition, IItemAddedListener, IItemRemovedObserver, IClearWatcher
{
	private bool initialized;

	private object syncRoot;

	private DataSource inner;

	private ObservableItemList descriptor;

	private DelimiterList pendingQueue;

	internal FontProxy(DataSource source)
		: base(source.Outline())
	{
		syncRoot = new object();
		SetInner(source);
		descriptor = new ObservableItemList();
		descriptor.Listeners.Add(this);
		descriptor.Observers.AddObserver(this);
		descriptor.Watchers.Add(this);
		pendingQueue = new DelimiterList();
		// The queue starts locked, and the handlers below unlock it only around each of their
		// changes.
		pendingQueue.Lock();
	}

	public override string GetBaseName()
	{
		return inner.BaseName();
	}

	public override string GetStyleName()
	{
		return inner.FamilyName();
	}

	public override LanvoDex.General.Paper.Font.Common.FontStyle GetStyle()
	{
		return inner.Style();
	}

	public override string GetInnerName()
	{
		return inner.PostScriptName();
	}

	public override LanguageMap GetFontFile()
	{
		return inner.Widths();
	}

	public override ICharReader GetEncoding()
	{
		return inner.Resource();
	}

	public ObservableItemList Descriptor()
	{
		return descriptor;
	}

	internal DelimiterList GetPendingQueue()
	{
		return pendingQueue;
	}

	public virtual IFontDefinition Definition()
	{
		return EnsureDefinition();
	}

	public override Document3 FindGlyph(ValueEquatable item)
	{
		if (Descriptor().Contains(item))
		{
			return base.ResolveGlyph(item);
		}
		return null;
	}

	protected void SetInner(DataSource source)
	{
		inner = source;
		initialized = true;
	}

	public void ClearItems(object sender)
	{
		try
		{
			pendingQueue.Unlock();
			pendingQueue.Clear();
		}
		finally
		{
			// Finally relocks the queue even if Clear throws, so it is never left unlocked.
			pendingQueue.Lock();
		}
	}

	public void RemoveItem(object sender, ItemEventArgs e)
	{
		try
		{
			pendingQueue.Unlock();
			pendingQueue.Remove(ResolveFontName((ValueEquatable)e.Element));
		}
		finally
		{
			pendingQueue.Lock();
		}
	}

	public void EnqueueItem(object sender, ItemEventArgs e)
	{
		try
		{
			pendingQueue.Unlock();
			pendingQueue.Add(ResolveFontName((ValueEquatable)e.Element));
		}
		finally
		{
			pendingQueue.Lock();
		}
	}

	internal string ResolveFontName(ValueEquatable item)
	{
		GlyphCode code;
		// A GlyphCode is looked up through Resource() by its code cast to char, and a code with no
		// GlyphReference gives null.
		if ((code = item as GlyphCode) != null)
		{
			GlyphReference found = Resource().Lookup((char)code.Code()) as GlyphReference;
			if (ValueEquatable.IsNotEqualTo(found, null))
			{
				return found.GetName();
			}
			return null;
		}
		GlyphReference reference = item as GlyphReference;
		// An item that is neither a GlyphCode nor a non-null GlyphReference falls back to the
		// default reference's name.
		if (!ValueEquatable.IsNotEqualTo(reference, null))
		{
			return GlyphReference.Default.GetName();
		}
		return reference.GetName();
	}

	void IItemAddedListener.Report(object sender, ItemEventArgs e)
	{
		EnqueueItem(sender, e);
	}

	void IItemRemovedObserver.Report(object sender, ItemEventArgs e)
	{
		RemoveItem(sender, e);
	}

	void IClearWatcher.Report(object sender)
	{
		ClearItems(sender);
	}
}
