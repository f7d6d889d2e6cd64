/*
 * Holds per-cell border values as four Pen-typed entries registered in a class-wide StaticData,
 * which the base store reaches through the StaticDataStore override.
 */
using System;
using System.Windows.Media;

namespace Spire.Spreadsheet.Cells;

[Serializable]
internal partial class CellBordersInfoStore : StyleInfoStore
{
    internal new static Windows.Styles.StaticData StaticData;

    protected override Windows.Styles.StaticData StaticDataStore => StaticData;

    static CellBordersInfoStore()
    {
        StaticData = new Windows.Styles.StaticData(typeof(CellBordersInfoStore), typeof(CellBordersInfo), true);

        // Registration runs once per type in the static constructor, so every instance shares
        // these four descriptors.
        LeftProperty = StaticData.Register(typeof(Pen), "");
        TopProperty = StaticData.Register(typeof(Pen), "");
        RightProperty = StaticData.Register(typeof(Pen), "");
        BottomProperty = StaticData.Register(typeof(Pen), "");
    }

    public CellBordersInfoStore()
    {
        // Each construction sets the XML serialization mode again on the shared descriptors, so
        // the setting applies to all instances, not only this one.
        LeftProperty.SerializeXmlBehavior = Windows.Styles.SerializeXmlBehavior.SerializeAsString;
        TopProperty.SerializeXmlBehavior = Windows.Styles.SerializeXmlBehavior.SerializeAsString;
        RightProperty.SerializeXmlBehavior = Windows.Styles.SerializeXmlBehavior.SerializeAsString;
        BottomProperty.SerializeXmlBehavior = Windows.Styles.SerializeXmlBehavior.SerializeAsString;
    }

    public override object Clone()
    {
        var grid = new CellBordersInfoStore();
        Initialize(grid);
        return grid;
    }
}
