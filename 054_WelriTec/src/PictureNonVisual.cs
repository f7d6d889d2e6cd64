using System;
using System.Xml;

/// <summary>
/// non-visual picture properties
/// </summary>
internal class PictureNonVisual: ElementBase
{
    #region Fields
    /// <summary>
    /// Non-Visual Drawing Properties for a Picture
    /// </summary>
    internal NonVisualDrawingProps NonVisualDrawing;
    /// <summary>
    /// Non-Visual Picture Drawing Properties
    /// </summary>
    internal PictureLocks PictureLocks;
    /// <summary>
    /// Application Non-Visual Drawing Properties
    /// </summary>
    internal ApplicationNonVisualDrawingProps ApplicationProps;
    #endregion

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    internal PictureNonVisual()
    { }
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="string_2">name</param>
    internal PictureNonVisual(string string_2)
        : base(string_2)
    { }

    #endregion

    #region Methods
    /// <summary>Loads class data according to xml node
    /// </summary>
    /// <param name="xmlNode_0">Xml node</param>
    /// <remarks>The following child element should be handled:
    /// "cNvPr", "cNvPicPr" and "nvPr"
    /// </remarks>
    internal override void ParseXml(XmlNode xmlNode_0)
    {
        base.ParseXml(xmlNode_0);
        System.Xml.XmlNodeList xmlNodeLists = xmlNode_0.ChildNodes;
        foreach (System.Xml.XmlNode xmlNode in xmlNodeLists)
        {
            string localName = xmlNode.LocalName;
            switch (localName)
            {
                case "cNvPr":
                    {
                        this.NonVisualDrawing = new NonVisualDrawingProps();
                        this.NonVisualDrawing.LoadFromXml(xmlNode);
                        break;
                    }
                case "cNvPicPr":
                    {
                        this.PictureLocks = new PictureLocks();
                        this.PictureLocks.LoadFromXml(xmlNode);
                        break;
                    }
                case "nvPr":
                    {
                        this.ApplicationProps = new ApplicationNonVisualDrawingProps();
                        this.ApplicationProps.LoadFromXml(xmlNode);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Converts to string
    /// </summary>
    /// <param name="string_2">XML root node name</param>
    /// <returns>Xml string</returns>
    internal override string ToXml(string string_2)
    {
        this.stringBuilder_0.Append("<").Append(string_2).Append(">");
        vmethod_39(this.NonVisualDrawing, null);
        vmethod_39(this.PictureLocks, null);
        vmethod_39(this.ApplicationProps, null);
        this.stringBuilder_0.Append("</").Append(string_2).Append(">");
        return this.stringBuilder_0.ToString();
    }

    /// <summary>
    /// Converts to byte array
    /// </summary>
    /// <returns>Byte array</returns>
    internal override byte[] Serialize()
    {
        // Tags 0 to 2 follow the nvPicPr child order cNvPr, cNvPicPr, nvPr and must agree with
        // Deserialize.
        this.method_8(0, this.NonVisualDrawing);
        this.method_8(1, this.PictureLocks);
        this.method_8(2, this.ApplicationProps);
        return this.class121_0.method_121();
    }

    /// <summary>
    /// Loads class data according to binary stream data
    /// </summary>
    /// <param name="class121_1">Binary stream</param>
    internal override void Deserialize(BinaryStream class121_1)
    {
        long num = class121_1.method_116() + class121_1.method_99() + 4;
        // Tags without a case read nothing and the loop moves on to the next byte until the end
        // offset.
        while (class121_1.method_116() < num)
        {
            switch (class121_1.method_93())
            {
                case 0:
                    // Elements loaded from binary get fixed "pic:" names, while the XML path
                    // leaves them with their default names.
                    this.NonVisualDrawing = new NonVisualDrawingProps("pic:cNvPr");
                    this.NonVisualDrawing.ReadFrom(class121_1);
                    break;
                case 1:
                    this.PictureLocks = new PictureLocks("pic:cNvPicPr");
                    this.PictureLocks.ReadBinary(class121_1);
                    break;
                case 2:
                    this.ApplicationProps = new ApplicationNonVisualDrawingProps("pic:nvPr");
                    this.ApplicationProps.ReadFrom(class121_1);
                    break;
            }
        }
        // Ends at the computed offset so that any unread bytes of this element are skipped.
        class121_1.method_90(num);
    }
    #endregion

}
