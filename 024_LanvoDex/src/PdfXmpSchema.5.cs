/*
 * Exposes three string properties of a PDF XMP schema as simple XMP text properties. The schema
 * type is fixed to PDFSchema, and the prefix and suffix come from the same
 * Strings.LookupNamespaceUri("pdf") call. Every getter and setter fetches its XmpText through
 * GetSimpleProperty.
 */
using System;
using LanvoDex.Xmp;

internal class PdfXmpSchema : XmpSchema
{
	public override XmpSchemaType SchemaType
	{
		get
		{
			return XmpSchemaType.PDFSchema;
		}
	}

	protected override string Prefix
	{
		get
		{
			return Strings.LookupNamespaceUri("pdf");
		}
	}

	protected override string Suffix
	{
		get
		{
			return Strings.LookupNamespaceUri("pdf");
		}
	}

	public string Value
	{
		get
		{
			// Value, Name and Title all pass the identical lookup result to GetSimpleProperty.
			XmpText xmpText = GetSimpleProperty(Strings.LookupNamespaceUri("pdf"));
			return xmpText.GetValue();
		}
		set
		{
			// Null is rejected before GetSimpleProperty is called, so a failed set leaves the
			// property untouched.
			if (value == null)
			{
				throw new ArgumentNullException(Strings.LookupNamespaceUri("pdf"));
			}
			XmpText xmpText = GetSimpleProperty(Strings.LookupNamespaceUri("pdf"));
			xmpText.SetValue(value);
		}
	}

	public string Name
	{
		get
		{
			XmpText xmpText = GetSimpleProperty(Strings.LookupNamespaceUri("pdf"));
			return xmpText.GetValue();
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(Strings.LookupNamespaceUri("pdf"));
			}
			XmpText xmpText = GetSimpleProperty(Strings.LookupNamespaceUri("pdf"));
			xmpText.SetValue(value);
		}
	}

	public string Title
	{
		get
		{
			XmpText xmpText = GetSimpleProperty(Strings.LookupNamespaceUri("pdf"));
			return xmpText.GetValue();
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(Strings.LookupNamespaceUri("pdf"));
			}
			XmpText xmpText = GetSimpleProperty(Strings.LookupNamespaceUri("pdf"));
			xmpText.SetValue(value);
		}
	}

	protected internal PdfXmpSchema(XmpMetadata metadata)
		: base(metadata)
	{
	}
}
