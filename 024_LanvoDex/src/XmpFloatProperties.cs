/*
 * Exposes the simple properties of one XMP structure as typed values: two floats, a text label and
 * a binary payload. Each accessor fetches an XmpSimpleProperty from the base class and reads or
 * writes that property's text. Floats go through the property's float methods, and bytes are
 * converted to and from Base64. The constructor passes every argument to the base unchanged.
 */
using System;
using System.Xml;

internal class XmpFloatProperties : LanvoDex.Xmp.XmpStructure
{
	protected override string KeyName
	{
		get
		{
			return LanvoDex.Actions.PdfNamedAction.b("", 0);
		}
	}

	protected override string KeyValue
	{
		get
		{
			return LanvoDex.Actions.PdfNamedAction.b("", 15);
		}
	}

	public float Opacity
	{
		get
		{
			XmpSimpleProperty property = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 2));
			// The stored text is parsed by GetFloatValue, and the setter below stores values
			// through SetFloatValue.
			return property.GetFloatValue();
		}
		set
		{
			XmpSimpleProperty property = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 4));
			property.SetFloatValue(value);
		}
	}

	public float Scale
	{
		get
		{
			XmpSimpleProperty property = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 6));
			return property.GetFloatValue();
		}
		set
		{
			XmpSimpleProperty property = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 7));
			property.SetFloatValue(value);
		}
	}

	public string Label
	{
		get
		{
			XmpSimpleProperty property = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 3));
			return property.GetValue();
		}
		set
		{
			if (Label == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 13));
			}
			XmpSimpleProperty property = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 13));
			property.SetValue(value);
		}
	}

	public byte[] Payload
	{
		get
		{
			XmpSimpleProperty property = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 7));
			// Convert.FromBase64String throws FormatException when the stored text is not valid
			// Base64.
			return Convert.FromBase64String(property.GetValue());
		}
		set
		{
			if (Payload == null)
			{
				throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
			}
			XmpSimpleProperty property = GetSimpleProperty(LanvoDex.Actions.PdfNamedAction.b("", 5));
			// The bytes are stored as Base64 text, which the getter decodes back into bytes.
			property.SetValue(Convert.ToBase64String(value));
		}
	}

	internal XmpFloatProperties(LanvoDex.Xmp.XmpMetadata A_0, XmlNode A_1, string A_2, string A_3, string A_4, bool A_5) : base(A_0, A_1, A_2, A_3, A_4, A_5)
	{
	}

	/// <summary>
	/// Left empty, so this structure sets up no entities of its own.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
}
