/*
 * Holds one effect definition, an effect list or an effect DAG, chosen from the XML element's
 * local name or from a tag byte in the binary stream. Naming, XML and binary output all defer to
 * that content and give empty results when none was read.
 */
using System.Xml;

internal class EffectContainer : ElementBase
{
	internal ElementBase Content;

	internal EffectContainer()
	{
	}

	internal EffectContainer(string name)
		: base(name)
	{
	}

	internal override string GetContentName()
	{
		if (Content != null)
		{
			return Content.GetContentName();
		}
		return "";
	}

	internal override string BuildXml(string name)
	{
		return GetContentName();
	}

	internal override void ReadBinary(BinaryStream stream)
	{
		long start = stream.method_116();
		ulong num = stream.method_98();
		// A zero value returns with Content still null, and the stream is not moved back to start.
		if (num == 0L)
		{
			return;
		}
		switch (stream.method_93())
		{
		case 24:
			Content = new EffectDag("a:effectDag");
			break;
		case 1:
			Content = new EffectList("a:effectLst");
			break;
		}
		// Tag 24 picks the DAG and tag 1 the list. The saved start goes back to method_90 so the
		// chosen content reads its whole record, while any other tag falls to method_115.
		stream.method_90(start);
		if (Content != null)
		{
			Content.ReadBinary(stream);
		}
		else
		{
			stream.method_115();
		}
	}

	internal void ParseNode(XmlNode node)
	{
		string localName = node.LocalName;
		if (localName == "effectLst")
		{
			Content = new EffectList("a:effectLst");
			Content.ReadXml(node);
		}
		else if (localName == "effectDag")
		{
			Content = new EffectDag("a:effectDag");
			Content.ReadXml(node);
		}
	}

	internal override void ReadXml(XmlNode node)
	{
		ParseNode(node);
	}

	internal override byte[] ToBinary()
	{
		if (Content != null)
		{
			return Content.ToBinary();
		}
		return new byte[0];
	}
}
