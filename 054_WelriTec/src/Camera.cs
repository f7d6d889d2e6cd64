/*
 * Maps a camera element: a preset type, optional field-of-view and zoom integers, and an optional
 * rot child held as a Rotation. The XML and binary paths each read attributes first and then the
 * child. The binary layout puts attribute codes 0 to 2 before the end marker and the rotation as
 * child code 0 after it.
 */
using System.Xml;

/// <summary>
/// camera
/// </summary>
internal class Camera:ElementBase
{
	internal Rotation Rotation;//CT_SphereCoords
	internal PresetCameraType Preset;//prst
    internal int? FieldOfView;//fov
    internal int? Zoom;//zoom
    /// <summary>
    /// When fov or zoom is absent it stays null; if several rot children appear, the last one wins.
    /// </summary>
    internal override void ReadXml(System.Xml.XmlNode node)
	{
        base.ReadXml(node);
		string localName;
		foreach (System.Xml.XmlAttribute xmlAttribute in node.Attributes)
		{
			localName = xmlAttribute.LocalName;
			switch (localName)
			{
				case "prst":
					Preset = new PresetCameraType();
					Preset.SetValue(xmlAttribute.Value);
					break;
				case "fov":
					FieldOfView=new int?(int.Parse(xmlAttribute.Value));
					break;
				case "zoom":
					Zoom=new int?(int.Parse(xmlAttribute.Value));
					break;
			}
		}
		foreach (System.Xml.XmlNode xmlNode in node.ChildNodes)
		{
			if (xmlNode.LocalName == "rot")
			{
				Rotation = new Rotation();
				Rotation.ReadXml(xmlNode);
			}
		}
	}
	/// <summary>
	/// The preset is written under code 0, and ReadBinary reads that code back as a single byte
	/// passed to FromCode.
	/// </summary>
	internal override byte[] WriteBinary()
	{
		this.Writer.WriteByte(UnitConverter.ElementBeginMarker);
		this.WriteEnum(0L,this.Preset);
		this.Writer.WriteNullableInt32(1L,this.FieldOfView);
		this.Writer.WriteNullableInt32(2L,this.Zoom);
		this.Writer.WriteByte(UnitConverter.ElementEndMarker);

		this.WriteChild(0L,Rotation);
		return Writer.ToArray();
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
				Preset = new PresetCameraType();
				Preset.FromCode(stream.ReadByte());
			}
			else if (1 == code)
			{
				FieldOfView = new int?(stream.ReadInt32());
			}
			else if (2 == code)
			{
				Zoom = new int?(stream.ReadInt32());
			}
		}
		// After the end marker each child starts with a code byte. Only code 0 yields a rotation;
		// any other code byte is consumed and the loop moves on.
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
		// An empty ElementName is replaced by a:camera, and that value stays in the field for
		// later calls.
		if(string.IsNullOrEmpty(ElementName))
		{
			ElementName="a:camera";
		}
		return WriteXml(ElementName);
	}
	internal override string WriteXml(string elementName)
	{
        Builder.Append("<" + elementName);
		AppendEnumAttribute("prst",Preset);
		AppendIntAttribute("fov",FieldOfView);
		AppendIntAttribute("zoom",Zoom);
		Builder.Append(">");
		AppendChild(Rotation,"a:rot");
		Builder.Append("</"+elementName+">");
		return Builder.ToString();
	}
}
