/*
 * Presents an XMP dimensions structure as typed properties. Each accessor fetches the named child
 * ("top", "width", "height" or "name") through GetOrCreateSimple and reads or writes it as a float
 * or as text. Top can only be read and Height can only be written. LocalName and Prefix supply the
 * fixed element name and namespace URI that these overrides give the base type.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;

internal class XmpDimensionStructure : XmpStructure
{
	public float Top
	{
		get
		{
			XmpScalarProperty xmpSimple = this.GetOrCreateSimple("top");
			return xmpSimple.GetFloat();
		}
	}

	public float Width
	{
		get
		{
			XmpScalarProperty xmpSimple = this.GetOrCreateSimple("width");
			return xmpSimple.GetFloat();
		}
		set
		{
			XmpScalarProperty xmpSimple = this.GetOrCreateSimple("width");
			xmpSimple.SetFloat(value);
		}
	}

	public float Height
	{
		set
		{
			XmpScalarProperty xmpSimple = this.GetOrCreateSimple("height");
			xmpSimple.SetFloat(value);
		}
	}

	public string Name
	{
		get
		{
			XmpScalarProperty xmpSimple = this.GetOrCreateSimple("name");
			return xmpSimple.GetText();
		}
		set
		{
			// Null is rejected with ArgumentNullException before GetOrCreateSimple is reached.
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			XmpScalarProperty xmpSimple = this.GetOrCreateSimple("name");
			xmpSimple.SetText(value);
		}
	}

	protected override string LocalName
	{
		get
		{
			return "stDim";
		}
	}

	protected override string Prefix
	{
		get
		{
			return "http://ns.adobe.com/xap/1.0/sType/Dimensions#";
		}
	}

	internal XmpDimensionStructure(XmpMetadata container, XmlNode node, string path, string prefix, string uri, bool schema) : base(container, node, path, prefix, uri, schema)
	{
	}

	/// <summary>
	/// Left empty, so this structure sets up no entities of its own.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
}
