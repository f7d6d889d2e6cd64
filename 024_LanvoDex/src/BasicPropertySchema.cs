/// <summary>
/// Exposes typed get and set accessors for one XMP schema, reporting its kind as BasicSchema and
/// working on the XmpMetadata given to the constructor. Each scalar accessor turns a fixed index
/// into a key with PdfActionAnnotation.b, passes the key to the inherited ᜆ, and reads or writes a
/// string, Uri or DateTime on the sprṛ object it returns. The array accessors instead pass a key
/// and an XmpArrayType to the inherited ᜀ and return its spr᳖ result. Setters taking reference
/// types reject null before any property is touched.
/// </summary>
internal class BasicPropertySchema : LanvoDex.Xmp.XmpSchema
{
	public override LanvoDex.Xmp.XmpSchemaType SchemaKind()
	{
		return LanvoDex.Xmp.XmpSchemaType.BasicSchema;
	}

	protected override string NamespacePrefix()
	{
		return LanvoDex.Annotations.PdfActionAnnotation.b("", 15);
	}

	/// <summary>
	/// The test searches the metadata's whole inner XML text for the string produced by index 16,
	/// and the text returned also comes from index 16.
	/// </summary>
	protected override string SchemaLabel()
	{
		int a = 16;
		if (base.Xmp.XmlData.InnerXml.ToString().Contains(LanvoDex.Annotations.PdfActionAnnotation.b("", a)))
		{
			return LanvoDex.Annotations.PdfActionAnnotation.b("", a);
		}
		return LanvoDex.Annotations.PdfActionAnnotation.b("", a);
	}

	/// <summary>
	/// Bag is the XMP array kind for unordered collections, so the caller gets the items with no
	/// defined order.
	/// </summary>
	public spr᳖ BagList()
	{
		return ᜀ(LanvoDex.Annotations.PdfActionAnnotation.b("", 8), LanvoDex.Xmp.XmpArrayType.Bag);
	}

	public spr᳖ Contributors()
	{
		return ᜀ(LanvoDex.Annotations.PdfActionAnnotation.b("", 19), LanvoDex.Xmp.XmpArrayType.Bag);
	}

	public string Title()
	{
		sprṛ obj = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", 15));
		return obj.ᜆ();
	}

	public void SetTitle(string value)
	{
		// The one local index supplies both the exception's parameter name and the property key,
		// so changing a changes both together.
		int a = 9;
		if (value == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		}
		sprṛ obj = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		obj.ᜀ(value);
	}

	public string Description()
	{
		sprṛ obj = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", 0));
		return obj.ᜆ();
	}

	public void SetRights(string value)
	{
		int a = 4;
		if (value == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		}
		sprṛ obj = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		obj.ᜀ(value);
	}

	public System.Uri Homepage()
	{
		sprṛ obj = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", 8));
		return obj.ᜃ();
	}

	/// <summary>
	/// Uri is a reference type, so null is rejected here before any property is touched, just as in
	/// the string setters.
	/// </summary>
	public void SetHomepage(System.Uri value)
	{
		int a = 12;
		if (value == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		}
		sprṛ obj = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		obj.ᜀ(value);
	}

	public string Rights()
	{
		sprṛ obj = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", 4));
		return obj.ᜆ();
	}

	public void SetDescription(string value)
	{
		int a = 18;
		if (value == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		}
		sprṛ obj = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		obj.ᜀ(value);
	}

	/// <summary>
	/// The DateTime comes from the sprṛ object's ᜂ, the same call the other date getters use.
	/// </summary>
	public System.DateTime CreateDate()
	{
		sprṛ obj = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", 0));
		return obj.ᜂ();
	}

	/// <summary>
	/// DateTime is a value type and cannot be null, so the date setters have no argument check.
	/// </summary>
	public void SetCreateDate(System.DateTime value)
	{
		sprṛ obj = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", 13));
		obj.ᜀ(value);
	}

	public System.DateTime ModifyDate()
	{
		sprṛ obj = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", 19));
		return obj.ᜂ();
	}

	public void SetModifyDate(System.DateTime value)
	{
		sprṛ obj = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", 9));
		obj.ᜀ(value);
	}

	public System.DateTime MetadataDate()
	{
		sprṛ obj = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", 10));
		return obj.ᜂ();
	}

	public void SetMetadataDate(System.DateTime value)
	{
		sprṛ obj = ᜆ(LanvoDex.Annotations.PdfActionAnnotation.b("", 14));
		obj.ᜀ(value);
	}

	/// <summary>
	/// Alt is the XMP array kind for alternative values of one property, unlike the Bag lists
	/// above.
	/// </summary>
	public spr᳖ AltList()
	{
		return ᜀ(LanvoDex.Annotations.PdfActionAnnotation.b("", 11), LanvoDex.Xmp.XmpArrayType.Alt);
	}

	public spr᳖ ThumbnailsBag()
	{
		return ᜀ(LanvoDex.Annotations.PdfActionAnnotation.b("", 13), LanvoDex.Xmp.XmpArrayType.Bag);
	}

	/// <summary>
	/// The schema keeps no state of its own, and every accessor reaches the metadata through the
	/// base class.
	/// </summary>
	protected internal BasicPropertySchema(LanvoDex.Xmp.XmpMetadata A_0)
		: base(A_0)
	{
	}
}
