/*
 * Collects shape property values, keyed by numeric id, into formatted string fields and then
 * writes them out in one pass through a FieldValueWriter. ApplyProperty is called once per
 * property before WriteProperties. A counter of applied properties decides whether anything is
 * written at all, and the edit-as value is kept apart and read back through EditAsName.
 */
using WelriTec;

internal class PropertyApplier
{
    private string editAsName;
    /// <summary>
    /// Rises by one on each ApplyProperty call, including ids that match no case, except for 0x500,
    /// which undoes its own increment.
    /// </summary>
    private int pendingCount;
    private string style;
    private string scaleX;
    private string scaleY;
    private string fontSize;
    private string constrainBounds;
    private string autoFormat;
    private string reverse;
    private Dimensions[] relations;
    private FieldValueWriter writer;
    private sprṪ formatter;
    internal PropertyApplier(sprṪ formatter, FieldValueWriter writer)
    {
        this.writer = writer;
        this.formatter = formatter;
    }

    /// <summary>
    /// Integer ids unbox value as int, so a null or non-int value for them throws before any field
    /// is set.
    /// </summary>
    internal void ApplyProperty(int propertyId, object value)
    {
        this.pendingCount++;
        switch (propertyId)
        {
            case 0x500:
                this.editAsName = ShapeEnumConverter.EditAsToName((EditAs) value);
                // Edit-as alone does not count: applying only 0x500 leaves the count at 1 - 1 = 0,
                // so WriteProperties writes nothing.
                this.pendingCount--;
                return;

            case 0x501:
                this.style = sprẬ.FormatIntegerDefault((int) value);
                return;

            case 0x504:
                this.relations = (Dimensions[]) value;
                return;

            case 0x505:
                this.scaleX = sprẬ.FormatIntegerDefault((int) value);
                return;

            case 0x506:
                this.scaleY = sprẬ.FormatIntegerDefault((int) value);
                return;

            case 0x507:
                this.fontSize = sprẬ.FormatIntegerDefault((int) value);
                return;

            case 0x508:
                this.constrainBounds = sprᩪ.ᜀ((int[]) value);
                return;

            case 0x53C:
                this.autoFormat = PropertyFormatter.FormatNullableBool(value);
                return;

            case 0x53D:
                this.reverse = PropertyFormatter.FormatNullableBool(value);
                return;
        }
    }

    internal string EditAsName()
    {
        return this.editAsName;
    }

    internal void WriteProperties()
    {
        // Skips all output when no counted property was applied; editAsName is never written here.
        if (this.pendingCount <= 0)
        {
            return;
        }
        this.writer.ᜊ(BookmarkStart.b("", 0x12));
        this.writer.WriteNonEmptyText(BookmarkStart.b("", 0x12), BookmarkStart.b("", 0x12));
        this.writer.WriteNonEmptyText(BookmarkStart.b("", 0x12), this.style);
        this.writer.WriteNonEmptyText(BookmarkStart.b("", 0x12), this.scaleX);
        this.writer.WriteNonEmptyText(BookmarkStart.b("", 0x12), this.scaleY);
        this.writer.WriteNonEmptyText(BookmarkStart.b("", 0x12), this.fontSize);
        this.writer.WriteNonEmptyText(BookmarkStart.b("", 0x12), this.constrainBounds);
        this.writer.WriteNonEmptyText(BookmarkStart.b("", 0x12), this.autoFormat);
        this.writer.WriteNonEmptyText(BookmarkStart.b("", 0x12), this.reverse);
        // The relations block appears only for a non-null, non-empty array; each writer.ᜊ call
        // here is paired with a later writer.ᜐ call, one pair per relation nested inside one pair
        // for the list.
        if ((this.relations != null) && (this.relations.Length > 0))
        {
            this.writer.ᜊ(BookmarkStart.b("", 0x12));
            this.writer.WriteNonEmptyText(BookmarkStart.b("", 0x12), BookmarkStart.b("", 0x12));
            foreach (Dimensions relation in this.relations)
            {
                this.writer.ᜊ(BookmarkStart.b("", 0x12));
                this.writer.WriteNonEmptyText(BookmarkStart.b("", 0x12), BookmarkStart.b("", 0x12));
                // Width, Height and Depth of each relation are each formatted through
                // formatter.FormatIndex.
                this.writer.WriteNonEmptyText(BookmarkStart.b("", 0x12), this.formatter.FormatIndex(relation.Width));
                this.writer.WriteNonEmptyText(BookmarkStart.b("", 0x12), this.formatter.FormatIndex(relation.Height));
                this.writer.WriteNonEmptyText(BookmarkStart.b("", 0x12), this.formatter.FormatIndex(relation.Depth));
                this.writer.ᜐ();
            }
            this.writer.ᜐ();
        }
        this.writer.ᜐ();
    }
}
