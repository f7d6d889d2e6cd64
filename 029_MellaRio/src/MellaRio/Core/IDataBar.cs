// Written from its callers (the public MellaRio.DataBar, which wraps one, and WorksheetXmlWriter5.SerializeDataBar
// in XLS.FormatSerialization.cs, which writes one as a cfRule dataBar): a conditional format's data bar, its shortest and
// longest bar thresholds, bar colour, bar lengths in percent of the cell and whether the cell value shows. No class
// implements it yet (the sheet's rule holds no data bar: ConditionalFormatRule answers null).
using System.Drawing;

namespace MellaRio.Core
{
    public interface IDataBar
    {
        IConditionValue MinPoint { get; }
        IConditionValue MaxPoint { get; }
        Color BarColor { get; set; }
        int PercentMax { get; set; }
        int PercentMin { get; set; }
        bool ShowValue { get; set; }
    }
}
