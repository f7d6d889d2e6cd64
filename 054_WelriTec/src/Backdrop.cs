/*
 * Maps a backdrop element between XML and a tagged binary layout: an anchor point and two
 * direction vectors, each held as three integers. ReadXml fills the nine fields from the anchor,
 * norm and up children, and WriteXml writes all of them back, zeros included. WriteBinary emits
 * the nine values between begin and end markers under codes 0 to 8, and ReadBinary assigns fields
 * by those same codes, so a change to one code list must be made in the other.
 */
using System.Xml;

/// <summary>
/// backdrop
/// </summary>
internal class Backdrop:ElementBase
{
	#region Fields
	/// <summary>
	/// Each coordinate and vector component stays 0 when the XML or binary input does not supply
	/// it.
	/// </summary>
	internal int AnchorX = 0;//x
	internal int AnchorY = 0;//y
	internal int AnchorZ = 0;//z
	internal int NormalDx = 0;//dx
	internal int NormalDy = 0;//dy
	internal int NormalDz = 0;//dz
	internal int UpDx = 0;//dx
	internal int UpDy = 0;//dy
	internal int UpDz = 0;//dz
	#endregion
    #region Methods
	/// <summary>
	/// Only children named anchor, norm and up are read, and within them only the listed attribute
	/// names; other children and attributes are ignored. int.Parse throws FormatException on
	/// non-integer text and OverflowException on a value outside Int32, so one bad attribute aborts
	/// the whole read. If a child repeats, the later one overwrites the earlier values.
	/// </summary>
	internal override void ReadXml(System.Xml.XmlNode node)
	{
        base.ReadXml(node);
		string localName;
		foreach (XmlNode xmlNode in node.ChildNodes)
		{
			localName = xmlNode.LocalName;
			switch (localName)
			{
				case "anchor":
					foreach (XmlAttribute xmlAttribute in xmlNode.Attributes)
					{
						localName = xmlAttribute.LocalName;
						switch (localName)
						{
							case "x":
								AnchorX = int.Parse(xmlAttribute.Value);
								break;
							case "y":
								AnchorY = int.Parse(xmlAttribute.Value);
								break;
							case "z":
								AnchorZ = int.Parse(xmlAttribute.Value);
								break;
						}
					}
					break;
				case "norm":
					foreach (XmlAttribute xmlAttribute in xmlNode.Attributes)
					{
						localName = xmlAttribute.LocalName;
						switch (localName)
						{
							case "dx":
								NormalDx = int.Parse(xmlAttribute.Value);
								break;
							case "dy":
								NormalDy = int.Parse(xmlAttribute.Value);
								break;
							case "dz":
								NormalDz = int.Parse(xmlAttribute.Value);
								break;
						}
					}
					break;
				case "up":
					foreach (XmlAttribute xmlAttribute in xmlNode.Attributes)
					{
						localName = xmlAttribute.LocalName;
						switch (localName)
						{
							case "dx":
								UpDx = int.Parse(xmlAttribute.Value);
								break;
							case "dy":
								UpDy = int.Parse(xmlAttribute.Value);
								break;
							case "dz":
								UpDz = int.Parse(xmlAttribute.Value);
								break;
						}
					}
					break;
			}
		}
	}
	/// <summary>
	/// Codes 0 to 2 carry the anchor, 3 to 5 the normal and 6 to 8 the up vector. ReadBinary
	/// assigns fields by these numbers, so their order and numbering must not drift apart. All nine
	/// values are written even when they are zero.
	/// </summary>
	internal override byte[] WriteBinary()
	{
		Writer.WriteByte(UnitConverter.ElementBeginMarker);
		Writer.WriteInt32((long)0, AnchorX);
		Writer.WriteInt32((long)1, AnchorY);
		Writer.WriteInt32((long)2, AnchorZ);
		Writer.WriteInt32((long)3, NormalDx);
		Writer.WriteInt32((long)4, NormalDy);
		Writer.WriteInt32((long)5, NormalDz);
		Writer.WriteInt32((long)6, UpDx);
		Writer.WriteInt32((long)7, UpDy);
		Writer.WriteInt32((long)8, UpDz);
		Writer.WriteByte(UnitConverter.ElementEndMarker);

		return Writer.ToArray();
	}
	internal override void ReadBinary(BinaryStream stream)
	{
		// The block starts with a 4-byte length that excludes itself, so the end is taken from the
		// position before that length is read. For example, at position 100 with length 40, end is
		// 144. The Skip that follows passes over one byte before the coded values.
		long end = stream.GetPosition() + (long)stream.ReadInt32() + 4L;
		stream.Skip(1L);
		byte code;
		while ((code = stream.ReadByte()) != UnitConverter.ElementEndMarker)
		{
			if (code == 0)
			{
				AnchorX = stream.ReadInt32();
			}
			else if (1 == code)
			{
				AnchorY = stream.ReadInt32();
			}
			else if (2 == code)
			{
				AnchorZ = stream.ReadInt32();
			}
			else if (3 == code)
			{
				NormalDx = stream.ReadInt32();
			}
			else if (4 == code)
			{
				NormalDy = stream.ReadInt32();
			}
			else if (5 == code)
			{
				NormalDz = stream.ReadInt32();
			}
			else if (6 == code)
			{
				UpDx = stream.ReadInt32();
			}
			else if (7 == code)
			{
				UpDy = stream.ReadInt32();
			}
            else if (8 == code)
            {
                UpDz = stream.ReadInt32();
            }
		}
		// Seeking to the computed end leaves the stream just past this block whatever the loop
		// consumed, so the caller's next read starts on the following element.
		stream.Seek(end);
	}
    internal override string WriteXml()
    {
        return WriteXml("a:backdrop");
    }
	/// <summary>
	/// Writes anchor, norm and up with every value, in the order the schema above requires. The
	/// result is the whole Builder text, so any earlier appends to Builder appear in it too.
	/// </summary>
	internal override string WriteXml(string elementName)
	{
		//<xsd:complexType name="CT_Backdrop">
		//  <xsd:sequence>
		//    <xsd:element name="anchor" type="CT_Point3D" minOccurs="1" maxOccurs="1"/>
		//    <xsd:element name="norm" type="CT_Vector3D" minOccurs="1" maxOccurs="1"/>
		//    <xsd:element name="up" type="CT_Vector3D" minOccurs="1" maxOccurs="1"/>
		//    <xsd:element name="extLst" type="CT_OfficeArtExtensionList" minOccurs="0" maxOccurs="1"/>
		//  </xsd:sequence>
		//</xsd:complexType>
		//<xsd:complexType name="CT_Point3D">
		//  <xsd:sequence></xsd:sequence>
		//  <xsd:attribute name="x" type="ST_Coordinate" use="required"/>
		//  <xsd:attribute name="y" type="ST_Coordinate" use="required"/>
		//  <xsd:attribute name="z" type="ST_Coordinate" use="required"/>
		//</xsd:complexType>
		//<xsd:complexType name="CT_Vector3D">
		//  <xsd:attribute name="dx" type="ST_Coordinate" use="required"/>
		//  <xsd:attribute name="dy" type="ST_Coordinate" use="required"/>
		//  <xsd:attribute name="dz" type="ST_Coordinate" use="required"/>
		//</xsd:complexType>
		Builder.Append("<"+elementName+">");
		Builder.Append("<a:anchor x=\""+AnchorX+"\" y=\""+AnchorY+"\" z=\""+AnchorZ+"\"/>");
		Builder.Append("<a:norm dx=\""+NormalDx+"\" dy=\""+NormalDy+"\" dz=\""+NormalDz.ToString()+"\"/>");
		Builder.Append("<a:up dx=\""+UpDx+"\" dy=\""+UpDy+"\" dz=\""+UpDz+"\"/>");
		Builder.Append("</"+elementName+">");
		return Builder.ToString();
	}
    #endregion
}
