/*
 * Reads and writes width, height and label values held as simple XMP properties of a structure.
 * Each accessor fetches its property by key through GetProperty, then reads it as a float or
 * string or sets its value. NamespaceUri and NamespacePrefix supply the namespace for these
 * properties. The constructor passes every argument to XmpStructure.
 */
using System;
using LanvoDex.Xmp;
using System.Xml;

internal class XmpDimensions : XmpStructure
{
	[global::System.Runtime.CompilerServices.SpecialName]
	public float Width()
	{
		XmpSimpleValue property
			 = GetProperty("ᜲᜳ᜴᜵ᜰᜱᜲᜳ᜴");
		return property.GetFloat();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void Height(float value)
	{
		XmpSimpleValue property
			 = GetProperty("ᜪᜫᜬᜭᜮᜯᜰᜱᜲᜳ᜴");
		property.SetValue(value);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public float Height()
	{
		XmpSimpleValue property
			 = GetProperty("");
		return property.GetFloat();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void Width(float value)
	{
		XmpSimpleValue property
			 = GetProperty("ᜬᜭᜮᜯᜰᜱᜲᜳ᜴᜵ᜰᜱ");
		property.SetValue(value);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public string Label()
	{
		XmpSimpleValue property
			 = GetProperty("");
		return property.GetString();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void Label(string value)
	{
		// A null label is rejected before the property is fetched, so the stored value is left
		// unchanged.
		if (value == null)
			throw new ArgumentNullException("ᜲᜳ᜴᜵ᜰᜱ");
		XmpSimpleValue property
			 = GetProperty("ᜲᜳ᜴᜵ᜰᜱ");
		property.SetValue(value);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	protected override string NamespaceUri()
	{
		return "ᜌᜍᜎᜏᜐᜑᜒᜓ᜔ᜌᜍ";
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	protected override string NamespacePrefix()
	{
		return "᜶᜷᜸᜹᜺ᜳ᜴᜵ᜰᜱ";
	}

	internal XmpDimensions(XmpMetadata metadata, XmlNode parentNode, string prefix,
		string localName, string namespaceUri, bool initialize)
		: base(metadata, parentNode, prefix, localName, namespaceUri, initialize)
	{
	}

	/// <summary>
	/// Adds nothing to what the base construction sets up.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
}
