/*
 * Exposes an XMP schema that reports its type as PDFSchema and offers string properties through
 * the base class. Each getter looks up a property object by a decoded name and returns its text.
 * Each setter rejects null, then stores the value on the object it looks up.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;
using System;

internal class spr᫁ : XmpSchema
{
	public override XmpSchemaType ᜃ()
	{
		return XmpSchemaType.PDFSchema;
	}

	protected override string ᜂ()
	{
		return PdfNamedAction.b("'\u03a9\u03de\u03e6\u03d0\u03e3௿̽", 14);
	}

	protected override string ᜁ()
	{
		return PdfNamedAction.b("\u07dc߾\u07eb\u07d5\u07e8", 11);
	}

	public string ᜄ()
	{
		jf jF = ᜆ(PdfNamedAction.b("\u07e5ߥ߈߂", 2));
		return jF.ᜆ();
	}

	/// <summary>
	/// Null is rejected before any lookup, so a failed call leaves the metadata untouched.
	/// </summary>
	public void ᜂ(string A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\u07dc߈߂~\u07e6~߄߀߂", 2));
		}
		jf jF = ᜆ(PdfNamedAction.b("\u07e5ߥ߈߂", 2));
		jF.ᜀ(A_0);
	}

	public string ᜀ()
	{
		jf jF = ᜆ(PdfNamedAction.b("\u13fe\u13e7\u13e3\u13fd-\u13f9\u13e8\u13e6\u13e8", 13));
		return jF.ᜆ();
	}

	public void ᜀ(string A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\u13e6\u13f9\u13e2~\u13e6~߄߀߂", 15));
		}
		jf jF = ᜆ(PdfNamedAction.b("\u13e6\u13f9\u13e2~\u13e6~߄߀߂", 15));
		jF.ᜀ(A_0);
	}

	public string ᜅ()
	{
		jf jF = ᜆ(PdfNamedAction.b("\u07e7߈߄߉߇\u07f1ߞ߀ߺ߀߉߂", 9));
		return jF.ᜆ();
	}

	public void ᜁ(string A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\u07e7߈߄߉߇\u07f1", 8));
		}
		jf jF = ᜆ(PdfNamedAction.b("\u07e7߈߄߉߇\u07f1ߞ߀ߺ߀߉߂", 8));
		jF.ᜀ(A_0);
	}

	/// <summary>
	/// The metadata object goes straight to the base constructor, and this class keeps no fields of
	/// its own.
	/// </summary>
	protected internal spr᫁(XmpMetadata A_0)
		: base(A_0)
	{
	}
}
