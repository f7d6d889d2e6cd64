/*
 * Exposes one XMP schema whose properties are each reached through a string from PdfResetAction.b
 * with a fixed index, which is handed to inherited helpers. Getters return a property's value, an
 * array of a stated XmpArrayType, or a structure, and setters reject null before writing. The
 * class keeps no state of its own: every call goes through the XmpMetadata given to the
 * constructor and the base schema.
 */
using LanvoDex.Xmp;
using System;

internal class DublinCoreSchema2 : XmpSchema
{
	protected internal DublinCoreSchema2(XmpMetadata A_0)
		: base(A_0)
	{
	}

	/// <summary>
	/// Runs the base setup first, then gets an object from the inherited helper for one key and
	/// calls its ᜀ with that same key, so this step always follows the base setup.
	/// </summary>
	protected override void CreateEntity()
	{
		base.CreateEntity();
		sprẖ a = ᜅ(LanvoDex.Actions.PdfResetAction.b("", 10));
		a.ᜀ(LanvoDex.Actions.PdfResetAction.b("", 10));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override XmpSchemaType GetSchemaType()
	{
		return XmpSchemaType.DublinCoreSchema;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string GetPrefix()
	{
		return LanvoDex.Actions.PdfResetAction.b("", 18);
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string GetSchemaName()
	{
		return LanvoDex.Actions.PdfResetAction.b("", 0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprᴒ GetBagArray()
	{
		return ᜀ(LanvoDex.Actions.PdfResetAction.b("", 12), XmpArrayType.Bag);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetSimpleValue()
	{
		return ᜅ(LanvoDex.Actions.PdfResetAction.b("", 13)).ᜆ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSimpleValue(string A_0)
	{
		// A null value throws before any helper is called, so the stored value is left as it was.
		if (A_0 == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfResetAction.b("", 0));
		}
		ᜅ(LanvoDex.Actions.PdfResetAction.b("", 0)).ᜀ(A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprᴒ GetCreatorArray()
	{
		string text = LanvoDex.Actions.PdfResetAction.b("", 18);
		// Chooses the array kind from the whole serialized XML. If the key text appears nowhere in
		// InnerXml the array is requested as Seq, otherwise as Bag. String.Contains is an ordinal,
		// case-sensitive substring test, so a match inside any element name, attribute or text
		// counts.
		if (!XmlData.InnerXml.Contains(text))
		{
			return ᜀ(text, XmpArrayType.Seq);
		}
		return ᜀ(text, XmpArrayType.Bag);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprᴒ GetSeqArray()
	{
		return ᜀ(LanvoDex.Actions.PdfResetAction.b("", 9), XmpArrayType.Seq);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprᡧ GetStructure()
	{
		return ᜄ(LanvoDex.Actions.PdfResetAction.b("", 14));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetTextValue()
	{
		return ᜅ(LanvoDex.Actions.PdfResetAction.b("", 15)).ᜆ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTextValue(string A_0)
	{
		// Same null rule as SetSimpleValue, and here the exception's parameter name and the
		// written key come from the same index.
		if (A_0 == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfResetAction.b("", 19));
		}
		ᜅ(LanvoDex.Actions.PdfResetAction.b("", 19)).ᜀ(A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprᴒ GetTitleArray()
	{
		return ᜀ(LanvoDex.Actions.PdfResetAction.b("", 19), XmpArrayType.Bag);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprᴒ GetAuthorArray()
	{
		// Uses the same key index as GetPrefix and GetCreatorArray but always asks for a Bag, with
		// no InnerXml test.
		return ᜀ(LanvoDex.Actions.PdfResetAction.b("", 18), XmpArrayType.Bag);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprᡧ GetNestedStructure()
	{
		return ᜄ(LanvoDex.Actions.PdfResetAction.b("", 16));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetLocalizedValue()
	{
		return ᜅ(LanvoDex.Actions.PdfResetAction.b("", 2)).ᜆ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLocalizedValue(string A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfResetAction.b("", 0));
		}
		ᜅ(LanvoDex.Actions.PdfResetAction.b("", 0)).ᜀ(A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprᴒ GetBagProperty()
	{
		return ᜀ(LanvoDex.Actions.PdfResetAction.b("", 15), XmpArrayType.Bag);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprᡧ GetLangStructure()
	{
		return ᜄ(LanvoDex.Actions.PdfResetAction.b("", 7));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public sprᴒ GetOrderedBag()
	{
		return ᜀ(LanvoDex.Actions.PdfResetAction.b("", 6), XmpArrayType.Bag);
	}
}
