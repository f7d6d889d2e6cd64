/*
 * Exposes the PDF XMP schema's Keywords, Version and Producer as strings. Each one reads and
 * writes the NodeValue of the node that LookUp returns for its constant key. Setters reject null
 * with ArgumentNullException before touching the node, and the namespace and prefix identify the
 * schema.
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
	protected override string PdfSchemaNamespace
	{
		get
		{
			return "http://ns.adobe.com/pdf/1.3/";
		}
	}
	protected override string PdfSchemaPrefix
	{
		get
		{
			return "pdf";
		}
	}
	public string Keywords
	{
		get
		{
			XmpNode node = this.LookUp(XmpConstants.Xmp_Pdf_KeyWords);
			return node.NodeValue;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException("Value");
			}
			XmpNode node = this.LookUp(XmpConstants.Xmp_Pdf_KeyWords);
			node.NodeValue = value;
		}
	}
	public string Version
	{
		get
		{
			XmpNode node = this.LookUp(XmpConstants.Xmp_Pdf_Version);
			return node.NodeValue;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(XmpConstants.Xmp_Pdf_Version);
			}
			XmpNode node = this.LookUp(XmpConstants.Xmp_Pdf_Version);
			node.NodeValue = value;
		}
	}
	public string Producer
	{
		get
		{
			XmpNode node = this.LookUp(XmpConstants.Xmp_Pdf_Producer);
			return node.NodeValue;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException("Value");
			}
			XmpNode node = this.LookUp(XmpConstants.Xmp_Pdf_Producer);
			node.NodeValue = value;
		}
	}
	/// <summary>
	/// The metadata is handed to the base schema, which LookUp presumably searches.
	/// </summary>
	protected internal PdfXmpSchema(XmpMetadata metadata) : base(metadata)
	{
	}
}
