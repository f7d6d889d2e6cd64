/*
 * Exposes named properties of one XMP schema as typed getters and setters. Each single-value
 * accessor passes a property name to acn and reads or writes text, a URI or a date through the
 * returned value. Each array accessor passes a name and an array kind to acp. Method names do not
 * match the properties they use: GetTextAlt, for example, reads CreateDate. Go by the string
 * literal when changing a property.
 */
using System;
using LanvoDex.Xmp;

internal class BasicXmpSchema : XmpSchema
{
	protected internal BasicXmpSchema(XmpMetadata metadata)
		: base(metadata)
	{
	}

	public override XmpSchemaType SchemaType()
	{
		return XmpSchemaType.BasicSchema;
	}

	protected override string NamespacePrefix()
	{
		return "rdf";
	}

	protected override string ResolvePrefix()
	{
		// The whole inner XML is searched as text for an xmlns:rdf declaration. Only when it is
		// found is rdf returned directly; otherwise the base schema's resolution is used.
		if (Xmp.XmlData.InnerXml.ToString().Contains("xmlns:" + NamespacePrefix()))
		{
			return "rdf";
		}
		else
		{
			return base.ResolvePrefix();
		}
	}

	public XmpArrayProperty GetBagArray()
	{
		return this.acp("Adhoc", XmpArrayType.Bag);
	}

	public XmpArrayProperty GetSecondBagArray()
	{
		return this.acp("Advisory", XmpArrayType.Bag);
	}

	public string GetTextValue()
	{
		XmpTypedValue val = this.acn("BaseURL");
		return val.ReadValueText();
	}

	public void SetTextValue(string value)
	{
		// Null is rejected before the property is fetched, so a failed call leaves the document
		// untouched. The exception carries the property name, not the parameter name.
		if (value == null)
		{
			throw new ArgumentNullException("BaseURL");
		}

		XmpTypedValue val = this.acn("BaseURL");
		val.WriteValueText(value);
	}

	public string GetTextAlt()
	{
		XmpTypedValue val = this.acn("CreateDate");
		return val.ReadValueText();
	}

	public void SetTextAlt(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("CreateDate");
		}

		XmpTypedValue val = this.acn("CreateDate");
		val.WriteValueText(value);
	}

	public Uri GetUriValue()
	{
		XmpTypedValue val = this.acn("CreatorTool");
		return val.ReadUri();
	}

	public void SetUriValue(Uri value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("CreatorTool");
		}

		XmpTypedValue val = this.acn("CreatorTool");
		val.WriteUri(value);
	}

	public string GetTextSimple()
	{
		XmpTypedValue val = this.acn("Identifier");
		return val.ReadValueText();
	}

	public void SetTextSimple(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("Identifier");
		}

		XmpTypedValue val = this.acn("Identifier");
		val.WriteValueText(value);
	}

	public DateTime GetDateValue()
	{
		XmpTypedValue val = this.acn("Label");
		return val.ReadDate();
	}

	/// <summary>
	/// DateTime is a value type, so the date setters have no null check, unlike the string and URI
	/// setters.
	/// </summary>
	public void SetDateValue(DateTime value)
	{
		XmpTypedValue val = this.acn("Label");
		val.WriteDate(value);
	}

	public DateTime GetDateAlt()
	{
		XmpTypedValue val = this.acn("MetadataDate");
		return val.ReadDate();
	}

	public void SetDateAlt(DateTime value)
	{
		XmpTypedValue val = this.acn("MetadataDate");
		val.WriteDate(value);
	}

	public DateTime GetDateSimple()
	{
		XmpTypedValue val = this.acn("ModifyDate");
		return val.ReadDate();
	}

	public void SetDateSimple(DateTime value)
	{
		XmpTypedValue val = this.acn("ModifyDate");
		val.WriteDate(value);
	}

	/// <summary>
	/// Nickname is the only property here requested as an Alt array; the other array accessors use
	/// Bag.
	/// </summary>
	public XmpArrayProperty GetAltArray()
	{
		return this.acp("Nickname", XmpArrayType.Alt);
	}

	public XmpArrayProperty GetLeadBagArray()
	{
		return this.acp("Thumbnails", XmpArrayType.Bag);
	}
}
