// Enum held by no folder: the drawing (MSO/Escher) record types the drawing records and their factory name; the values
// are the record types of the Office Drawing file format (MS-ODRAW), as EscherRecord's own type table also gives them.
namespace MellaRio.Core.Parser.Biff_Records.MsoDrawing
{
    internal enum MsoRecords
    {
        msofbtDggContainer = 0xF000,
        msofbtBstoreContainer = 0xF001,
        msofbtDgContainer = 0xF002,
        msofbtSpgrContainer = 0xF003,
        msofbtSpContainer = 0xF004,
        msofbtDgg = 0xF006,
        msofbtBSE = 0xF007,
        msofbtDg = 0xF008,
        msofbtSpgr = 0xF009,
        msofbtSp = 0xF00A,
        msofbtOPT = 0xF00B,
        msofbtClientTextbox = 0xF00D,
        msofbtAnchor = 0xF00E,
        msofbtChildAnchor = 0xF00F,
        msofbtClientAnchor = 0xF010,
        msofbtClientData = 0xF011,
        msofbtBlipEMF = 0xF01A,
        msofbtBlipPNG = 0xF01E,
        msofbtRegroupItems = 0xF118,
        msofbtSplitMenuColors = 0xF11E,
        // The type EscherRecord gives the record it does not know (UnknownObjRecord).
        msoUnknown = 0xFFFF
    }
}
