/*
 * Copies paragraph frame positioning and tab stops from XML attributes into a ParagraphFormat.
 * ReadFramePosition and ReadFrameProperties only read attributes of the current element, so they
 * leave the reader where it is. ReadTabStops instead advances the reader through the children of a
 * tab-stop container, adding one Tab per matching child element. Each tab child is decoded with
 * ParseTabJustification, ReadLengthAttribute and ParseTabLeader. Attribute values that match none
 * of the known strings leave the target property unchanged.
 */
using System;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentXmlReader : IDisposable
{
    /// <summary>
    /// Maps each frame anchor attribute to a small code (0, 1 or 2). A present but unrecognised
    /// value leaves the existing FrameHorizontalPos or FrameVerticalPos untouched.
    /// </summary>
    private void ReadFramePosition(XmlReader reader, ParagraphFormat format)
    {
        string horizontal = reader.GetAttribute(ClipboardData.b("", 1), ClipboardData.b("", 1));
        if (!string.IsNullOrEmpty(horizontal))
        {
            if (horizontal == ClipboardData.b("", 1))
                format.FrameHorizontalPos = 1;
            else if (horizontal == ClipboardData.b("", 1))
                format.FrameHorizontalPos = 2;
            else if (horizontal == ClipboardData.b("", 1) || horizontal == ClipboardData.b("", 1))
                format.FrameHorizontalPos = 0;
        }

        string vertical = reader.GetAttribute(ClipboardData.b("", 1), ClipboardData.b("", 1));
        if (!string.IsNullOrEmpty(vertical))
        {
            if (vertical == ClipboardData.b("", 1))
                format.FrameVerticalPos = 0;
            else if (vertical == ClipboardData.b("", 1))
                format.FrameVerticalPos = 1;
            else if (vertical == ClipboardData.b("", 1))
                format.FrameVerticalPos = 2;
        }
    }

    private void ReadFrameProperties(XmlReader reader, ParagraphFormat format)
    {
        // A named alignment takes precedence over a numeric offset. The raw offset is read only
        // when the alignment attribute is absent or empty. An unrecognised alignment sets nothing
        // and ignores the offset too.
        string horizontalAlign = reader.GetAttribute(ClipboardData.b("", 14), ClipboardData.b("", 14));
        if (string.IsNullOrEmpty(horizontalAlign))
        {
            string x = reader.GetAttribute(ClipboardData.b("", 14), ClipboardData.b("", 14));
            if (!string.IsNullOrEmpty(x))
                format.FrameX = (short)int.Parse(x);
        }
        else if (horizontalAlign == ClipboardData.b("", 14))
            format.FrameX = -8;
        else if (horizontalAlign == ClipboardData.b("", 14))
            format.FrameX = -4;
        else if (horizontalAlign == ClipboardData.b("", 14))
            format.FrameX = -12;
        else if (horizontalAlign == ClipboardData.b("", 14))
            format.FrameX = -16;
        else if (horizontalAlign == ClipboardData.b("", 14))
            format.FrameX = 0;

        string verticalAlign = reader.GetAttribute(ClipboardData.b("", 14), ClipboardData.b("", 14));
        if (string.IsNullOrEmpty(verticalAlign))
        {
            string y = reader.GetAttribute(ClipboardData.b("", 14), ClipboardData.b("", 14));
            if (!string.IsNullOrEmpty(y))
                format.FrameY = (short)int.Parse(y);
        }
        else if (verticalAlign == ClipboardData.b("", 14))
            format.FrameY = -4;
        else if (verticalAlign == ClipboardData.b("", 14))
            format.FrameY = -12;
        else if (verticalAlign == ClipboardData.b("", 14))
            format.FrameY = -8;
        else if (verticalAlign == ClipboardData.b("", 14))
            format.FrameY = -16;
        else if (verticalAlign == ClipboardData.b("", 14))
            format.FrameY = -20;
        else if (verticalAlign == ClipboardData.b("", 14))
            format.FrameY = 0;

        string wrap = reader.GetAttribute(ClipboardData.b("", 14), ClipboardData.b("", 14));
        // Only a missing attribute is skipped here. Any present value that matches none of the six
        // cases keeps the current wrap type.
        if (wrap != null)
        {
            if (wrap == ClipboardData.b("", 14))
                format.FrameWrapType = FrameTextWrap.Around;
            else if (wrap == ClipboardData.b("", 14))
                format.FrameWrapType = FrameTextWrap.None;
            else if (wrap == ClipboardData.b("", 14))
                format.FrameWrapType = FrameTextWrap.NotBeside;
            else if (wrap == ClipboardData.b("", 14))
                format.FrameWrapType = FrameTextWrap.Through;
            else if (wrap == ClipboardData.b("", 14))
                format.FrameWrapType = FrameTextWrap.Tight;
            else if (wrap == ClipboardData.b("", 14))
                format.FrameWrapType = FrameTextWrap.Auto;
        }

        string horizontalDistance = reader.GetAttribute(ClipboardData.b("", 14), ClipboardData.b("", 14));
        if (!string.IsNullOrEmpty(horizontalDistance))
            format.FrameHorizontalDistanceFromText = (short)int.Parse(horizontalDistance);

        string verticalDistance = reader.GetAttribute(ClipboardData.b("", 14), ClipboardData.b("", 14));
        if (!string.IsNullOrEmpty(verticalDistance))
            format.FrameVerticalDistanceFromText = (short)int.Parse(verticalDistance);
    }

    private void ReadTabStops(XmlReader reader, ParagraphFormat format)
    {
        // The reader must be positioned on the tab-stop container element, otherwise an
        // XmlException is thrown.
        if (reader.LocalName != ClipboardData.b("", 8))
            throw new XmlException(ClipboardData.b("", 8));
        // An empty element has no children or end tag, so returning early avoids reading past it
        // into sibling content.
        if (reader.IsEmptyElement)
            return;

        reader.Read();
        SkipWhitespace(reader);
        // The loop ends at any end element, or at any node carrying the container's local name.
        // Nodes that are not tab elements are stepped over one Read at a time.
        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != ClipboardData.b("", 8))
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == ClipboardData.b("", 8))
            {
                Tab tab = format.Tabs.AddTab();
                string justification = reader.GetAttribute(ClipboardData.b("", 8), ClipboardData.b("", 8));
                // Justification stays at the Tab's default when the attribute is missing or equals
                // this particular value.
                if (justification != null && justification != ClipboardData.b("", 8))
                    tab.Justification = ParseTabJustification(justification);

                float position = ReadLengthAttribute(reader, ClipboardData.b("", 8), ClipboardData.b("", 8));
                // float.MaxValue is treated as "no position given".
                if (position != float.MaxValue)
                {
                    // Under this justification the length is multiplied by 20 into DeletePosition
                    // rather than stored in Position. For example, 36 becomes 720.
                    if (justification == ClipboardData.b("", 8))
                        tab.DeletePosition = position * 20f;
                    else
                        tab.Position = position;
                }

                string leader = reader.GetAttribute(ClipboardData.b("", 8), ClipboardData.b("", 8));
                if (leader != null)
                    tab.TabLeader = ParseTabLeader(leader);
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    private TabJustification ParseTabJustification(string value)
    {
        if (value == ClipboardData.b("", 12))
        {
            return TabJustification.Centered;
        }
        else if (value == ClipboardData.b("", 12))
        {
            return TabJustification.Right;
        }
        else if (value == ClipboardData.b("", 12))
        {
            return TabJustification.Decimal;
        }
        else if (value == ClipboardData.b("", 12))
        {
            return TabJustification.Bar;
        }
        else if (value == ClipboardData.b("", 12))
        {
            return TabJustification.List;
        }
        else
        {
            // Any string not matched above, including an unexpected one, falls back to Left.
            return TabJustification.Left;
        }
    }

    private TabRelativeToPosition ParseTabRelativeToPosition(string value)
    {
        if (value == ClipboardData.b("", 12))
        {
            return TabRelativeToPosition.Indent;
        }
        else if (value == ClipboardData.b("", 12))
        {
            return TabRelativeToPosition.Margin;
        }
        else
        {
            // Unknown values default to Indent, the same result as the first case.
            return TabRelativeToPosition.Indent;
        }
    }
}
