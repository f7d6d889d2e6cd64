/*
 * Exposes two float values and one text value of an XMP structure node, each read or written
 * through an entity that ᜇ returns for a name built by PdfNamedAction.b from an integer key. The
 * floats go through the entity's ᜅ and ᜀ, and the text through ᜆ and ᜀ. The ᜂ and ᜃ overrides
 * return names from keys 13 and 4, the same keys GetSecondValue and GetText use for their lookups.
 */
using System;

using LanvoDex.Xmp;
using System.Xml;
using LanvoDex.Actions;

internal class XmpValueStructure : XmpStructure
{
	public float GetFirstValue()
	{
		int key = 11;
		lg entity = this.ᜇ(PdfNamedAction.b("", key));
		return entity.ᜅ();
	}
	public void SetFirstValue(float A_0)
	{
		int key = 10;
		lg entity = this.ᜇ(PdfNamedAction.b("", key));
		entity.ᜀ(A_0);
	}
	public float GetSecondValue()
	{
		int key = 13;
		lg entity = this.ᜇ(PdfNamedAction.b("", key));
		return entity.ᜅ();
	}
	public void SetSecondValue(float A_0)
	{
		int key = 10;
		lg entity = this.ᜇ(PdfNamedAction.b("", key));
		entity.ᜀ(A_0);
	}
	public string GetText()
	{
		int key = 4;
		lg entity = this.ᜇ(PdfNamedAction.b("", key));
		return entity.ᜆ();
	}
	public void SetText(string A_0)
	{
		int key = 5;
		// A null text is rejected before any entity lookup, and the exception's parameter name is
		// the same key-5 string used for that lookup.
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", key));
		}
		lg entity = this.ᜇ(PdfNamedAction.b("", key));
		entity.ᜀ(A_0);
	}
	protected override string ᜂ()
	{
		int key = 13;
		return PdfNamedAction.b("", key);
	}
	protected override string ᜃ()
	{
		int key = 4;
		return PdfNamedAction.b("", key);
	}
	/// <summary>
	/// All six arguments pass unchanged to the XmpStructure base constructor.
	/// </summary>
	internal XmpValueStructure(XmpMetadata A_0, XmlNode A_1, string A_2, string A_3, string A_4, bool A_5) : base(A_0, A_1, A_2, A_3, A_4, A_5)
	{
	}
	/// <summary>
	/// Left empty, so this type adds no entity setup of its own.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
}
