/*
 * Exposes values of an XMP metadata structure as typed properties, each backed by a value node
 * that GetValueNode finds by a key from PdfNamedAction.DecodeString. Getters read the node as a
 * float or string, and setters write the new value into it. The prefix and namespace overrides
 * come from decoded strings too, and construction is left entirely to XmpStructure.
 */
using System;
using System.Xml;

using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class NamedActionStructure : XmpStructure
{
	#region Properties

	public float Weight
	{
		get
		{
			XmpValueNode node = GetValueNode(PdfNamedAction.DecodeString("", 1));
			return node.GetFloat();
		}
	}

	public float Depth
	{
		get
		{
			XmpValueNode node = GetValueNode(PdfNamedAction.DecodeString("", 15));
			return node.GetFloat();
		}
		set
		{
			XmpValueNode node = GetValueNode(PdfNamedAction.DecodeString("", 0));
			node.SetValue(value);
		}
	}

	public float Ratio
	{
		set
		{
			XmpValueNode node = GetValueNode(PdfNamedAction.DecodeString("", 12));
			node.SetValue(value);
		}
	}

	public String Label
	{
		get
		{
			XmpValueNode node = GetValueNode(PdfNamedAction.DecodeString("", 17));
			return node.GetString();
		}
		set
		{
			// A null label is rejected before any node lookup, so the node never receives a null
			// string.
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.DecodeString("", 10));
			}
			XmpValueNode node = GetValueNode(PdfNamedAction.DecodeString("", 10));
			node.SetValue(value);
		}
	}

	protected override String PrefixText
	{
		get { return PdfNamedAction.DecodeString("", 7); }
	}

	protected override String NamespaceText
	{
		get { return PdfNamedAction.DecodeString("", 11); }
	}

	#endregion

	/// <summary>
	/// Adds no state of its own and hands every argument unchanged to the XmpStructure constructor.
	/// </summary>
	internal NamedActionStructure(XmpMetadata metadata, XmlNode xmlNode, String preferredPrefix, String namespaceUri, String arrayName, bool isMulti)
		: base(metadata, xmlNode, preferredPrefix, namespaceUri, arrayName, isMulti)
	{
	}

	/// <summary>
	/// Left empty, so this type sets up nothing extra during entity initialization.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
}
