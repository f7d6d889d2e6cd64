/*
 * Exposes an XMP structure holding a label, a description and a target Uri as typed properties.
 * Every accessor looks up an XmpSimpleProperty through the inherited GetSimpleProperty and reads
 * or writes its Value or UriValue. The constructor forwards its arguments unchanged to
 * XmpStructure, and the overridden PropertyName and PropertyPrefix give this structure its own
 * name and prefix strings.
 */
using System;
using System.Xml;

using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class LinkStructure : XmpStructure
{
	/// <summary>Gets or sets the label</summary>
	public string Label
	{
		get 
		{ 
			XmpSimpleProperty property = GetSimpleProperty(PdfNamedAction.b("", 1));
			return property.Value;
		}
		set 
		{ 
			// Each setter throws ArgumentNullException on null before touching any property, so a
			// failed assignment leaves the stored value as it was.
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 12));
			}

			XmpSimpleProperty property = GetSimpleProperty(PdfNamedAction.b("", 12));

			property.Value = value;
		}
	}

	/// <summary>Gets or sets the description</summary>
	public string Description
	{
		get 
		{ 
			XmpSimpleProperty property = GetSimpleProperty(PdfNamedAction.b("", 3));
			return property.Value;
		}
		set 
		{ 
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 7));
			}

			XmpSimpleProperty property = GetSimpleProperty(PdfNamedAction.b("", 7));

			property.Value = value;
		}
	}

	/// <summary>Gets or sets the target address</summary>
	public Uri Target
	{
		get 
		{ 
			XmpSimpleProperty property = GetSimpleProperty(PdfNamedAction.b("", 1));
			return property.UriValue; 
		}
		// Only a non-null Uri gets past this check; storing it is left to the UriValue setter of
		// the fetched property.
		set 
		{ 
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 14));
			}

			XmpSimpleProperty property = GetSimpleProperty(PdfNamedAction.b("", 14));

			property.UriValue = value;
		}
	}

	#region Creation

	internal LinkStructure(XmpMetadata xmp,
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
			return PdfNamedAction.b("", 18);
		}
	}

	/// <summary>Gets the property prefix</summary>
	protected override string PropertyPrefix
	{
		get
		{
			return PdfNamedAction.b("", 3);
		}
	}

	#endregion
}
