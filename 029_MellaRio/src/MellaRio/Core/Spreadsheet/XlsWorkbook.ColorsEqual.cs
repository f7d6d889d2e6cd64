// Written from its callers: XlsWorkbook.SetPaletteColor SetColorOrGetNearest, which puts a colour the
// palette lacks into the next free palette slot (baol) and tests whether the nearest palette colour is the same.
using System.Drawing;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorkbook
    {
        // The next palette index a new colour takes: 8 is the first of the 56 entries a PALETTE record replaces
        // (MS-XLS 2.5.161 Icv: 0x0008-0x003F; 0-7 are the fixed colours).
        private int baol = 8;

        // The same test as the twin ColorSorter.ColorsEqual: red, green and blue alike.
        private static bool ColorsEqual(Color first, Color second)
        {
            return first.R == second.R && first.G == second.G && first.B == second.B;
        }
    }
}
