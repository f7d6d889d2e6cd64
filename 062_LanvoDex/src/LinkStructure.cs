/*
 * Wraps an XMP structure node as typed link properties. Label, Description and Target each get a
 * key string from PdfNamedAction.DecryptString, pass it to ᜇ, and read or write through the spr᷁
 * object that comes back. Prefix and Suffix give further strings to the XmpStructure base, and the
 * constructor passes its six arguments to that base unchanged.
 */
using LanvoDex.Xmp;
using System;
using System.Xml;

internal class LinkStructure : XmpStructure
{
	public string Label
	{
		get
		{
			spr᷁ spr᷁ = this.ᜇ(LanvoDex.Actions.PdfNamedAction.DecryptString("", 4));
			return spr᷁.ᜆ();
		}
		set
		{
			// Null is refused before ᜇ is called, so a rejected value leaves the node untouched.
			if (value == null)
			{
				throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11));
			}
			spr᷁ spr᷁ = this.ᜇ(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11));
			spr᷁.ᜀ(value);
		}
	}

	public string Description
	{
		get
		{
			spr᷁ spr᷁ = this.ᜇ(LanvoDex.Actions.PdfNamedAction.DecryptString("", 15));
			return spr᷁.ᜆ();
		}
		set
		{
			if (value == null)
			{
				throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
			}
			spr᷁ spr᷁ = this.ᜇ(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
			spr᷁.ᜀ(value);
		}
	}

	public Uri Target
	{
		get
		{
			spr᷁ spr᷁ = this.ᜇ(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
			// The getter returns the result of ᜃ as a Uri, while the setter passes the Uri object
			// itself to ᜀ.
			return spr᷁.ᜃ();
		}
		set
		{
			if (value == null)
			{
				throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));
			}
			spr᷁ spr᷁ = this.ᜇ(LanvoDex.Actions.PdfNamedAction.DecryptString("", 14));
			spr᷁.ᜀ(value);
		}
	}

	protected override string Prefix
	{
		get
		{
			return LanvoDex.Actions.PdfNamedAction.DecryptString("", 8);
		}
	}

	protected override string Suffix
	{
		get
		{
			return LanvoDex.Actions.PdfNamedAction.DecryptString("", 16);
		}
	}

	internal LinkStructure(XmpMetadata A_0, XmlNode A_1, string A_2, string A_3, string A_4, bool A_5)
		: base(A_0, A_1, A_2, A_3, A_4, A_5)
	{
	}

	/// <summary>
	/// This override is empty, so this type adds no entities of its own here.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
}
