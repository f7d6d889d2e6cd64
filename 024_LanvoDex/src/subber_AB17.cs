/*
 * A Dublin Core XMP schema whose methods read and write named properties in the schema's XML.
 * Array-valued properties are returned by ᜀ(name, array type), single values go through a node
 * from ᜅ(name), read with ᜆ and written with ᜀ, and some properties are returned by ᜄ. The prefix
 * and namespace overrides both return "dc". CreateEntity runs the base setup and then writes one
 * property.
 */
using System;

internal class sprᷜ : LanvoDex.Xmp.XmpSchema
{
	public override LanvoDex.Xmp.XmpSchemaType ᜋ()
	{
		return LanvoDex.Xmp.XmpSchemaType.DublinCoreSchema;
	}

	protected override string ᜏ()
	{
		return "dc";
	}

	protected override string ᜃ()
	{
		return "dc";
	}

	public sprៅ ᜉ()
	{
		// The creator property is requested as an unordered Bag array.
		return ᜀ("creator", LanvoDex.Xmp.XmpArrayType.Bag);
	}

	public string ᜁ()
	{
		sprᯪ node = ᜅ("source");
		return node.ᜆ();
	}

	public void ᜀ(string value)
	{
		// Null is rejected before the node lookup, so the stored value stays unchanged.
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		sprᯪ node = ᜅ("source");
		node.ᜀ(value);
	}

	public sprៅ ᜍ()
	{
		// This is a plain substring search of the whole inner XML: if the key text appears
		// anywhere, the property is read as a Bag, otherwise as a Seq.
		if (XmlData.InnerXml.Contains(LanvoDex.Actions.PdfNamedAction.b("", 6)))
		{
			return ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Xmp.XmpArrayType.Bag);
		}
		return ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 6), LanvoDex.Xmp.XmpArrayType.Seq);
	}

	public sprៅ ᜊ()
	{
		return ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Xmp.XmpArrayType.Seq);
	}

	public alc ᜎ()
	{
		return ᜄ(LanvoDex.Actions.PdfNamedAction.b("", 9));
	}

	public string ᜌ()
	{
		sprᯪ node = ᜅ(LanvoDex.Actions.PdfNamedAction.b("", 9));
		return node.ᜆ();
	}

	public void ᜁ(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		// This setter writes the literal "title" key.
		sprᯪ node = ᜅ("title");
		node.ᜀ(value);
	}

	public sprៅ ᜇ()
	{
		return ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 2), LanvoDex.Xmp.XmpArrayType.Bag);
	}

	public sprៅ ᜐ()
	{
		return ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 13), LanvoDex.Xmp.XmpArrayType.Bag);
	}

	public alc ᜆ()
	{
		return ᜄ(LanvoDex.Actions.PdfNamedAction.b("", 3));
	}

	public string ᜈ()
	{
		sprᯪ node = ᜅ(LanvoDex.Actions.PdfNamedAction.b("", 13));
		return node.ᜆ();
	}

	public void ᜂ(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		sprᯪ node = ᜅ("subject");
		node.ᜀ(value);
	}

	public sprៅ ᜀ()
	{
		return ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Xmp.XmpArrayType.Bag);
	}

	public alc ᜂ()
	{
		return ᜄ(LanvoDex.Actions.PdfNamedAction.b("", 3));
	}

	public sprៅ ᜄ()
	{
		return ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 19), LanvoDex.Xmp.XmpArrayType.Bag);
	}

	protected internal sprᷜ(LanvoDex.Xmp.XmpMetadata metadata)
		: base(metadata)
	{
	}

	protected override void CreateEntity()
	{
		// The base setup runs before the extra node is looked up and written.
		base.CreateEntity();
		sprᯪ node = ᜅ(LanvoDex.Actions.PdfNamedAction.b("", 8));
		node.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 8));
	}
}
