/*
 * Holds per-cell margins as four double-typed entries in a class-wide StaticData, exposed to the
 * base store through StaticDataStore; Clone builds a fresh store and passes it to the inherited
 * Initialize before returning it.
 */
using System;

namespace Spire.Spreadsheet.Cells;

[Serializable]
internal partial class CellMarginsInfoStore : StyleInfoStore, IDisposable
{
    internal new static Windows.Styles.StaticData StaticData;

    protected override Windows.Styles.StaticData StaticDataStore => StaticData;

    static CellMarginsInfoStore()
    {
        StaticData = new Windows.Styles.StaticData(typeof(CellMarginsInfoStore), typeof(CellMarginsInfo), true);

        LeftProperty = StaticData.Register(typeof(double), "");
        TopProperty = StaticData.Register(typeof(double), "");
        RightProperty = StaticData.Register(typeof(double), "");
        BottomProperty = StaticData.Register(typeof(double), "");
    }

    public CellMarginsInfoStore() : base()
    {
    }

    public override object Clone()
    {
        var grid = new CellMarginsInfoStore();
        Initialize(grid);
        return grid;
    }

    /// <summary>
    /// Dispose is implemented explicitly with an empty body, so disposing releases nothing.
    /// </summary>
    void IDisposable.Dispose()
    {
    }
}
