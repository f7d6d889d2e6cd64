/*
 * Wraps an XMP structure with two text fields and one URI field. Each typed property maps to a
 * base-class entry looked up through the StringTypes or UriTypes tables.
 */
using System;
using System.Xml;
using System.Reflection;
using LanvoDex.Xmp;

internal class UriStructure : XmpStructure
{

	internal UriStructure(XmpMetadata metadata, XmlNode node, string path, string prefix, string property, bool isArrayItem)
		: base(metadata, node, path, prefix, property, isArrayItem)
	{
	}

	/// <summary>
	/// Left empty, so this type adds no setup of its own.
	/// </summary>
	protected override void InitializeEntities()
	{
	}

	public string Text
	{
		get
		{
			// Text uses StringTypes slot 0 and Label slot 1, so swapping those entries swaps which
			// field each property edits.
			return base.GetProperty(StringTypes[0]).Value;
		}
		set
		{
			if (value == null)
				throw new ArgumentNullException(StringTypes[0]);

			base.GetProperty(StringTypes[0]).Value = value;
		}
	}

	public Uri Target
	{
		get
		{
			return base.GetProperty(UriTypes[0]).Uri;
		}
		set
		{
			// The null check runs before the assignment, so a throwing call leaves the stored URI
			// unchanged.
			if (value == null)
				throw new ArgumentNullException(UriTypes[0]);

			base.GetProperty(UriTypes[0]).Uri = value;
		}
	}

	public string Label
	{
		get
		{
			return base.GetProperty(StringTypes[1]).Value;
		}
		set
		{
			if (value == null)
				throw new ArgumentNullException(StringTypes[1]);

			base.GetProperty(StringTypes[1]).Value = value;
		}
	}

	protected override string DefaultNamespacePrefix
	{
		get
		{
			return "stJob";
		}
	}

	/// <summary>
	/// Returned, with the stJob prefix above, as this structure's default namespace.
	/// </summary>
	protected override string DefaultNamespaceUri
	{
		get
		{
			return "http://ns.adobe.com/xap/1.0/sType/Job#";
		}
	}



}
