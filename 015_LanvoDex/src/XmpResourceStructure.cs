/*
 * Presents an XMP resource structure as typed properties. Title and Description are stored as
 * text, and Link is stored as a Uri. Each is reached through GetOrCreateSimple on the child named
 * "title", "description" or "link". Value and Namespace return the fixed "xmpMM" name and the
 * namespace string these overrides give the base type.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;

internal class XmpResourceStructure : XmpStructure
{
	public string Title
	{
		get
		{
			XmpScalarProperty xmpSimple = this.GetOrCreateSimple("title");
			return xmpSimple.GetText();
		}
		set
		{
			// As with each setter in this class, a null argument throws ArgumentNullException
			// before the child property is fetched.
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			XmpScalarProperty xmpSimple = this.GetOrCreateSimple("title");
			xmpSimple.SetText(value);
		}
	}

	public string Description
	{
		get
		{
			XmpScalarProperty xmpSimple = this.GetOrCreateSimple("description");
			return xmpSimple.GetText();
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			XmpScalarProperty xmpSimple = this.GetOrCreateSimple("description");
			xmpSimple.SetText(value);
		}
	}

	public Uri Link
	{
		get
		{
			XmpScalarProperty xmpSimple = this.GetOrCreateSimple("link");
			// GetUri converts the stored child value into a Uri object on each read.
			return xmpSimple.GetUri();
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			XmpScalarProperty xmpSimple = this.GetOrCreateSimple("link");
			xmpSimple.SetUri(value);
		}
	}

	protected override string Value
	{
		get
		{
			return "xmpMM";
		}
	}

	protected override string Namespace
	{
		get
		{
			return "http://ns.adobe.com/xmp/1.0/mm//";
		}
	}

	internal XmpResourceStructure(XmpMetadata container, XmlNode node, string path, string prefix, string uri, bool schema) : base(container, node, path, prefix, uri, schema)
	{
	}

	/// <summary>
	/// Left empty, so this structure sets up no entities of its own.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
}
