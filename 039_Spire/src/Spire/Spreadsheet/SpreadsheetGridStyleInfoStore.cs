/*
 * Grid style store backed by its own class-wide StaticData, which it exposes internally and hands
 * to the base through StaticDataStore.
 */
namespace Spire.Spreadsheet;

internal class SpreadsheetGridStyleInfoStore : Grid.GridStyleInfoStore
{
    private static Windows.Styles.StaticData staticData;

    internal static Windows.Styles.StaticData StaticData => staticData;

    protected override Windows.Styles.StaticData StaticDataStore => staticData;

    static SpreadsheetGridStyleInfoStore()
    {
        staticData = new Windows.Styles.StaticData(typeof(SpreadsheetGridStyleInfoStore), typeof(SpreadsheetGridStyleInfo), false);
    }

    public SpreadsheetGridStyleInfoStore()
    {
        // A SpreadsheetGridStyleInfo is built and discarded only while the shared StaticData is
        // empty, so it is used just for its constructor's side effects.
        if (staticData.IsEmpty)
        {
            new SpreadsheetGridStyleInfo();
        }
    }

    public override object Clone()
    {
        var grid = new SpreadsheetGridStyleInfoStore();
        Initialize(grid);
        return grid;
    }
}
