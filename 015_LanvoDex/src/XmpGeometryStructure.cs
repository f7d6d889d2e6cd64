using System;
using LanvoDex.Xmp;

/// <summary>
/// Represents a dimensions structure.
/// </summary>
internal class XmpGeometryStructure : XmpStructure
{
	#region Properties

	/// <summary>
	/// Gets or sets the width.
	/// </summary>
	public float Width
	{
		get { return GetProperty("").GetFloat(); }
		set { GetProperty("").SetFloat(value); }
	}

	/// <summary>
	/// Gets or sets the height.
	/// </summary>
	public float Height
	{
		get { return GetProperty("").GetFloat(); }
		set { GetProperty("").SetFloat(value); }
	}

	/// <summary>
	/// Gets or sets the units of the dimensions.
	/// </summary>
	public string Units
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

	#endregion

	#region Constructors

	internal XmpGeometryStructure(XmpMetadata metadata, System.Xml.XmlNode parent, string prefix, string field, string namespaceUri, bool readOnly)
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
