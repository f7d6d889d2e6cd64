/*
 * Wraps an XMP structure node and exposes typed accessors over its simple fields. Each accessor
 * fetches its field through GetSimpleValue, keyed by an StDim constant, and converts the value as
 * a real number or as text. Field names resolve against the StDim prefix and namespace returned by
 * the two overrides.
 */
using System;
using LanvoDex;
using LanvoDex.Xmp;
using System.Xml;

internal class NamedActionStructure : XmpStructure
{
	#region Constructor

	/// <summary>
	/// Every argument passes unchanged to the base structure, and this class sets up no fields of
	/// its own.
	/// </summary>
	internal NamedActionStructure(XmpMetadata metadata, XmlNode node, string path, string name, string defaultPrefix, bool isAttr)
		: base(metadata, node, path, name, defaultPrefix, isAttr)
	{
	}
	#endregion

	#region Properties
	public float Opacity
	{
		get
		{
			XmpValue field = GetSimpleValue(XmpConstants.StDim_Width);
			return field.GetReal();
		}
	}

	public float Scale
	{
		get
		{
			XmpValue field = GetSimpleValue(XmpConstants.StDim_Height);
			return field.GetReal();
		}
		set
		{
			XmpValue field = GetSimpleValue(XmpConstants.StDim_Width);
			field.SetReal(value);
		}
	}

	public void SetCaption(float value)
	{
		XmpValue field = GetSimpleValue(XmpConstants.StDim_Height);
		field.SetReal(value);
	}

	public string Caption
	{
		get
		{
			XmpValue field = GetSimpleValue(XmpConstants.StDim_Unit);
			return field.GetText();
		}
		set
		{
			// A null caption is rejected before any field is fetched, so this setter never writes
			// null text.
			if (value == null)
				throw new ArgumentNullException("value");

			XmpValue field = GetSimpleValue(XmpConstants.StDim_Unit);
			field.SetText(value);
		}
	}
	#endregion

	/// <summary>
	/// The default prefix for all fields.
	/// </summary>
	protected override string NamespacePrefix
	{
		get
		{
			return XmpConstants.StDim_DefaultPrefix;
		}
	}

	/// <summary>
	/// The default namespace for all fields.
	/// </summary>
	protected override string NamespaceUri
	{
		get
		{
			return XmpConstants.StDim_Namespace;
		}
	}

	/// <summary>
	/// This override adds no entities.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
}
