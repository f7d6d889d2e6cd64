/*
 * Collects document summary properties by numeric id, turning each value into a string through
 * StringEncoder, and later writes some of them out as one element with attributes. Ids 119, 121,
 * 122, 123, 126 and 127 are stored whatever their value, while ids 120, 124, 125 and 828 are
 * stored only when the value is true, and each such store bumps flagCount. WriteSummary emits the
 * element only if at least one of those true values arrived, writing a fixed first attribute and
 * then the four true-gated values. SetProperty calls must therefore come before WriteSummary.
 */
using WelriTec;

internal class DocumentSummaryWriter
{
    private DocumentWriter3 writer;
    /// <summary>
    /// Counts the true-valued settings of ids 120, 124, 125 and 828; setting the same id twice
    /// counts twice, but WriteSummary only checks for a positive count.
    /// </summary>
    private int flagCount;
    private string property119;
    private string property120;
    private string property121;
    private string property122;
    private string property123;
    private string property124;
    private string property125;
    private string property126;
    private string property127;
    private string property828;

    internal DocumentSummaryWriter(DocumentWriter3 writer)
    {
        this.writer = writer;
    }

    #region Methods
    /// <summary>
    /// Ids not listed in the switch are ignored. For the four gated ids the value must be a boxed
    /// bool: another type throws InvalidCastException, null throws NullReferenceException, and
    /// false leaves both the field and flagCount untouched.
    /// </summary>
    internal void SetProperty(int propertyId, object value)
    {
        switch (propertyId)
        {
            case 119:
                property119 = StringEncoder.FormatValue(value, false);
                break;
            case 120:
                if ((bool)value)
                {
                    // Only id 120 goes through FormatBoolean; every other id is formatted with
                    // FormatValue(value, false).
                    property120 = StringEncoder.FormatBoolean(value);
                    flagCount++;
                    break;
                }
                break;
            case 121:
                property121 = StringEncoder.FormatValue(value, false);
                break;
            case 122:
                property122 = StringEncoder.FormatValue(value, false);
                break;
            case 123:
                property123 = StringEncoder.FormatValue(value, false);
                break;
            case 124:
                if ((bool)value)
                {
                    property124 = StringEncoder.FormatValue(value, false);
                    flagCount++;
                    break;
                }
                break;
            case 125:
                if ((bool)value)
                {
                    property125 = StringEncoder.FormatValue(value, false);
                    flagCount++;
                    break;
                }
                break;
            case 126:
                property126 = StringEncoder.FormatValue(value, false);
                break;
            case 127:
                property127 = StringEncoder.FormatValue(value, false);
                break;
            case 828:
                if ((bool)value)
                {
                    property828 = StringEncoder.FormatValue(value, false);
                    flagCount++;
                    break;
                }
                break;
        }
    }

    internal void WriteSummary()
    {
        // With no true flag recorded, nothing is written, not even an empty element.
        if (flagCount <= 0)
        {
            return;
        }

        writer.WriteStartElement(BookmarkStart.GetString("", 8));
        // The first attribute's value is a fixed string rather than a stored property; the four
        // after it are written in the fixed order 120, 124, 125, 828.
        writer.WriteAttribute(BookmarkStart.GetString("", 8), BookmarkStart.GetString("", 8));
        writer.WriteAttribute(BookmarkStart.GetString("", 8), property120);
        writer.WriteAttribute(BookmarkStart.GetString("", 8), property124);
        writer.WriteAttribute(BookmarkStart.GetString("", 8), property125);
        writer.WriteAttribute(BookmarkStart.GetString("", 8), property828);
        writer.WriteEndElement();
        return;
    }
    #endregion
}
