// Interface held by no folder: a range that can give itself as formula tokens (XlsRange implements it; the
// chart series write their name and value ranges into their formula records through it).
using MellaRio.Core.Parser.Biff_Records.Formula;

namespace MellaRio.Core.Spreadsheet
{
    internal interface IRangeCopy
    {
        Ptg[] GetNativePtg();
    }
}
