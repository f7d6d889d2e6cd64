/*
 * Holds a connection site, which is an angle plus an optional x/y position, and converts it
 * between XML and a tagged binary record. Tags 0, 1 and 2 carry X, Y and Angle in both ToBytes and
 * ReadBinary.
 */
using System.Linq;
using System.Xml;

internal class ConnectionSite : ElementBase
{
	internal string X;

	internal string Y;

	internal string Angle;

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
		foreach (object obj in node.Attributes)
		{
			XmlAttribute attribute = (XmlAttribute)obj;
			if (attribute.LocalName == "ang")
			{
				this.Angle = attribute.Value;
			}
		}
		// Only pos children are read. Each child is handled as an XmlNode rather than cast to
		// XmlElement, so comments and other node kinds simply fail the name test.
		foreach (object obj2 in node.ChildNodes)
		{
			XmlNode child = (XmlNode)obj2;
			if (child.LocalName == "pos")
			{
				foreach (object obj3 in child.Attributes)
				{
					XmlAttribute attribute = (XmlAttribute)obj3;
					string localName = attribute.LocalName;
					if (!(localName == "x"))
					{
						if (localName == "y")
						{
							this.Y = attribute.Value;
						}
					}
					else
					{
						this.X = attribute.Value;
					}
				}
			}
		}
	}

	internal override string ToXml(string tagName)
	{
		base.stringBuilder_0.Append("<").Append(tagName);
		this.vmethod_35("ang", this.Angle);
		base.stringBuilder_0.Append(">");
		// The pos child is omitted only when both X and Y are null or empty; if just one of them
		// is set, pos is still written.
		if (!string.IsNullOrEmpty(this.X) || !string.IsNullOrEmpty(this.Y))
		{
			base.stringBuilder_0.Append("<a:pos");
			this.vmethod_35("x", this.X);
			this.vmethod_35("y", this.Y);
			base.stringBuilder_0.Append("/>");
		}
		base.stringBuilder_0.Append("</").Append(tagName).Append(">");
		return base.stringBuilder_0.ToString();
	}

	internal override byte[] ToBytes()
	{
		base.class121_0.method_54(UnitConverter.ElementBeginMarker);
		base.class121_0.method_79(0, this.X);
		base.class121_0.method_79(1, this.Y);
		base.class121_0.method_79(2, this.Angle);
		base.class121_0.method_54(UnitConverter.ElementEndMarker);
		return base.class121_0.method_121();
	}

	internal override void ReadBinary(BinaryStream stream)
	{
		BinaryStream reader = stream;
		// The framing matches AdjustHandle.ReadBinary: the end is fixed from method_116 plus the
		// first 32-bit value plus 4, and it is handed to method_90 after the loop. Each record
		// skips one byte and then five more, and tags of 3 or above are read and dropped. The last
		// record overwrites earlier ones.
		long end = reader.method_116() + (long)((ulong)reader.method_98()) + 4L;
		uint count = reader.method_98();
		for (int i = 0; i < count; i++)
		{
			reader.method_93();
			reader.method_92(5L);
			string[] values = new string[3];
			byte tag;
			while ((tag = reader.method_93()) != UnitConverter.ElementEndMarker)
			{
				string value = reader.method_108();
				if ((int)tag < values.Length)
				{
					values[(int)tag] = value;
				}
			}
			this.X = values[0];
			this.Y = values[1];
			this.Angle = values[2];
		}
		reader.method_90(end);
	}
}
