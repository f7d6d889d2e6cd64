/*
 * Maps a lightRig element: direction and rig type enums plus an optional rot child held as a
 * Rotation. In the binary layout, codes 0 (direction) and 1 (rig) come before the end marker and
 * are each read back as one byte. The rotation follows as child code 0.
 */
using System.Xml;

/// <summary>
/// lightRig
/// </summary>
internal class LightRig:ElementBase
{
	internal Rotation Rotation;//CT_SphereCoords
	internal AlignmentPosition Direction;//dir
	internal LightRigType Rig;//rig
	/// <summary>
	/// Children are scanned before attributes; the two steps touch separate fields, so their order
	/// does not change the result.
	/// </summary>
	internal override void ReadXml(System.Xml.XmlNode node)
	{
	    base.ReadXml(node);
		string localName;
		foreach (XmlNode xmlNode in node.ChildNodes)
		{
			if (xmlNode.LocalName == "rot")
			{
				Rotation = new Rotation();
				Rotation.ReadXml(xmlNode);
			}
		}
		foreach (XmlAttribute xmlAttribute in node.Attributes)
		{
			localName = xmlAttribute.LocalName;
			switch (localName)
			{
				case "dir":
					Direction = new AlignmentPosition();
					Direction.SetAlignment(xmlAttribute.Value);
					break;
				case "rig":
					Rig = new LightRigType();
					Rig.SetValue(xmlAttribute.Value);
					break;
			}
		}
	}
	internal override byte[] WriteBinary()
	{
		this.Writer.WriteByte(UnitConverter.ElementBeginMarker);
		this.WriteEnum(0L,this.Direction);
		this.WriteEnum(1L,this.Rig);

		this.Writer.WriteByte(UnitConverter.ElementEndMarker);

		WriteChild(0, Rotation);
		return this.Writer.ToArray();
	}
	internal override void ReadBinary(BinaryStream stream)
	{
		long end = stream.GetPosition() + (long)stream.ReadInt32() + 4L;
		stream.Skip(1L);
		byte code;
		while ((code = stream.ReadByte()) != UnitConverter.ElementEndMarker)
		{
			if (code == 0)
			{
				Direction = new AlignmentPosition();
				Direction.FromCode(stream.ReadByte());
			}
			else if (1 == code)
			{
				Rig = new LightRigType();
				Rig.FromCode(stream.ReadByte());
			}
		}
		// Reads child records until the block end. A code of 0 creates the rotation, while any
		// other code byte is consumed and the loop moves on.
		while (stream.GetPosition() < end)
		{
			if (stream.ReadByte() == 0)
			{
				Rotation = new Rotation();
				Rotation.ReadBinary(stream);
			}
		}
		stream.Seek(end);
	}
    internal override string WriteXml()
    {
        return WriteXml("a:lightRig");
    }
	internal override string WriteXml(string elementName)
	{
		// Attributes go out as dir then rig, followed by the optional rot child.
		Builder.Append("<"+elementName);
		AppendEnumAttribute("dir",Direction);
		AppendEnumAttribute("rig",Rig);
		Builder.Append(">");
		AppendChild(Rotation,"a:rot");
		Builder.Append("</"+elementName+">");
		return Builder.ToString();
	}
}
