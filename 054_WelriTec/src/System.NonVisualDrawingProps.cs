/*
 * Carries the common non-visual properties of a drawing object: numeric id, name, description,
 * title, hidden flag, and optional click and hover hyperlinks. LoadFromXml and ReadFrom fill these
 * fields from XML or from a binary record, and GetRelationshipTarget and GetBytes write them back
 * out. Binary attributes use tags 0 to 4 between ElementBeginMarker and ElementEndMarker. They are
 * followed by hyperlink children tagged 0 for click and 1 for hover.
 */
using System;
using System.Xml;
internal class NonVisualDrawingProps : DrawingElement
{
    internal int Id;

    internal string Name;

    internal string Description;

    internal Nullable<bool> Hidden;

    internal string Title;

    internal HyperlinkElement ClickAction;

    internal HyperlinkElement HoverAction;

    internal string Note;

    internal ElementKind GetElementKind()
        {
            return ElementKind.NonVisualDrawingProps;
        }

    internal NonVisualDrawingProps()
        {
            // Only the parameterless constructor sets string_1 to "p"; the tagged constructor
            // leaves it to the base.
            string_1 = "p";
        }

    internal NonVisualDrawingProps(string tagName) : 
        base(tagName)
        {
        }

    internal override string GetRelationshipTarget(string tagName)
        {
            stringBuilder_0.Append("<").Append(tagName);
            // Id is wrapped in a non-null int?, so the id attribute is handed over even when it is
            // 0; name, descr, title and hidden follow in that order.
            vmethod_23("id", new int?(Id));
            vmethod_35("name", Name);
            vmethod_35("descr", Description);
            vmethod_35("title", Title);
            vmethod_13("hidden", Hidden);
            stringBuilder_0.Append(">");
            vmethod_39(ClickAction, null);
            vmethod_39(HoverAction, null);
            stringBuilder_0.Append("</").Append(tagName).Append(">");
            return stringBuilder_0.ToString();
        }

    internal override byte[] GetBytes()
        {
            class121_0.method_54(UnitConverter.ElementBeginMarker);
            class121_0.method_49(0, Id);
            class121_0.method_79(1, Name);
            class121_0.method_58(2, Hidden);
            class121_0.method_79(3, Title);
            // Description is written only when set, and every '&' is removed first, so "A & B" is
            // stored as "A  B". The other strings are written unchanged.
            if (Description != null)
            {
                class121_0.method_79(4, Description.Replace("&", ""));
            }
            class121_0.method_54(UnitConverter.ElementEndMarker);
            method_10(0, ClickAction);
            method_10(1, HoverAction);
            return class121_0.method_121();
        }

    internal override void LoadFromXml(XmlNode node)
        {
            base.LoadFromXml(node);
            foreach (XmlAttribute item in node.Attributes)
            {
                string localName = item.LocalName;
                if (!(localName == "id"))
                {
                    if (!(localName == "name"))
                    {
                        if (!(localName == "title"))
                        {
                            if (!(localName == "descr"))
                            {
                                if (localName == "hidden")
                                {
                                    string value = item.Value;
                                    if (!string.IsNullOrEmpty(value))
                                    {
                                        Hidden = new bool?(vmethod_0(value));
                                    }
                                }
                            }
                            else
                            {
                                Description = item.Value;
                            }
                        }
                        else
                        {
                            Title = item.Value;
                        }
                    }
                    else
                    {
                        Name = item.Value;
                    }
                }
                else
                {
                    string value = item.Value;
                    if (!string.IsNullOrEmpty(value))
                    {
                        // int.Parse throws FormatException for a non-numeric id; an empty id
                        // leaves Id as it was.
                        Id = int.Parse(value);
                    }
                }
            }
            // After all attributes are read, Id is passed through method_2 with 0 and any negative
            // result is clamped to 0, so Id is never negative after loading from XML.
            Id = method_2(0, new int?(Id));
            if (Id < 0)
            {
                Id = 0;
            }
            foreach (XmlNode item2 in node.ChildNodes)
            {
                string localName = item2.LocalName;
                // Other child elements are ignored; a repeated hlinkClick or hlinkHover replaces
                // the earlier one.
                if (!(localName == "hlinkClick"))
                {
                    if (localName == "hlinkHover")
                    {
                        HoverAction = new HyperlinkElement();
                        HoverAction.ReadXml(item2);
                    }
                }
                else
                {
                    ClickAction = new HyperlinkElement();
                    ClickAction.ReadXml(item2);
                }
            }
        }

    internal override void ReadFrom(BinaryStream stream)
        {
            // Same record bound as the other readers: the method_116 value plus the method_99
            // value plus 4; method_90 is called with it at the end.
            long num = stream.method_116() + stream.method_99() + 4;
            stream.method_91(1L);
            // Id is set to 1 before the tags are read, so a record without tag 0 loads as Id 1.
            Id = 1;
            byte b = stream.method_93();
            while (b != UnitConverter.ElementEndMarker)
            {
                switch (b)
                {
                    case 0:
                        Id = stream.method_99();
                        break;
                    case 1:
                        Name = stream.method_108();
                        break;
                    case 2:
                        Hidden = new bool?(stream.method_95());
                        break;
                    case 3:
                        Title = stream.method_108();
                        break;
                    case 4:
                        Description = stream.method_108();
                        break;
                }
                b = stream.method_93();
            }
            // Tag 0 builds the click link and tag 1 the hover link, each with its qualified tag
            // name; for any other tag byte nothing further is read.
            while (stream.method_116() < num)
            {
                switch (stream.method_93())
                {
                    case 1:
                        HoverAction = new HyperlinkElement("a:hlinkHover");
                        HoverAction.ReadBinary(stream);
                        break;
                    case 0:
                        ClickAction = new HyperlinkElement("a:hlinkClick");
                        ClickAction.ReadBinary(stream);
                        break;
                }
            }
            stream.method_90(num);
        }
}
