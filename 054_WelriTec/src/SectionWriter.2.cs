/*
 * Writes a section's column layout through the owner's element writer. ParseSectionState must run
 * first, because it rebuilds the shared state field from an attribute collection that WriteColumns
 * and WriteColumn then read. WriteSection parses the section's own properties and reparses from
 * the HeaderFooterSet when one was found. It then opens an outer element, writes its attribute and
 * the columns element, and closes the outer element.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Formatting;

internal class SectionWriter
{
    private SectionState state;

    private readonly spr᜔ owner;

    internal SectionWriter(spr᜔ owner)
    {
        this.owner = owner;
    }

    internal void WriteSection(WelriTec.Section section)
    {
        ElementWriter2 writer = this.owner.jes();
        // ParseSectionState replaces the state object on every call, so when ᜉ is present the
        // second parse discards what the first one found rather than merging with it.
        this.ParseSectionState(section, section.SectPr);
        if (this.state.ᜉ != null)
        {
            this.ParseSectionState(section, this.state.ᜉ.ᜀ());
        }
        // ᜂ counts the recognised non-null attributes, plus one added after the parse loop.
        if (this.state.ᜂ > 0)
        {
            writer.ᜊ(BookmarkStart.b("нх", 2));
            writer.ᜃ(BookmarkStart.b("нх", 2), this.state.ᜈ);
            this.WriteColumns();
            writer.ᜇ(BookmarkStart.b("нх", 2));
        }
    }

    internal void WriteColumns()
    {
        ElementWriter2 writer = this.owner.jes();
        writer.ᜊ(BookmarkStart.b("", 0x11));
        writer.ᜃ(BookmarkStart.b("", 0x11), this.state.ᜄ.Count.ToString());
        // When ᜇ is set, only the single value ᜅ is written, and the per-column loop below is
        // skipped.
        if (this.state.ᜇ)
        {
            writer.ᜃ(BookmarkStart.b("", 0x11), this.state.ᜅ);
        }
        if (this.state.ᜆ)
        {
            writer.ᜌ(BookmarkStart.b("", 0x11));
        }
        if (this.state.ᜄ != null && !this.state.ᜇ)
        {
            for (int i = 0; i < this.state.ᜄ.Count; i++)
            {
                this.WriteColumn(this.state.ᜄ[i], i);
            }
        }
        writer.ᜇ(BookmarkStart.b("", 0x11));
    }

    /// <summary>
    /// The emitted width adds half of the gap on each side. With three columns of Space 12, the
    /// middle column gets 6 on the left (from column 0) and 6 on the right (its own), so its width
    /// is Width + 12. The first column gets no left half and the last gets no right half.
    /// </summary>
    internal void WriteColumn(WelriTec.Column column, int index)
    {
        float leftSpace = 0f;
        float rightSpace = 0f;
        if (index > 0)
        {
            leftSpace = this.state.ᜄ[index - 1].Space / 2f;
        }
        if (index < this.state.ᜄ.Count - 1)
        {
            rightSpace = column.Space / 2f;
        }
        ElementWriter2 writer = this.owner.jes();
        string text = BookmarkStart.b("", 0x11);
        object[] array = new object[6];
        array[0] = BookmarkStart.b("", 0x11);
        array[1] = string.Format(BookmarkStart.b("", 0x11), UnitConverter.ᜅ((double)((column.Width + leftSpace) + rightSpace)));
        array[2] = BookmarkStart.b("", 0x11);
        // A zero spacing is written as a fixed string instead of going through the unit
        // conversion.
        array[3] = (leftSpace != 0f) ? UnitConverter.ᜁ(leftSpace) : BookmarkStart.b("", 0x11);
        array[4] = BookmarkStart.b("", 0x11);
        array[5] = (rightSpace != 0f) ? UnitConverter.ᜁ(rightSpace) : BookmarkStart.b("", 0x11);
        writer.ᜀ(text, array);
    }

    internal SectionState ParseSectionState(WelriTec.Section section, WelriTec.Formatting.WordAttrCollection attrs)
    {
        this.state = new SectionState();
        this.state.ᜇ = false;
        for (int i = 0; i < attrs.Count; i++)
        {
            int key = attrs.dwd(i);
            object value = attrs.dwe(i);
            // Null values are skipped before counting, so they neither change ᜂ nor overwrite
            // earlier values.
            if (value == null)
            {
                continue;
            }
            this.state.ᜂ++;
            // Each case casts the boxed value directly, so a value of the wrong type throws
            // InvalidCastException.
            switch (key)
            {
                case 2060:
                    this.state.ᜆ = (bool)value;
                    break;

                case 2350:
                    this.state.ᜃ = (int)value;
                    break;

                case 2360:
                    this.state.ᜇ = (bool)value;
                    break;

                case 2370:
                    // The stored integer is divided by 20 before conversion; for example, 720
                    // becomes 36.
                    this.state.ᜅ = UnitConverter.ᜁ((int)value / 20f);
                    break;

                case 2380:
                    this.state.ᜄ = (ColumnCollection)value;
                    break;

                case 10010:
                    this.state.ᜉ = (HeaderFooterSet)value;
                    break;

                default:
                    // Undoes the increment above, so only the six listed keys are counted.
                    this.state.ᜂ--;
                    break;
            }
        }
        if (this.owner.ᜢ().Settings.ᜃ().ᜢ())
        {
            this.state.ᜈ = BookmarkStart.b("", 11);
        }
        else
        {
            this.state.ᜈ = BookmarkStart.b("", 11);
        }
        this.state.ᜂ++;
        return this.state;
    }
}
