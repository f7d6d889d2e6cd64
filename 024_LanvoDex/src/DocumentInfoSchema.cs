/*
 * Exposes entries of an XMP metadata packet under the XMP basic namespace as typed .NET
 * properties. Each property reads or writes one node picked by a fixed XMP property name: simple
 * values come from base.adg and arrays from base.adi, which also takes the array kind. The .NET
 * property names do not match the XMP names they use; for example, Title reads "Label",
 * Description reads "Rating" and Format reads "CreatorTool". Nothing is cached here, so every get
 * or set looks the node up again.
 */
using System;
using LanvoDex.Xmp;

internal class DocumentInfoSchema : XmpSchema
{
	public override XmpSchemaType SchemaType
	{
		get
		{
			return XmpSchemaType.BasicSchema;
		}
	}

	protected override string Prefix
	{
		get
		{
			return "http://ns.adobe.com/xap/1.0/";
		}
	}

	protected override string ResolvePrefix
	{
		get
		{
			if (base.Xmp.XmlData.InnerXml.ToString().Contains("http://ns.adobe.com/xap/1.0/"))
			{
				return "http://ns.adobe.com/xap/1.0/";
			}
			return "http://ns.adobe.com/xap/1.0/";
		}
	}

	public XmpArrayNode CreatorsArray
	{
		get
		{
			// Bag requests an unordered RDF collection; the array is looked up again on each get.
			XmpArrayNode result = base.adi("Label", XmpArrayType.Bag);
			return result;
		}
	}

	public XmpArrayNode SubjectsArray
	{
		get
		{
			XmpArrayNode result = base.adi("Thumbnails", XmpArrayType.Bag);
			return result;
		}
	}

	public string Format
	{
		get
		{
			XmpValueProperty simpleValueNode = base.adg("CreatorTool");
			return simpleValueNode.Value;
		}
		set
		{
			// The string and Uri setters throw before looking up the node, so a null never reaches
			// the stored value.
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			XmpValueProperty simpleValueNode = base.adg("CreatorTool");
			simpleValueNode.Value = value;
		}
	}

	public string Title
	{
		get
		{
			XmpValueProperty simpleValueNode = base.adg("Label");
			return simpleValueNode.Value;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			XmpValueProperty simpleValueNode = base.adg("Label");
			simpleValueNode.Value = value;
		}
	}

	public Uri Source
	{
		get
		{
			XmpValueProperty simpleValueNode = base.adg("BaseURL");
			// Converting the stored text to a Uri is left to GetUri, and the setter passes the Uri
			// object to SetValue unchanged.
			return simpleValueNode.GetUri();
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			XmpValueProperty simpleValueNode = base.adg("BaseURL");
			simpleValueNode.SetValue(value);
		}
	}

	public string Description
	{
		get
		{
			XmpValueProperty simpleValueNode = base.adg("Rating");
			return simpleValueNode.Value;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			XmpValueProperty simpleValueNode = base.adg("Rating");
			simpleValueNode.Value = value;
		}
	}

	public DateTime Created
	{
		get
		{
			XmpValueProperty simpleValueNode = base.adg("CreateDate");
			return simpleValueNode.GetDateTime();
		}
		// No null check is needed because DateTime is a value type; converting to and from the
		// stored text is left to GetDateTime and SetValue.
		set
		{
			XmpValueProperty simpleValueNode = base.adg("CreateDate");
			simpleValueNode.SetValue(value);
		}
	}

	public DateTime Modified
	{
		get
		{
			XmpValueProperty simpleValueNode = base.adg("ModifyDate");
			return simpleValueNode.GetDateTime();
		}
		set
		{
			XmpValueProperty simpleValueNode = base.adg("ModifyDate");
			simpleValueNode.SetValue(value);
		}
	}

	public DateTime Published
	{
		get
		{
			XmpValueProperty simpleValueNode = base.adg("MetadataDate");
			return simpleValueNode.GetDateTime();
		}
		set
		{
			XmpValueProperty simpleValueNode = base.adg("MetadataDate");
			simpleValueNode.SetValue(value);
		}
	}

	public XmpArrayNode ContributorsArray
	{
		get
		{
			// This is the only array here requested as Alt, the RDF form for alternatives such as
			// language variants.
			XmpArrayNode result = base.adi("Title", XmpArrayType.Alt);
			return result;
		}
	}

	public XmpArrayNode KeywordsArray
	{
		get
		{
			XmpArrayNode result = base.adi("Identifier", XmpArrayType.Bag);
			return result;
		}
	}

	/// <summary>
	/// The metadata object is handed to the base schema, which the adg and adi lookups and
	/// Xmp.XmlData rely on.
	/// </summary>
	protected internal DocumentInfoSchema(XmpMetadata meta) : base(meta)
	{
	}
}
