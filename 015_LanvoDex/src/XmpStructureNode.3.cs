/// <summary>
/// Exposes a fixed set of tiff: properties of an XMP structure as accessors that read values with
/// cdu(name).hej() and write them with cdu(name).hek(value). Each string setter throws
/// ArgumentNullException, named after its property, before writing a null. The method names differ
/// from the properties they touch: for example, Name() reads tiff:XResolution, while Name(string)
/// writes tiff:PhotometricInterpretation. tiff:PlanarConfiguration is read both as a bool and as a
/// string, and tiff:BitsPerSample is returned as a Seq array through cdv.
/// </summary>
internal class XmpStructureNode : LanvoDex.Xmp.XmpStructure
{
	[System.Runtime.CompilerServices.SpecialName]
	protected override string __na46e37632fa6ca51a13fe39a()
	{
		return "tiff:ResolutionUnit";
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string __ncd70bea023f752a0564abb6e()
	{
		return "tiff:XResolution";
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Name()
	{
		return cdu("tiff:XResolution").hej();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Identifier(string value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException("tiff:XResolution");
		}
		cdu("tiff:XResolution").hek(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Value()
	{
		return cdu("tiff:YResolution").hej();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Description(string value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException("tiff:YResolution");
		}
		cdu("tiff:YResolution").hek(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Keywords()
	{
		return cdu("tiff:PhotometricInterpretation").hej();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Name(string value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException("tiff:PhotometricInterpretation");
		}
		cdu("tiff:PhotometricInterpretation").hek(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Subject()
	{
		return cdu("tiff:Orientation").hej();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Value(string value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException("tiff:Orientation");
		}
		cdu("tiff:Orientation").hek(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Format()
	{
		return cdu("tiff:SamplesPerPixel").hej();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Subject(string value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException("tiff:SamplesPerPixel");
		}
		cdu("tiff:SamplesPerPixel").hek(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Enabled()
	{
		// This reads the same tiff:PlanarConfiguration entry as Description(), but through the
		// parameterless hek() rather than hej().
		return cdu("tiff:PlanarConfiguration").hek();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsEnabled(bool value)
	{
		cdu("tiff:PlanarConfiguration").hek(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Description()
	{
		return cdu("tiff:PlanarConfiguration").hej();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void __na46e37632fa6ca51a13fe39a(string value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException("tiff:ResolutionUnit");
		}
		cdu("tiff:ResolutionUnit").hek(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public spr3718 Identifier()
	{
		// Unlike the other accessors, this one goes through cdv and asks for a Seq-typed array
		// instead of a single value.
		return cdv("tiff:BitsPerSample", LanvoDex.Xmp.XmpArrayType.Seq);
	}

	internal XmpStructureNode(LanvoDex.Xmp.XmpMetadata metadata, System.Xml.XmlNode node, string prefix, string localName, string namespaceUri, bool isNew)
		: base(metadata, node, prefix, localName, namespaceUri, isNew)
	{
	}

	/// <summary>
	/// The empty body adds no entities beyond what the base constructor sets up.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
}
