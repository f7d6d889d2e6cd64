/*
 * Holds a drawing's Transform, Geometry, Fill, Scene3D and BlackWhiteMode. ParseXml fills them
 * from an XML node, and ToXml writes them back. Serialize and Deserialize use a header holding the
 * black-and-white mode, followed by tagged parts 0 to 3.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Shape properties
/// </summary>
internal class ShapeProperties : ElementBase
{
    internal Transform2D Transform;
    internal ColorElementWriter Geometry;
    internal EffectContainer Fill;
    internal Scene3D Scene3D;
    internal List<MediaExtension> Extensions;
    internal BlackWhiteMode BlackWhiteMode;

    internal ElementKind GetKind()
    {
        return ElementKind.const_230;
    }


    /// <summary>
    /// Loads data from xml node
    /// </summary>
    /// <param name="xmlNode_0">Xml node</param>
    internal override void ParseXml(System.Xml.XmlNode xmlNode_0)
    {
        // bwMode is read from the node's own attributes: a new BlackWhiteMode is created and given
        // the raw attribute text in string_0.
        base.ParseXml(xmlNode_0);
        foreach (System.Xml.XmlAttribute xmlAttribute in xmlNode_0.Attributes)
        {
            if (xmlAttribute.LocalName == "bwMode")
            {
                this.BlackWhiteMode = new BlackWhiteMode();
                this.BlackWhiteMode.string_0 = xmlAttribute.Value;
            }
        }
        System.Xml.XmlNodeList xmlNodeLists = xmlNode_0.ChildNodes;
        foreach (System.Xml.XmlNode xmlNode in xmlNodeLists)
        {
            string localName = xmlNode.LocalName;
            switch (localName)
            {
                case "xfrm":
                    {
                        this.Transform = new Transform2D("a:xfrm");
                        this.Transform.vmethod_7(xmlNode);
                        break;
                    }
                case "scene3d":
                    {
                        // The same "a:scene3d" name is also used in Deserialize, so both load
                        // paths give Scene3D the same name.
                        this.Scene3D = new Scene3D("a:scene3d");
                        this.Scene3D.ReadXml(xmlNode);
                        break;
                    }
            }
        }
        // Geometry and Fill are always created after the child loop, and each is given the whole
        // node rather than a child. So after ParseXml neither is null, even when the node has no
        // matching content.
        this.Geometry = new ColorElementWriter();
        this.Geometry.vmethod_7(xmlNode_0);
        this.Fill = new EffectContainer();
        this.Fill.ParseNode(xmlNode_0);
    }

    /// <summary>
    /// Converts to string
    /// </summary>
    /// <param name="string_2">XML root node name</param>
    /// <returns>String</returns>
    internal override string ToXml(string string_2)
    {
        // bwMode is written only when BlackWhiteMode is set, and the parts follow in a fixed
        // order: Transform, Geometry, Fill, Scene3D.
        this.stringBuilder_0.Append("<").Append(string_2);
        if (this.BlackWhiteMode != null)
        {
            this.stringBuilder_0.Append(" bwMode=\"").Append(this.BlackWhiteMode.string_0).Append("\"");
        }
        this.stringBuilder_0.Append(">");
        this.vmethod_39(this.Transform, null);
        this.vmethod_39(this.Geometry, null);
        this.vmethod_39(this.Fill, null);
        this.vmethod_39(this.Scene3D, null);
        this.stringBuilder_0.Append("</").Append(string_2).Append(">");
        return this.stringBuilder_0.ToString();
    }


    /// <summary>
    /// Converts to byte array
    /// </summary>
    /// <returns>Byte array</returns>
    internal override byte[] Serialize()
    {
        // The header between ElementBeginMarker and ElementEndMarker holds BlackWhiteMode as tag
        // 0. The parts then follow as tags 0 to 3, so the same number means different fields
        // before and after ElementEndMarker.
        this.class121_0.method_54(UnitConverter.ElementBeginMarker);
        this.vmethod_17(0, this.BlackWhiteMode);
        this.class121_0.method_54(UnitConverter.ElementEndMarker);
        this.method_10(0, this.Transform);
        this.method_8(1, this.Geometry);
        this.method_8(2, this.Fill);
        this.method_10(3, this.Scene3D);
        return this.class121_0.method_121();
    }

    /// <summary>
    /// Gets data from binary stream data
    /// </summary>
    /// <param name="class121_1">Binary stream</param>
    internal override void Deserialize(BinaryStream class121_1)
    {
        long num = class121_1.method_116() + class121_1.method_99() + 4;
        class121_1.method_91(1);
        byte _byte;
        // The header loop continues only while the tag byte is 0. Each tag 0 is followed by one
        // byte, read with method_93, which is handed to the new BlackWhiteMode through vmethod_1.
        while (true)
        {
            _byte = class121_1.method_93();
            if (_byte == UnitConverter.ElementEndMarker || _byte != 0)
            {
                break;
            }
            this.BlackWhiteMode = new BlackWhiteMode();
            this.BlackWhiteMode.vmethod_1(class121_1.method_93());
        }
        // The part tags match Serialize: 0 Transform, 1 Geometry, 2 Fill, 3 Scene3D. Reading stops
        // at the same method_116 + method_99 + 4 end offset, which is then passed to method_90.
        while (class121_1.method_116() < num)
        {
            switch (class121_1.method_93())
            {
                case 0:
                    this.Transform = new Transform2D("a:xfrm");
                    this.Transform.vmethod_10(class121_1);
                    break;
                case 1:
                    this.Geometry = new ColorElementWriter();
                    this.Geometry.vmethod_10(class121_1);
                    break;
                case 2:
                    this.Fill = new EffectContainer();
                    this.Fill.ReadBinary(class121_1);
                    break;
                case 3:
                    this.Scene3D = new Scene3D("a:scene3d");
                    this.Scene3D.ReadBinary(class121_1);
                    break;
            }
        }
        class121_1.method_90(num);
    }
}
