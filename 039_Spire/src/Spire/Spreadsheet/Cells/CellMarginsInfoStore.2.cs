/*
 * Defines a serializable store for cell margin settings tied to CellMarginsInfo. The static
 * constructor creates one StaticData, kept in fde, and obtains four double entries from it, each
 * defaulting to NaN. Clone builds a fresh store and passes it to the base ᜁ.
 */
namespace Spire.Spreadsheet.Cells
{
    using Spire.Windows.Styles;

    using System;
    using System.Runtime.CompilerServices;

    [ᤞ("sd")]
    [Serializable]
    internal partial class CellMarginsInfoStore : ᴂ, IDisposable
    {
        static CellMarginsInfoStore()
        {
            var settings = typeof(Spire.Spreadsheet.Cells.CellMarginsInfo);

            fde = new StaticData(typeof(CellMarginsInfoStore), settings, true);
            ᜁ = fde.ᜀ(typeof(double), Double.NaN);
            ᜂ = fde.ᜀ(typeof(double), Double.NaN);
            ᜃ = fde.ᜀ(typeof(double), Double.NaN);
            ᜄ = fde.ᜀ(typeof(double), Double.NaN);
        }

        protected override StaticData StaticDataStore
        {
            get { return fde; }
        }

        public CellMarginsInfoStore()
        { }

        /// <summary>
        /// Returns one copy of this instance.
        /// </summary>
        /// <returns>Return one copy of this instance.</returns>
        public override object Clone()
        {
            ᴂ clone = new Spire.Spreadsheet.Cells.CellMarginsInfoStore();
            base.ᜁ(clone);
            return clone;
        }

        /// <summary>
        /// It is explicit and empty, so disposing a store releases nothing.
        /// </summary>
        void IDisposable.Dispose() { }

    }
}
