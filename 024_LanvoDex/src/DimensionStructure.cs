/*
 * Exposes an XMP structure holding two float sizes and a string name as typed properties. Each
 * accessor fetches an XmpSimpleProperty through the inherited GetSimpleProperty and reads or
 * writes its RealValue or Value. Construction passes every argument unchanged to XmpStructure, and
 * the overridden PropertyName and PropertyPrefix supply this structure's own name and prefix
 * strings.
 */
using System;
using System.Xml;

using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class DimensionStructure : XmpStructure
{
	/// <summary>Gets or sets the horizontal size</summary>
	public float Horizontal
	{
		get 
		{ 
			XmpSimpleProperty property = GetSimpleProperty(PdfNamedAction.b("", 7));
			return property.RealValue;
		}
		set 
		{ 
			XmpSimpleProperty property = GetSimpleProperty(PdfNamedAction.b("", 13));

			property.RealValue = value;
		}
	}

	/// <summary>Gets or sets the vertical size</summary>
	public float Vertical
	{
		get 
		{
			XmpSimpleProperty property = GetSimpleProperty(PdfNamedAction.b("", 16));
			return property.RealValue;
		}
		set
		{
			XmpSimpleProperty property = GetSimpleProperty(PdfNamedAction.b("", 7));

			property.RealValue = value;
		}
	}

	/// <summary>Gets or sets the name</summary>
	public string Name
	{
		get 
		{ 
			XmpSimpleProperty property = GetSimpleProperty(PdfNamedAction.b("", 11));
			return property.Value;
		}
		set 
		{ 
			// A null name is rejected before any property is fetched, so a failed assignment
			// leaves the stored value unchanged.
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 14));
			}

			XmpSimpleProperty property = GetSimpleProperty(PdfNamedAction.b("", 14));

			property.Value = value;
		}
	}

	#region Creation

	internal DimensionStructure(XmpMetadata xmp,
		   XmlNode parent, 
		   string prefix,
		   string localName,
		   string namespaceUri,
		   bool isNew
		   ) : base(xmp, 
						parent,
						prefix,
						localName,
						namespaceUri,
						isNew
				)
	{
	}

	#endregion

	#region Initialization

	/// <summary>
	/// No child entities are set up here; every accessor fetches its property through
	/// GetSimpleProperty on each call.
	/// </summary>
	protected override void InitializeEntities()
	{
	}

	#endregion

	#region Names

	/// <summary>Gets the property name</summary>
	protected override string PropertyName
	{
		get
		{
			return PdfNamedAction.b("", 12);
		}
	}

	/// <summary>Gets the property prefix</summary>
	protected override string PropertyPrefix
	{
		get
		{
			return PdfNamedAction.b("", 1);
		}
	}

	#endregion
}
