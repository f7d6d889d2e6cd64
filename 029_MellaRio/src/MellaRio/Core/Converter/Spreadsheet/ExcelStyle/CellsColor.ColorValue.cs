// The colour object of the cell formats (a ColorValue2, bagm, read against its workbook), written from its callers.
using System.Drawing;

namespace MellaRio.Core.Converter.Spreadsheet.ExcelStyle
{
    internal partial class CellsColor
    {
        private Workbook2 workbook;

        internal ColorValue2 bagm;

        internal CellsColor(Workbook2 workbook)
        {
            this.workbook = workbook;
            this.bagm = new ColorValue2(true);
        }

        internal CellsColor(Workbook2 workbook, ColorValue2 value)
        {
            this.workbook = workbook;
            this.bagm = value;
        }

        public Color Color
        {
            get { return bagm.ResolveColor(workbook); }
            set { bagm.SetColor(FormulaErrorKind.Rgb, value.ToArgb()); }
        }
    }
}
