/*
 * Wraps a base FontBase and forwards its name, style and character-map queries to it. GetGlyph
 * hands back a glyph only when the Settings resource contains the key. Glyph add and remove events
 * update a locked set of glyph names, and keys are turned into names through the forwarded
 * character map.
 */
using System;
using LanvoDex.General.Paper.Font.Common;

internal partial class CachedFont : FontBase, IFontHolder, IFontWriter, IGlyphSource, IFontCache
{
	/// <summary>
	/// Target of every forwarded property; it stays null until SetBase runs, and the forwarding
	/// getters throw NullReferenceException before that.
	/// </summary>
	private FontBase baseFont;
	private FontResource settings;
	private GlyphUsageSet usage;
	private bool hasBase;

	public override string FamilyName
	{
		get { return baseFont.FamilyName; }
	}

	public override string FullName
	{
		get { return baseFont.FullName; }
	}

	public override FontStyle Style
	{
		get { return baseFont.Style; }
	}

	public override string Name
	{
		get { return baseFont.Name; }
	}

	public override FontName PrimaryName
	{
		get { return baseFont.PrimaryName; }
	}

	public override ICharacterMap CMap
	{
		get { return baseFont.CMap; }
	}

	public FontResource Settings
	{
		get { return settings; }
	}

	internal GlyphUsageSet Usage
	{
		get { return usage; }
	}

	public virtual IFont BaseFont
	{
		get { return ResolveBaseFont(); }
	}

	/// <summary>
	/// A key not in Settings yields null. Otherwise the inherited FontBase lookup runs on this
	/// object's own tables, not on baseFont.
	/// </summary>
	public override GlyphInfo GetGlyph(GlyphKey key)
	{
		if (Settings.Contains(key))
		{
			return base.GetGlyph(key);
		}
		return null;
	}

	protected void SetBase(FontBase font)
	{
		baseFont = font;
		hasBase = true;
	}

	/// <summary>
	/// Empties the whole usage set under the lock; sender is not used.
	/// </summary>
	public void Release(object sender)
	{
		try
		{
			usage.Lock();
			usage.Clear();
		}
		finally
		{
			usage.Unlock();
		}
	}

	/// <summary>
	/// Records the glyph's name. A GlyphId whose mapping is not a GlyphName adds null.
	/// </summary>
	public void Register(object sender, GlyphEventArgs e)
	{
		try
		{
			usage.Lock();
			usage.Add(GetGlyphName(e.Glyph));
		}
		finally
		{
			usage.Unlock();
		}
	}

	public void Unregister(object sender, GlyphEventArgs e)
	{
		try
		{
			usage.Lock();
			usage.Remove(GetGlyphName(e.Glyph));
		}
		finally
		{
			usage.Unlock();
		}
	}

	void IFontWriter.OnGlyphRemoved(object sender, GlyphEventArgs e)
	{
		this.Unregister(sender, e);
	}

	/// <summary>
	/// A GlyphId value is cast to a char and mapped, e.g. 65 is looked up as 'A'. Any key that is
	/// neither GlyphId nor GlyphName falls back to the NotDefined name.
	/// </summary>
	internal string GetGlyphName(GlyphKey key)
	{
		GlyphId glyphId = key as GlyphId;
		if (glyphId != null)
		{
			GlyphName mapped = CMap.MapCharacter((char)glyphId.Value) as GlyphName;
			if (mapped != null)
			{
				return mapped.Name;
			}
			return null;
		}
		GlyphName glyphName = key as GlyphName;
		if (glyphName != null)
		{
			return glyphName.Name;
		}
		return GlyphName.NotDefined.Name;
	}
}
