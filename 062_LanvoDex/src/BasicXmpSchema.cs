/*
 * Exposes the basic XMP schema of an XmpMetadata object through typed accessors. Each accessor
 * passes a fixed property name to the inherited ᜆ for single values, or to ᜀ with an array type
 * for arrays, and then reads or writes through the returned object. The string and Uri setters
 * throw ArgumentNullException on null, naming the property in the exception. The DateTime setters
 * need no such check and accept any value.
 */
using System;
using LanvoDex;
using Spire.License;
using LanvoDex.Xmp;

internal class BasicXmpSchema : LanvoDex.Xmp.XmpSchema
{
	[System.Runtime.CompilerServices.SpecialName]
	public XmpArrayProperty GetBagArray()
	{
		// Creator comes back as a Bag, an unordered XMP array, so its entries carry no sequence.
		return ᜀ("Creator", LanvoDex.Xmp.XmpArrayType.Bag);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public XmpArrayProperty GetBagList()
	{
		return ᜀ("Keywords", LanvoDex.Xmp.XmpArrayType.Bag);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetTitle()
	{
		// Reads the CreatorTool property as a string, and SetTitle writes that same property.
		return ᜆ("CreatorTool").ᜆ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTitle(string value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException("CreatorTool");
		}
		ᜆ("CreatorTool").ᜀ(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetDescription()
	{
		// Keywords is read here as a single string value, while GetBagList reaches the same name
		// as a Bag array.
		return ᜆ("Keywords").ᜆ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCreator(string value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException("Keywords");
		}
		ᜆ("Keywords").ᜀ(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Uri GetLink()
	{
		// Reads BaseURL converted to a Uri through ᜃ. SetLink writes the same property.
		return ᜆ("BaseURL").ᜃ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLink(System.Uri value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException("BaseURL");
		}
		ᜆ("BaseURL").ᜀ(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetKeywords()
	{
		return ᜆ("Label").ᜆ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSubject(string value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException("Label");
		}
		ᜆ("Label").ᜀ(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.DateTime GetDate()
	{
		// Each date pair maps to its own property: CreateDate here, then ModifyDate and
		// MetadataDate below.
		return ᜆ("CreateDate").ᜂ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetDate(System.DateTime value)
	{
		ᜆ("CreateDate").ᜀ(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.DateTime GetReleaseDate()
	{
		return ᜆ("ModifyDate").ᜂ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetReleaseDate(System.DateTime value)
	{
		ᜆ("ModifyDate").ᜀ(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.DateTime GetCreationDate()
	{
		return ᜆ("MetadataDate").ᜂ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCreationDate(System.DateTime value)
	{
		ᜆ("MetadataDate").ᜀ(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.Xmp.XmpSchemaType GetSchemaType()
	{
		return LanvoDex.Xmp.XmpSchemaType.BasicSchema;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string GetPrefix()
	{
		return "xmp";
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string GetSchemaName()
	{
		if (Xmp.XmlData.InnerXml.ToString().Contains("xmp:"))
		{
			return "xmp";
		}
		return "xmp";
	}

	[System.Runtime.CompilerServices.SpecialName]
	public XmpArrayProperty GetAltArray()
	{
		// Title is the one Alt array here, meaning alternative forms of a single value rather than
		// a collection.
		return ᜀ("Title", LanvoDex.Xmp.XmpArrayType.Alt);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public XmpArrayProperty GetUnorderedArray()
	{
		// Address is requested as a Bag, so it is unordered like Creator.
		return ᜀ("Address", LanvoDex.Xmp.XmpArrayType.Bag);
	}

	protected internal BasicXmpSchema(LanvoDex.Xmp.XmpMetadata metadata) : base(metadata)
	{
	}
}
