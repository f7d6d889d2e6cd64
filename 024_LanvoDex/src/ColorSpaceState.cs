/*
 * Wraps a PDF dictionary and reads color-related entries from it by key, each getter returning
 * null or false when its key is absent. ResolveColorSpace turns the color entry into a
 * PDFColorSpace on first use, then caches it. A PdfName2 entry is looked up by name, and any other
 * object is built through a separate factory call.
 */
using LanvoDex.Actions;

internal class ColorSpaceState : PdfDictionary
{
	public const string SeparationAbbrev = "S";

	public const string IndexedAbbrev = "I";

	public const string ColorSpaceAbbrev = "CS";

	public const string BlackAbbrev = "K";

	/// <summary>
	/// Cache filled by ResolveColorSpace; starts null.
	/// </summary>
	private LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace;

	public ColorSpaceState(PdfDictionary dictionary)
		: base(dictionary)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetColorName()
	{
		if (HasKey(PdfNamedAction.b("", 11)))
		{
			return (kjc(PdfNamedAction.b("", 11)) as PdfString).mqn();
		}
		return null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PdfObject2 GetColorObject()
	{
		PdfObject2 result = null;
		if (HasKey(PdfNamedAction.b("", 7)))
		{
			result = kjc(PdfNamedAction.b("", 7));
		}
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsOverprint()
	{
		if (HasKey(PdfNamedAction.b("", 17)))
		{
			return (kjc(PdfNamedAction.b("", 17)) as PdfBoolean).abxd();
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsKnockout()
	{
		if (HasKey(PdfNamedAction.b("", 18)))
		{
			return (kjc(PdfNamedAction.b("", 18)) as PdfBoolean).abxd();
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool HasOverprint()
	{
		// HasOverprint and HasKnockout only forward to IsOverprint and IsKnockout.
		return IsOverprint();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool HasKnockout()
	{
		return IsKnockout();
	}

	public LanvoDex.General.Render.ColorSpace.PDFColorSpace ResolveColorSpace()
	{
		// If resolution yields null, the lookup runs again on the next call, since only a non-null
		// cache skips it.
		if (colorSpace == null && GetColorObject() != null)
		{
			if (GetColorObject() is PdfName2)
			{
				string name = (GetColorObject() as PdfName2).aeem();
				colorSpace = LanvoDex.General.Render.ColorSpace.PDFColorSpace.GetColorSpace(name);
			}
			else
			{
				colorSpace = LanvoDex.General.Render.ColorSpace.PDFColorSpace.gbp(GetColorObject(), (PdfDictionary)null);
			}
		}
		// With no color entry, the null cache passes through the cast and null is returned.
		return (LanvoDex.General.Render.ColorSpace.PDFColorSpace)colorSpace;
	}
}
