/*
 * Presents an XMP structure as a float width, a float height and a text caption, each backed by a
 * simple property from the base XmpStructure's GetSimpleProperty. Property names and the default
 * overrides come from PdfNamedAction.DecryptString. Only Caption, a reference type, checks its
 * setter argument for null, and construction is left entirely to the base class.
 */
using System;

using LanvoDex.Actions;
using LanvoDex.Xmp;

/// <summary>
/// Metadata structure with a width, a height and a caption.
/// </summary>
internal class XmpRectangle : XmpStructure
{
	/// <summary>
	/// Width
	/// </summary>
	public float Width
	{
		get
		{
			XmpSimpleType property = GetSimpleProperty(PdfNamedAction.DecryptString("", 6));
			return property.GetSingle();
		}
		set
		{
			XmpSimpleType property = GetSimpleProperty(PdfNamedAction.DecryptString("", 15));
			// No null check is needed here because a float value type can never be null.
			property.SetValue(value);
		}
	}

	/// <summary>
	/// Height
	/// </summary>
	public float Height
	{
		get
		{
			XmpSimpleType property = GetSimpleProperty(PdfNamedAction.DecryptString("", 0));
			return property.GetSingle();
		}
		set
		{
			XmpSimpleType property = GetSimpleProperty(PdfNamedAction.DecryptString("", 2));
			property.SetValue(value);
		}
	}

	/// <summary>
	/// Caption
	/// </summary>
	public string Caption
	{
		get
		{
			XmpSimpleType property = GetSimpleProperty(PdfNamedAction.DecryptString("", 2));
			return property.GetString();
		}
		set
		{
			// Null is refused with ArgumentNullException before any property is fetched.
			if (value == null) throw new ArgumentNullException(PdfNamedAction.DecryptString("", 6));
			XmpSimpleType property = GetSimpleProperty(PdfNamedAction.DecryptString("", 6));
			property.SetValue(value);
		}
	}

	protected override string GetDefaultValue
	{
		// Computed from DecryptString on every read rather than kept in a field.
		get { return PdfNamedAction.DecryptString("", 12); }
	}

	protected override string GetDefaultName
	{
		get { return PdfNamedAction.DecryptString("", 12); }
	}

	internal XmpRectangle(XmpMetadata containerMetadata, System.Xml.XmlNode container, string containerNamespaceUri, string containerNamespacePrefix, string containerName, bool isArrayItem)
		: base(containerMetadata, container, containerNamespaceUri, containerNamespacePrefix, containerName, isArrayItem)
	{ /* do not use other initialization than empty here! */ }

	/// <summary>
	/// Adds no entities, so only what the base constructor sets up is present.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
}
