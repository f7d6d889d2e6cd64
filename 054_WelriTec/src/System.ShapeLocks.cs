/*
 * Holds the lock flags of a shape plus its txBox setting, each as a nullable bool that stays null
 * until it is read. LoadFromXml takes txBox from the outer element's attributes and the eleven
 * locks from an spLocks child, and GetRelationshipTarget writes them back the same way. GetBytes
 * and ReadFrom use a flat binary list of tags 0 to 11 between ElementBeginMarker and
 * ElementEndMarker. Tag 0 is txBox and the locks follow in field order, so the two methods must be
 * changed together.
 */
using System;
using System.Text;
using System.Xml;
internal class ShapeLocks : DrawingElement
{
    /// <summary>
    /// Written as an attribute of the outer element, never inside spLocks.
    /// </summary>
    internal Nullable<bool> TextBox;

    internal Nullable<bool> NoAdjustHandles;

    internal Nullable<bool> NoChangeArrowheads;

    internal Nullable<bool> NoChangeAspect;

    internal Nullable<bool> NoChangeShapeType;

    internal Nullable<bool> NoEditPoints;

    internal Nullable<bool> NoGroup;

    internal Nullable<bool> NoMove;

    internal Nullable<bool> NoResize;

    internal Nullable<bool> NoRotation;

    internal Nullable<bool> NoSelect;

    internal Nullable<bool> NoTextEdit;

    internal ShapeLocks()
        {
        }

    internal ShapeLocks(string tagName) : 
        base(tagName)
        {
        }

    internal override string GetRelationshipTarget(string tagName)
        {
            // val2 collects the outer txBox attribute and val3 the lock attributes, so the code
            // can check whether any lock was added before choosing the form of the element.
            StringBuilder val2 = new StringBuilder();
            StringBuilder val3 = new StringBuilder();
            vmethod_14(val2, "txBox", TextBox);
            vmethod_14(val3, "noAdjustHandles", NoAdjustHandles);
            vmethod_14(val3, "noChangeArrowheads", NoChangeArrowheads);
            vmethod_14(val3, "noChangeAspect", NoChangeAspect);
            vmethod_14(val3, "noChangeShapeType", NoChangeShapeType);
            vmethod_14(val3, "noEditPoints", NoEditPoints);
            vmethod_14(val3, "noGrp", NoGroup);
            vmethod_14(val3, "noMove", NoMove);
            vmethod_14(val3, "noResize", NoResize);
            vmethod_14(val3, "noRot", NoRotation);
            vmethod_14(val3, "noSelect", NoSelect);
            vmethod_14(val3, "noTextEdit", NoTextEdit);
            // When nothing was added to val3, the outer element is written self-closing with only
            // txBox; PictureLocks instead writes an empty start and end tag pair in that case.
            if (string.IsNullOrEmpty(val3.ToString()))
            {
                stringBuilder_0.Append("<").Append(tagName);
                stringBuilder_0.Append(val2.ToString());
                stringBuilder_0.Append("/>");
                return stringBuilder_0.ToString();
            }
            stringBuilder_0.Append("<").Append(tagName);
            stringBuilder_0.Append(val2.ToString());
            // Otherwise the locks go on a self-closing a:spLocks child with a fixed prefix; with
            // NoMove true and the rest null, that child holds only what vmethod_14 added for
            // noMove.
            stringBuilder_0.Append("><a:spLocks").Append(val3.ToString());
            stringBuilder_0.Append("/></").Append(tagName).Append(">");
            return stringBuilder_0.ToString();
        }

    internal override byte[] GetBytes()
        {
            // Tag numbers must match the cases in ReadFrom; the XML attribute order above is
            // independent of them.
            class121_0.method_54(UnitConverter.ElementBeginMarker);
            class121_0.method_58(0, TextBox);
            class121_0.method_58(1, NoAdjustHandles);
            class121_0.method_58(2, NoChangeArrowheads);
            class121_0.method_58(3, NoChangeAspect);
            class121_0.method_58(4, NoChangeShapeType);
            class121_0.method_58(5, NoEditPoints);
            class121_0.method_58(6, NoGroup);
            class121_0.method_58(7, NoMove);
            class121_0.method_58(8, NoResize);
            class121_0.method_58(9, NoRotation);
            class121_0.method_58(10, NoSelect);
            class121_0.method_58(11, NoTextEdit);
            class121_0.method_54(UnitConverter.ElementEndMarker);
            return class121_0.method_121();
        }

    internal override void LoadFromXml(XmlNode node)
        {
            base.LoadFromXml(node);
            foreach (XmlAttribute item in node.Attributes)
            {
                // Only txBox is taken from the outer element; its other attributes are ignored.
                if (item.LocalName == "txBox")
                {
                    TextBox = new bool?(vmethod_0(item.Value));
                }
            }
            foreach (XmlNode item2 in node.ChildNodes)
            {
                if (item2.LocalName == "spLocks")
                {
                    // Attribute values are read through InnerText, which for an XmlAttribute
                    // equals its value. A later spLocks child overrides an earlier one attribute
                    // by attribute, and unknown names are ignored.
                    foreach (XmlAttribute item3 in item2.Attributes)
                    {
                        string text = item3.LocalName;
                        switch (text)
                        {
                            case "noChangeArrowheads":
                                NoChangeArrowheads = new bool?(vmethod_0(item3.InnerText));
                                break;
                            case "noChangeShapeType":
                                NoChangeShapeType = new bool?(vmethod_0(item3.InnerText));
                                break;
                            case "noRot":
                                NoRotation = new bool?(vmethod_0(item3.InnerText));
                                break;
                            case "noChangeAspect":
                                NoChangeAspect = new bool?(vmethod_0(item3.InnerText));
                                break;
                            case "noResize":
                                NoResize = new bool?(vmethod_0(item3.InnerText));
                                break;
                            case "noAdjustHandles":
                                NoAdjustHandles = new bool?(vmethod_0(item3.InnerText));
                                break;
                            case "noGrp":
                                NoGroup = new bool?(vmethod_0(item3.InnerText));
                                break;
                            case "noMove":
                                NoMove = new bool?(vmethod_0(item3.InnerText));
                                break;
                            case "noTextEdit":
                                NoTextEdit = new bool?(vmethod_0(item3.InnerText));
                                break;
                            case "noEditPoints":
                                NoEditPoints = new bool?(vmethod_0(item3.InnerText));
                                break;
                            case "noSelect":
                                NoSelect = new bool?(vmethod_0(item3.InnerText));
                                break;
                        }
                    }
                }
            }
        }

    internal override void ReadFrom(BinaryStream stream)
        {
            // Record bound: the method_116 value plus the method_99 value plus 4; one byte is
            // skipped first, matching the ElementBeginMarker that GetBytes writes.
            long num = stream.method_116() + stream.method_99() + 4;
            stream.method_91(1L);
            // The loop is bounded by position rather than by ElementEndMarker, so that marker is
            // read as a tag byte and sets no field unless its value is one of 0 to 11.
            while (stream.method_116() < num)
            {
                byte b = stream.method_93();
                switch (b)
                {
                    case 0:
                        TextBox = new bool?(stream.method_95());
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
                        NoEditPoints = new bool?(stream.method_95());
                        break;
                    case 6:
                        NoGroup = new bool?(stream.method_95());
                        break;
                    case 7:
                        NoMove = new bool?(stream.method_95());
                        break;
                    case 8:
                        NoResize = new bool?(stream.method_95());
                        break;
                    case 9:
                        NoRotation = new bool?(stream.method_95());
                        break;
                    case 10:
                        NoSelect = new bool?(stream.method_95());
                        break;
                    case 11:
                        NoTextEdit = new bool?(stream.method_95());
                        break;
                }
            }
            stream.method_90(num);
        }
}
