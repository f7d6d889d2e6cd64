/*
 * Maps shape properties: an optional black-and-white mode attribute plus transform, geometry,
 * fill, outline, effects, 3D scene and 3D shape children, each held as its own element object.
 * ReadXml picks the target field by child name, with several names sharing one field. ReadBinary
 * picks it by child code 0 to 6 after the attribute block, using the same numbering as
 * WriteBinary. WriteXml writes the children in the schema order shown there.
 */
using System.Collections.Generic;

/// <summary>
/// spPr
/// </summary>
internal class ShapeProperties2:ElementBase
{
	internal Transform2D Transform;//xfrm
	/// <summary>
	/// Holds either a preset or a custom geometry; only one is kept.
	/// </summary>
	internal ShapeGeometry Geometry;//prstGom custGom
	/// <summary>
	/// Holds whichever single fill kind was read; the XML path stores any of six fill element names
	/// here.
	/// </summary>
	internal ColorElementWriter Fill;//FillProperies      noFill
	internal LineProperties Outline;//line;
	internal EffectContainer EffectList;//effectLst  effectDAG
	internal Scene3D Scene3D;//scene3d
	internal Shape3D Shape3D;//sp3d
	internal BlackWhiteMode BlackWhiteMode;//bwMode
	internal List<MediaExtension> Effects;//extLst
	internal ShapeProperties2()
	{
        
    }
	internal ShapeProperties2(string elementName)
		:base(elementName)
	{

	}
    #region Methods
	/// <summary>
	/// The attribute block may hold only code 0 for bwMode, read back as one byte; any other code
	/// stops that loop.
	/// </summary>
	internal override void ReadBinary(BinaryStream stream)
	{
		long end = stream.GetPosition() + (long)stream.ReadInt32() + 4L;
		stream.Skip(1L);
		byte code;
		while ((code = stream.ReadByte())!=UnitConverter.ElementEndMarker)
		{
			if(code!=0)
			{
				break;
			}
			BlackWhiteMode = new BlackWhiteMode();
			BlackWhiteMode.FromCode(stream.ReadByte());
		}
		// Child codes are 0 transform, 1 geometry, 2 fill, 3 outline, 4 effects, 5 scene3d and 6
		// sp3d. An unknown code byte is consumed and the loop continues.
		while (stream.GetPosition() < end)
		{
			switch (stream.ReadByte())
			{
				case 0:
					Transform = new Transform2D("a:xfrm");
					Transform.ReadBinary(stream);
					break;
				case 1:
					Geometry = new ShapeGeometry("a:geometry");
					Geometry.ReadBinary(stream);
					break;
				case 2:
					Fill = new ColorElementWriter();
					Fill.ReadBinary(stream);
					break;
				case 3:
					Outline=new LineProperties("a:ln");
					Outline.ReadBinary(stream);
					break;
				case 4:
					EffectList = new EffectContainer();
					EffectList.ReadBinary(stream);
					break;
				case 5:
					Scene3D = new Scene3D("a:scene3d");
					Scene3D.ReadBinary(stream);
					break;
				case 6:
					Shape3D = new Shape3D("a:sp3d");
					Shape3D.ReadBinary(stream);
					break;
					
			}
		}
		stream.Seek(end);
	}
	/// <summary>
	/// Geometry, fill and effects go through WriteChoice, while the others go through WriteChild.
	/// ReadBinary reads each of them back with the matching type's ReadBinary.
	/// </summary>
	internal override byte[] WriteBinary()
	{
		this.Writer.WriteByte(UnitConverter.ElementBeginMarker);
		//bwMode
		this.WriteEnumCode((long)0, BlackWhiteMode);

		this.Writer.WriteByte(UnitConverter.ElementEndMarker);
		this.WriteChild((long)0, this.Transform);
		this.WriteChoice((long)1, this.Geometry);
		this.WriteChoice((long)2, this.Fill);
		this.WriteChild((long)3, this.Outline);
		this.WriteChoice((long)4, this.EffectList);
		this.WriteChild((long)5, this.Scene3D);
		this.WriteChild((long)6, this.Shape3D);
		return this.Writer.ToArray();
	}
	internal override void ReadXml(System.Xml.XmlNode node)
	{
        base.ReadXml(node);
		// The bwMode text is stored as given through the Value property rather than parsed with
		// SetValue.
		if (node.Attributes != null && node.Attributes.Count > 0)
		{
			foreach (System.Xml.XmlAttribute xmlAttribute in node.Attributes)
			{
				if (xmlAttribute.LocalName == "bwMode")
				{
					BlackWhiteMode = new BlackWhiteMode();
					BlackWhiteMode.Value = xmlAttribute.Value;
				}
			}
		}
		string localName;
		foreach (System.Xml.XmlNode xmlNode in node.ChildNodes)
		{
			localName = xmlNode.LocalName;
			switch (localName)
			{
				case "xfrm":
					Transform = new Transform2D("a:xfrm");
					Transform.ReadXml(xmlNode);
					break;
				// Both geometry kinds land in Geometry, so if both appear the later one wins.
				// Fills and the two effect names behave the same way.
				case "prstGeom":
				case "custGeom":
					Geometry = new ShapeGeometry();
					Geometry.ReadXml(xmlNode);
					break;
				case "noFill":
				case "blipFill":
				case "gradFill":
				case "grpFill":
				case "pattFill":
				case "solidFill":
					Fill = new ColorElementWriter();
					Fill.ReadXml(xmlNode);
					break;
				case "ln":
					Outline = new LineProperties("a:ln");
					Outline.ReadXml(xmlNode);
					break;
				case "effectLst":
				case "effectDag":
					EffectList = new EffectContainer();
					EffectList.ReadXml(xmlNode);
					break;
				case "scene3d":
					Scene3D = new Scene3D("a:scene3d");
					Scene3D.ReadXml(xmlNode);
					break;
				case "sp3d":
					Shape3D = new Shape3D("a:sp3d");
					Shape3D.ReadXml(xmlNode);
					break;
			}
		}
	}
	internal override string WriteXml(string elementName)
	{
		//<xsd:element name="spPr" type="CT_ShapeProperties" minOccurs="0"/>
		//<xsd:complexType name="CT_ShapeProperties">
		//  <xsd:sequence>
		//    <xsd:element name="xfrm" type="CT_Transform2D" minOccurs="0" maxOccurs="1"/>
		//    <xsd:group ref="EG_Geometry" minOccurs="0" maxOccurs="1"/>
		//    <xsd:group ref="EG_FillProperties" minOccurs="0" maxOccurs="1"/>
		//    <xsd:element name="ln" type="CT_LineProperties" minOccurs="0" maxOccurs="1"/>
		//    <xsd:group ref="EG_EffectProperties" minOccurs="0" maxOccurs="1"/>
		//    <xsd:element name="scene3d" type="CT_Scene3D" minOccurs="0" maxOccurs="1"/>
		//    <xsd:element name="sp3d" type="CT_Shape3D" minOccurs="0" maxOccurs="1"/>
		//    <xsd:element name="extLst" type="CT_OfficeArtExtensionList" minOccurs="0" maxOccurs="1"/>
		//  </xsd:sequence>
		//  <xsd:attribute name="bwMode" type="ST_BlackWhiteMode" use="optional"/>
		//</xsd:complexType>
        
		Builder.Append("<" + elementName);
		AppendEnumAttribute("bwMode", BlackWhiteMode);
		this.Builder.Append(">");
		this.AppendChild(Transform,null);
		this.AppendChild(Geometry,null);
		this.AppendChild(Fill,null);
		AppendChild(Outline,null);
		// When no effects were read, an empty effectLst is still written, so the output always
		// carries an effect element between ln and scene3d.
		if (EffectList != null)
		{
			// Appends the container's full WriteXml result.
			AppendChild(EffectList,null);
		}
		else
		{
			Builder.Append("<a:effectLst/>");
		}
		AppendChild(Scene3D,null);
		this.AppendChild(Shape3D,null);
		this.Builder.Append("</" + elementName + ">");
		return Builder.ToString();
	}
    #endregion
}
