/*
 * Writes a section's column layout as nested elements through the serializer's content writer.
 * WriteSection first gathers the section's attributes into a SectionInfo, and when borders are
 * present it gathers again from the border attributes; each gathering replaces the shared info
 * field, so writing uses the last one. WriteColumns and WriteColumn only read that field, so
 * ReadSectionAttributes must run before them.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Formatting;

/// <summary>
///     Writer of section properties.
/// </summary>
internal class SectionWriter
{
    // Fields
    private SectionInfo info;
    /// <summary>
    /// ReadSectionAttributes fills info, and the write methods read it; info is null until the
    /// first read.
    /// </summary>
    private readonly DocumentSerializer serializer;

    // Methods
    internal SectionWriter(DocumentSerializer serializer)
    {
        this.serializer = serializer;
    }

    /// <summary>
    ///     Serialize section properties.
    /// </summary>
    /// <param name="section">Section to serialize.</param>
    internal void WriteSection(Section section)
    {
        int stringKey = 7;
        ContentWriter writer = this.serializer.GetWriter();
        this.ReadSectionAttributes(section, section.SectPr);
        if (this.info.Borders != null)
        {
            // This second read builds a new SectionInfo from the border attributes, replacing the
            // one built from SectPr.
            this.ReadSectionAttributes(section, this.info.Borders.GetAttributes());
        }
        if (this.info.PropertyCount > 0)
        {
            writer.WriteStartElement(BookmarkStart.b("", stringKey));
            writer.WriteAttribute(BookmarkStart.b("", stringKey), this.info.Marker);
            this.WriteColumns();
            writer.WriteEndElement(BookmarkStart.b("", stringKey));
        }
    }

    internal void WriteColumns()
    {
        int stringKey = 0x11;
        ContentWriter writer = this.serializer.GetWriter();
        writer.WriteStartElement(BookmarkStart.b("", stringKey));
        writer.WriteAttribute(BookmarkStart.b("", stringKey), this.info.Columns.Count.ToString());
        // Spacing is written only for equal-width columns, since unequal columns carry their
        // spacing in each column element below.
        if (this.info.EqualWidth)
        {
            writer.WriteAttribute(BookmarkStart.b("", stringKey), this.info.Spacing);
        }
        if (this.info.HasSeparator)
        {
            writer.WriteFlagAttribute(BookmarkStart.b("", stringKey));
        }
        if ((this.info.Columns != null) && !this.info.EqualWidth)
        {
            for (int i = 0; i < this.info.Columns.Count; i++)
            {
                this.WriteColumn(this.info.Columns[i], i);
            }
        }
        writer.WriteEndElement(BookmarkStart.b("", stringKey));
    }

    internal void WriteColumn(Column column, int index)
    {
        int stringKey = 6;
        float leftSpace;
        float rightSpace;
        leftSpace = rightSpace = 0f;
        if (index > 0)
        {
            // Each gap is split in half between its two neighbours: column i takes half the
            // previous column's Space on its left and half its own Space on its right, so the
            // first column has no left half and the last has no right half.
            leftSpace = this.info.Columns[index - 1].Space / 2f;
        }
        if (index < (this.info.Columns.Count - 1))
        {
            rightSpace = column.Space / 2f;
        }
        ContentWriter writer = this.serializer.GetWriter();
        // Example: a middle column of width 100 whose previous Space is 20 and own Space is 30
        // gets left 10 and right 15, so 125 is converted to twips; a zero side writes a fixed
        // string instead of a point value.
        writer.WriteElement(BookmarkStart.b("", stringKey), new object[] { BookmarkStart.b("", stringKey), string.Format(BookmarkStart.b("", stringKey), ColorConverter.ToTwips((double)((column.Width + leftSpace) + rightSpace))), BookmarkStart.b("", stringKey), ((leftSpace != 0f) ? ColorConverter.ToPointString(leftSpace) : BookmarkStart.b("", stringKey)), BookmarkStart.b("", stringKey), ((rightSpace != 0f) ? ColorConverter.ToPointString(rightSpace) : BookmarkStart.b("", stringKey)) });
    }

    internal SectionInfo ReadSectionAttributes(Section section, WordAttrCollection attributes)
    {
        int stringKey = 0x10;
        // EqualWidth starts false, so a missing or null attribute leaves the columns unequal.
        this.info = new SectionInfo
        {
            EqualWidth = false
        };
        for (int i = 0; i < attributes.Count; i++)
        {
            int key = attributes.GetKey(i);
            object value = attributes.GetValue(i);
            if (value == null)
            {
                continue;
            }
            this.info.PropertyCount++;
            switch (key)
            {
                case 2060:
                    this.info.HasSeparator = (bool)value;
                    break;

                case 2350:
                    this.info.ColumnCount = (int)value;
                    break;

                case 2360:
                    this.info.EqualWidth = (bool)value;
                    break;

                case 2370:
                    // The stored integer is divided by 20 before formatting, so 720 becomes 36.
                    this.info.Spacing = ColorConverter.ToPointString(((int)value) / 20f);
                    break;

                case 2380:
                    this.info.Columns = (ColumnCollection)value;
                    break;

                case 10010:
                    this.info.Borders = (Borders)value;
                    break;

                default:
                    // Null values never reach here, and this undoes the increment above, so
                    // PropertyCount holds only recognized non-null keys.
                    this.info.PropertyCount--;
                    break;
            }
        }
        SectionInfo result = this.info;
        string marker;
        if (this.serializer.GetDocument().Settings.GetOptions().IsEnabled())
        {
            marker = BookmarkStart.b("", stringKey);
        }
        else
        {
            marker = BookmarkStart.b("", stringKey);
        }
        result.Marker = marker;
        // Counts the marker too, so the returned count is at least one.
        this.info.PropertyCount++;
        return this.info;
    }
}
