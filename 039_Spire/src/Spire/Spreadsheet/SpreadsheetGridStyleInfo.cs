/*
 * Defines a cell style type that adds nothing to GridStyleInfo; each constructor hands its
 * arguments straight to the base one.
 */
using Spire.Spreadsheet.Grid;

namespace Spire.Spreadsheet
{
    internal class SpreadsheetGridStyleInfo : GridStyleInfo
    {
        /// <summary>
        /// The only public constructor here, and the only one taking no arguments.
        /// </summary>
        public SpreadsheetGridStyleInfo()
        {
        }

        internal SpreadsheetGridStyleInfo(GridStyleInfo style)
            : base(style)
        {
        }

        internal SpreadsheetGridStyleInfo(GridStyleInfoStore store)
            : base(store)
        {
        }

        internal SpreadsheetGridStyleInfo(StyleResolverBase resolver)
            : base(resolver)
        {
        }

        internal SpreadsheetGridStyleInfo(StyleResolverBase resolver, GridStyleInfoStore store)
            : base(resolver, store)
        {
        }
    }
}
