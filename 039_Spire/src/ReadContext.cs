/*
 * Bundles the XmlReader, the StyleInfoStoreBase being filled and the StyleInfoProperty being read
 * into FlagEventArgs. All three are set once in the constructor and exposed read-only.
 */
using System.Xml;
using Spire.Windows.Styles;

internal sealed class ReadContext : FlagEventArgs
{
	public ReadContext(XmlReader reader, StyleInfoStoreBase context, StyleInfoProperty property)
	{
		this.reader = reader;
		this.context = context;
		this.property = property;
	}

	public XmlReader Reader
	{
		get
		{
			return this.reader;
		}
	}

	public StyleInfoStoreBase Context
	{
		get
		{
			return this.context;
		}
	}

	public StyleInfoProperty Property
	{
		get
		{
			return this.property;
		}
	}

	private XmlReader reader;

	private StyleInfoStoreBase context;

	private StyleInfoProperty property;
}
