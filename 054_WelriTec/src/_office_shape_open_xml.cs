/*
 * Classes that move bullet settings of text paragraphs between XML and a binary record form. Each
 * builds its XML into the shared XmlBuilder and its record into Output. BulletSize wraps one of
 * three size kinds. It chooses the kind by the element name when reading XML, and by a kind byte
 * when reading a record. It then hands the reading and writing to that wrapped object.
 */
using System.Xml;

internal class BulletNone : ElementBase
{
    internal BulletNone()
    {
    }
    internal BulletNone(string string_2) : base(string_2)
    {
    }
    internal BulletNone(string string_2, string string_3) : base(string_2, string_3)
    {
    }
    /// <summary>
    /// Writes an empty record with id 1, since a missing bullet carries no data.
    /// </summary>
    internal override byte[] ToBytes()
    {
        Output.BeginRecord(1);
        Output.EndRecord();
        return Output.ToArray();
    }
    internal override string ToXml(string string_2)
    {
        // Adds the "a:" prefix itself, so callers pass the bare local name.
        XmlBuilder.Append("<a:").Append(string_2).Append("/>");
        return XmlBuilder.ToString();
    }
}

internal class BulletFontGroup : ElementBase
{
    internal ColorChoice Source;
    internal BulletFontGroup()
    {
    }
    internal BulletFontGroup(string string_2) : base(string_2)
    {
    }
    internal BulletFontGroup(string string_2, string string_3) : base(string_2, string_3)
    {
    }
    /// <summary>
    /// These four getters only forward to Source, so calling them before ReadXml or FromBytes sets
    /// Source throws a NullReferenceException.
    /// </summary>
    internal long GetLeftInset()
    {
        return Source.GetLeftInset();
    }
    internal long GetTopInset()
    {
        return Source.GetTopInset();
    }
    internal long GetRightInset()
    {
        return Source.GetRightInset();
    }
    internal long GetBottomInset()
    {
        return Source.GetBottomInset();
    }
    internal override void ReadXml(XmlNode xmlNode_0)
    {
        base.ReadXml(xmlNode_0);
        // Source is built from the same node that was passed in, not from one of its children.
        Source = ColorChoice.FromXml(xmlNode_0);
    }
    internal override byte[] ToBytes()
    {
        Output.BeginRecord(2);
        WriteElement(0, Source);
        Output.EndRecord();
        return Output.ToArray();
    }
    internal override string ToXml(string string_2)
    {
        // Unlike BulletNone, no prefix is added here, so string_2 must already hold any prefix it
        // needs.
        XmlBuilder.Append("<").Append(string_2).Append(">");
        WriteElementXml(Source, null);
        XmlBuilder.Append("</").Append(string_2).Append(">");
        return XmlBuilder.ToString();
    }
}

internal class BulletSize : ElementBase
{
    internal ElementBase Size;
    internal BulletSize()
    {
    }
    internal BulletSize(string string_2) : base(string_2)
    {
    }
    internal BulletSize(string string_2, string string_3) : base(string_2, string_3)
    {
    }
    internal override void ReadXml(XmlNode xmlNode_0)
    {
        base.ReadXml(xmlNode_0);
        // Picks the size kind by the node's own local name. Any other name leaves Size null, and
        // the node is not read further.
        switch (xmlNode_0.LocalName)
        {
            case "buSzTx":
                Size = new BulletSizeText("a:buSzTx");
                break;
            case "buSzPct":
                Size = new BulletSizePercent("a:buSzPct");
                break;
            case "buSzPts":
                Size = new BulletSizePoints("a:buSzPts");
                break;
        }
        if (Size != null)
            Size.ReadXml(xmlNode_0);
    }
    internal override byte[] ToBytes()
    {
        if (Size != null)
        {
            return Size.ToBytes();
        }
        // With no size chosen, the result is an empty array, not a record.
        return new byte[0];
    }
    internal override void FromBytes(BinaryStream stream)
    {
        // The end offset counts from before the Int32 length was read. For example, at position 10
        // with length 8, the end is 10 + 8 + 4 = 22.
        long location = stream.GetPosition() + (long)stream.ReadInt32() + 4L;
        // A length of zero means an empty record, so Size stays null.
        if (stream.GetPosition() == location)
        {
            return;
        }
        byte kind = stream.ReadByte();
        switch (kind)
        {
            case 1:
                Size = new BulletSizeText();
                break;
            case 3:
                BulletSizePoints points = new BulletSizePoints();
                stream.Skip(6L);
                points.Points = new int?(stream.ReadInt32());
                Size = points;
                break;
            // Any kind byte other than 1 or 3 is read as a percent.
            default:
                BulletSizePercent percent = new BulletSizePercent();
                stream.Skip(6L);
                percent.Percent = new int?(stream.ReadInt32());
                Size = percent;
                break;
        }
        // Seeking to the computed end skips any bytes of the record that were not read, so the
        // next record starts at the right place.
        stream.Seek(location);
    }
    internal override string ToXml(string string_2)
    {
        if (Size != null)
        {
            return Size.ToXml(string_2);
        }
        return "";
    }
}

internal class BulletSizePoints : ElementBase
{
    internal int? Points;
    internal BulletSizePoints()
    {
    }
    internal BulletSizePoints(string string_2) : base(string_2)
    {
    }
    internal BulletSizePoints(string string_2, string string_3) : base(string_2, string_3)
    {
    }
    internal override string ToXml(string string_2)
    {
        XmlBuilder.Append("<").Append(string_2);
        // Points is passed as a nullable value, so it can still be null here.
        WriteAttribute("val", Points);
        XmlBuilder.Append("/>");
        return XmlBuilder.ToString();
    }
    internal override void ReadXml(XmlNode xmlNode_0)
    {
        base.ReadXml(xmlNode_0);
        foreach (XmlAttribute xmlAttribute in xmlNode_0.Attributes)
        {
            if (xmlAttribute.LocalName == "val")
            {
                string text = xmlAttribute.Value;
                // A missing or empty val leaves Points null. Text that is not a number makes
                // int.Parse throw a FormatException.
                if (!string.IsNullOrEmpty(text))
                {
                    Points = new int?(int.Parse(text));
                }
            }
        }
    }
    internal override byte[] ToBytes()
    {
        Output.BeginRecord(3);
        Output.WriteByte(UnitConverter.ElementBeginMarker);
        Output.WriteValue(0, EncodeValue(0, Points));
        Output.WriteByte(UnitConverter.ElementEndMarker);
        Output.EndRecord();
        return Output.ToArray();
    }
}
