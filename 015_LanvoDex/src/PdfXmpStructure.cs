/// <summary>
/// Wraps an XML node inside XMP metadata as a structure whose label and alias come from
/// PdfNamedAction.b keys. It offers typed accessors for layout numbers and for text fields. Each
/// accessor fetches a simple property through GetSimpleProperty with a key string. Float readers
/// convert with GetFloat, and float writers pass the value to SetValue unchanged. String writers
/// throw ArgumentNullException on null before any write, and accept an empty string.
/// </summary>
internal class PdfXmpStructure : LanvoDex.Xmp.XmpStructure
{
	protected override string GetLabel()
	{
		return LanvoDex.Actions.PdfNamedAction.b("", 10);
	}

	protected override string GetAlias()
	{
		return LanvoDex.Actions.PdfNamedAction.b("", 9);
	}

	/// <summary>
	/// The result is whatever GetFloat yields for the property, and this method adds no defaulting
	/// or conversion.
	/// </summary>
	public float ReadWidth()
	{
		return GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 3)).GetFloat();
	}

	/// <summary>
	/// Any float, including a negative value, zero or NaN, goes straight to SetValue, because the
	/// float writers in this type do no range checking.
	/// </summary>
	public void WriteWidth(float value)
	{
		GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 8)).SetValue(value);
	}

	public float ReadHeight()
	{
		return GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 14)).GetFloat();
	}

	public void WriteHeight(float value)
	{
		GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 4)).SetValue(value);
	}

	public float ReadOffsetX()
	{
		return GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 10)).GetFloat();
	}

	public void WriteOffsetX(float value)
	{
		GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 13)).SetValue(value);
	}

	public float ReadOffsetY()
	{
		return GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 19)).GetFloat();
	}

	public void WriteOffsetY(float value)
	{
		GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 14)).SetValue(value);
	}

	public float ReadScale()
	{
		return GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 16)).GetFloat();
	}

	public void WriteScale(float value)
	{
		GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 12)).SetValue(value);
	}

	public float ReadRotation()
	{
		return GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 3)).GetFloat();
	}

	public void WriteRotation(float value)
	{
		GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 3)).SetValue(value);
	}

	public float ReadOpacity()
	{
		return GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 7)).GetFloat();
	}

	public void WriteOpacity(float value)
	{
		GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 8)).SetValue(value);
	}

	public float ReadDepth()
	{
		return GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 1)).GetFloat();
	}

	public void WriteDepth(float value)
	{
		GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 3)).SetValue(value);
	}

	public float ReadSpacing()
	{
		return GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 18)).GetFloat();
	}

	public void WriteSpacing(float value)
	{
		GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 6)).SetValue(value);
	}

	public float ReadPadding()
	{
		return GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 12)).GetFloat();
	}

	public void WritePadding(float value)
	{
		GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 14)).SetValue(value);
	}

	public string ReadCaption()
	{
		return GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 19)).GetString();
	}

	/// <summary>
	/// The null test comes first, so a null caption throws ArgumentNullException, with the
	/// property's key string as the parameter name, and leaves the stored value untouched.
	/// </summary>
	public void WriteCaption(string value)
	{
		if (value != null)
		{
			GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 16)).SetValue(value);
			return;
		}
		throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
	}

	public string ReadTooltip()
	{
		return GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 19)).GetString();
	}

	/// <summary>
	/// This uses the same guard as the caption writer: a null tooltip throws before
	/// GetSimpleProperty is called.
	/// </summary>
	public void WriteTooltip(string value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));
		}
		GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 14)).SetValue(value);
	}

	public string ReadDescription()
	{
		return GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 0)).GetString();
	}

	public void WriteDescription(string value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
		}
		GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 15)).SetValue(value);
	}

	/// <summary>
	/// The parent node, prefix, local name, namespace URI and insideArray flag go unchanged to the
	/// base XmpStructure. Because the constructor is internal, only this assembly can create
	/// instances.
	/// </summary>
	internal PdfXmpStructure(LanvoDex.Xmp.XmpMetadata xmp, System.Xml.XmlNode parent, string prefix, string localName, string namespaceUri, bool insideArray)
		: base(xmp, parent, prefix, localName, namespaceUri, insideArray)
	{
	}

	/// <summary>
	/// The body is empty, so calling this override has no effect for this type.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
}
