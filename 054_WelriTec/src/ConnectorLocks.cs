/*
 * Holds a connector's lock flags and its start and end connection values, and moves them between
 * three forms: XML read by ParseXml, XML text built by ToXml, and a tagged binary record written
 * by Serialize and read back by Deserialize. Every field is nullable, so a value missing from the
 * input stays null instead of false or 0. Deserialize switches on the same numbers, 0 to 13, that
 * Serialize writes, so renumbering or reordering a field must be done in both methods. ToXml and
 * Serialize append to the inherited stringBuilder_0 and class121_0 and return what those hold.
 */
using System.Linq;
using System.Text;

internal class ConnectorLocks: ElementBase
{
    /// <summary>
    /// Each lock flag is set either from an attribute of the cxnSpLocks child in ParseXml or from
    /// tags 0 to 9 in Deserialize; null means that attribute or tag was not met.
    /// </summary>
    internal bool? NoAdjustHandles;
    internal bool? NoChangeArrowheads;
    internal bool? NoChangeAspect;
    internal bool? NoChangeShapeType;
    internal bool? NoEditPoints;
    internal bool? NoGroup;
    internal bool? NoMove;
    internal bool? NoResize;
    internal bool? NoRotate;
    internal bool? NoSelect;
    /// <summary>
    /// The start and end connection values come from the id and idx attributes of the stCxn and
    /// endCxn children, and from binary tags 10 to 13.
    /// </summary>
    internal int? StartConnectionId;
    internal int? StartConnectionIndex;
    internal int? EndConnectionId;
    internal int? EndConnectionIndex;

    /// <summary>
    /// The parameterless constructor sets the inherited string_1 to "p"; the constructor that takes
    /// a name does not set string_1 here.
    /// </summary>
    internal ConnectorLocks()
    {
        this.string_1 = "p";
    }
    internal ConnectorLocks(string string_2)
        : base(string_2)
    {
    }

    /// <summary>
    /// Base parsing runs first. Each child is then matched by LocalName, so its namespace prefix
    /// plays no part. Children other than cxnSpLocks, stCxn and endCxn are skipped, and a repeated
    /// child overwrites the values set by an earlier one.
    /// </summary>
    internal override void ParseXml(System.Xml.XmlNode xmlNode_0)
    {
        base.ParseXml(xmlNode_0);
        System.Xml.XmlNodeList xmlNodeLists = xmlNode_0.ChildNodes;
        foreach (System.Xml.XmlNode xmlNode in xmlNodeLists)
        {
            string localName = xmlNode.LocalName;
            if (localName == "cxnSpLocks")
            {
                foreach (System.Xml.XmlAttribute xmlAttribute in xmlNode.Attributes)
                {
                    // Attributes not named in this switch are ignored, and each matched value is
                    // stored through vmethod_0.
                    switch (xmlAttribute.LocalName)
                    {
                        case "noChangeShapeType":
                            NoChangeShapeType = vmethod_0(xmlAttribute.Value);
                            break;
                        case "noChangeArrowheads":
                            NoChangeArrowheads = vmethod_0(xmlAttribute.Value);
                            break;
                        case "noRot":
                            NoRotate = vmethod_0(xmlAttribute.Value);
                            break;
                        case "noChangeAspect":
                            NoChangeAspect = vmethod_0(xmlAttribute.Value);
                            break;
                        case "noResize":
                            NoResize = vmethod_0(xmlAttribute.Value);
                            break;
                        case "noGrp":
                            NoGroup = vmethod_0(xmlAttribute.Value);
                            break;
                        case "noMove":
                            NoMove = vmethod_0(xmlAttribute.Value);
                            break;
                        case "noEditPoints":
                            NoEditPoints = vmethod_0(xmlAttribute.Value);
                            break;
                        case "noSelect":
                            NoSelect = vmethod_0(xmlAttribute.Value);
                            break;
                        case "noAdjustHandles":
                            NoAdjustHandles = vmethod_0(xmlAttribute.Value);
                            break;
                    }
                }
            }
            else if (localName != "stCxn")
            {
                if (localName == "endCxn")
                {
                    foreach (System.Xml.XmlAttribute xmlAttribute in xmlNode.Attributes)
                    {
                        string localName2 = xmlAttribute.LocalName;
                        // Here too the else handles the id attribute and the inner test handles
                        // idx; any other attribute name is ignored.
                        if (localName2 != "id")
                        {
                            if (localName2 == "idx")
                            {
                                EndConnectionIndex = vmethod_1(xmlAttribute.Value);
                            }
                        }
                        else
                        {
                            EndConnectionId = vmethod_1(xmlAttribute.Value);
                        }
                    }
                }
            }
            else
            {
                // The stCxn attributes fill the start connection fields by the same id and idx
                // rule used for endCxn.
                foreach (System.Xml.XmlAttribute xmlAttribute in xmlNode.Attributes)
                {
                    string localName2 = xmlAttribute.LocalName;
                    if (localName2 != "id")
                    {
                        if (localName2 == "idx")
                        {
                            StartConnectionIndex = vmethod_1(xmlAttribute.Value);
                        }
                    }
                    else
                    {
                        StartConnectionId = vmethod_1(xmlAttribute.Value);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Three builders are filled separately so the lock attributes can go on the opening tag and
    /// each connection child can be left out when it has no attributes. The lock attributes are
    /// written directly on the element named string_2, not inside a cxnSpLocks child as ParseXml
    /// expects them.
    /// </summary>
    internal override string ToXml(string string_2)
    {
        StringBuilder stringBuilder = new StringBuilder();
        StringBuilder stringBuilder2 = new StringBuilder();
        StringBuilder stringBuilder3 = new StringBuilder();
        this.vmethod_14(stringBuilder, "noAdjustHandles", NoAdjustHandles);
        this.vmethod_14(stringBuilder, "noChangeArrowheads", NoChangeArrowheads);
        this.vmethod_14(stringBuilder, "noChangeAspect", NoChangeAspect);
        this.vmethod_14(stringBuilder, "noChangeShapeType", NoChangeShapeType);
        this.vmethod_14(stringBuilder, "noEditPoints", NoEditPoints);
        this.vmethod_14(stringBuilder, "noGrp", NoGroup);
        this.vmethod_14(stringBuilder, "noMove", NoMove);
        this.vmethod_14(stringBuilder, "noResize", NoResize);
        this.vmethod_14(stringBuilder, "noRot", NoRotate);
        this.vmethod_14(stringBuilder, "noSelect", NoSelect);
        this.vmethod_24(stringBuilder2, "id", StartConnectionId);
        this.vmethod_24(stringBuilder2, "idx", StartConnectionIndex);
        this.vmethod_24(stringBuilder3, "id", EndConnectionId);
        this.vmethod_24(stringBuilder3, "idx", EndConnectionIndex);
        this.stringBuilder_0.Append("<").Append(string_2);
        this.stringBuilder_0.Append(stringBuilder.ToString());
        this.stringBuilder_0.Append(">");
        // The a:stCxn and a:endCxn children are written only when vmethod_24 put text into their
        // builder, and always with start before end.
        if (!string.IsNullOrEmpty(stringBuilder2.ToString()))
        {
            this.stringBuilder_0.Append("<a:stCxn");
            this.stringBuilder_0.Append(stringBuilder2.ToString());
            this.stringBuilder_0.Append("/>");
        }
        if (!string.IsNullOrEmpty(stringBuilder3.ToString()))
        {
            this.stringBuilder_0.Append("<a:endCxn");
            this.stringBuilder_0.Append(stringBuilder3.ToString());
            this.stringBuilder_0.Append("/>");
        }
        this.stringBuilder_0.Append("</").Append(string_2).Append(">");
        return this.stringBuilder_0.ToString();
    }
    /// <summary>
    /// The fields are written between ElementBeginMarker and ElementEndMarker, each with its
    /// numeric tag: the ten flags through method_58 as tags 0 to 9, and the four integers through
    /// method_50 as tags 10 to 13.
    /// </summary>
    internal override byte[] Serialize()
    {
        this.class121_0.method_54(UnitConverter.ElementBeginMarker);
        this.class121_0.method_58(0, this.NoAdjustHandles);
        this.class121_0.method_58(1, this.NoChangeArrowheads);
        this.class121_0.method_58(2, this.NoChangeAspect);
        this.class121_0.method_58(3, this.NoChangeShapeType);
        this.class121_0.method_58(4, this.NoEditPoints);
        this.class121_0.method_58(5, this.NoGroup);
        this.class121_0.method_58(6, this.NoMove);
        this.class121_0.method_58(7, this.NoResize);
        this.class121_0.method_58(8, this.NoRotate);
        this.class121_0.method_58(9, this.NoSelect);
        this.class121_0.method_50(10, this.StartConnectionId);
        this.class121_0.method_50(11, this.StartConnectionIndex);
        this.class121_0.method_50(12, this.EndConnectionId);
        this.class121_0.method_50(13, this.EndConnectionIndex);
        this.class121_0.method_54(UnitConverter.ElementEndMarker);
        return this.class121_0.method_121();
    }

    /// <summary>
    /// The end offset num is the method_116 value plus the integer from method_99 plus 4. C#
    /// evaluates left to right, so method_116 is called before method_99. For example, 200 + 30 + 4
    /// gives 234. method_91(1) takes one step before the tag loop, at the point where Serialize
    /// wrote ElementBeginMarker ahead of its first tag.
    /// </summary>
    internal override void Deserialize(BinaryStream class121_1)
    {
        long num = class121_1.method_116() + class121_1.method_99() + 4;
        class121_1.method_91(1);
        // Each pass reads one tag byte with method_93 and then its value: method_95 for the flags,
        // method_99 for the integers. A tag with no case here has no value read for it.
        while (class121_1.method_116() < num)
        {
            switch (class121_1.method_93())
            {
                case 0:
                    NoAdjustHandles = class121_1.method_95();
                    break;
                case 1:
                    NoChangeArrowheads = class121_1.method_95();
                    break;
                case 2:
                    NoChangeAspect = class121_1.method_95();
                    break;
                case 3:
                    NoChangeShapeType = class121_1.method_95();
                    break;
                case 4:
                    NoEditPoints = class121_1.method_95();
                    break;
                case 5:
                    NoGroup = class121_1.method_95();
                    break;
                case 6:
                    NoMove = class121_1.method_95();
                    break;
                case 7:
                    NoResize = class121_1.method_95();
                    break;
                case 8:
                    NoRotate = class121_1.method_95();
                    break;
                case 9:
                    NoSelect = class121_1.method_95();
                    break;
                case 10:
                    StartConnectionId = class121_1.method_99();
                    break;
                case 11:
                    StartConnectionIndex = class121_1.method_99();
                    break;
                case 12:
                    EndConnectionId = class121_1.method_99();
                    break;
                case 13:
                    EndConnectionIndex = class121_1.method_99();
                    break;
            }
        }
        // num is handed to method_90 after the loop, so the record's computed end, not the last
        // read inside the loop, decides where the caller carries on.
        class121_1.method_90(num);
    }
}
