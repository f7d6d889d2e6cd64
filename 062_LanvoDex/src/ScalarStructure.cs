/*
 * Exposes an XMP structure with two numeric fields and one text field as typed properties. Each
 * property reads and writes through the base class's GetProperty, keyed by an entry of the
 * NumberTypes or StringTypes tables.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;

internal partial class ScalarStructure : XmpStructure
{

	internal ScalarStructure(XmpMetadata metadata, XmlNode node, string path, string prefix, string property, bool isArrayItem)
		: base(metadata, node, path, prefix, property, isArrayItem)
	{
	}

	protected override void InitializeEntities()
	{
	}
	/// <summary>
	/// Height uses slot 0 and Width slot 1 of NumberTypes, so reordering that table swaps the two.
	/// </summary>
	public float Height
	{
		get
		{
			return base.GetProperty(NumberTypes[0]).NumberValue;
		}
		set
		{
			base.GetProperty(NumberTypes[0]).NumberValue = value;
		}
	}
	public float Width
	{
		get
		{
			return base.GetProperty(NumberTypes[1]).NumberValue;
		}
		set
		{
			base.GetProperty(NumberTypes[1]).NumberValue = value;
		}
	}
	public string Caption
	{
		get
		{
			return base.GetProperty(StringTypes[0]).Value;
		}
		set
		{
			// Only null is refused, named by the table entry; empty text is stored as given.
			if (value == null)
				throw new ArgumentNullException(StringTypes[0]);

			base.GetProperty(StringTypes[0]).Value = value;
		}
	}

	/// <summary>
	/// Returned, with the URI below, as this structure's default namespace.
	/// </summary>
	protected override string DefaultNamespacePrefix
	{
		get
		{
			return "stDim";
		}
	}

	protected override string DefaultNamespaceUri
	{
		get
		{
			return "http://ns.adobe.com/xap/1.0/sType/Dimensions#";
		}
	}


}
