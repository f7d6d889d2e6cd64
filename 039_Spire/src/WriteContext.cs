/*
 * Bundles the XmlWriter, the StyleInfoStoreBase being written and the StyleInfoProperty being
 * written into FlagEventArgs. All three are set once in the constructor and exposed read-only.
 */
using System.Xml;
using Spire.Windows.Styles;

internal sealed class WriteContext : FlagEventArgs
{
	public WriteContext(XmlWriter writer, StyleInfoStoreBase context, StyleInfoProperty property)
	{
		this.writer = writer;
		this.context = context;
		this.property = property;
	}

	public XmlWriter Writer
	{
		get
		{
			return this.writer;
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

	private XmlWriter writer;

	private StyleInfoStoreBase context;

	private StyleInfoProperty property;
}
