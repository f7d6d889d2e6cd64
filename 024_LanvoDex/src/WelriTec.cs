/*
 * Defines two color transforms and two XMP accessor types. Each transform builds a new Argb from
 * the input color, using its parameter value scaled by 255. The XMP types map each read or write
 * method to an entity fetched by a key from PdfNamedAction.b, so methods passing the same number
 * share a key. Text writers throw on null before any lookup, while entity creation and storage
 * stay with the base classes.
 */
using System;
using System.Xml;

/// <summary>
/// Shifts only the red channel; alpha, green and blue pass through unchanged.
/// </summary>
internal class VerticalShiftEffect: ColorTransform
{
	public override Argb Apply(Argb color)
	{
		// The parameter value times 255 is rounded and added to the input red, so a parameter of
		// 0.2 adds 51 to it.
		return new Argb(color.GetAlpha(), color.GetRed() + MathUtil.RoundToInt(255.0 * GetParameter().GetValue()), color.GetGreen(), color.GetBlue());
	}

	/// <summary>
	/// Returns a fresh instance; nothing from this instance is passed to it.
	/// </summary>
	protected override ColorTransform Clone()
	{
		return new VerticalShiftEffect();
	}
}

internal class AlphaEffect: ColorTransform
{
	public override Argb Apply(Argb color)
	{
		// Alpha becomes the parameter value times 255, rounded, so 0.4 gives 102; the new color is
		// built from that alpha and the input color.
		return new Argb(MathUtil.RoundToInt(255.0 * GetParameter().GetValue()), color);
	}

	protected override ColorTransform Clone()
	{
		return new AlphaEffect();
	}
}

/// <summary>
/// Reads and writes float and string values of an XMP structure's entities, each found by a
/// numbered key from PdfNamedAction.b.
/// </summary>
internal class XmpDimensionsStructure: LanvoDex.Xmp.XmpStructure
{
	protected override string FieldName
	{
		get
		{
			return LanvoDex.Actions.PdfNamedAction.b("", 2);
		}
	}

	protected override string FieldPrefix
	{
		get
		{
			return LanvoDex.Actions.PdfNamedAction.b("", 3);
		}
	}

	public float ReadDimension10()
	{
		// GetEntity receives the key and GetFloat converts the entity's value; every float reader
		// below follows the same pattern.
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 10));
		return entity.GetFloat();
	}

	public void WriteDimension6(float value)
	{
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 6));
		entity.SetValue(value);
	}

	/// <summary>
	/// ReadDimension0, WriteDimension0 and ReadDimensionBase all use key 0.
	/// </summary>
	public float ReadDimension0()
	{
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 0));
		return entity.GetFloat();
	}

	public void WriteDimension4(float value)
	{
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 4));
		entity.SetValue(value);
	}

	public float ReadDimension19()
	{
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 19));
		return entity.GetFloat();
	}

	public void WriteDimension0(float value)
	{
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 0));
		entity.SetValue(value);
	}

	public float ReadDimension2()
	{
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 2));
		return entity.GetFloat();
	}

	public void WriteDimension14(float value)
	{
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 14));
		entity.SetValue(value);
	}

	public float ReadDimension15()
	{
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 15));
		return entity.GetFloat();
	}

	/// <summary>
	/// WriteDimension3, WriteDimension3B and WriteDimension3C all pass key 3 to GetEntity, so each
	/// sets the value of the same keyed entity.
	/// </summary>
	public void WriteDimension3(float value)
	{
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 3));
		entity.SetValue(value);
	}

	public float ReadDimensionBase()
	{
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 0));
		return entity.GetFloat();
	}

	public void WriteDimension17(float value)
	{
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 17));
		entity.SetValue(value);
	}

	public float ReadDimension13()
	{
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 13));
		return entity.GetFloat();
	}

	public void WriteDimension3B(float value)
	{
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 3));
		entity.SetValue(value);
	}

	public float ReadDimension8()
	{
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 8));
		return entity.GetFloat();
	}

	public void WriteDimension7(float value)
	{
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 7));
		entity.SetValue(value);
	}

	public float ReadDimension1()
	{
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 1));
		return entity.GetFloat();
	}

	public void WriteDimension3C(float value)
	{
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 3));
		entity.SetValue(value);
	}

	/// <summary>
	/// Uses key 8, as ReadDimension8 does.
	/// </summary>
	public float ReadDimension8B()
	{
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 8));
		return entity.GetFloat();
	}

	public void WriteDimension5(float value)
	{
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 5));
		entity.SetValue(value);
	}

	/// <summary>
	/// String readers return GetString of the entity under their key; ReadText1 and ReadText1B
	/// share key 1.
	/// </summary>
	public string ReadText1()
	{
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 1));
		return entity.GetString();
	}

	public void WriteText6(string value)
	{
		// Null is rejected before GetEntity runs, so a failed call changes nothing here; the
		// exception names its parameter with the same key string.
		if (value == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
		}
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 6));
		entity.SetValue(value);
	}

	public string ReadText7()
	{
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 7));
		return entity.GetString();
	}

	public void WriteText15(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
		}
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 15));
		entity.SetValue(value);
	}

	public string ReadText1B()
	{
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 1));
		return entity.GetString();
	}

	public void WriteText12(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
		}
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 12));
		entity.SetValue(value);
	}

	/// <summary>
	/// Forwards all six arguments unchanged to the base constructor and adds no state of its own.
	/// </summary>
	internal XmpDimensionsStructure(LanvoDex.Xmp.XmpMetadata metadata, XmlNode element, string alias, string namespaceUri, string prefix, bool resourceIsNew)
		: base(metadata, element, alias, namespaceUri, prefix, resourceIsNew)
	{
	}

	/// <summary>
	/// Only calls the base, so entity setup is entirely the base's.
	/// </summary>
	protected override void InitializeEntities()
	{
		base.InitializeEntities();
	}
}

/// <summary>
/// Declares itself as the PDF schema type; its preferred prefix and namespace URI come from
/// PdfNamedAction.b, like the entity keys.
/// </summary>
internal class PdfXmpSchema: LanvoDex.Xmp.XmpSchema
{
	public override LanvoDex.Xmp.XmpSchemaType SchemaType
	{
		get
		{
			return LanvoDex.Xmp.XmpSchemaType.PDFSchema;
		}
	}

	protected override string PreferredPrefix
	{
		get
		{
			return LanvoDex.Actions.PdfNamedAction.b("", 2);
		}
	}

	protected override string NamespaceUri
	{
		get
		{
			return LanvoDex.Actions.PdfNamedAction.b("", 4);
		}
	}

	public string ReadKeywords()
	{
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 4));
		return entity.GetString();
	}

	public void WriteKeywords(string value)
	{
		// Like every text writer here, a null value throws ArgumentNullException before any entity
		// is fetched.
		if (value == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
		}
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 11));
		entity.SetValue(value);
	}

	public string ReadProducer()
	{
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 7));
		return entity.GetString();
	}

	public void WriteProducer(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 16));
		entity.SetValue(value);
	}

	public string ReadPdfVersion()
	{
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 14));
		return entity.GetString();
	}

	public void WritePdfVersion(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
		}
		XmpValueEntity entity = GetEntity(LanvoDex.Actions.PdfNamedAction.b("", 7));
		entity.SetValue(value);
	}

	/// <summary>
	/// Only forwards the metadata to the base constructor.
	/// </summary>
	protected internal PdfXmpSchema(LanvoDex.Xmp.XmpMetadata meta)
		: base(meta)
	{
	}
}
