internal partial class DeferredFont : sprẾ, we, sprᲔ, sprᣂ, sprᩍ
{
	/// <summary>
	/// This override and the five after it only forward to innerFont, so innerFont has to be
	/// assigned, for example through SetFont, before any of them run.
	/// </summary>
	public override string ᜂ()
	{
		return this.innerFont.ᜂ();
	}

	public override string ᜁ()
	{
		return this.innerFont.ᜁ();
	}

	public override LanvoDex.General.Paper.Font.Common.FontStyle ᜃ()
	{
		return this.innerFont.ᜃ();
	}

	public override string ᜀ()
	{
		return this.innerFont.ᜀ();
	}

	public override ady ᜅ()
	{
		return this.innerFont.ᜅ();
	}

	public override sprợ ᜄ()
	{
		return this.innerFont.ᜄ();
	}

	public atl Filter
	{
		get
		{
			return this.filter;
		}
	}

	internal my Collector
	{
		get
		{
			return this.collector;
		}
	}

	/// <summary>
	/// LoadFont is called on every read; this getter keeps no cached result of its own.
	/// </summary>
	public virtual wd LoadedFont
	{
		get
		{
			return this.LoadFont();
		}
	}

	public override sprᾝ ᜁ(sprṑ glyph)
	{
		// Glyphs that Filter.ᜂ rejects yield null instead of the base lookup.
		if (this.Filter.ᜂ(glyph))
		{
			return base.ᜁ(glyph);
		}
		return null;
	}

	protected void SetFont(sprẾ font)
	{
		this.innerFont = font;
		// isLoaded is set in the same step as innerFont, so the two are always updated together
		// here.
		this.isLoaded = true;
	}

	public void HandleReset(object sender)
	{
		// Each of the three handlers calls collector.ᜁ() first and collector.ᜂ() in finally, so
		// the closing call still runs when the work in between throws.
		try
		{
			this.collector.ᜁ();
			this.collector.ᜃ();
		}
		finally
		{
			this.collector.ᜂ();
		}
	}

	public void HandleAppend(object sender, sprℒ e)
	{
		try
		{
			this.collector.ᜁ();
			this.collector.ᜁ(this.GetText(e.ᜀ));
		}
		finally
		{
			this.collector.ᜂ();
		}
	}

	public void HandleInsert(object sender, sprℒ e)
	{
		try
		{
			this.collector.ᜁ();
			this.collector.ᜂ(this.GetText(e.ᜀ));
		}
		finally
		{
			this.collector.ᜂ();
		}
	}

	/// <summary>
	/// The explicit interface member is routed to HandleInsert, so both entry points behave the
	/// same.
	/// </summary>
	void sprᲔ.ᜀ(object sender, sprℒ e)
	{
		this.HandleInsert(sender, e);
	}

	internal string GetText(sprṑ glyph)
	{
		// An aoy glyph is looked up by its code as a char and gives null when that lookup is not a
		// spr᳭. A spr᳭ glyph gives its own text. A null glyph or any other type falls through to
		// spr᳭.kwj.
		aoy code = (object)glyph as aoy;
		if (code != null)
		{
			spr᳭ mapped = (object)this.ᜄ().ᜁ((char)code.ᜂ()) as spr᳭;
			if (mapped != null)
			{
				return mapped.ᜂ();
			}
			return null;
		}
		spr᳭ direct = (object)glyph as spr᳭;
		if (direct == null)
		{
			return spr᳭.kwj.ᜂ();
		}
		return direct.ᜂ();
	}
}
