/*
 * Supplies a cell-style identity type that adds no members of its own. Each of its five
 * constructors passes its arguments unchanged to the matching GridStyleInfoIdentity constructor,
 * so the base class defines all of its behavior.
 */
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Grid;

namespace Spire.Spreadsheet
{
    internal class ExcelGridStyleInfoIdentity : GridStyleInfoIdentity
    {
        public ExcelGridStyleInfoIdentity(GridVolatileCellStyles volatileStyles, int rowIndex, int columnIndex)
            : base(volatileStyles, rowIndex, columnIndex)
        {
        }

        public ExcelGridStyleInfoIdentity(GridVolatileCellStyles volatileStyles, RowColumnIndex cellIndex)
            : base(volatileStyles, cellIndex)
        {
        }

        public ExcelGridStyleInfoIdentity(GridVolatileCellStyles volatileStyles, int rowIndex, int columnIndex, bool option)
            : base(volatileStyles, rowIndex, columnIndex, option)
        {
        }

        public ExcelGridStyleInfoIdentity(GridVolatileCellStyles volatileStyles, RowColumnIndex cellIndex, bool option)
            : base(volatileStyles, cellIndex, option)
        {
        }

        /// <summary>
        /// Internal, so only code in this assembly can wrap an existing base identity as this type;
        /// what is taken from that identity is up to the base constructor.
        /// </summary>
        internal ExcelGridStyleInfoIdentity(GridStyleInfoIdentity identity)
            : base(identity)
        {
        }
    }
}
