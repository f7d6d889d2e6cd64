/*
 * Carries seven lock flags for a group shape between the attributes of a grpSpLocks element,
 * generated XML text and a tagged binary record. ParseXml reads the flags from the grpSpLocks
 * child. ToXml always writes that child inside the element named string_2. Serialize writes each
 * flag under a numbered tag that Deserialize maps back to the same field, so tags 0 to 6 must be
 * changed in both methods together.
 */
using System;
using System.Linq;

/// <summary>
/// Grouped shape locks
/// </summary>
internal class GroupShapeLocks: ElementBase
{
    /// <summary>
    /// A null flag means its attribute or tag was absent; ParseXml and Deserialize assign a flag
    /// only when they meet its name or tag.
    /// </summary>
    internal bool? NoChangeAspect;
    internal bool? NoGroup;
    internal bool? NoMove;
    internal bool? NoResize;
    internal bool? NoRotate;
    internal bool? NoSelect;
    internal bool? NoUngroup;

    /// <summary>
    /// Unlike ConnectorLocks, neither constructor here sets string_1.
    /// </summary>
    internal GroupShapeLocks()
    { }
    internal GroupShapeLocks(string string_2)
        : base(string_2)
    { }

    /// <summary>
    /// Loads data according to xml node
    /// </summary>
    /// <param name="xmlNode_0">Xml node</param>
    internal override void ParseXml(System.Xml.XmlNode xmlNode_0)
    {
        // Only grpSpLocks children are read, matched by LocalName whatever their prefix, and
        // unknown attributes are ignored. A second grpSpLocks child reassigns any flag it names.
        base.ParseXml(xmlNode_0);
        foreach (System.Xml.XmlNode xmlNode in xmlNode_0.ChildNodes)
        {
            if (xmlNode.LocalName == "grpSpLocks")
            {
                foreach (System.Xml.XmlAttribute xmlAttribute in xmlNode.Attributes)
                {
                    string localName = xmlAttribute.LocalName;

                    switch (localName)
                    {
                        case "noChangeAspect":
                            NoChangeAspect = vmethod_0(xmlAttribute.Value);
                            break;
                        case "noResize":
                            NoResize = vmethod_0(xmlAttribute.Value);
                            break;
                        case "noUngrp":
                            NoUngroup = vmethod_0(xmlAttribute.Value);
                            break;
                        case "noGrp":
                            NoGroup = vmethod_0(xmlAttribute.Value);
                            break;
                        case "noMove":
                            NoMove = vmethod_0(xmlAttribute.Value);
                            break;
                        case "noRot":
                            NoRotate = vmethod_0(xmlAttribute.Value);
                            break;
                        case "noSelect":
                            NoSelect = vmethod_0(xmlAttribute.Value);
                            break;
                    }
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
        // The a:grpSpLocks element is opened and closed whatever the flag values. The vmethod_13
        // calls sit between its opening name and the closing "/>", in a fixed alphabetical order
        // of attribute names.
        this.stringBuilder_0.Append("<").Append(string_2).Append(">");
        stringBuilder_0.Append("<a:grpSpLocks");
        vmethod_13("noChangeAspect", NoChangeAspect);
        vmethod_13("noGrp", NoGroup);
        vmethod_13("noMove", NoMove);
        vmethod_13("noResize", NoResize);
        vmethod_13("noRot", NoRotate);
        vmethod_13("noSelect", NoSelect);
        vmethod_13("noUngrp", NoUngroup);
        stringBuilder_0.Append("/>");
        this.stringBuilder_0.Append("</").Append(string_2).Append(">");
        return this.stringBuilder_0.ToString();
    }

    /// <summary>
    /// Converts to byte array
    /// </summary>
    /// <returns>Byte array</returns>
    internal override byte[] Serialize()
    {
        // The tags follow the field order: NoChangeAspect 0, NoGroup 1, NoMove 2, NoResize 3,
        // NoRotate 4, NoSelect 5, NoUngroup 6. All are written by method_58 between the begin and
        // end markers.
        this.class121_0.method_54(UnitConverter.ElementBeginMarker);
        this.class121_0.method_58(0, this.NoChangeAspect);
        this.class121_0.method_58(1, this.NoGroup);
        this.class121_0.method_58(2, this.NoMove);
        this.class121_0.method_58(3, this.NoResize);
        this.class121_0.method_58(4, this.NoRotate);
        this.class121_0.method_58(5, this.NoSelect);
        this.class121_0.method_58(6, this.NoUngroup);
        this.class121_0.method_54(UnitConverter.ElementEndMarker);
        return this.class121_0.method_121();
    }

    /// <summary>
    /// Loads class data according to binary stream data
    /// </summary>
    /// <param name="class121_1">Binary stream</param>
    internal override void Deserialize(BinaryStream class121_1)
    {
        // As in ConnectorLocks, num is the end offset, and method_91(1) takes one step before the
        // loop. The loop reads a tag byte and a method_95 value for each flag, and method_90(num)
        // follows it.
        long num = class121_1.method_116() + class121_1.method_99() + 4;
        class121_1.method_91(1);
        while (class121_1.method_116() < num)
        {
            switch (class121_1.method_93())
            {
                case 0:
                    NoChangeAspect = class121_1.method_95();
                    break;
                case 1:
                    NoGroup = class121_1.method_95();
                    break;
                case 2:
                    NoMove = class121_1.method_95();
                    break;
                case 3:
                    NoResize = class121_1.method_95();
                    break;
                case 4:
                    NoRotate = class121_1.method_95();
                    break;
                case 5:
                    NoSelect = class121_1.method_95();
                    break;
                case 6:
                    NoUngroup = class121_1.method_95();
                    break;
            }
        }
        class121_1.method_90(num);
    }
}
