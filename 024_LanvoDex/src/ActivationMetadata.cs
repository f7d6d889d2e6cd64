/*
 * Reads and writes the named values of an XMP structure through paired get and set methods. Each
 * getter finds a value node with gmo, using a key returned by Pdf3DActivation.b, and reads it
 * through kpf (or kph for the boolean). Each string setter first throws ArgumentNullException on
 * null and then writes through kpg. Sequence returns an ordered array value, and the constructor
 * passes every argument unchanged to the XmpStructure base.
 */
using System;
using System.Xml;
using LanvoDex.Annotations;
using LanvoDex.Xmp;

internal class ActivationMetadata : XmpStructure
{
	/// <summary>
	/// Supplies the base class with a key string produced by Pdf3DActivation.b.
	/// </summary>
	protected override string __nb4944c6ff08dc6f43da2e9c8()
	{
		return Pdf3DActivation.b("", 7);
	}

	protected override string __neb624dbe56eb6620ae62080c()
	{
		return Pdf3DActivation.b("", 10);
	}

	/// <summary>
	/// The value comes straight from the node that gmo returns, with no caching, so later writes
	/// show up on the next read.
	/// </summary>
	public string Condition()
	{
		XmpValueNode node = gmo(Pdf3DActivation.b("", 7));
		return node.kpf();
	}

	public void Condition(string value)
	{
		// The check runs before gmo, so a null argument throws without looking up or touching any
		// node.
		if (value == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("", 4));
		}
		XmpValueNode node = gmo(Pdf3DActivation.b("", 4));
		node.kpg(value);
	}

	public string Trigger()
	{
		XmpValueNode node = gmo(Pdf3DActivation.b("", 5));
		return node.kpf();
	}

	public void Trigger(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("", 5));
		}
		XmpValueNode node = gmo(Pdf3DActivation.b("", 5));
		node.kpg(value);
	}

	public string Mode()
	{
		XmpValueNode node = gmo(Pdf3DActivation.b("", 15));
		return node.kpf();
	}

	public void Mode(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("", 6));
		}
		XmpValueNode node = gmo(Pdf3DActivation.b("", 6));
		node.kpg(value);
	}

	public string Priority()
	{
		XmpValueNode node = gmo(Pdf3DActivation.b("", 18));
		return node.kpf();
	}

	public void Url(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("", 4));
		}
		XmpValueNode node = gmo(Pdf3DActivation.b("", 4));
		node.kpg(value);
	}

	public string Script()
	{
		XmpValueNode node = gmo(Pdf3DActivation.b("", 12));
		return node.kpf();
	}

	public void Script(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("", 4));
		}
		XmpValueNode node = gmo(Pdf3DActivation.b("", 4));
		node.kpg(value);
	}

	/// <summary>
	/// Reads through kph rather than kpf, so the node's content comes back as a bool instead of
	/// text.
	/// </summary>
	public bool Visible()
	{
		XmpValueNode node = gmo(Pdf3DActivation.b("", 1));
		return node.kph();
	}

	/// <summary>
	/// There is no null check here because a bool argument cannot be null.
	/// </summary>
	public void Visible(bool value)
	{
		XmpValueNode node = gmo(Pdf3DActivation.b("", 19));
		node.kpg(value);
	}

	public string Version()
	{
		XmpValueNode node = gmo(Pdf3DActivation.b("", 0));
		return node.kpf();
	}

	public void Version(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("", 16));
		}
		XmpValueNode node = gmo(Pdf3DActivation.b("", 16));
		node.kpg(value);
	}

	/// <summary>
	/// XmpArrayType.Seq asks gmq for an ordered array rather than an unordered bag.
	/// </summary>
	public BagValue Sequence()
	{
		return gmq(Pdf3DActivation.b("", 1), XmpArrayType.Seq);
	}

	internal ActivationMetadata(XmpMetadata metadata, XmlNode parent, string prefix, string name, string namespaceUri, bool insideArray)
		: base(metadata, parent, prefix, name, namespaceUri, insideArray)
	{
	}

	protected override void InitializeEntities()
	{
	}
}
