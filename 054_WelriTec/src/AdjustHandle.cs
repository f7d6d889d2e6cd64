/*
 * Holds one shape adjust handle in either polar or XY form and converts it between a tagged binary
 * record, XML attributes and XML text. ReadBinary picks the form from a kind byte and stores it in
 * string_0. ToBytes and ReadXml branch on that same field, while ToXml branches on the tag name it
 * is given. Both binary paths share one field numbering: 0 and 1 are the position, 2 and 3 the
 * guide references, 4 and 5 the maxima, and 6 and 7 the minima. ShapeGeometry.ReadBinary decodes
 * handles with these same numbers, so a change to one number must be made in all three places.
 */
using System;
using System.Linq;
using System.Xml;

internal class AdjustHandle : ElementBase
{
    /// <summary>
    /// The position fields are shared by both forms, and the other fields split into an XY group
    /// and a polar group. Any single read fills only the position and the group that matches the
    /// form.
    /// </summary>
    internal string PosX;

    internal string PosY;

    internal string GuideRefX;

    internal string GuideRefY;

    internal string MaxX;

    internal string MaxY;

    internal string MinX;

    internal string MinY;

    internal string GuideRefRadius;

    internal string GuideRefAngle;

    internal string MaxRadius;

    internal string MaxAngle;

    internal string MinRadius;

    internal string MinAngle;

    internal AdjustHandle()
    {
    }

    internal AdjustHandle(string tagName)
        : base(tagName)
    {
    }

    internal override void ReadBinary(BinaryStream stream)
    {
        BinaryStream reader = stream;
        // The end offset is fixed before the count is read. C# evaluates operands left to right,
        // so method_116 is called before method_98 reads the first 32-bit value, and then 4 is
        // added; for example, 100 and 20 give 124. That offset goes to method_90 after the loop,
        // so reading resumes there whatever the records held.
        long end = reader.method_116() + (long)((ulong)reader.method_98()) + 4L;
        // The second 32-bit value is the record count, and a count of zero leaves every field
        // untouched.
        uint count = reader.method_98();
        for (int i = 0; i < count; i++)
        {
            reader.method_93();
            reader.method_92(4L);
            // Only a kind byte of 1 selects the polar form. Any other value, including the 2 that
            // ToBytes writes for XY, falls to the XY branch.
            byte kind = reader.method_93();
            reader.method_92(5L);
            // Values are collected by tag first and assigned afterwards, so tag order in the
            // stream does not matter. A tag of 8 or more still has its value read, which keeps the
            // stream in step, but that value is dropped. A tag that never appears leaves its slot
            // null.
            string[] values = new string[8];
            byte tag;
            while ((tag = reader.method_93()) != UnitConverter.ElementEndMarker)
            {
                string value = reader.method_108();
                if ((int)tag < values.Length)
                {
                    values[(int)tag] = value;
                }
            }
            // Every record overwrites the same fields, so when there are several records the last
            // one wins.
            if (1 == (int)kind)
            {
                this.string_1 = "a";
                this.string_0 = "ahPolar";
                this.GuideRefAngle = values[2];
                this.MinAngle = values[6];
                this.MaxAngle = values[4];
                this.GuideRefRadius = values[3];
                this.MaxRadius = values[5];
                this.MinRadius = values[7];
                this.PosX = values[0];
                this.PosY = values[1];
            }
            else
            {
                this.string_1 = "a";
                this.string_0 = "ahXY";
                this.GuideRefX = values[2];
                this.MinX = values[6];
                this.MaxX = values[4];
                this.GuideRefY = values[3];
                this.MinY = values[7];
                this.MaxY = values[5];
                this.PosX = values[0];
                this.PosY = values[1];
            }
        }
        reader.method_90(end);
    }

    internal override byte[] ToBytes()
    {
        // The kind number written first (1 for polar, 2 for XY) is the byte ReadBinary tests, and
        // tags 0 to 7 follow the shared numbering.
        if ("ahPolar" == this.string_0)
        {
            base.class121_0.method_138(1);
            base.class121_0.method_54(UnitConverter.ElementBeginMarker);
            base.class121_0.method_79(0, this.PosX);
            base.class121_0.method_79(1, this.PosY);
            base.class121_0.method_79(2, this.GuideRefAngle);
            base.class121_0.method_79(3, this.GuideRefRadius);
            base.class121_0.method_79(4, this.MaxAngle);
            base.class121_0.method_79(5, this.MaxRadius);
            base.class121_0.method_79(6, this.MinAngle);
            base.class121_0.method_79(7, this.MinRadius);
            base.class121_0.method_54(UnitConverter.ElementEndMarker);
            base.class121_0.method_139();
        }
        else
        {
            base.class121_0.method_138(2);
            base.class121_0.method_54(UnitConverter.ElementBeginMarker);
            base.class121_0.method_79(0, this.PosX);
            base.class121_0.method_79(1, this.PosY);
            base.class121_0.method_79(2, this.GuideRefX);
            base.class121_0.method_79(3, this.GuideRefY);
            base.class121_0.method_79(4, this.MaxX);
            base.class121_0.method_79(5, this.MaxY);
            base.class121_0.method_79(6, this.MinX);
            base.class121_0.method_79(7, this.MinY);
            base.class121_0.method_54(UnitConverter.ElementEndMarker);
            base.class121_0.method_139();
        }
        return base.class121_0.method_121();
    }

    internal override string ToXml(string tagName)
    {
        // The form is chosen here from the tag name passed in, not from string_0. A tag name
        // without ahPolar therefore produces the XY attributes even when the handle was read as
        // polar.
        base.stringBuilder_0.Append("<").Append(tagName);
        if (tagName.Contains("ahPolar"))
        {
            this.vmethod_35("gdRefR", this.GuideRefRadius);
            this.vmethod_35("minR", this.MinRadius);
            this.vmethod_35("gdRefAng", this.GuideRefAngle);
            this.vmethod_35("maxAng", this.MaxAngle);
            this.vmethod_35("minAng", this.MinAngle);
            this.vmethod_35("maxR", this.MaxRadius);
        }
        else
        {
            this.vmethod_35("gdRefX", this.GuideRefX);
            this.vmethod_35("minX", this.MinX);
            this.vmethod_35("maxX", this.MaxX);
            this.vmethod_35("gdRefY", this.GuideRefY);
            this.vmethod_35("maxY", this.MaxY);
            this.vmethod_35("minY", this.MinY);
        }
        // The pos child is always written here, unlike ConnectionSite.ToXml, which omits it when
        // both coordinates are empty.
        base.stringBuilder_0.Append("><a:pos");
        this.vmethod_35("x", this.PosX);
        this.vmethod_35("y", this.PosY);
        base.stringBuilder_0.Append("/></").Append(tagName).Append(">");
        // The result is the builder's whole text, so anything already in stringBuilder_0 is
        // returned as well.
        return base.stringBuilder_0.ToString();
    }

    internal override void ReadXml(XmlNode node)
    {
        // base.ReadXml runs before the test, so string_0 is checked only after the base class has
        // processed the node.
        base.ReadXml(node);
        if ("ahPolar" == this.string_0)
        {
            this.ReadPolarXml(node);
            return;
        }
        this.ReadXYXml(node);
    }

    private void ReadPolarXml(XmlNode node)
    {
        // Attributes are matched by local name only, so any prefix is ignored. Unknown names are
        // skipped, and a repeated name keeps its last value.
        foreach (object obj in node.Attributes)
        {
            XmlAttribute attribute = (XmlAttribute)obj;
            string localName = attribute.LocalName;
            if (!(localName == "gdRefR"))
            {
                if (!(localName == "minR"))
                {
                    if (!(localName == "maxR"))
                    {
                        if (!(localName == "gdRefAng"))
                        {
                            if (!(localName == "maxAng"))
                            {
                                if (localName == "minAng")
                                {
                                    this.MinAngle = attribute.Value;
                                }
                            }
                            else
                            {
                                this.MaxAngle = attribute.Value;
                            }
                        }
                        else
                        {
                            this.GuideRefAngle = attribute.Value;
                        }
                    }
                    else
                    {
                        this.MaxRadius = attribute.Value;
                    }
                }
                else
                {
                    this.MinRadius = attribute.Value;
                }
            }
            else
            {
                this.GuideRefRadius = attribute.Value;
            }
        }
        // Each child node is cast to XmlElement, so every child must be an element. Only pos
        // children are read, and if several appear, the last x and y seen win.
        foreach (object obj2 in node.ChildNodes)
        {
            XmlElement element = (XmlElement)obj2;
            if (element.LocalName == "pos")
            {
                foreach (object obj3 in element.Attributes)
                {
                    XmlAttribute attribute = (XmlAttribute)obj3;
                    string localName = attribute.LocalName;
                    if (!(localName == "x"))
                    {
                        if (localName == "y")
                        {
                            this.PosY = attribute.Value;
                        }
                    }
                    else
                    {
                        this.PosX = attribute.Value;
                    }
                }
            }
        }
    }

    private void ReadXYXml(XmlNode node)
    {
        // This follows the same scheme as ReadPolarXml for the XY attributes: names are matched
        // without prefix, unknown ones are skipped, and the last repeat is kept.
        foreach (object obj in node.Attributes)
        {
            XmlAttribute attribute = (XmlAttribute)obj;
            string localName = attribute.LocalName;
            if (!(localName == "gdRefX"))
            {
                if (!(localName == "minX"))
                {
                    if (!(localName == "maxX"))
                    {
                        if (!(localName == "gdRefY"))
                        {
                            if (!(localName == "maxY"))
                            {
                                if (localName == "minY")
                                {
                                    this.MinY = attribute.Value;
                                }
                            }
                            else
                            {
                                this.MaxY = attribute.Value;
                            }
                        }
                        else
                        {
                            this.GuideRefY = attribute.Value;
                        }
                    }
                    else
                    {
                        this.MaxX = attribute.Value;
                    }
                }
                else
                {
                    this.MinX = attribute.Value;
                }
            }
            else
            {
                this.GuideRefX = attribute.Value;
            }
        }
        // Position parsing repeats ReadPolarXml's loop exactly, so any change to how pos is read
        // must be made in both methods.
        foreach (object obj2 in node.ChildNodes)
        {
            XmlElement element = (XmlElement)obj2;
            if (element.LocalName == "pos")
            {
                foreach (object obj3 in element.Attributes)
                {
                    XmlAttribute attribute = (XmlAttribute)obj3;
                    string localName = attribute.LocalName;
                    if (!(localName == "x"))
                    {
                        if (localName == "y")
                        {
                            this.PosY = attribute.Value;
                        }
                    }
                    else
                    {
                        this.PosX = attribute.Value;
                    }
                }
            }
        }
    }
}
