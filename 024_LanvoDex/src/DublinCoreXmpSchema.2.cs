/*
 * Maps a Dublin Core XMP schema onto XmpSchema by building each property key with PdfICCColor.b
 * and a fixed integer, then passing it to the base helpers cen, cep or cer. Text values are read
 * with rxw and written with rxx on the returned FloatProperty. Array accessors choose Bag or Seq
 * when calling cep. Setters throw before touching any property.
 */
using System;
using LanvoDex;
using LanvoDex.ColorSpace;
using LanvoDex.Xmp;

internal class DublinCoreXmpSchema : XmpSchema
{
	public override XmpSchemaType SchemaType()
	{
		return XmpSchemaType.DublinCoreSchema;
	}
	
	protected override string NamespaceUri()
	{
		int num = 14;
		return PdfICCColor.b("", num);
	}
	
	protected override string NamespacePrefix()
	{
		int num = 4;
		return PdfICCColor.b("", num);
	}
	
	public XmpArrayNode CreatorsBag()
	{
		XmpArrayNode result;
		int num = 14;
		result = cep(PdfICCColor.b("", num), XmpArrayType.Bag);
		return result;
	}
	
	public string GetTitle()
	{
		FloatProperty property = cen(PdfICCColor.b("", 3));
		return property.rxw();
	}
	
	public void SetCreator(string A_0)
	{
		int num = 9;
		// A null value is rejected here, so rxx is only ever given a non-null string.
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfICCColor.b("", num));
		}
		FloatProperty property = cen(PdfICCColor.b("", 9));
		property.rxx(A_0);
	}
	
	public XmpArrayNode GetOrCreateSubjectsArray()
	{
		XmpArrayNode subjects;
		int num = 19;
		// The array kind depends on a plain substring test over the whole serialized XML, so any
		// occurrence of the key text counts, even inside a value: found gives Bag, otherwise Seq.
		if (XmlData.InnerXml.Contains(PdfICCColor.b("", num)))
		{
			subjects = cep(PdfICCColor.b("", num), XmpArrayType.Bag);
		}
		else
		{
			subjects = cep(PdfICCColor.b("", num), XmpArrayType.Seq);
		}
		return subjects;
	}
	
	public XmpArrayNode DatesSequence()
	{
		XmpArrayNode result;
		int num = 8;
		result = cep(PdfICCColor.b("", num), XmpArrayType.Seq);
		return result;
	}
	
	public XmpSimpleNode LanguageProperty()
	{
		XmpSimpleNode result;
		int num = 12;
		result = cer(PdfICCColor.b("", num));
		return result;
	}
	
	public string GetDescription()
	{
		FloatProperty property = cen(PdfICCColor.b("", 13));
		return property.rxw();
	}
	
	public void SetDescription(string A_0)
	{
		int num = 19;
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfICCColor.b("", num));
		}
		FloatProperty property = cen(PdfICCColor.b("", 19));
		property.rxx(A_0);
	}
	
	public XmpArrayNode PublishersBag()
	{
		XmpArrayNode result = cep(PdfICCColor.b("", 0), XmpArrayType.Bag);
		return result;
	}
	
	public XmpArrayNode ContributorsBag()
	{
		XmpArrayNode result = cep(PdfICCColor.b("", 17), XmpArrayType.Bag);
		return result;
	}
	
	public XmpSimpleNode FormatProperty()
	{
		XmpSimpleNode result = cer(PdfICCColor.b("", 1));
		return result;
	}
	
	public string GetRights()
	{
		FloatProperty property = cen(PdfICCColor.b("", 10));
		return property.rxw();
	}
	
	public void SetRights(string A_0)
	{
		int num = 18;
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfICCColor.b("", num));
		}
		FloatProperty property = cen(PdfICCColor.b("", 18));
		property.rxx(A_0);
	}
	
	public XmpArrayNode IdentifiersBag()
	{
		XmpArrayNode result = cep(PdfICCColor.b("", 13), XmpArrayType.Bag);
		return result;
	}
	
	public XmpSimpleNode TypeProperty()
	{
		XmpSimpleNode result;
		int num = 18;
		result = cer(PdfICCColor.b("", num));
		return result;
	}
	
	public XmpArrayNode RelationsBag()
	{
		XmpArrayNode result = cep(PdfICCColor.b("", 17), XmpArrayType.Bag);
		return result;
	}
	
	/// <summary>
	/// The metadata is passed straight to the base constructor, and the schema is only created from
	/// the same assembly or a subclass.
	/// </summary>
	protected internal DublinCoreXmpSchema(XmpMetadata A_0)
		: base(A_0)
	{
	}
	
	protected override void CreateEntity()
	{
		FloatProperty property;
		int num = 14;
		// Base setup runs before cen is called, so the schema's XML exists when the property is
		// written.
		base.CreateEntity();
		property = cen(PdfICCColor.b("", num));
		// The same integer, 14, produces both the key and the value written into it.
		property.rxx(PdfICCColor.b("", num));
	}
}
