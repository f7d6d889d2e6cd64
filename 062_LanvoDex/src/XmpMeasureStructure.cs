/*
 * Wraps an XMP structure node that holds two float values and a string label. Each accessor gets
 * an spr᷁ from the inherited ᜇ for a key built by PdfNamedAction.b. Float getters return its ᜅ
 * result, the label getter returns its ᜆ result, and setters pass the value to ᜀ. Only SetLabel
 * checks for null, because the float setters take a value type that can never be null.
 */
using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpMeasureStructure : XmpStructure
{
	[global::System.Runtime.CompilerServices.SpecialName]
	public float GetWidth()
	{
		spr᷁ property = ᜇ(PdfNamedAction.b("席朗㙙䍟䬡样", 16));
		return property.ᜅ();
	}
	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetHeight(float value)
	{
		spr᷁ property = ᜇ(PdfNamedAction.b("弜䐞䬠ᘢᘤئᠨ昪奌䌮样", 19));
		property.ᜀ(value);
	}
	[global::System.Runtime.CompilerServices.SpecialName]
	public float GetHeight()
	{
		spr᷁ property = ᜇ(PdfNamedAction.b("席朗㙙䍟䬡样", 17));
		return property.ᜅ();
	}
	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetWidth(float value)
	{
		spr᷁ property = ᜇ(PdfNamedAction.b("弜䐞䬠ᘢᘤئᠨ昪奌䌮样", 14));
		property.ᜀ(value);
	}
	[global::System.Runtime.CompilerServices.SpecialName]
	public string GetLabel()
	{
		spr᷁ property = ᜇ(PdfNamedAction.b("宇啉圏冓輕塙栜罞漠禢忤幦돨桪칬쁮", 15));
		return property.ᜆ();
	}
	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetLabel(string value)
	{
		// A null label is rejected before the lookup, so the structure is not changed when the
		// call fails; the same key serves as the exception's parameter name.
		if (value == null)
		{
			throw new global::System.ArgumentNullException(PdfNamedAction.b("宇啉圏冓輕塙栜罞漠禢忤幦돨狪妬캮飰◲", 7));
		}
		spr᷁ property = ᜇ(PdfNamedAction.b("宇啉圏冓輕塙栜罞漠禢忤幦돨狪妬캮飰◲", 7));
		property.ᜀ(value);
	}
	[global::System.Runtime.CompilerServices.SpecialName]
	protected override string ContainerName()
	{
		return PdfNamedAction.b("崏岑幓岕８倗崛削嶿嵡峣带峇山崧岹屻態嶿囁⻃≅⺇⠉⑋♍≏覑輓ꇕ먗곙바증Ŝÿ埣濥ɧⲩ⵫䁭㩯〱㵳㕵⵷㥹㉻㕽㥿牁ㅃⱅⵇ㽉㵋⑍⭏≑↓≕≗≙", 12);
	}
	[global::System.Runtime.CompilerServices.SpecialName]
	protected override string ContainerNamespace()
	{
		return PdfNamedAction.b("嚛呝钟啑", 6);
	}
	/// <summary>
	/// All arguments go unchanged to XmpStructure, and the class adds no fields, so every value
	/// lives in the node reached through ᜇ.
	/// </summary>
	internal XmpMeasureStructure(global::LanvoDex.Xmp.XmpMetadata metadata, XmlNode parent, string prefix, string name, string namespaceUri, bool insert)
		: base(metadata, parent, prefix, name, namespaceUri, insert)
	{
	}
	protected override void InitializeEntities()
	{
	}
}
