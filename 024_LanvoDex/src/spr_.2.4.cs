/*
 * Dublin Core XMP schema wrapper: ᜋ reports XmpSchemaType.DublinCoreSchema, and each accessor
 * names its property with PdfNamedAction.b and an integer key. It then calls base ᜀ with Bag or
 * Seq, calls ᜄ, or calls ᜅ and reads with ᜆ or writes with ᜀ. Setters throw ArgumentNullException
 * on null before writing, and CreateEntity writes one property after base setup.
 */
using LanvoDex.Actions;
using LanvoDex.Xmp;
using System;
using System.Runtime.CompilerServices;

internal class spr᪱ : XmpSchema
{

	[SpecialName]
	public override XmpSchemaType ᜋ()
	{
		return XmpSchemaType.DublinCoreSchema;
	}

	[SpecialName]
	protected override string ᜏ()
	{
		int num = 14;
		return PdfNamedAction.b("\0", num);
	}

	[SpecialName]
	protected override string ᜃ()
	{
		int num = 6;
		return PdfNamedAction.b("\0", num);
	}

	[SpecialName]
	public spr⃜ ᜉ()
	{
		return this.ᜀ(PdfNamedAction.b("\0", 3), XmpArrayType.Bag);
	}

	[SpecialName]
	public string ᜁ()
	{
		return this.ᜅ(PdfNamedAction.b("\0", 9)).ᜆ();
	}

	[SpecialName]
	public void ᜀ(string value)
	{
		// Null is rejected before ᜅ is called, so nothing is written for it.
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\0", 10));
		}
		this.ᜅ(PdfNamedAction.b("\0", 10)).ᜀ(value);
	}

	[SpecialName]
	public spr⃜ ᜍ()
	{
		// The array type comes from the existing XML: if XmlData.InnerXml already contains the key
		// string, the property is opened as a Bag; otherwise, including when it is absent, it is
		// opened as a Seq.
		if (this.XmlData.InnerXml.Contains(PdfNamedAction.b("\0", 5)))
		{
			return this.ᜀ(PdfNamedAction.b("\0", 5), XmpArrayType.Bag);
		}
		return this.ᜀ(PdfNamedAction.b("\0", 5), XmpArrayType.Seq);
	}

	[SpecialName]
	public spr⃜ ᜊ()
	{
		// Uses key 17, as ᜄ() does, but asks for a Seq rather than a Bag.
		return this.ᜀ(PdfNamedAction.b("\0", 17), XmpArrayType.Seq);
	}

	[SpecialName]
	public sprᜫ ᜎ()
	{
		return this.ᜄ(PdfNamedAction.b("\0", 2));
	}

	[SpecialName]
	public string ᜌ()
	{
		return this.ᜅ(PdfNamedAction.b("\0", 3)).ᜆ();
	}

	[SpecialName]
	public void ᜁ(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\0", 0));
		}
		this.ᜅ(PdfNamedAction.b("\0", 0)).ᜀ(value);
	}

	[SpecialName]
	public spr⃜ ᜇ()
	{
		return this.ᜀ(PdfNamedAction.b("\0", 4), XmpArrayType.Bag);
	}

	[SpecialName]
	public spr⃜ ᜐ()
	{
		return this.ᜀ(PdfNamedAction.b("\0", 18), XmpArrayType.Bag);
	}

	[SpecialName]
	public sprᜫ ᜆ()
	{
		return this.ᜄ(PdfNamedAction.b("\0", 17));
	}

	[SpecialName]
	public string ᜈ()
	{
		return this.ᜅ(PdfNamedAction.b("\0", 19)).ᜆ();
	}

	[SpecialName]
	public void ᜂ(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\0", 3));
		}
		this.ᜅ(PdfNamedAction.b("\0", 3)).ᜀ(value);
	}

	[SpecialName]
	public spr⃜ ᜀ()
	{
		return this.ᜀ(PdfNamedAction.b("\0", 11), XmpArrayType.Bag);
	}

	[SpecialName]
	public sprᜫ ᜂ()
	{
		return this.ᜄ(PdfNamedAction.b("\0", 14));
	}

	[SpecialName]
	public spr⃜ ᜄ()
	{
		return this.ᜀ(PdfNamedAction.b("\0", 17), XmpArrayType.Bag);
	}

	protected internal spr᪱(XmpMetadata A_0) : base(A_0)
	{
	}

	protected override void CreateEntity()
	{
		int num = 10;
		// Base setup runs first; then the property for key 10 gets the string from that same key
		// as its value.
		base.CreateEntity();
		this.ᜅ(PdfNamedAction.b("\0", num)).ᜀ(PdfNamedAction.b("\0", num));
	}
}
