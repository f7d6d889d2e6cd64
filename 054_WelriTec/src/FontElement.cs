/*
 * Carries four font attributes as raw strings and copies them between XML attributes, XML text and
 * tagged binary records, with no parsing or checking of the values. Binary tags 0 charset, 1
 * panose, 2 pitchFamily and 3 typeface are shared by Serialize and ReadBinary.
 */
using System.Xml;

internal class FontElement : ElementBase
{
	internal string Charset;

	internal string Panose;

	internal string PitchFamily;

	internal string Typeface;

	internal FontElement()
	{
	}

	internal FontElement(string name)
		: base(name)
	{
	}

	internal override string ToXml(string tagName)
	{
		stringBuilder_0.Append("<").Append(tagName);
		vmethod_35("charset", Charset);
		vmethod_35("panose", Panose);
		vmethod_35("pitchFamily", PitchFamily);
		vmethod_35("typeface", Typeface);
		stringBuilder_0.Append("/>");
		return stringBuilder_0.ToString();
	}

	internal override void ReadXml(XmlNode node)
	{
		string name;
		base.ReadXml(node);
		// The nested checks act as a switch on the attribute's local name; any other attribute is
		// ignored, and a repeated one keeps the last value.
		foreach (XmlAttribute attribute in node.Attributes)
		{
			name = attribute.LocalName;
			if (!(name == "charset"))
			{
				if (!(name == "panose"))
				{
					if (!(name == "pitchFamily"))
					{
						if (name == "typeface")
						{
							Typeface = attribute.Value;
						}
					}
					else
					{
						PitchFamily = attribute.Value;
					}
				}
				else
				{
					Panose = attribute.Value;
				}
			}
			else
			{
				Charset = attribute.Value;
			}
		}
	}

	internal override byte[] Serialize()
	{
		class121_0.method_54(UnitConverter.ElementBeginMarker);
		class121_0.method_79(0, Charset);
		class121_0.method_79(1, Panose);
		class121_0.method_79(2, PitchFamily);
		class121_0.method_79(3, Typeface);
		class121_0.method_54(UnitConverter.ElementEndMarker);
		return class121_0.method_121();
	}

	internal override void ReadBinary(BinaryStream stream)
	{
		long end = stream.method_116() + stream.method_99() + 4;
		stream.method_92(1L);
		byte tag;
		// Records are read until the ElementEndMarker byte; an unknown tag matches no case and the
		// loop simply reads the next byte.
		while ((tag = stream.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (tag)
			{
			case 0:
				Charset = stream.method_108();
				break;
			case 1:
				Panose = stream.method_108();
				break;
			case 2:
				PitchFamily = stream.method_108();
				break;
			case 3:
				Typeface = stream.method_108();
				break;
			}
		}
		stream.method_90(end);
	}
}
