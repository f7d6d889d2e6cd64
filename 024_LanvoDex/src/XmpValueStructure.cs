using System;
using LanvoDex.Xmp;

/// <summary>
/// Structure holding scale, offset, text and binary data values.
/// </summary>
internal class XmpValueStructure : XmpStructure
{
	#region constants

	private const string PrefixValue = "prefix";

	private const string NamespaceUriValue = "namespaceUri";

	private const string ScaleName = "scale";

	private const string OffsetName = "offset";

	private const string TextName = "text";

	private const string DataName = "data";

	/// <summary>
	/// Prefix of the structure
	/// </summary>
	protected override string Prefix
	{
		get { return PrefixValue; }
	}

	/// <summary>
	/// Namespace URI of the structure
	/// </summary>
	protected override string NamespaceUri
	{
		get { return NamespaceUriValue; }
	}

	#endregion

	#region p

	/// <summary>
	/// Gets or sets the scale.
	/// </summary>
	public float Scale
	{
		get { return GetSimpleProperty(ScaleName).GetReal(); }
		set { GetSimpleProperty(ScaleName).SetReal(value); }
	}

	/// <summary>
	/// Gets or sets the offset.
	/// </summary>
	public float Offset
	{
		get { return GetSimpleProperty(OffsetName).GetReal(); }
		set { GetSimpleProperty(OffsetName).SetReal(value); }
	}

	/// <summary>
	/// Gets or sets the text value.
	/// </summary>
	public string Text
	{
		get { return GetSimpleProperty(TextName).Value; }
		set
		{
			if (Text == null)
			throw new ArgumentNullException(TextName);
			GetSimpleProperty(TextName).Value = value;
		}
	}

	/// <summary>
	/// Binary data stored in Base 64.
	/// </summary>
	public byte[] Data
	{
		get { return Convert.FromBase64String(GetSimpleProperty(DataName).Value); }
		set
		{
			if (Data == null)
				throw new ArgumentNullException(DataName);
			GetSimpleProperty(DataName).Value = Convert.ToBase64String(value);
		}
	}
	#endregion

	#region Public & Protected & Internal Methods


	internal XmpValueStructure(XmpMetadata metadata, System.Xml.XmlNode xmlNode, string prefix, string propertyName,
		string namespaceUri, bool isNew)
		: base(metadata, xmlNode, prefix, propertyName, namespaceUri, isNew)
	{
	}

	/// <summary>
	/// Initializes the entities.
	/// </summary>
	protected override void InitializeEntities()
	{
	}

	#endregion
}
