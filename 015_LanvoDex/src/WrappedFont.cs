/*
 * Font that takes its names, style, metrics and encoding from a wrapped font and keeps a cache of
 * glyph names in step with its descriptor list. The constructor registers this object on the
 * descriptor's added, removed and cache observer lists. Its handlers then add, remove or clear
 * names in the cache, each inside a BeginUpdate/EndUpdate pair. DescribeKey turns a descriptor key
 * into the name that is stored.
 */
using System;
using LanvoDex.General.Paper.Font.Common;

internal partial class WrappedFont : FontFile2, IExtendedFontDefinition, IChangeListener, IFontCache, ICacheable
{
	private FontFile2 baseFont;

	private ObservableItemList descriptor;

	private DelimiterList cache;

	private bool isResolved;

	private object syncRoot = new object();

	/// <summary>
	/// The base constructor gets the wrapped font's outline, so baseFont must not be null.
	/// </summary>
	internal WrappedFont(FontFile2 baseFont) : base(baseFont.Outline())
	{
		this.SetBaseFont(baseFont);
		this.descriptor = new ObservableItemList();
		this.descriptor.AddedObservers.AddListener(this);
		this.descriptor.RemovedObservers.Subscribe(this);
		this.descriptor.CacheObservers.AddObserver(this);
		this.cache = new DelimiterList();
		this.cache.EndUpdate();
	}

	public override string FontName()
	{
		return this.baseFont.BaseName();
	}

	public override string Family()
	{
		return this.baseFont.FamilyName();
	}

	public override FontStyle Style2()
	{
		return this.baseFont.Style();
	}

	public override string Description()
	{
		return this.baseFont.PostScriptName();
	}

	public override LanguageMap Metrics()
	{
		return this.baseFont.Widths();
	}

	public override ICharReader Encoding()
	{
		return this.baseFont.Resource();
	}

	public ObservableItemList Descriptor()
	{
		return this.descriptor;
	}

	internal DelimiterList Cache()
	{
		return this.cache;
	}

	public virtual IFontDefinition Definition()
	{
		return this.GetBaseFont();
	}

	public override Document3 ResolveFont(ValueEquatable key)
	{
		// Only keys present in the descriptor reach the base lookup; any other key gives null.
		if (!this.Descriptor().Contains(key))
		{
			return null;
		}
		return base.LookupFont(key);
	}

	protected void SetBaseFont(FontFile2 font)
	{
		this.baseFont = font;
		this.isResolved = true;
	}

	public void OnCleared(object sender)
	{
		try
		{
			this.cache.BeginUpdate();
			this.cache.Clear();
		}
		finally
		{
			// finally runs EndUpdate even when Clear throws, so each BeginUpdate is balanced.
			this.cache.EndUpdate();
		}
	}

	public void OnItemRemoved(object sender, ItemEventArgs e)
	{
		try
		{
			this.cache.BeginUpdate();
			// The removed item's name is worked out the same way it was when the item was added.
			this.cache.Remove(this.DescribeKey(e.Item));
		}
		finally
		{
			this.cache.EndUpdate();
		}
	}

	public void LogEntry(object sender, ItemEventArgs e)
	{
		try
		{
			this.cache.BeginUpdate();
			this.cache.Add(this.DescribeKey(e.Item));
		}
		finally
		{
			this.cache.EndUpdate();
		}
	}

	internal string DescribeKey(ValueEquatable key)
	{
		GlyphCode glyphCode = key as GlyphCode;
		// A glyph code is mapped through Resource() to its glyph. A code that gives no glyph
		// reference yields null, and that null is passed on to the cache.
		if (GlyphCode.NotEquals(glyphCode, null))
		{
			GlyphReference reference = this.Resource().GetGlyph((char)glyphCode.Value()) as GlyphReference;
			if (ValueEquatable.IsNotEqualTo((ValueEquatable)reference, null))
			{
				return reference.Name();
			}
			return null;
		}
		GlyphReference glyphReference = key as GlyphReference;
		if (ValueEquatable.IsNotEqualTo((ValueEquatable)glyphReference, null))
		{
			return glyphReference.Name();
		}
		// A key that is neither a glyph code nor a glyph reference falls back to the default
		// glyph's name.
		return GlyphReference.Default.Name();
	}
}
