using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

/// <summary>
/// This instance represents a structure holding width, height and a text value.
/// </summary>
internal class XmpDimensionsStructure : XmpStructure
{
	public float Width
	{
		get { return GetValueNode(PdfNamedAction.b("", 4)).FloatValue; }
		set { GetValueNode(PdfNamedAction.b("", 18)).FloatValue = value; }
	}
	public float Height
	{
		get { return GetValueNode(PdfNamedAction.b("", 12)).FloatValue; }
		set { GetValueNode(PdfNamedAction.b("", 6)).FloatValue = value; }
	}
	public string Text
	{
		get { return GetValueNode(PdfNamedAction.b("", 15)).Value; }
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 5));
			}
			GetValueNode(PdfNamedAction.b("", 5)).Value = value;
		}
	}
	/// <summary>
	/// Creates an instance of this class.
	/// </summary>
	/// <param name="document">The XmpMetadata instance associated with this structure.</param>
	/// <param name="node">The parent node.</param>
	/// <param name="nameSpace">The namespace to which this structure should belong.</param>
	/// <param name="prefix">The prefix to use for the structure.</param>
	/// <param name="namespaceAbbreviation">The abbreviation which is mapped to the namespace in the document.</param>
	/// <param name="isAttribute">Whether the structure is stored as an attribute.</param>
	internal XmpDimensionsStructure(XmpMetadata document, XmlNode node, string nameSpace, string prefix, string namespaceAbbreviation, bool isAttribute)
		: base(document, node, nameSpace, prefix, namespaceAbbreviation, isAttribute)
	{
	}
	/// <summary>
	/// Initializes the mappings.
	/// </summary>
	override protected void InitializeEntities()
	{
	}
	/// <summary>
	/// Gets the namespace of the structure.
	/// </summary>
	override protected string NamespaceUri
	{
		get { return PdfNamedAction.b("", 0); }
	}
	/// <summary>
	/// Gets the prefix of the structure.
	/// </summary>
	override protected string Prefix
	{
		get { return PdfNamedAction.b("", 2); }
	}
}
