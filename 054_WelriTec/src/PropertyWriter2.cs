/*
 * Collects shape property values keyed by numeric id, turns each into text as it arrives, and
 * later writes the stored texts as one line to a Utf8RtfWriter in a fixed order. Every SetProperty
 * call must come before WriteProperties, because writing only reads the stored strings. A count of
 * values that are not a boolean false decides whether anything is written at all. Six list values
 * are merged by BuildList into one comma-separated entry, and three id pairs are written as comma
 * pairs.
 */
using WelriTec;
using System.Drawing;
using System.Text;

internal class PropertyWriter2
{
    private readonly Utf8RtfWriter sink;
    /// <summary>
    /// Number of SetProperty calls whose value was anything other than a boolean false.
    /// </summary>
    private int count;
    /// <summary>
    /// Holds the ShadowType name set through id 512.
    /// </summary>
    private string anchorMode;
    private string primaryColor;
    private string secondaryColor;
    private string textValue;
    private string firstPairLeft;
    private string firstPairRight;
    private string secondPairLeft;
    private string secondPairRight;
    /// <summary>
    /// listItem1 to listItem4 come from ids 521 to 524 as nullable-int text, and listItem5 and
    /// listItem6 from 525 and 526 as fixed-point text. BuildList joins them in this order.
    /// </summary>
    private string listItem1;
    private string listItem2;
    private string listItem3;
    private string listItem4;
    private string listItem5;
    private string listItem6;
    /// <summary>
    /// Filled by ids 528 and 529 and written as the first of the three comma pairs.
    /// </summary>
    private string thirdPairLeft;
    private string thirdPairRight;
    private string leadingValue;
    private string trailingValue;

    internal PropertyWriter2(Utf8RtfWriter sink) => this.sink = sink;

    internal void SetProperty(int id, object value)
    {
        // The count rises before the switch. Ids with no case, such as 515 or 527, therefore store
        // nothing yet still make WriteProperties emit its line, and a later call with the same id
        // raises the count again while overwriting the stored text.
        if (!(value is bool) || (bool) value)
            this.count++;
        switch (id)
        {
            // Each cast must match the boxed type: a ShadowType for 512, a Color for 513 and 514,
            // and an int for 517 to 520, 525 and 526. Any other type throws InvalidCastException
            // before anything is stored.
            case 512:
                this.anchorMode = ShapeEnumConverter.ShadowTypeToName((WelriTec.Fields.Shape.ShadowType) value);
                break;
            case 513:
                this.primaryColor = ColorConverter2.ryo((Color) value);
                break;
            case 514:
                this.secondaryColor = ColorConverter2.ryo((Color) value);
                break;
            case 516:
                this.textValue = PropertyFormatter.FormatNullableInt(value);
                break;
            case 517:
                this.firstPairLeft = PropertyFormatter.FormatStyleReference((int) value);
                break;
            case 518:
                this.firstPairRight = PropertyFormatter.FormatStyleReference((int) value);
                break;
            case 519:
                this.secondPairLeft = PropertyFormatter.FormatStyleReference((int) value);
                break;
            case 520:
                this.secondPairRight = PropertyFormatter.FormatStyleReference((int) value);
                break;
            case 521:
                this.listItem1 = PropertyFormatter.FormatNullableInt(value);
                break;
            case 522:
                this.listItem2 = PropertyFormatter.FormatNullableInt(value);
                break;
            case 523:
                this.listItem3 = PropertyFormatter.FormatNullableInt(value);
                break;
            case 524:
                this.listItem4 = PropertyFormatter.FormatNullableInt(value);
                break;
            case 525:
                this.listItem5 = PropertyFormatter.FormatFixedPoint((int) value);
                break;
            case 526:
                this.listItem6 = PropertyFormatter.FormatFixedPoint((int) value);
                break;
            case 528:
                this.thirdPairLeft = PropertyFormatter.FormatNullableInt(value);
                break;
            case 529:
                this.thirdPairRight = PropertyFormatter.FormatNullableInt(value);
                break;
            case 574:
                this.leadingValue = PropertyFormatter.FormatChangedBool(value, false);
                break;
            case 575:
                this.trailingValue = PropertyFormatter.FormatChangedBool(value, false);
                break;
        }
    }

    internal void WriteProperties()
    {
        // Writes nothing at all, not even the opening text, unless SetProperty counted a value.
        if (this.count <= 0)
            return;
        this.sink.WriteText(BookmarkStart.b("", 11));
        // The leading value goes out before all other entries and the trailing value after the
        // list, whatever order SetProperty received them in.
        this.sink.WriteNonEmptyText(BookmarkStart.b("", 11), this.leadingValue);
        this.sink.WriteNonEmptyText(BookmarkStart.b("", 11), this.anchorMode);
        this.sink.WriteNonEmptyText(BookmarkStart.b("", 11), this.primaryColor);
        this.sink.WriteNonEmptyText(BookmarkStart.b("", 11), this.secondaryColor);
        this.sink.WriteNonEmptyText(BookmarkStart.b("", 11), this.textValue);
        // The 528/529 pair is written before the 517/518 and 519/520 pairs, so the output order
        // differs from the id order.
        this.sink.WriteCommaPair(BookmarkStart.b("", 11), this.thirdPairLeft, this.thirdPairRight);
        this.sink.WriteCommaPair(BookmarkStart.b("", 11), this.firstPairLeft, this.firstPairRight);
        this.sink.WriteCommaPair(BookmarkStart.b("", 11), this.secondPairLeft, this.secondPairRight);
        // BuildList returns null when all six list values are empty.
        this.sink.WriteNonEmptyText(BookmarkStart.b("", 11), this.BuildList());
        this.sink.WriteNonEmptyText(BookmarkStart.b("", 11), this.trailingValue);
        // Ends the single line that holds every entry written above.
        this.sink.EndLine();
    }

    internal string BuildList()
    {
        StringBuilder builder = new StringBuilder();
        // Commas are added even after empty items, so each value keeps its position, and only
        // trailing commas are trimmed. With "1", empty, "3" and three empty values, the text
        // becomes "1,,3,,," and the result is "1,,3". A lone sixth value "x" keeps all its leading
        // commas: ",,,,,x".
        bool hasItem = false;
        hasItem |= AppendText(builder, this.listItem1);
        builder.Append(',');
        hasItem |= AppendText(builder, this.listItem2);
        builder.Append(',');
        hasItem |= AppendText(builder, this.listItem3);
        builder.Append(',');
        hasItem |= AppendText(builder, this.listItem4);
        builder.Append(',');
        hasItem |= AppendText(builder, this.listItem5);
        builder.Append(',');
        hasItem |= AppendText(builder, this.listItem6);
        // When all six are empty, this returns null instead of a string of bare commas.
        if (!hasItem)
            return null;
        return builder.ToString().TrimEnd(',');
    }

    private static bool AppendText(StringBuilder builder, string text)
    {
        // Null and empty both count as absent, append nothing and leave hasItem unchanged.
        if (string.IsNullOrEmpty(text))
            return false;
        builder.Append(text);
        return true;
    }
}
