// Struct held by no folder: a cell range address as the BIFF records store it (first and last row, first and last
// column; RawDataRecord.ReadAddress reads it, the validation, label-range and tooltip records keep lists of it).
namespace MellaRio.Core.Parser.Biff_Records
{
    internal struct TAddr
    {
        public int FirstRow;

        public int LastRow;

        public int FirstCol;

        public int LastCol;

        public TAddr(int firstRow, int firstCol, int lastRow, int lastCol)
        {
            FirstRow = firstRow;
            FirstCol = firstCol;
            LastRow = lastRow;
            LastCol = lastCol;
        }

        // The area as a zero-based rectangle (X: columns, Y: rows, right and bottom inclusive), as XlsRange.GetRectangles.
        public System.Drawing.Rectangle GetRectangle()
        {
            return System.Drawing.Rectangle.FromLTRB(FirstCol, FirstRow, LastCol, LastRow);
        }
    }
}
