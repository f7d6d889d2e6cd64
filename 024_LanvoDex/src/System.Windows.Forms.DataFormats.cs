/*
 * Reads and writes three values of an XMP structure: Text and Language as strings and Uri as a
 * Uri. Each accessor looks up a value node through gmo, using a key built by Pdf3DActivation.b,
 * then reads or writes that node through kpf, kpk or kpg. Each setter rejects null before it
 * touches a node.
 */
using System;
using System.Xml;
using LanvoDex.Annotations;
using LanvoDex.Xmp;

internal class XmpDescriptor : XmpStructure
{
	internal XmpDescriptor(XmpMetadata metadata, XmlNode node, string prefix, string localName, string namespaceUri, bool create)
		: base(metadata, node, prefix, localName, namespaceUri, create)
	{
	}

	public string Text
	{
		get
		{
			XmpValueNode node = gmo(Pdf3DActivation.b("", 15));
			return node.kpf();
		}
		set
		{
			// Null is rejected before gmo runs, so a failed set never reaches a value node.
			if (value == null)
			{
				throw new ArgumentNullException(Pdf3DActivation.b("", 15));
			}
			XmpValueNode node = gmo(Pdf3DActivation.b("", 15));
			node.kpg(value);
		}
	}

	public string Language
	{
		get
		{
			XmpValueNode node = gmo(Pdf3DActivation.b("", 3));
			return node.kpf();
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(Pdf3DActivation.b("", 18));
			}
			XmpValueNode node = gmo(Pdf3DActivation.b("", 18));
			node.kpg(value);
		}
	}

	public Uri Uri
	{
		get
		{
			XmpValueNode node = gmo(Pdf3DActivation.b("", 1));
			return node.kpk();
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(Pdf3DActivation.b("", 5));
			}
			XmpValueNode node = gmo(Pdf3DActivation.b("", 5));
			node.kpg(value);
		}
	}

	protected override string GetFallbackText()
	{
		return Pdf3DActivation.b("", 7);
	}

	protected override string GetFallbackLabel()
	{
		return Pdf3DActivation.b("", 11);
	}

	/// <summary>
	/// The base hook is overridden with an empty body, so this structure sets up no entities.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
}
