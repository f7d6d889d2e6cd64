/*
 * Defines the style store for spreadsheet grid cells, extending GridStyleInfoStore with its own
 * StaticData. That StaticData is built for SpreadsheetGridStyleInfo with false where the other
 * stores pass true, and obtains no entries here.
 */
namespace Spire.Spreadsheet
{
    using Spire.Spreadsheet.Grid;
    using Spire.Windows.Controls;
    using Spire.Windows.Styles;

    [ᤞ("sd")]
    internal partial class SpreadsheetGridStyleInfoStore : Spire.Spreadsheet.Grid.GridStyleInfoStore
    {
        static SpreadsheetGridStyleInfoStore()
        {
            var settings = typeof(Spire.Spreadsheet.SpreadsheetGridStyleInfo);


            eip = new StaticData(typeof(Spire.Spreadsheet.SpreadsheetGridStyleInfoStore), settings, false);
        }

        public SpreadsheetGridStyleInfoStore()
        {
            if (eip.IsEmpty)
            {
                // The new SpreadsheetGridStyleInfo is discarded, so only the effects of its
                // construction matter. It is built whenever eip reports IsEmpty.
                new SpreadsheetGridStyleInfo();
            }
        }

        /// <summary>
        /// Exposes the same object as StaticDataStore to other internal code.
        /// </summary>
        internal static StaticData StaticData
        {
            get { return eip; }
        }

        protected override StaticData StaticDataStore
        {
            get { return eip; }
        }

        /// <summary>
        /// Returns one copy of this instance.
        /// </summary>
        /// <returns>Return one copy of this instance.</returns>
        public override object Clone()
        {
            ᴂ clone = new SpreadsheetGridStyleInfoStore();
            ᜁ(clone);
            return clone;
        }
    }
}
