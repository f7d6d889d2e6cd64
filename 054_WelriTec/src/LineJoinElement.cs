/*
 * Records how line segments join, as round, bevel or miter with an optional miter limit. The kind
 * comes from the element's own name in XML and from tag 0 in binary, and ToXml chooses the output
 * element from JoinKind, ignoring tagName.
 */
using System;
using System.Xml;

internal class LineJoinElement : ElementBase
{
	internal LineJoinKind JoinKind;

	internal Nullable<int> MiterLimit;

	internal override void ReadBinary(BinaryStream stream)
	{
		long end = stream.method_116() + stream.method_99() + 4;
		stream.method_92(1L);
		byte tag;
		while ((tag = stream.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (tag)
			{
			case 1:
				MiterLimit = new Nullable<int>(stream.method_99());
				break;
			case 0:
				JoinKind = (LineJoinKind)stream.method_99();
				break;
			}
		}
		stream.method_90(end);
	}

	internal override string ToXml(string tagName)
	{
		// Round and Bevel return fixed text without using stringBuilder_0; any other JoinKind
		// value returns an empty string.
		switch (JoinKind)
		{
		default:
			return "";
		case LineJoinKind.Round:
			return "<a:round/>";
		case LineJoinKind.Bevel:
			return "<a:bevel/>";
		case LineJoinKind.Miter:
			stringBuilder_0.Append("<a:miter");
			// Example: Miter with MiterLimit 800000 gives <a:miter lim="800000"/>; with no limit
			// the lim attribute is left out.
			if (MiterLimit.HasValue)
			{
				stringBuilder_0.Append(" lim=\"").Append(MiterLimit.Value).Append("\"");
			}
			stringBuilder_0.Append("/>");
			return stringBuilder_0.ToString();
		}
	}

	internal override void ReadXml(XmlNode node)
	{
		string name;
		base.ReadXml(node);
		name = node.LocalName;
		if (!(name == "round"))
		{
			if (!(name == "bevel"))
			{
				if (name == "miter")
				{
					JoinKind = LineJoinKind.Miter;
					foreach (XmlAttribute attribute in node.Attributes)
					{
						if (attribute.LocalName == "lim")
						{
							// int.Parse throws a FormatException when lim is not an integer.
							MiterLimit = new Nullable<int>(int.Parse(attribute.Value));
						}
					}
				}
			}
			else
			{
				JoinKind = LineJoinKind.Bevel;
			}
		}
		else
		{
			JoinKind = LineJoinKind.Round;
		}
	}

	internal override byte[] Serialize()
	{
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		int kind = (int)JoinKind;
		class121_0.method_49(0, kind);
		class121_0.method_50(1, MiterLimit);
		class121_0.method_54(UnitConverter.ElementEndMarker);
		return class121_0.method_121();
	}
}
