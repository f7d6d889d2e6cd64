using System;
using LanvoDex.Xmp;

/// <summary>
/// Represents a resource reference structure.
/// </summary>
internal class XmpResourceStructure : XmpStructure
{
	#region Properties

	/// <summary>
	/// Gets or sets the title of the resource.
	/// </summary>
	public string ResourceTitle
	{
		get { return GetProperty("").GetText(); }
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException("");
			}
			GetProperty("").SetText(value);
		}
	}

	/// <summary>
	/// Gets or sets the label of the resource.
	/// </summary>
	public string ResourceLabel
	{
		get { return GetProperty("").GetText(); }
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException("");
			}
			GetProperty("").SetText(value);
		}
	}

	/// <summary>
	/// Gets or sets the URI of the resource.
	/// </summary>
	public Uri ResourceUri
	{
		get { return GetProperty("").GetUri(); }
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException("");
			}
			GetProperty("").SetUri(value);
		}
	}

	#endregion

	#region Constructors

	internal XmpResourceStructure(XmpMetadata metadata, System.Xml.XmlNode parent, string prefix, string field, string namespaceUri, bool readOnly)
		: base(metadata, parent, prefix, field, namespaceUri, readOnly)
	{

	}

	#endregion

	#region Overridden members

	/// <summary>
	/// Gets the namespace URI of the structure.
	/// </summary>
	protected override string StructureNamespace
	{
		get { return ""; }
	}

	/// <summary>
	/// Gets the prefix of the structure.
	/// </summary>
	protected override string StructurePrefix
	{
		get { return ""; }
	}

	#endregion

	#region Private methods

	/// <summary>
	/// Initializes all the entities.
	/// </summary>
	protected override void InitializeEntities()
	{
	}

	#endregion


}
