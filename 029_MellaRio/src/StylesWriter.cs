/*
 * Emits nested XML through an XmlTextWriter, taking the element names, the attribute names and
 * most fixed attribute values from RecordTableEnumerator.b with a per-method key. WriteStyleSheet
 * opens a root element and writes its attributes and a first child. It then writes a container of
 * twelve entries from WriteEntries, another child, and a closing flag element from
 * WriteFlagElement(true). WritePicture writes an element whose attributes include the picture
 * summary and a markup string from BuildCacheXml, then a nested element carrying the relationship
 * id found in sheetWriter.Pictures, then WriteFlagElement(false). The cacheIndex field is the only
 * state carried across calls, and it advances on each BuildCacheXml call.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Chart;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using System.Xml;

/// <summary>
/// All writing methods are private and take the XmlTextWriter to append to, rather than owning one.
/// </summary>
internal class StylesWriter
{
    /// <summary>
    /// Supplies the pictures' relationship ids used by WritePicture; it is set once in the
    /// constructor.
    /// </summary>
    private SheetPartWriter sheetWriter;
    /// <summary>
    /// Count read once from the part writer's formatter at construction.
    /// </summary>
    private int itemCount;
    /// <summary>
    /// Running index embedded in each cache string; it starts at 1 and grows by one per
    /// BuildCacheXml call, so the first picture gets 1 and the second gets 2.
    /// </summary>
    private int cacheIndex = 1;

    internal StylesWriter(SheetPartWriter partWriter)
    {
        this.sheetWriter = partWriter;
        this.itemCount = this.sheetWriter.Formatter.acym().rfs();
    }

    private void WriteAlternateContent(XmlTextWriter writer)
    {
        int key = 6;
        // Two nested elements: the inner one gets its attributes and is closed before the outer,
        // so the start and end calls must stay paired.
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteStyleSheet(XmlTextWriter writer)
    {
        int key = 10;
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        // Attributes must be written before the next WriteStartElement, because any attribute
        // written after it would attach to the child instead.
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteEndElement();
        // The entries land after the first child closes and before the second opens, so their
        // position in the output follows this call order.
        this.WriteEntries(writer);
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteEndElement();
        // Passing true selects the first attribute branch in WriteFlagElement; WritePicture passes
        // false to get the other.
        this.WriteFlagElement(writer, true);
        writer.WriteEndElement();
    }

    private void WriteFlagElement(XmlTextWriter writer, bool flag)
    {
        int key = 10;
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        // Exactly one of the two attributes is written, chosen by flag, next to the namespaced
        // attribute written just before.
        if (flag)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        writer.WriteEndElement();
    }

    private void WriteEntries(XmlTextWriter writer)
    {
        int key = 8;
        // Wraps twelve WriteEntry calls, each producing one child in the order listed.
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        this.WriteEntry(writer, RecordTableEnumerator.b("", key));
        this.WriteEntry(writer, RecordTableEnumerator.b("", key));
        this.WriteEntry(writer, RecordTableEnumerator.b("", key));
        this.WriteEntry(writer, RecordTableEnumerator.b("", key));
        this.WriteEntry(writer, RecordTableEnumerator.b("", key));
        this.WriteEntry(writer, RecordTableEnumerator.b("", key));
        this.WriteEntry(writer, RecordTableEnumerator.b("", key));
        this.WriteEntry(writer, RecordTableEnumerator.b("", key));
        this.WriteEntry(writer, RecordTableEnumerator.b("", key));
        this.WriteEntry(writer, RecordTableEnumerator.b("", key));
        this.WriteEntry(writer, RecordTableEnumerator.b("", key));
        this.WriteEntry(writer, RecordTableEnumerator.b("", key));
        writer.WriteEndElement();
    }

    private void WriteEntry(XmlTextWriter writer, string value)
    {
        int key = 13;
        // Each entry is an empty element whose only attribute carries value as given.
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), value);
        writer.WriteEndElement();
    }

    private void WritePicture(XmlTextWriter writer, Picture2 picture)
    {
        int key = 6;
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), picture.get_Summary());
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        // The cache markup is passed as an attribute value, so XmlTextWriter escapes its angle
        // brackets and it appears as text, not as child elements; this call also advances
        // cacheIndex.
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), this.BuildCacheXml(picture));
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        // The explicit cast throws InvalidCastException if the stored value for this image index
        // is some other type.
        string relationId = (string)this.sheetWriter.Pictures.ivm[picture.ImageIndex()];
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), null, relationId);
        // Each of the four border values is written only when positive, scaled by 65536 and
        // followed by a fixed suffix; 0.5 becomes 32768 plus the suffix, while 0 or a negative
        // value leaves the attribute out.
        if (picture.get_Border().eeb() > 0d)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), CellTokenMapper.ToInvariantString(picture.get_Border().eeb() * 65536d) + RecordTableEnumerator.b("", key));
        }
        if (picture.get_Border().eec() > 0d)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), CellTokenMapper.ToInvariantString(picture.get_Border().eec() * 65536d) + RecordTableEnumerator.b("", key));
        }
        if (picture.get_Border().eed() > 0d)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), CellTokenMapper.ToInvariantString(picture.get_Border().eed() * 65536d) + RecordTableEnumerator.b("", key));
        }
        if (picture.get_Border().eee() > 0d)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), CellTokenMapper.ToInvariantString(picture.get_Border().eee() * 65536d) + RecordTableEnumerator.b("", key));
        }
        writer.WriteEndElement();
        // The nested element is closed first, so the flag element becomes its sibling inside the
        // picture element.
        this.WriteFlagElement(writer, false);
        writer.WriteEndElement();
    }

    private string BuildCacheXml(CellStyle9 style)
    {
        string str;
        // Interleaves fixed markup with the style's two offsets, its width and height and the
        // current cacheIndex; the width and height go through ToInvariantString, while the offsets
        // get string.Concat's own conversion.
        object[] objArray = new object[11] { "<ptCount val=\"1\" /><numCache><formatCode>", style.GetEndOffsetTwips(), "</formatCode><ptCount val=\"1\" /><pt idx=\"0\"><v>", style.GetAlignedOffset(), "</v></pt><f>", CellTokenMapper.ToInvariantString(style.GetWidthTwips()), "</f>v<f>", CellTokenMapper.ToInvariantString(style.GetHeightTwips()), "</v><idx val=\"", this.cacheIndex, "\" /></numCache>" };
        str = string.Concat(objArray);
        // Incremented after building, so the returned string holds the value from before the
        // increment.
        this.cacheIndex++;
        return str;
    }
}
