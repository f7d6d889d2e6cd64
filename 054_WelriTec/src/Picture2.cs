/*
 * Represents a picture drawing element made of non-visual picture properties, a blip fill, shape
 * properties and a style. ParseXml fills these from child XML nodes, and GetRelationshipTarget
 * writes them back as XML text. GetBytes and ReadFrom form the binary pair, using tags 0 to 3 for
 * the same four parts. ReadFrom also passes over tags 4 and 5 without storing anything.
 */
using System;
using System.Xml;

/// <summary>
/// Picture Class
/// </summary>
internal class Picture2 : DrawingElement
{
    #region Fields
    internal Shape2 Shape;
    /// <summary>
    /// non-visual picture properties. This allows for additional information relating to the specific picture object to be stored
    /// </summary>
    internal PictureNonVisual PictureNonVisual;
    /// <summary>
    /// Picture fill
    /// </summary>
    internal BlipFillProps BlipFill;
    /// <summary>
    /// Visual shape properties
    /// </summary>
    internal ShapeProperties2 PictureProps;
    /// <summary>
    /// Shape style
    /// </summary>
    internal ShapeStyle Style;
    internal string ExtraText;
    #endregion

    #region Constructors
    /// <summary>
    /// Constructor
    /// </summary>
    internal Picture2()
        : base("pic:pic")
    { }
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="string_3">name</param>
    internal Picture2(string string_3)
        : base(string_3)
    { }
    #endregion

    #region Methods
    /// <summary>
    /// Returns this element's class121_0, the stream object that GetBytes writes into.
    /// </summary>
    internal BinaryStream GetStream()
    {
        return class121_0;
    }


    /// <summary>
    /// Loads class data according to binary stream data
    /// </summary>
    /// <param name="class121_1">Binary stream</param>
    internal override void ReadFrom(BinaryStream class121_1)
    {
        // The end offset is found as in the other readers: the method_116 value plus the method_99
        // value plus 4. Every part read here gets an explicit "pic:" name, whereas ParseXml uses
        // the parameterless constructors.
        long num = class121_1.method_116() + class121_1.method_99() + 4;
        while (class121_1.method_116() < num)
        {
            byte _byte = class121_1.method_93();
            switch (_byte)
            {
                case 0:
                    this.PictureNonVisual = new PictureNonVisual("pic:nvPicPr");
                    this.PictureNonVisual.Deserialize(class121_1);
                    break;
                case 1:
                    this.BlipFill = new BlipFillProps("pic:blipFill");
                    this.BlipFill.vmethod_10(class121_1);
                    break;
                case 2:
                    this.PictureProps = new ShapeProperties2("pic:spPr");
                    this.PictureProps.ReadBinary(class121_1);
                    break;
                case 3:
                    this.Style = new ShapeStyle("pic:style");
                    this.Style.ReadFrom(class121_1);
                    break;
                case 4:
                    // Tag 4 is passed to method_115 and nothing is kept; Shape2 makes the same
                    // call for tags it does not store.
                    class121_1.method_115();
                    break;
                case 5:
                    {
                        // Tag 5 holds a nested block with its own end offset num2 and its own
                        // one-step method_91(1) before its tags.
                        long num2 = class121_1.method_116() + class121_1.method_99() + 4;
                        class121_1.method_91(1);
                        // Inside the nested block, tag 0 values are read with method_108 and tag 1
                        // values with method_95, and both are discarded. ElementEndMarker or any
                        // other tag ends the loop.
                        while (true)
                        {
                            byte _byte2 = class121_1.method_93();
                            if (_byte2 != UnitConverter.ElementEndMarker)
                            {
                                if (_byte2 == 0)
                                {
                                    class121_1.method_108();
                                }
                                else
                                {
                                    if (1 != _byte2)
                                    {
                                        break;
                                    }
                                    class121_1.method_95();
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        // method_90(num2) is called however the inner loop ended, so the outer
                        // loop carries on from the nested block's computed end rather than from
                        // wherever the inner reads stopped.
                        class121_1.method_90(num2);
                        break;
                    }
            }
        }
        class121_1.method_90(num);
    }

    /// <summary>
    /// Converts to byte array
    /// </summary>
    /// <returns>Byte array</returns>
    internal override byte[] GetBytes()
    {
        // method_138(2) and method_139 bracket the parts. When BlipFill is present, its
        // method_14().string_0 is set from this stream's string_0 before BlipFill is written, so
        // the fill is serialized with that value already in place.
        this.class121_0.method_138(2);
        this.method_8(0, this.PictureNonVisual);
        if (this.BlipFill != null)
        {
            this.BlipFill.method_14().string_0 = this.class121_0.string_0;
            this.method_8(1, this.BlipFill);
        }
        this.method_8(2, this.PictureProps);
        this.method_10(3, this.Style);
        this.class121_0.method_139();
        return this.class121_0.method_121();
    }

    /// <summary>
    /// Converts to string
    /// </summary>
    /// <param name="string_3">XML root node name</param>
    /// <returns>Xml string</returns>
    internal override string GetRelationshipTarget(string string_3)
    {
        // The parts are written in the same order as GetBytes (non-visual properties, fill, shape
        // properties, style) inside an element named string_3.
        this.stringBuilder_0.Append("<").Append(string_3).Append(">");
        this.vmethod_39(this.PictureNonVisual, null);
        vmethod_39(this.BlipFill, null);
        vmethod_39(this.PictureProps, null);
        vmethod_39(this.Style, null);
        this.stringBuilder_0.Append("</").Append(string_3).Append(">");
        return this.stringBuilder_0.ToString();
    }

    /// <summary>
    /// Loads class data accoridng to xml node
    /// </summary>
    /// <param name="xmlNode_0">Xml node</param>
    /// <remarks>
    /// The following child element should be handled:
    /// "nvPicPr", "blipFill", "spPr" and "style"
    /// The child element can be the any sequence
    /// </remarks>
    internal override void ParseXml(XmlNode xmlNode_0)
    {
        // Each matched child is parsed into a fresh object, so a repeated child replaces the
        // earlier value. The parts built here get no explicit name, unlike in ReadFrom.
        base.ParseXml(xmlNode_0);
        System.Xml.XmlNodeList xmlNodeLists = xmlNode_0.ChildNodes;
        foreach (System.Xml.XmlNode xmlNode in xmlNodeLists)
        {
            string localName = xmlNode.LocalName;
            switch (localName)
            {
                case "nvPicPr":
                    {
                        this.PictureNonVisual = new PictureNonVisual();
                        this.PictureNonVisual.ParseXml(xmlNode);
                        break;
                    }
                case "blipFill":
                    {
                        this.BlipFill = new BlipFillProps();
                        this.BlipFill.vmethod_7(xmlNode);
                        break;
                    }
                case "spPr":
                    {
                        this.PictureProps = new ShapeProperties2();
                        this.PictureProps.ReadXml(xmlNode);
                        break;
                    }
                case "style":
                    {
                        this.Style = new ShapeStyle();
                        this.Style.LoadFromXml(xmlNode);
                        break;
                    }
            }
        }
    }
    #endregion
}
