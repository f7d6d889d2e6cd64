/*
 * Maps spherical rotation coordinates (lat, lon, rev), each an optional integer that is written to
 * XML only when set. WriteXml emits a self-closing element, and WriteBinary writes codes 0 to 2
 * between begin and end markers. ReadBinary reads the values back under those same codes.
 */
using System.Xml;

/// <summary>
/// CT_SphereCoords
/// </summary>
internal class Rotation:ElementBase
{
	internal int? Latitude = null;//lat
	internal int? Longitude = null;//lon
	internal int? Revolution = null;//rev
	internal override string WriteXml()
	{
        // ElementName defaults to a:rot, and that default stays set afterwards.
        if (string.IsNullOrEmpty(ElementName))
        {
            ElementName = "a:rot";
        }
		return WriteXml(ElementName);
	}
	internal override string WriteXml(string elementName)
	{
		Builder.Append("<"+elementName);
		// Each unset value emits no attribute: with only Latitude set to 0, the output is <a:rot
		// lat="0" />.
		if(Latitude.HasValue)
		{
            Builder.Append(" lat=\"" + Latitude.Value + "\"");
		}
        if (Longitude.HasValue)
        {
            Builder.Append(" lon=\"" + Longitude.Value + "\"");
        }
        if (Revolution.HasValue)
        {
            Builder.Append(" rev=\"" + Revolution.Value + "\"");
        }
		Builder.Append(" />");
		return Builder.ToString();
	}
	internal override void ReadXml(XmlNode node)
	{
        base.ReadXml(node);
		string localName;
		foreach (XmlAttribute xmlAttribute in node.Attributes)
		{
			localName = xmlAttribute.LocalName;
			switch (localName)
			{
				case "lat":
                    Latitude = new int?(int.Parse(xmlAttribute.Value));
					break;
				case "lon":
					Longitude = new int?(int.Parse(xmlAttribute.Value));
					break;
				case "rev":
					Revolution = new int?(int.Parse(xmlAttribute.Value));;
					break;
			}
		}
	}
	internal override byte[] WriteBinary()
	{
		Writer.WriteByte(UnitConverter.ElementBeginMarker);
		Writer.WriteNullableInt32(0,Latitude);
		Writer.WriteNullableInt32(1,Longitude);
		Writer.WriteNullableInt32(2,Revolution);
		Writer.WriteByte(UnitConverter.ElementEndMarker);
		return Writer.ToArray();
	}
	internal override void ReadBinary(BinaryStream stream)
	{
		long end = stream.GetPosition() + (long)stream.ReadInt32() + 4L;
		stream.Skip(1L);

		byte code;
		// Any code other than 0 to 2 ends the loop early; the Seek to end afterwards still leaves
		// the stream at the close of the block.
		while((code = stream.ReadByte())!=UnitConverter.ElementEndMarker)
		{
			if(code==0)
			{
				this.Latitude = new int?(stream.ReadInt32());
			}
			else if(1==code)
			{
				this.Longitude = new int?(stream.ReadInt32());
			}
			else if(2==code)
			{
				this.Revolution = new int?(stream.ReadInt32());
			}
			else
			{
				break;
			}
		}

		stream.Seek(end);
	}
}
