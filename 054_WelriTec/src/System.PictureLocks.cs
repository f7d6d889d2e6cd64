/*
 * Holds the lock flags of a picture plus its preferRelativeResize setting, each as a nullable bool
 * that stays null until it is read. LoadFromXml takes preferRelativeResize from the outer
 * element's attributes and the eleven locks from a picLocks child, and ToXmlString writes them
 * back with the same split. ToBytes and ReadBinary use a flat binary list of tags 0 to 11 between
 * ElementBeginMarker and ElementEndMarker. Tag 0 is preferRelativeResize, and the locks follow in
 * the order the fields are declared.
 */
using System.Text;
using System.Xml;
using System;
internal class PictureLocks : ElementBase
{
    /// <summary>
    /// Kept as an attribute of the outer element, not of picLocks, when reading and writing XML.
    /// </summary>
    internal Nullable<bool> PreferRelativeResize;

    internal Nullable<bool> NoAdjustHandles;

    internal Nullable<bool> NoChangeArrowheads;

    internal Nullable<bool> NoChangeAspect;

    internal Nullable<bool> NoChangeShapeType;

    internal Nullable<bool> NoCrop;

    internal Nullable<bool> NoEditPoints;

    internal Nullable<bool> NoGroup;

    internal Nullable<bool> NoMove;

    internal Nullable<bool> NoResize;

    internal Nullable<bool> NoRotation;

    internal Nullable<bool> NoSelect;

    internal PictureLocks()
        {
        }

    internal PictureLocks(string tagName) : 
        base(tagName)
        {
        }

    internal override string ToXmlString(string tagName)
        {
            // The lock attributes are collected in their own builder so the code can tell whether
            // any were added before choosing the form of the output.
            StringBuilder locks = new StringBuilder();
            vmethod_14(locks, "noAdjustHandles", NoAdjustHandles);
            vmethod_14(locks, "noChangeAspect", NoChangeAspect);
            vmethod_14(locks, "noChangeArrowheads", NoChangeArrowheads);
            vmethod_14(locks, "noChangeShapeType", NoChangeShapeType);
            vmethod_14(locks, "noEditPoints", NoEditPoints);
            vmethod_14(locks, "noGrp", NoGroup);
            vmethod_14(locks, "noMove", NoMove);
            vmethod_14(locks, "noResize", NoResize);
            vmethod_14(locks, "noRot", NoRotation);
            vmethod_14(locks, "noSelect", NoSelect);
            vmethod_14(locks, "noCrop", NoCrop);
            StringBuilder tagAttributes = new StringBuilder();
            vmethod_14(tagAttributes, "preferRelativeResize", PreferRelativeResize);
            // When vmethod_14 added nothing to locks, the outer element is written as an empty
            // start and end tag pair carrying only preferRelativeResize, with no picLocks child.
            if (string.IsNullOrEmpty(locks.ToString()))
            {
                stringBuilder_0.Append("<").Append(tagName);
                stringBuilder_0.Append(tagAttributes.ToString());
                stringBuilder_0.Append(">");
                stringBuilder_0.Append("</").Append(tagName).Append(">");
                return stringBuilder_0.ToString();
            }
            stringBuilder_0.Append("<").Append(tagName);
            stringBuilder_0.Append(tagAttributes.ToString());
            stringBuilder_0.Append(">");
            // Otherwise the locks go on a self-closing a:picLocks child whose prefix is fixed here
            // rather than taken from tagName; with only NoMove true, that child holds just what
            // vmethod_14 added for noMove.
            stringBuilder_0.Append("<a:picLocks").Append(locks.ToString()).Append("/>");
            stringBuilder_0.Append("</").Append(tagName).Append(">");
            return stringBuilder_0.ToString();
        }

    internal override byte[] ToBytes()
        {
            // Tags 0 to 11 must match the cases in ReadBinary; their order differs from the XML
            // attribute order in ToXmlString, which affects only the XML output.
            class121_0.method_54(UnitConverter.ElementBeginMarker);
            vmethod_11(0, PreferRelativeResize);
            vmethod_11(1, NoAdjustHandles);
            vmethod_11(2, NoChangeArrowheads);
            vmethod_11(3, NoChangeAspect);
            vmethod_11(4, NoChangeShapeType);
            vmethod_11(5, NoCrop);
            vmethod_11(6, NoEditPoints);
            vmethod_11(7, NoGroup);
            vmethod_11(8, NoMove);
            vmethod_11(9, NoResize);
            vmethod_11(10, NoRotation);
            vmethod_11(11, NoSelect);
            class121_0.method_54(UnitConverter.ElementEndMarker);
            return class121_0.method_121();
        }

    internal override void LoadFromXml(XmlNode node)
        {
            base.LoadFromXml(node);
            foreach (XmlAttribute item in node.Attributes)
            {
                if (item.LocalName == "preferRelativeResize")
                {
                    PreferRelativeResize = new bool?(vmethod_0(item.Value));
                }
            }
            // Only direct picLocks children are read, and attributes of any other child are
            // ignored; a later picLocks overrides an earlier one attribute by attribute.
            foreach (XmlNode item2 in node.ChildNodes)
            {
                if (item2.LocalName == "picLocks")
                {
                    foreach (XmlAttribute item3 in item2.Attributes)
                    {
                        string text = item3.LocalName;
                        // Unknown attribute names match no case and leave every field unchanged.
                        switch (text)
                        {
                            case "noChangeShapeType":
                                NoChangeShapeType = new bool?(vmethod_0(item3.Value));
                                break;
                            case "noCrop":
                                NoCrop = new bool?(vmethod_0(item3.Value));
                                break;
                            case "noChangeAspect":
                                NoChangeAspect = new bool?(vmethod_0(item3.Value));
                                break;
                            case "noResize":
                                NoResize = new bool?(vmethod_0(item3.Value));
                                break;
                            case "noChangeArrowheads":
                                NoChangeArrowheads = new bool?(vmethod_0(item3.Value));
                                break;
                            case "noGrp":
                                NoGroup = new bool?(vmethod_0(item3.Value));
                                break;
                            case "noMove":
                                NoMove = new bool?(vmethod_0(item3.Value));
                                break;
                            case "noRot":
                                NoRotation = new bool?(vmethod_0(item3.Value));
                                break;
                            case "noEditPoints":
                                NoEditPoints = new bool?(vmethod_0(item3.Value));
                                break;
                            case "noSelect":
                                NoSelect = new bool?(vmethod_0(item3.Value));
                                break;
                            case "noAdjustHandles":
                                NoAdjustHandles = new bool?(vmethod_0(item3.Value));
                                break;
                        }
                    }
                }
            }
        }

    internal override void ReadBinary(BinaryStream stream)
        {
            // Record bound: the method_116 value plus the method_99 value plus 4; one byte is
            // skipped first, matching the ElementBeginMarker that ToBytes writes.
            long num = stream.method_116() + stream.method_99() + 4;
            stream.method_91(1L);
            // The loop is bounded by position rather than by ElementEndMarker, so that marker is
            // read as a tag byte; it sets no field unless its value is one of 0 to 11.
            while (stream.method_116() < num)
            {
                byte b = stream.method_93();
                switch (b)
                {
                case 0:
                    PreferRelativeResize = new bool?(stream.method_95());
                    break;
                case 1:
                    NoAdjustHandles = new bool?(stream.method_95());
                    break;
                case 2:
                    NoChangeArrowheads = new bool?(stream.method_95());
                    break;
                case 3:
                    NoChangeAspect = new bool?(stream.method_95());
                    break;
                case 4:
                    NoChangeShapeType = new bool?(stream.method_95());
                    break;
                case 5:
                    NoCrop = new bool?(stream.method_95());
                    break;
                case 6:
                    NoEditPoints = new bool?(stream.method_95());
                    break;
                case 7:
                    NoGroup = new bool?(stream.method_95());
                    break;
                case 8:
                    NoMove = new bool?(stream.method_95());
                    break;
                case 9:
                    NoResize = new bool?(stream.method_95());
                    break;
                case 10:
                    NoRotation = new bool?(stream.method_95());
                    break;
                case 11:
                    NoSelect = new bool?(stream.method_95());
                    break;
                }
            }
            stream.method_90(num);
        }
}
