/// <summary>
/// Collects encoded attribute values by numeric id through repeated ApplyAttribute calls, then
/// emits them as one element with WriteBookmarks, so every ApplyAttribute call must come first.
/// Each value is converted to a string by PropertyEncoder before it is stored. Ids 120, 124, 125
/// and 828 are kept only when their value is true, and each such call raises a counter.
/// WriteBookmarks writes nothing while that counter is zero.
/// </summary>
internal class BookmarkWriter
{
    private DocumentWriter writer;
    /// <summary>
    /// Applying the same id true twice counts twice, even though the stored string is simply
    /// overwritten.
    /// </summary>
    private int attributeCount;
    private string attribute119;
    private string attribute120;
    private string attribute121;
    private string attribute122;
    private string attribute123;
    private string attribute124;
    private string attribute125;
    private string attribute126;
    private string attribute127;
    private string attribute828;

    internal BookmarkWriter(DocumentWriter writer)
    {
        this.writer = writer;
    }

    /// <summary>
    /// Unknown ids fall through the switch and change nothing. For ids 120, 124, 125 and 828, the
    /// value must be a boxed bool or the cast throws InvalidCastException. A false value leaves any
    /// earlier string and the count unchanged.
    /// </summary>
    internal void ApplyAttribute(int attributeId, object value)
    {
        switch (attributeId)
        {
            case 119:
                attribute119 = PropertyEncoder.EncodeValue(value, false);
                return;
            case 120:
                if ((bool)value)
                {
                    attribute120 = PropertyEncoder.EncodeFlag(value);
                    attributeCount++;
                }
                return;
            case 121:
                attribute121 = PropertyEncoder.EncodeValue(value, false);
                return;
            case 122:
                attribute122 = PropertyEncoder.EncodeValue(value, false);
                return;
            case 123:
                attribute123 = PropertyEncoder.EncodeValue(value, false);
                return;
            case 124:
                if ((bool)value)
                {
                    attribute124 = PropertyEncoder.EncodeValue(value, false);
                    attributeCount++;
                }
                return;
            case 125:
                if ((bool)value)
                {
                    attribute125 = PropertyEncoder.EncodeValue(value, false);
                    attributeCount++;
                }
                return;
            case 126:
                attribute126 = PropertyEncoder.EncodeValue(value, false);
                return;
            case 127:
                attribute127 = PropertyEncoder.EncodeValue(value, false);
                return;
            case 828:
                if ((bool)value)
                {
                    attribute828 = PropertyEncoder.EncodeValue(value, false);
                    attributeCount++;
                }
                return;
        }
    }

    internal void WriteBookmarks()
    {
        // Example: applying only 119 and 121 leaves the count at 0, so no element is written.
        if (attributeCount <= 0)
        {
            return;
        }
        writer.WriteStartElement("");
        writer.WriteAttribute("", "");
        // Example: 120 applied true and 124 never applied gives a count of 1, so the element is
        // written with attribute124 still null.
        writer.WriteAttribute("", attribute120);
        writer.WriteAttribute("", attribute124);
        writer.WriteAttribute("", attribute125);
        writer.WriteAttribute("", attribute828);
        writer.WriteEndElement();
    }
}
