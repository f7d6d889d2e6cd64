using System.Xml;

/// <summary>
/// scene3d
/// </summary>
internal class Scene3D : ElementBase
{
   
    internal Camera Camera;//camera
    internal LightRig LightRig;//lightRig
    internal Backdrop Backdrop;//backdrop
    internal Scene3D(string elementName)
        : base(elementName)
    {
    }

    #region Methods
    internal override byte[] WriteBinary()
    {
        // There are no attributes, but begin and end markers are still written back to back so the
        // layout matches the other elements.
        Writer.WriteByte(UnitConverter.ElementBeginMarker);
        Writer.WriteByte(UnitConverter.ElementEndMarker);
        // Codes 0, 1 and 2 must stay in step with ReadBinary.
        WriteChild(0, Camera);
        WriteChild(1, LightRig);
        WriteChild(2, Backdrop);
        return Writer.ToArray();
    }
    internal override void ReadBinary(BinaryStream stream)
    {
        // End is prefix position plus length plus the 4-byte prefix itself.
        long end = stream.GetPosition() + (long)stream.ReadInt32() + 4L;
        stream.Skip(1L);
        // Discards any attribute bytes up to the end marker; none are expected here.
        while (stream.ReadByte() != UnitConverter.ElementEndMarker)
        {
        }
        // Each child is a code byte followed by its own length-prefixed record; unknown codes are
        // consumed as single bytes.
        while (stream.GetPosition() < end)
        {
            byte code = stream.ReadByte();

            switch (code)
            {
                case 0:
                    Camera = new Camera();
                    Camera.ReadBinary(stream);
                    break;
                case 1:
                    LightRig = new LightRig();
                    LightRig.ReadBinary(stream);
                    break;
                case 2:
                    Backdrop = new Backdrop();
                    Backdrop.ReadBinary(stream);
                    break;
            }
        }
        // Jumps to the declared end so trailing or unread bytes are skipped.
        stream.Seek(end);
    }
    internal override void ReadXml(System.Xml.XmlNode node)
    {
        base.ReadXml(node);
        string localName;
        foreach (System.Xml.XmlNode xmlNode in node.ChildNodes)
        {
            localName = xmlNode.LocalName;
            switch (localName)
            {
                case "camera":
                    Camera = new Camera();
                    Camera.ReadXml(xmlNode);
                    break;
                case "lightRig":
                    LightRig = new LightRig();
                    LightRig.ReadXml(xmlNode);
                    break;
                case "backdrop":
                    Backdrop = new Backdrop();
                    Backdrop.ReadXml(xmlNode);
                    break;
            }
        }
    }
    /// <summary>
    /// Builds the tag from Prefix and ElementName, e.g. "a" and "scene3d" give "a:scene3d".
    /// </summary>
    internal override string WriteXml()
    {
        return WriteXml(Prefix + ":" + ElementName);
    }
    internal override string WriteXml(string elementName)
    {
        // <xsd:element name="scene3d" type="CT_Scene3D" minOccurs="0" maxOccurs="1"/>
        //<xsd:complexType name="CT_Scene3D">
        //  <xsd:sequence>
        //    <xsd:element name="camera" type="CT_Camera" minOccurs="1" maxOccurs="1"/>
        //    <xsd:element name="lightRig" type="CT_LightRig" minOccurs="1" maxOccurs="1"/>
        //    <xsd:element name="backdrop" type="CT_Backdrop" minOccurs="0" maxOccurs="1"/>
        //    <xsd:element name="extLst" type="CT_OfficeArtExtensionList" minOccurs="0" maxOccurs="1"/>
        //  </xsd:sequence>
        //</xsd:complexType>
        //<xsd:complexType name="CT_Camera">
        //  <xsd:sequence>
        //    <xsd:element name="rot" type="CT_SphereCoords" minOccurs="0" maxOccurs="1"/>
        //  </xsd:sequence>
        //  <xsd:attribute name="prst" type="ST_PresetCameraType" use="required"/>
        //  <xsd:attribute name="fov" type="ST_FOVAngle" use="optional"/>
        //  <xsd:attribute name="zoom" type="ST_PositivePercentage" use="optional"/>
        //</xsd:complexType>
        //<xsd:complexType name="CT_LightRig">
        //  <xsd:sequence>
        //    <xsd:element name="rot" type="CT_SphereCoords" minOccurs="0" maxOccurs="1"/>
        //  </xsd:sequence>
        //  <xsd:attribute name="rig" type="ST_LightRigType" use="required"/>
        //  <xsd:attribute name="dir" type="ST_LightRigDirection" use="required"/>
        //</xsd:complexType>
        //<xsd:simpleType name="ST_LightRigType">
        //  <xsd:restriction base="xsd:string">
        //    <xsd:enumeration value="legacyFlat1"/>
        //    <xsd:enumeration value="legacyFlat2"/>
        //    <xsd:enumeration value="legacyFlat3"/>
        //    <xsd:enumeration value="legacyFlat4"/>
        //    <xsd:enumeration value="legacyNormal1"/>
        //    <xsd:enumeration value="legacyNormal2"/>
        //    <xsd:enumeration value="legacyNormal3"/>
        //    <xsd:enumeration value="legacyNormal4"/>
        //    <xsd:enumeration value="legacyHarsh1"/>
        //    <xsd:enumeration value="legacyHarsh2"/>
        //    <xsd:enumeration value="legacyHarsh3"/>
        //    <xsd:enumeration value="legacyHarsh4"/>
        //    <xsd:enumeration value="threePt"/>
        //    <xsd:enumeration value="balanced"/>
        //    <xsd:enumeration value="soft"/>
        //    <xsd:enumeration value="harsh"/>
        //    <xsd:enumeration value="flood"/>
        //    <xsd:enumeration value="contrasting"/>
        //    <xsd:enumeration value="morning"/>
        //    <xsd:enumeration value="sunrise"/>
        //    <xsd:enumeration value="sunset"/>
        //    <xsd:enumeration value="chilly"/>
        //    <xsd:enumeration value="freezing"/>
        //    <xsd:enumeration value="flat"/>
        //    <xsd:enumeration value="twoPt"/>
        //    <xsd:enumeration value="glow"/>
        //    <xsd:enumeration value="brightRoom"/>
        //  </xsd:restriction>
        //</xsd:simpleType>
        //<xsd:simpleType name="ST_LightRigDirection">
        //  <xsd:restriction base="xsd:string">
        //    <xsd:enumeration value="tl"/>
        //    <xsd:enumeration value="t"/>
        //    <xsd:enumeration value="tr"/>
        //    <xsd:enumeration value="l"/>
        //    <xsd:enumeration value="r"/>
        //    <xsd:enumeration value="bl"/>
        //    <xsd:enumeration value="b"/>
        //    <xsd:enumeration value="br"/>
        //  </xsd:restriction>
        //</xsd:simpleType>
        Builder.Append(string.Concat(new object[]
		{
			"<",
			elementName,
			">"
		}));
        // Camera and lightRig are required by the schema above but are written only when set, so a
        // scene read without them writes without them.
        if (Camera != null)
        {
            Builder.Append(Camera.WriteXml("a:camera"));
        }
        if (LightRig != null)
        {
            Builder.Append(LightRig.WriteXml("a:lightRig"));
        }
        if (Backdrop != null)
        {
            Builder.Append(Backdrop.WriteXml("a:backdrop"));
        }
		// Builder is appended to and returned whole, so a second call on the same instance repeats
		// earlier output.
		Builder.Append(string.Concat(new object[]
		{
			"</",
			elementName,
			">"
		}));
		return Builder.ToString();
    }
    #endregion
}
