/*
 * Describes a line end by its type, width and length, each held in its own object: binary reading
 * builds them from a code byte with FromCode, while XML reading stores the attribute text in
 * string_0. Serialize uses tag 0 for the type, 1 for the width and 2 for the length.
 */
using System.Xml;

internal class LineEndElement : ElementBase
{
	internal LineEndType EndType;

	internal LineEndSize Width;

	internal LineEndSize Length;

	internal LineEndElement(string name)
		: base(name)
	{
	}

	internal override void ReadBinary(BinaryStream stream)
	{
		long end = stream.method_116() + stream.method_99() + 4;
		stream.method_92(1L);
		byte tag;
		// Each tag is followed by one code byte; reading stops at the ElementEndMarker, and a
		// field whose tag never appears stays null.
		while ((tag = stream.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (tag)
			{
			case 0:
				EndType = new LineEndType();
				EndType.FromCode(stream.method_93());
				break;
			case 1:
				Width = new LineEndSize();
				Width.FromCode(stream.method_93());
				break;
			case 2:
				Length = new LineEndSize();
				Length.FromCode(stream.method_93());
				break;
			}
		}
		stream.method_90(end);
	}

	internal override string ToXml(string tagName)
	{
		stringBuilder_0.Append("<").Append(tagName);
		// Attributes are written in the order w, type, len, which differs from the binary tag
		// order.
		vmethod_19("w", Width);
		vmethod_19("type", EndType);
		vmethod_19("len", Length);
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		string name;
		base.ReadXml(node);
		foreach (XmlAttribute attribute in node.Attributes)
		{
			name = attribute.LocalName;
			if (!(name == "type"))
			{
				if (!(name == "w"))
				{
					if (name == "len")
					{
						Length = new LineEndSize();
						Length.string_0 = attribute.Value;
					}
				}
				else
				{
					Width = new LineEndSize();
					Width.string_0 = attribute.Value;
				}
			}
			else
			{
				EndType = new LineEndType();
				EndType.string_0 = attribute.Value;
			}
		}
	}

	internal override byte[] Serialize()
	{
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		vmethod_17(0, EndType);
		vmethod_17(1, Width);
		vmethod_17(2, Length);
		class121_0.method_54(UnitConverter.ElementEndMarker);
		return class121_0.method_121();
	}
}
