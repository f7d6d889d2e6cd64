/*
 * Holds legend text and size fields. The constructor sets title and label from
 * RecordTableEnumerator.b, and width, height and caption keep their defaults.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class LegendSettings
{
    internal string title;
    internal double width;
    internal double height;
    internal string caption;
    internal string label;

    public LegendSettings()
    {
        int key = 1;
        this.title = RecordTableEnumerator.b("", key);
        this.label = RecordTableEnumerator.b("", key);
    }
}
