/*
 * Collects a tag's attributes as name-index/value pairs in a small slot array and serves them
 * through the HtmlAttributeWriterBase interface, so buffered attributes can be written like those
 * from a live tokenizer. Names and ids come from HtmlEntityTable.lsw, indexed by the byte value of
 * each stored name index, and every attribute is reported as one complete part. Values can be read
 * whole, or in chunks through CopyValue, which keeps a read offset per slot. WriteAndReset and
 * Reset clear the count, so the same slots serve the next tag.
 */
using System;

#nullable disable

internal class HtmlAttributeBuffer : HtmlAttributeWriterBase
{
    private static readonly AttributePart CompleteAttribute;
    private static readonly TagPart CompleteTagWithAttributes;
    private static readonly TagPart CompleteTagName;

    private AttributeSlot[] attributes;
    private int attributeCount;
    private HtmlRenderer renderer;

    static HtmlAttributeBuffer()
    {
        CompleteAttribute = new AttributePart(HtmlPartCatalog.AttrPartMajor.Complete, HtmlPartCatalog.AttrPartMinor.CompleteNameWithCompleteValue);
        CompleteTagWithAttributes = new TagPart(HtmlPartCatalog.TagPartMajor.Complete, HtmlPartCatalog.TagPartMinor.CompleteNameWithAttributes);
        CompleteTagName = new TagPart(HtmlPartCatalog.TagPartMajor.Complete, HtmlPartCatalog.TagPartMinor.CompleteName);
    }

    internal HtmlAttributeBuffer(HtmlRenderer req)
    {
        // Three slots to start; AddAttribute fills them in order at index attributeCount and does
        // not resize the array.
        attributes = new AttributeSlot[3];
        renderer = req;
    }

    internal void AddAttribute(RenvoNex.Implementation.IO.Html.HtmlNameIndex name, string value)
    {
        attributes[attributeCount].NameIndex = name;
        attributes[attributeCount].Value = value;
        // Rewinds the read position so that CopyValue starts at the beginning of the new value.
        attributes[attributeCount].Offset = 0;
        attributeCount++;
    }

    internal override RenvoNex.Implementation.IO.Html.HtmlAttributeId GetAttributeId(int component_number)
    {
        // The name index is cast to byte to select its entry in HtmlEntityTable.lsw;
        // GetAttributeName reads the same entry.
        return HtmlEntityTable.lsw[(byte)attributes[component_number].NameIndex].ltq;
    }

    internal override string GetAttributeName(int component_number)
    {
        return HtmlEntityTable.lsw[(byte)attributes[component_number].NameIndex].ltn;
    }

    internal override AttributePart GetAttributePart(int component_number)
    {
        // Values are held as whole strings, so every attribute counts as a complete name with a
        // complete value.
        return CompleteAttribute;
    }

    internal override string GetAttributeValue(int component_number)
    {
        return attributes[component_number].Value;
    }

    internal override string GetTagName()
    {
        return HtmlEntityTable.lsw[(byte)fze()].ltn;
    }

    internal void WriteBuffered(bool slashes)
    {
        // With no buffered attributes the tag is sent as a bare name; otherwise it is sent as a
        // name followed by attributes.
        TagPart tagPart = attributeCount == 0 ? CompleteTagName : CompleteTagWithAttributes;
        fyq(slashes, attributeCount, tagPart);
    }

    internal void WriteAndReset(bool slashes, RenvoNex.Implementation.IO.Html.HtmlNameIndex name, bool start)
    {
        fyq(slashes, name, start);
        // Clearing the count after writing lets the slots be reused; old values stay in the array
        // until they are overwritten.
        attributeCount = 0;
    }

    internal override int CopyValue(int attr_index, char[] chars, int start_index, int max_chars)
    {
        // Copies what is left of the value after the slot's offset, up to max_chars. For a value
        // of length 10 with max_chars 4, calls return 4, 4, 2 and then 0, with the offset at 4, 8
        // and 10.
        int count = Math.Min(max_chars, attributes[attr_index].Value.Length - attributes[attr_index].Offset);
        if (count != 0)
        {
            attributes[attr_index].Value.CopyTo(attributes[attr_index].Offset, chars, start_index, count);
            attributes[attr_index].Offset += count;
        }

        return count;
    }

    internal void Reset()
    {
        attributeCount = 0;
    }

    internal override void WriteAttributeParts(int component_number, bool writeName, bool writeValue)
    {
        if (writeName)
        {
            renderer.Writer.__n4e07408562bedb8b60ce05c1(attributes[component_number].NameIndex);
        }

        if (writeValue)
        {
            renderer.Writer.__n7902699be42c8a8e46fbbb45(attributes[component_number].Value);
        }
    }

    internal override void WriteAll(bool flag)
    {
        renderer.Writer.__n5feceb66ffc86f38d952786c(fze(), (string)null, fzb(), false, false);
        // Only when flag is true are the buffered attributes written after the tag, one at a time
        // in the order they were added.
        if (flag)
        {
            for (int i = 0; i < attributeCount; i++)
            {
                fyq(i, true, true);
            }
        }
    }

    /// <summary>
    /// Holds one attribute: its name index, its value, and how far CopyValue has read into that
    /// value.
    /// </summary>
    internal struct AttributeSlot
    {
        internal RenvoNex.Implementation.IO.Html.HtmlNameIndex NameIndex;
        internal string Value;
        internal int Offset;
    }
}
