/*
 * Conditional-format container that can set its inherited row fields to one row value and its
 * column fields to one column value.
 */
using MellaRio.Core;

internal class MigrantRange : ConditionalFormatContainer, IMigrantRange
{
    public MigrantRange(AppHost application, object parent)
        : base(application, parent)
    {
    }

    /// <summary>
    /// For example, (3, 5) sets gwb and gwd to 3 and gwc and gwe to 5.
    /// </summary>
    public void ResetRowColumn(int row, int column)
    {
        gwc = gwe = column;
        gwb = gwd = row;
    }
}
