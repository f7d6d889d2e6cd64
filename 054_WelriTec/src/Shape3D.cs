/*
 * Maps 3D shape settings: contour width, extrusion height, z and a preset material as attributes,
 * plus optional top and bottom bevels and extrusion and contour colors as children. Every field
 * starts null and stays null unless the XML or binary input sets it. The binary layout puts
 * attribute codes 0 to 3 before the end marker and child codes 0 to 3 after it, and ReadBinary
 * must keep the same numbering as WriteBinary.
 */
using System.Xml;

/// <summary>
/// sp3d
/// </summary>
internal class Shape3D : ElementBase
{
    #region Fields
    /// <summary>
    /// Widths, heights and z are kept as the raw integers from the XML attributes or the binary
    /// stream; no unit conversion happens in this class.
    /// </summary>
    internal int? ContourWidth = null;//contourW
    internal int? ExtrusionHeight = null;//extrusionH
    internal PresetMaterialType PresetMaterial = null;//prstMaterial
    internal int? Z = null;//z
    internal PresetGeometryElement TopBevel = null;//bevelT
    internal PresetGeometryElement BottomBevel = null;//bevelB
    internal ColorChoice ExtrusionColor = null;//extrusionClr
    internal ColorChoice ContourColor = null;//contourClr
    #endregion
    #region Constructors
    internal Shape3D(string elementName)
        : base(elementName)
    {
    }
    #endregion
    #region Methods
    internal override string WriteXml()
    {
        return WriteXml(Prefix + ":" + ElementName);
    }
    internal override string WriteXml(string elementName)
    {
        //<xsd:complexType name="CT_Shape3D">
        //  <xsd:sequence>
        //    <xsd:element name="bevelT" type="CT_Bevel" minOccurs="0" maxOccurs="1"/>
        //    <xsd:element name="bevelB" type="CT_Bevel" minOccurs="0" maxOccurs="1"/>
        //    <xsd:element name="extrusionClr" type="CT_Color" minOccurs="0" maxOccurs="1"/>
        //    <xsd:element name="contourClr" type="CT_Color" minOccurs="0" maxOccurs="1"/>
        //    <xsd:element name="extLst" type="CT_OfficeArtExtensionList" minOccurs="0" maxOccurs="1"/>
        //  </xsd:sequence>
        //  <xsd:attribute name="z" type="ST_Coordinate" use="optional"/>
        //  <xsd:attribute name="extrusionH" type="ST_PositiveCoordinate" use="optional"/>
        //  <xsd:attribute name="contourW" type="ST_PositiveCoordinate" use="optional"/>
        //  <xsd:attribute name="prstMaterial" type="ST_PresetMaterialType" use="optional"/>
        //</xsd:complexType>
        //<xsd:simpleType name="ST_PresetMaterialType">
        //  <xsd:restriction base="xsd:string">
        //    <xsd:enumeration value="legacyMatte"/>
        //    <xsd:enumeration value="legacyPlastic"/>
        //    <xsd:enumeration value="legacyMetal"/>
        //    <xsd:enumeration value="legacyWireframe"/>
        //    <xsd:enumeration value="matte"/>
        //    <xsd:enumeration value="plastic"/>
        //    <xsd:enumeration value="metal"/>
        //    <xsd:enumeration value="warmMatte"/>
        //    <xsd:enumeration value="translucentPowder"/>
        //    <xsd:enumeration value="powder"/>
        //    <xsd:enumeration value="dkEdge"/>
        //    <xsd:enumeration value="softEdge"/>
        //    <xsd:enumeration value="clear"/>
        //    <xsd:enumeration value="flat"/>
        //    <xsd:enumeration value="softmetal"/>
        //  </xsd:restriction>
        //</xsd:simpleType>
        Builder.Append("<" + elementName);
        // Attributes are written in the order contourW, extrusionH, z, prstMaterial. This order
        // differs from the binary codes, where the material is 2 and z is 3.
        AppendIntAttribute("contourW", ContourWidth);
        AppendIntAttribute("extrusionH", ExtrusionHeight);
        AppendIntAttribute("z", Z);
        AppendEnumAttribute("prstMaterial", PresetMaterial);
        Builder.Append(">");
        // Children follow the schema sequence above: bevelT, bevelB, extrusionClr, contourClr. The
        // names are passed here because bevels built by ReadXml are created without an element
        // name.
        AppendChild(TopBevel, "a:bevelT");
        AppendChild(BottomBevel, "a:bevelB");
        AppendChild(ExtrusionColor, "a:extrusionClr");
        AppendChild(ContourColor, "a:contourClr");
        // XML allows whitespace before the closing >, so the space in this end tag still gives
        // well-formed output.
        Builder.Append("</" + elementName + " >");
        return Builder.ToString();
    }
    /// <summary>
    /// Attributes are read first, then children, and unknown names are ignored. int.Parse throws on
    /// non-integer or out-of-range text, and a repeated child replaces the earlier one.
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
                case "contourW":
                    ContourWidth = new int?(int.Parse(xmlAttribute.Value));
                    break;
                case "extrusionH":
                    ExtrusionHeight = new int?(int.Parse(xmlAttribute.Value));
                    break;
                case "prstMaterial":
                    PresetMaterial = new PresetMaterialType();
                    PresetMaterial.SetValue(xmlAttribute.Value);
                    break;
                case "z":
                    Z = new int?(int.Parse(xmlAttribute.Value));
                    break;
            }
        }
        foreach (System.Xml.XmlNode xmlNode in node.ChildNodes)
        {
            localName = xmlNode.LocalName;
            switch (localName)
            {
                case "bevelT":
                    TopBevel = new PresetGeometryElement();
                    TopBevel.LoadXml(xmlNode);
                    break;
                case "bevelB":
                    BottomBevel = new PresetGeometryElement();
                    BottomBevel.LoadXml(xmlNode);
                    break;
                case "extrusionClr":
                    // ColorChoice.FromXml builds the color object from the node itself, so no
                    // instance is created here beforehand.
                    ExtrusionColor = ColorChoice.FromXml(xmlNode);
                    break;
                case "contourClr":
                    ContourColor = ColorChoice.FromXml(xmlNode);
                    break;
            }
        }
    }
    /// <summary>
    /// Attribute codes are 0 contourW, 1 extrusionH, 2 prstMaterial and 3 z. Child codes 0 and 1
    /// are the bevels through WriteChild, and 2 and 3 are the colors through WriteChoice.
    /// ReadBinary mirrors these with Deserialize and ColorChoice.FromBinary.
    /// </summary>
    internal override byte[] WriteBinary()
    {
        this.Writer.WriteByte(UnitConverter.ElementBeginMarker);
        this.Writer.WriteNullableInt32(0, this.ContourWidth);
        this.Writer.WriteNullableInt32(1, this.ExtrusionHeight);
        this.WriteEnumValue(2, this.PresetMaterial);
        this.Writer.WriteNullableInt32(3, this.Z);
        this.Writer.WriteByte(UnitConverter.ElementEndMarker);
        this.WriteChild(0, TopBevel);
        this.WriteChild(1, BottomBevel);
        this.WriteChoice(2, ExtrusionColor);
        this.WriteChoice(3, ContourColor);
        return this.Writer.ToArray();
    }
    internal override void ReadBinary(BinaryStream stream)
    {
        // End is taken before the 4-byte length is read, so it lands just past the block; for
        // example, position 200 with length 60 gives 264.
        long end = stream.GetPosition() + (long)stream.ReadInt32() + 4L;
        stream.Skip(1L);
        byte code;
        while ((code = stream.ReadByte()) != UnitConverter.ElementEndMarker)
        {
            if (code == 0)
            {
                ContourWidth = new int?(stream.ReadInt32());
            }
            else if (1 == code)
            {
                ExtrusionHeight = new int?(stream.ReadInt32());
            }
            else if (2 == code)
            {
                PresetMaterial = new PresetMaterialType();
                PresetMaterial.FromCode(stream.ReadByte());
            }
            else if (3 == code)
            {
                Z = new int?(stream.ReadInt32());
            }
            else
            {
                // An unrecognised code ends the attribute loop at once.
                break;
            }
        }

        // Children are read until the block end. Each starts with a code byte, and a code outside
        // 0 to 3 is consumed without reading anything further.
        while (stream.GetPosition() < end)
        {
            switch (stream.ReadByte())
            {
                case 0:
                    // Bevels built from binary get their tag names here, unlike those made by
                    // ReadXml.
                    TopBevel = new PresetGeometryElement("a:bevelT");
                    TopBevel.Deserialize(stream);
                    break;
                case 1:
                    BottomBevel = new PresetGeometryElement("a:bevelB");
                    BottomBevel.Deserialize(stream);
                    break;
                case 2:
                    ExtrusionColor = ColorChoice.FromBinary(stream);
                    break;
                case 3:
                    ContourColor = ColorChoice.FromBinary(stream);
                    break;
            }
        }
        stream.Seek(end);
    }
    #endregion
}
