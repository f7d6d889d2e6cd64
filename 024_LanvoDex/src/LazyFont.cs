/*
 * Forwards names, style, Primary and Dictionary to the FontBase stored in nct by SetTarget.
 * Rendering, tables and Secondary keep using this instance's own base storage. Render proceeds
 * only when Wrapper().ᜂ accepts the glyph. Each Handle method calls ncv.ᜁ() first and ncv.ᜂ() in a
 * finally block, and the add and remove handlers pass the glyph name resolved by GetName.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Font.Common;

internal partial class LazyFont : FontBase, nu, nv, hy, nx
{
	/// <summary>
	/// Each forwarding override reads nct, which SetTarget assigns.
	/// </summary>
	[SpecialName]
	public override string FullName()
	{
		return nct.FullName();
	}

	[SpecialName]
	public override string StyleName()
	{
		return nct.StyleName();
	}

	[SpecialName]
	public override LanvoDex.General.Paper.Font.Common.FontStyle Style()
	{
		
			return nct.Style();
	}

	[SpecialName]
	public override string FontName()
	{
		
			return nct.FontName();
	}

	[SpecialName]
	public override spr៍ Primary()
	{

			return nct.Primary();
	}

	[SpecialName]
	public override sprṋ Dictionary()
	{

			return nct.Dictionary();
	}

	[SpecialName]
	public sprḽ Wrapper()
	{

			return ncu;
	}

	sprḽ nu.ᜀ()
	{
		return this.Wrapper();
	}

	[SpecialName]
	internal sprẉ Locker()
	{

			return ncv;
	}

	[SpecialName]
	public virtual IFontData Lookup()
	{

			return ᜆ();
	}

	IFontData nu.ᜁ()
	{
		return this.Lookup();
	}

	public override TextRenderResult Render(sprᤫ glyph)
	{
		// When the check fails, the result is null, so MeasureString moves on to the next
		// candidate.
		if (Wrapper().ᜂ(glyph))
		{
			return base.Render(glyph);
		}
		return null;
	}

	protected void SetTarget(FontBase font)
	{
		
			nct = font;
			ncx = true;
	}

	public void HandleReset(object sender)
	{
		try
		{
			ncv.ᜁ();
			// ncv.ᜂ() still runs if this call throws.
			ncv.ᜃ();
		}
		finally
		{
			ncv.ᜂ();
		}
	}

	public void HandleAdded(object sender, DrawEventArgs e)
	{
		try
		{
			ncv.ᜁ();
			ncv.ᜁ(GetName(e.ᜀ));
		}
		finally
		{
			ncv.ᜂ();
		}
	}

	public void HandleRemoved(object sender, DrawEventArgs e)
	{
		try
		{
			ncv.ᜁ();
			ncv.ᜂ(GetName(e.ᜀ));
		}
		finally
		{
			ncv.ᜂ();
		}
	}

	/// <summary>
	/// Only the removal handler is exposed through nv here.
	/// </summary>
	void nv.ᜀ(object sender, DrawEventArgs e)
	{
		this.HandleRemoved(sender, e);
	}

	internal string GetName(sprᤫ glyph)
	{
		sprὅ glyphId = glyph as sprὅ;
		if (sprὅ.ᜀ(glyphId, (object)null))
		{
			// The glyph id is cast to char and looked up; an entry that is not a CharacterName
			// gives null.
			CharacterName mappedName = Dictionary().ᜁ((char)glyphId.ᜂ()) as CharacterName;
			if (sprᤫ.ᜀ(mappedName, (object)null))
			{
				return mappedName.ᜂ();
			}
			return null;
		}
		CharacterName characterName = glyph as CharacterName;
		if (sprᤫ.ᜀ(characterName, (object)null))
		{
			return characterName.ᜂ();
		}
		// Other glyph kinds fall back to CharacterName.hdu's name.
		return CharacterName.hdu.ᜂ();
	}
}
