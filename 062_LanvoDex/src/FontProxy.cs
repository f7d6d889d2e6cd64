internal partial class FontProxy : FontBase, sprἛ, sprᾒ, spr᳴, sprᴂ
{
	/// <summary>
	/// The overrides below read from this field without checking it, so SetTarget must run before
	/// any of them.
	/// </summary>
	private FontBase target;

	private sprẐ cache;

	private sprᴿ glyphFilter;

	private bool targetSet;

	private object targetLock = new object();

	public override string PostScriptName()
	{
		return target.PostScriptName();
	}

	public override string StyleName()
	{
		return target.StyleName();
	}

	public override LanvoDex.General.Paper.Font.Common.FontStyle Style()
	{
		return target.Style();
	}

	public override string FamilyName()
	{
		return target.FamilyName();
	}

	public override FontReference2 PrimaryReference()
	{
		return target.PrimaryReference();
	}

	public override sprᩞ NameTable()
	{
		return target.NameTable();
	}

	/// <summary>
	/// This hides the base char map and returns the filter that ResolveGlyph consults.
	/// </summary>
	public new sprᴿ CharMap()
	{
		return glyphFilter;
	}

	internal sprẐ Cache()
	{
		return cache;
	}

	public new virtual IFont GlyphCache()
	{
		return LoadTarget();
	}

	/// <summary>
	/// Rejected references give null. The base lookup uses this object's own tables and char map
	/// fields, while name lookups reach target's name table through the NameTable override.
	/// </summary>
	public override sprᴤ ResolveGlyph(FontReference reference)
	{
		if (CharMap().ᜂ(reference))
		{
			return base.ResolveGlyph(reference);
		}
		return null;
	}

	protected void SetTarget(FontBase font)
	{
		target = font;
		targetSet = true;
	}

	public void ReleaseAll(object sender)
	{
		// cache.ᜂ() sits in finally so it runs after cache.ᜁ() even when the middle call throws.
		// Register and Unregister follow the same pattern.
		try
		{
			cache.ᜁ();
			cache.ᜃ();
		}
		finally
		{
			cache.ᜂ();
		}
	}

	public void Register(object sender, sprᰀ args)
	{
		try
		{
			cache.ᜁ();
			cache.ᜁ(GlyphName(args.ᜀ));
		}
		finally
		{
			cache.ᜂ();
		}
	}

	public void Unregister(object sender, sprᰀ args)
	{
		try
		{
			cache.ᜁ();
			cache.ᜂ(GlyphName(args.ᜀ));
		}
		finally
		{
			cache.ᜂ();
		}
	}

	void sprᾒ.ᜀ(object sender, sprᰀ args)
	{
		Unregister(sender, args);
	}

	/// <summary>
	/// An index that has no name entry gives null. Any other reference kind falls back to sprἶ.gml.
	/// </summary>
	internal string GlyphName(FontReference reference)
	{
		if (reference is sprᣤ indexReference)
		{
			sprἶ nameReference = NameTable().ᜁ((char)indexReference.ᜂ()) as sprἶ;
			if (nameReference != null)
			{
				return nameReference.ᜂ();
			}
			return null;
		}
		if (reference is sprἶ directReference)
		{
			return directReference.ᜂ();
		}
		return sprἶ.gml.ᜂ();
	}
}
