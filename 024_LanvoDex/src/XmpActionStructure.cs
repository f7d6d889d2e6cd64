/*
 * Exposes two float values and one string value on an XMP structure node, plus its namespace URI
 * and prefix. Every accessor gets a key string from PdfNamedAction.b by an integer index, passes
 * it to ᜇ, and reads or writes the returned sprḾ object, so no value is cached in this class.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpActionStructure : XmpStructure
{
	[SpecialName]
	public float Ratio()
	{
		sprḾ field;
		int keyIndex = 4;
		field = ᜇ(PdfNamedAction.b("", keyIndex));
		return field.ᜅ();
	}

	[SpecialName]
	public void SetOffset(float value)
	{
		sprḾ field;
		int keyIndex = 2;
		field = ᜇ(PdfNamedAction.b("", keyIndex));
		field.ᜀ(value);
	}

	[SpecialName]
	public float Offset()
	{
		sprḾ field;
		int keyIndex = 4;
		field = ᜇ(PdfNamedAction.b("", keyIndex));
		return field.ᜅ();
	}

	[SpecialName]
	public void SetRatio(float value)
	{
		sprḾ field;
		int keyIndex = 2;
		field = ᜇ(PdfNamedAction.b("", keyIndex));
		field.ᜀ(value);
	}

	[SpecialName]
	public string Label()
	{
		sprḾ field;
		int keyIndex = 3;
		field = ᜇ(PdfNamedAction.b("", keyIndex));
		return field.ᜆ();
	}

	[SpecialName]
	public void SetLabel(string value)
	{
		sprḾ field;
		int keyIndex = 15;
		// Null is rejected before any lookup, so nothing is written for a null label.
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", keyIndex));
		}
		field = ᜇ(PdfNamedAction.b("", keyIndex));
		field.ᜀ(value);
	}

	/// <summary>
	/// The namespace URI and prefix come from the same indexed string source as the value keys.
	/// </summary>
	[SpecialName]
	protected override string NamespaceUri()
	{
		int keyIndex = 13;
		return PdfNamedAction.b("", keyIndex);
	}

	[SpecialName]
	protected override string Prefix()
	{
		int keyIndex = 7;
		return PdfNamedAction.b("", keyIndex);
	}

	/// <summary>
	/// The constructor adds no state and passes every argument to XmpStructure.
	/// </summary>
	internal XmpActionStructure(XmpMetadata xmpMetadata, XmlNode formatObject, string schemaNs, string schemaPrefix, string name, bool isArrayIndex)
		: base(xmpMetadata, formatObject, schemaNs, schemaPrefix, name, isArrayIndex)
	{
	}

	/// <summary>
	/// This override is empty, so this structure adds nothing when InitializeEntities runs.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
}
