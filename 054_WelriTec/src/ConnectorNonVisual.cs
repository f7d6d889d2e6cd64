/*
 * Wraps the three non-visual parts of a connector (drawing properties, ConnectorLocks and
 * application properties) and carries them through XML parsing, XML text output and a tagged
 * binary form. Serialize writes the parts as tags 0, 1 and 2 with no begin or end marker. To
 * match, Deserialize does not take the method_91(1) step that ConnectorLocks takes before its tag
 * loop.
 */
using System.Linq;

internal class ConnectorNonVisual: ElementBase
{
    internal NonVisualDrawingProps NonVisualDrawing;
    internal ConnectorLocks ConnectorLocks;
    internal ApplicationNonVisualDrawingProps ApplicationProps;

    internal ConnectorNonVisual()
    {
        this.string_1 = "p";
    }
    internal ConnectorNonVisual(string string_2)
        : base(string_2)
    {

    }
    /// <summary>
    /// Each known child is parsed into a new object, so a repeated cNvPr, cNvCxnSpPr or nvPr
    /// replaces the earlier one; other children are skipped.
    /// </summary>
    internal override void ParseXml(System.Xml.XmlNode xmlNode_0)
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
                case "cNvCxnSpPr":
                    {
                        this.ConnectorLocks = new ConnectorLocks();
                        this.ConnectorLocks.ParseXml(xmlNode);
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
    /// The parts are written in a fixed order (drawing properties, locks, application properties)
    /// through vmethod_39 with a null second argument, inside an element named string_2.
    /// </summary>
    internal override string ToXml(string string_2)
    {
        this.stringBuilder_0.Append("<").Append(string_2).Append(">");
        vmethod_39(NonVisualDrawing, null);
        vmethod_39(this.ConnectorLocks, null);
        vmethod_39(ApplicationProps, null);
        stringBuilder_0.Append("</").Append(string_2).Append(">");
        return this.stringBuilder_0.ToString();
    }

    internal override byte[] Serialize()
    {
        method_8(0, NonVisualDrawing);
        method_8(1, ConnectorLocks);
        method_8(2, ApplicationProps);
        return class121_0.method_121();
    }

    /// <summary>
    /// The end offset uses the same method_116 + method_99 + 4 rule as ConnectorLocks.
    /// ConnectorLocks is read through its own Deserialize, while the other two parts use ReadFrom.
    /// </summary>
    internal override void Deserialize(BinaryStream class121_1)
    {
        long num = class121_1.method_116() + class121_1.method_99() + 4;
        while (class121_1.method_116() < num)
        {
            switch (class121_1.method_93())
            {
                case 0:
                    NonVisualDrawing = new NonVisualDrawingProps();
                    NonVisualDrawing.ReadFrom(class121_1);
                    break;
                case 1:
                    this.ConnectorLocks = new ConnectorLocks();
                    this.ConnectorLocks.Deserialize(class121_1);
                    break;
                case 2:
                    this.ApplicationProps = new ApplicationNonVisualDrawingProps();
                    this.ApplicationProps.ReadFrom(class121_1);
                    break;
            }

        }
        class121_1.method_90(num);
    }
}
