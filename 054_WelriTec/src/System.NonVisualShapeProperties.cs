/*
 * Groups the three non-visual parts of a shape, namely drawing properties (cNvPr), shape locks
 * (cNvSpPr) and application properties (nvPr), and leaves their reading and writing to those
 * classes. The binary form carries no marker bytes of its own. Each part is a child with tag 0, 1
 * or 2, written by ToBytes and decoded in ReadBinary, and the XML form lists the parts in the same
 * order.
 */
using System.Xml;
internal class NonVisualShapeProperties : ElementBase
{
    internal NonVisualDrawingProps NonVisualDrawingProps;

    internal ShapeLocks ShapeLocks;

    internal ApplicationNonVisualDrawingProps ApplicationProps;

    internal NonVisualShapeProperties()
        {
            // Only the parameterless constructor sets string_1 to "p".
            string_1 = "p";
        }

    internal NonVisualShapeProperties(string tagName) : 
        base(tagName)
        {
        }

    internal override void LoadFromXml(XmlNode node)
        {
            base.LoadFromXml(node);
            foreach (XmlNode item in node.ChildNodes)
            {
                string localName = item.LocalName;
                // Unrecognised children are ignored; a repeated child replaces the earlier part.
                if (!(localName == "cNvPr"))
                {
                    if (!(localName == "cNvSpPr"))
                    {
                        if (localName == "nvPr")
                        {
                            ApplicationProps = new ApplicationNonVisualDrawingProps();
                            ApplicationProps.LoadFromXml(item);
                        }
                    }
                    else
                    {
                        ShapeLocks = new ShapeLocks();
                        ShapeLocks.LoadFromXml(item);
                    }
                }
                else
                {
                    NonVisualDrawingProps = new NonVisualDrawingProps();
                    NonVisualDrawingProps.LoadFromXml(item);
                }
            }
        }

    internal override string ToXmlString(string tagName)
        {
            stringBuilder_0.Append("<").Append(tagName).Append(">");
            vmethod_39(NonVisualDrawingProps, null);
            vmethod_39(ShapeLocks, null);
            vmethod_39(ApplicationProps, null);
            stringBuilder_0.Append("</").Append(tagName).Append(">");
            return stringBuilder_0.ToString();
        }

    internal override byte[] ToBytes()
        {
            method_8(0, NonVisualDrawingProps);
            method_8(1, ShapeLocks);
            method_8(2, ApplicationProps);
            return class121_0.method_121();
        }

    internal override void ReadBinary(BinaryStream stream)
        {
            // No byte is skipped before the loop, unlike in the part readers, because ToBytes
            // writes no marker here; the loop reads tags until the record bound.
            long num = stream.method_116() + stream.method_99() + 4;
            while (stream.method_116() < num)
            {
                byte b = stream.method_93();
                // A tag other than 0 to 2 consumes only that byte.
                switch (b)
                {
                    case 0:
                        NonVisualDrawingProps = new NonVisualDrawingProps();
                        NonVisualDrawingProps.ReadFrom(stream);
                        break;
                    case 1:
                        ShapeLocks = new ShapeLocks();
                        ShapeLocks.ReadFrom(stream);
                        break;
                    case 2:
                        ApplicationProps = new ApplicationNonVisualDrawingProps();
                        ApplicationProps.ReadFrom(stream);
                        break;
                }
            }
            stream.method_90(num);
        }
}
