/// <summary>
/// Represents one XMP structure node, built from the metadata, an XmlNode, three strings and a
/// flag, all passed straight to the XmpStructure base. Each accessor turns a fixed index into a key
/// with PdfActionAnnotation.b, passes it to the inherited ᜇ, and reads or writes a string or bool
/// on the sprṛ object it returns. ItemList instead asks the inherited ᜀ for an ordered Seq array.
/// String setters throw ArgumentNullException for null before touching the structure.
/// </summary>
internal class PdfStructure : LanvoDex.Xmp.XmpStructure
{
	/// <summary>
	/// Both overrides return fixed text from indexes 11 and 16 and read nothing from the node.
	/// </summary>
	protected override string PrimaryValue()
	{
		return LanvoDex.Annotations.PdfActionAnnotation.b("", 11);
	}

	protected override string SecondaryValue()
	{
		return LanvoDex.Annotations.PdfActionAnnotation.b("", 16);
	}

	public string TertiaryValue()
	{
		sprṛ obj = ᜇ(LanvoDex.Annotations.PdfActionAnnotation.b("", 4));
		return obj.ᜆ();
	}

	public void SetItemList(string value)
	{
		// The local index serves as both the exception's parameter name and the key passed to ᜇ,
		// so the two stay tied when a changes.
		int a = 2;
		if (value == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		}
		sprṛ obj = ᜇ(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		obj.ᜀ(value);
	}

	public string QuaternaryValue()
	{
		sprṛ obj = ᜇ(LanvoDex.Annotations.PdfActionAnnotation.b("", 1));
		return obj.ᜆ();
	}

	public void SetOctonaryValue(string value)
	{
		int a = 13;
		if (value == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		}
		sprṛ obj = ᜇ(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		obj.ᜀ(value);
	}

	public string QuinaryValue()
	{
		sprṛ obj = ᜇ(LanvoDex.Annotations.PdfActionAnnotation.b("", 7));
		return obj.ᜆ();
	}

	public void SetTertiaryValue(string value)
	{
		int a = 9;
		if (value == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		}
		sprṛ obj = ᜇ(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		obj.ᜀ(value);
	}

	public string SenaryValue()
	{
		sprṛ obj = ᜇ(LanvoDex.Annotations.PdfActionAnnotation.b("", 8));
		return obj.ᜆ();
	}

	public void SetQuaternaryValue(string value)
	{
		int a = 11;
		if (value == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		}
		sprṛ obj = ᜇ(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		obj.ᜀ(value);
	}

	public string SeptenaryValue()
	{
		sprṛ obj = ᜇ(LanvoDex.Annotations.PdfActionAnnotation.b("", 19));
		return obj.ᜆ();
	}

	public void SetSenaryValue(string value)
	{
		int a = 5;
		if (value == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		}
		sprṛ obj = ᜇ(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		obj.ᜀ(value);
	}

	/// <summary>
	/// The bool comes from the parameterless ᜀ on the sprṛ object, while the string getters call
	/// its ᜆ.
	/// </summary>
	public bool Flag()
	{
		sprṛ obj = ᜇ(LanvoDex.Annotations.PdfActionAnnotation.b("", 15));
		return obj.ᜀ();
	}

	/// <summary>
	/// A bool cannot be null, so unlike the string setters this one writes without any argument
	/// check.
	/// </summary>
	public void SetFlag(bool value)
	{
		sprṛ obj = ᜇ(LanvoDex.Annotations.PdfActionAnnotation.b("", 18));
		obj.ᜀ(value);
	}

	public string OctonaryValue()
	{
		sprṛ obj = ᜇ(LanvoDex.Annotations.PdfActionAnnotation.b("", 4));
		return obj.ᜆ();
	}

	public void SetPrimaryValue(string value)
	{
		int a = 1;
		if (value == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		}
		sprṛ obj = ᜇ(LanvoDex.Annotations.PdfActionAnnotation.b("", a));
		obj.ᜀ(value);
	}

	/// <summary>
	/// Seq is the XMP array kind whose items keep their order, unlike Bag or Alt.
	/// </summary>
	public spr᳖ ItemList()
	{
		return ᜀ(LanvoDex.Annotations.PdfActionAnnotation.b("", 1), LanvoDex.Xmp.XmpArrayType.Seq);
	}

	/// <summary>
	/// The six arguments go to the base unchanged in the same order, and this class stores nothing
	/// of its own.
	/// </summary>
	internal PdfStructure(LanvoDex.Xmp.XmpMetadata A_0, System.Xml.XmlNode A_1, string A_2, string A_3, string A_4, bool A_5)
		: base(A_0, A_1, A_2, A_3, A_4, A_5)
	{
	}

	/// <summary>
	/// The override has an empty body, so this structure adds no entries of its own at this step.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
}
