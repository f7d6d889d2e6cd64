/*
 * Defines an XMP schema whose schema type is the Dublin Core value, and exposes its properties
 * through getters and setters. Every property name, the prefix and the namespace URI come from
 * PdfNamedAction.b with an empty string and a numeric index. Array properties go through ᜀ with a
 * Bag or Seq array type, text properties through ᜅ, read with ᜆ and written with ᜀ, and the rest
 * through ᜄ. CreateEntity runs the base implementation first and then writes one property.
 */
using System;
using LanvoDex.Actions;


internal class ns : LanvoDex.Xmp.XmpSchema
{
	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.Xmp.XmpSchemaType GetSchemaType()
	{
		return LanvoDex.Xmp.XmpSchemaType.DublinCoreSchema;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string GetPrefix()
	{
		return PdfNamedAction.b("", 19);
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string GetNamespaceUri()
	{
		return PdfNamedAction.b("", 3);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public spr᯦ GetContributors()
	{
		spr᯦ a;
		a = ᜀ(PdfNamedAction.b("", 13), LanvoDex.Xmp.XmpArrayType.Bag);
		return a;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetDescription()
	{
		jz a;
		a = ᜅ(PdfNamedAction.b("", 18));
		return a.ᜆ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetDescription(string A_0)
	{
		jz a;
		if (A_0 == null)
		{
			throw new System.ArgumentNullException(PdfNamedAction.b("", 7));
		}
		a = ᜅ(PdfNamedAction.b("", 7));
		a.ᜀ(A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public spr᯦ GetSubjects()
	{
		spr᯦ a;
		// The array type depends on the current XML: if the InnerXml text contains the lookup
		// string anywhere, the property is read as a Bag, otherwise as a Seq. This is a plain
		// substring match, so the string appearing inside any element or value counts.
		if (XmlData.InnerXml.Contains(PdfNamedAction.b("", 18)))
		{
			a = ᜀ(PdfNamedAction.b("", 18), LanvoDex.Xmp.XmpArrayType.Bag);
		}
		else
		{
			a = ᜀ(PdfNamedAction.b("", 18), LanvoDex.Xmp.XmpArrayType.Seq);
		}
		return a;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public spr᯦ GetCreators()
	{
		spr᯦ a;
		a = ᜀ(PdfNamedAction.b("", 16), LanvoDex.Xmp.XmpArrayType.Seq);
		return a;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ayv GetDate()
	{
		ayv a;
		a = ᜄ(PdfNamedAction.b("", 11));
		return a;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetFormat()
	{
		jz a;
		a = ᜅ(PdfNamedAction.b("", 7));
		return a.ᜆ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFormat(string A_0)
	{
		jz a;
		if ((A_0 == null))
		{
			throw new System.ArgumentNullException(PdfNamedAction.b("", 1));
		}
		a = ᜅ(PdfNamedAction.b("", 1));
		a.ᜀ(A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public spr᯦ GetIdentifiers()
	{
		spr᯦ a;
		a = ᜀ(PdfNamedAction.b("", 11), LanvoDex.Xmp.XmpArrayType.Bag);
		return a;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public spr᯦ GetLanguages()
	{
		spr᯦ a;
		a = ᜀ(PdfNamedAction.b("", 16), LanvoDex.Xmp.XmpArrayType.Bag);
		return a;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ayv GetRights()
	{
		ayv a;
		a = ᜄ(PdfNamedAction.b("", 3));
		return a;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetTitle()
	{
		jz a;
		a = ᜅ(PdfNamedAction.b("", 9));
		return a.ᜆ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTitle(string A_0)
	{

		jz a;
		if ((A_0 == null))
		{
			throw new System.ArgumentNullException(PdfNamedAction.b("", 8));
		}
		a = ᜅ(PdfNamedAction.b("", 8));
		a.ᜀ(A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public spr᯦ GetPublishers()
	{
		spr᯦ a;
		a = ᜀ(PdfNamedAction.b("", 12), LanvoDex.Xmp.XmpArrayType.Bag);
		return a;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ayv GetRelations()
	{
		ayv a;
		a = ᜄ(PdfNamedAction.b("", 19));
		return a;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public spr᯦ GetSources()
	{
		spr᯦ a;
		a = ᜀ(PdfNamedAction.b("", 8), LanvoDex.Xmp.XmpArrayType.Bag);
		return a;
	}


	/// <summary>
	/// Binds the schema to the given metadata object through the base constructor; nothing else is
	/// set here.
	/// </summary>
	protected internal ns(LanvoDex.Xmp.XmpMetadata A_0) : 
	base(A_0)
	{
	}

	protected override void CreateEntity()
	{
		jz a;
		base.CreateEntity();
		// The same lookup index supplies both the property name and the value written into it.
		a = ᜅ(PdfNamedAction.b("", 0));
		a.ᜀ(PdfNamedAction.b("", 0));
	}
}
