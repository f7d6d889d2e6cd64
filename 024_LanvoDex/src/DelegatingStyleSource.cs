internal partial class DelegatingStyleSource : StyleSourceBase, sprᵯ, sprᮩ, IPageStyle, IStyleContext
{
	public override string FamilyName()
	{
		return luu.FamilyName();
	}

	public override string FaceName()
	{
		return luu.FaceName();
	}

	public override LanvoDex.General.Paper.Font.Common.FontStyle Style()
	{
		return luu.Style();
	}

	public override string DisplayName()
	{
		return luu.DisplayName();
	}

	public override StyleSet Styles()
	{
		return luu.Styles();
	}

	public override sprᵱ Metrics()
	{
		return luu.Metrics();
	}

	public StyleHost Host()
	{
		return luv;
	}

	StyleHost sprᵯ.ᜀ()
	{
		return Host();
	}

	internal sprẍ Scope()
	{
		return luw;
	}

	public virtual sprῬ Layout()
	{
		return ᜆ();
	}

	sprῬ sprᵯ.ᜁ()
	{
		return Layout();
	}

	/// <summary>
	/// A key is looked up only when the host accepts it; otherwise the result is null without
	/// consulting the base.
	/// </summary>
	public override sprḖ Lookup(StyleKey A_0)
	{
		if (Host().ᜂ(A_0))
		{
			return base.Lookup(A_0);
		}
		return null;
	}

	/// <summary>
	/// Replaces the underlying source that all font and style queries forward to, and records that
	/// one has been attached.
	/// </summary>
	protected void SetSource(StyleSourceBase A_0)
	{
		luu = A_0;
		luy = true;
	}

	public void Refresh(object A_0)
	{
		// The closing call runs in finally, so the scope is ended even if the middle step throws.
		try
		{
			luw.ᜁ();
			luw.ᜃ();
		}
		finally
		{
			luw.ᜂ();
		}
	}

	public void Apply(object A_0, spr᷇ A_1)
	{
		try
		{
			luw.ᜁ();
			luw.ᜁ(ResolveName(A_1.ᜀ));
		}
		finally
		{
			luw.ᜂ();
		}
	}

	public void ApplyWithReset(object A_0, spr᷇ A_1)
	{
		try
		{
			luw.ᜁ();
			luw.ᜂ(ResolveName(A_1.ᜀ));
		}
		finally
		{
			luw.ᜂ();
		}
	}

	void sprᮩ.ᜀ(object A_0, spr᷇ A_1)
	{
		ApplyWithReset(A_0, A_1);
	}

	/// <summary>
	/// Order matters: an entry is mapped through its character code first, then a named key, else
	/// the default name.
	/// </summary>
	internal string ResolveName(StyleKey A_0)
	{
		StyleEntry entry = A_0 as StyleEntry;
		if (StyleEntry.ᜀ(entry, null))
		{
			spr᯳ mapped = Metrics().ᜁ((char)entry.ᜂ()) as spr᯳;
			if (StyleKey.ᜀ(mapped, null))
			{
				return mapped.ᜂ();
			}
			return null;
		}
		spr᯳ named = A_0 as spr᯳;
		if (StyleKey.ᜀ(named, null))
		{
			return named.ᜂ();
		}
		return spr᯳.gfq.ᜂ();
	}
}
