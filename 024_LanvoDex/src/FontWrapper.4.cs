internal partial class FontWrapper : FontBase, hc, sprᨸ, fc, sprᣘ
{
	/// <summary>
	/// These getters forward to the inner font, so SetInnerFont must run before any of them is
	/// called, or kvn is null. The base setters are not overridden, so they write fields these
	/// getters do not read.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override string GetFamilyName()
	{
		return kvn.GetFamilyName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetDisplayName()
	{
		return kvn.GetDisplayName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.General.Paper.Font.Common.FontStyle GetStyle()
	{
		return kvn.GetStyle();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetBaseName()
	{
		return kvn.GetBaseName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override FontName GetPrimaryFontName()
	{
		return kvn.GetPrimaryFontName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override FontHandle GetHandle()
	{
		// Forwarding the handle makes the inherited name lookups, MeasureString and GetCharName
		// use the inner font's tables.
		return kvn.GetHandle();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprᢙ GetCharFilter()
	{
		return kvo;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal spr᱃ GetChangeTracker()
	{
		return kvp;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual IFontProgram GetInnerFont()
	{
		return ResolveInnerFont();
	}

	/// <summary>
	/// Throws InvalidOperationException until SetInnerFont has set kvr. The flag is checked again
	/// under lock kvq.
	/// </summary>
	private IFontProgram ResolveInnerFont()
	{
		if (!kvr)
		{
			lock (kvq)
			{
				if (!kvr)
				{
					throw new System.InvalidOperationException();
				}
			}
		}
		return kvn;
	}

	public override sprᯱ GetGlyph(CharCode charCode)
	{
		// A rejected code gives null, so MeasureString moves on to that character's next candidate
		// name.
		if (!GetCharFilter().ᜂ(charCode))
		{
			return null;
		}
		return base.GetGlyph(charCode);
	}

	protected void SetInnerFont(FontBase innerFont)
	{
		kvn = innerFont;
		// The flag is set after the field, so within one thread a true flag means kvn is already
		// assigned.
		kvr = true;
	}

	public void OnCleared(object sender)
	{
		// Each handler opens the tracker with ᜁ() and closes it with ᜂ() in finally, so the close
		// runs even if the middle call throws.
		try
		{
			kvp.ᜁ();
			kvp.ᜃ();
		}
		finally
		{
			kvp.ᜂ();
		}
	}

	public void OnCharAdded(object sender, oe args)
	{
		try
		{
			kvp.ᜁ();
			kvp.ᜁ(GetCharName(args.ᜀ));
		}
		finally
		{
			kvp.ᜂ();
		}
	}

	public void OnCharRemoved(object sender, oe args)
	{
		try
		{
			kvp.ᜁ();
			kvp.ᜂ(GetCharName(args.ᜀ));
		}
		finally
		{
			kvp.ᜂ();
		}
	}

	/// <summary>
	/// The sprᨸ callback routes to OnCharRemoved.
	/// </summary>
	void sprᨸ.ᜀ(object sender, oe args)
	{
		this.OnCharRemoved(sender, args);
	}

	/// <summary>
	/// A numeric code maps through the handle and gives null unless the result is a CharCodeName. A
	/// CharCodeName gives its own name. Any other type, and null, gives CharCodeName.foj's name.
	/// </summary>
	internal string GetCharName(CharCode charCode)
	{
		spr᷌ glyphCode = charCode as spr᷌;
		if (glyphCode != null)
		{
			CharCodeName mappedName = GetHandle().ᜁ((char)glyphCode.ᜂ()) as CharCodeName;
			if (mappedName != null)
			{
				return mappedName.ᜂ();
			}
			return null;
		}
		CharCodeName charName = charCode as CharCodeName;
		if (charName != null)
		{
			return charName.ᜂ();
		}
		return CharCodeName.foj.ᜂ();
	}
}
