/*
 * Defines a serializable store for cell border settings tied to CellBordersInfo. The static
 * constructor builds one StaticData and obtains four Pen-typed entries from it, each with a null
 * default. Each constructed instance sets ᜋ on those entries to SerializeAsString, and Clone
 * builds a new store and passes it to the base ᜁ.
 */
namespace Spire.Spreadsheet.Cells
{
    using Spire.Windows.Styles;

    using System;
    using System.Runtime.CompilerServices;
    using System.Windows.Media;

    [ᤞ("sd")]
    [Serializable]
    internal partial class CellBordersInfoStore : ᴂ
    {
        static CellBordersInfoStore()
        {
            var settings = typeof(Spire.Spreadsheet.Cells.CellBordersInfo);

            ᜀ = new StaticData(typeof(Spire.Spreadsheet.Cells.CellBordersInfoStore), settings, true);
            ᜁ = ᜀ.ᜀ(typeof(System.Windows.Media.Pen), null);
            ᜂ = ᜀ.ᜀ(typeof(System.Windows.Media.Pen), null);
            ᜃ = ᜀ.ᜀ(typeof(System.Windows.Media.Pen), null);
            ᜄ = ᜀ.ᜀ(typeof(System.Windows.Media.Pen), null);
        }

        protected override StaticData StaticDataStore
        {
            get { return ᜀ; }
        }

        public CellBordersInfoStore()
        {
            // The four entries are static fields, so this runs on every construction but changes
            // state that all instances share. Until the first instance exists, they keep whatever
            // ᜋ value StaticData gave them.
            ᜁ.ᜋ = SerializeXmlBehavior.SerializeAsString;
            ᜂ.ᜋ = SerializeXmlBehavior.SerializeAsString;
            ᜃ.ᜋ = SerializeXmlBehavior.SerializeAsString;
            ᜄ.ᜋ = SerializeXmlBehavior.SerializeAsString;
        }

        /// <summary>
        /// Returns one copy of this instance.
        /// </summary>
        /// <returns>Return one copy of this instance.</returns>
        public override object Clone()
        {
            ᴂ clone = new Spire.Spreadsheet.Cells.CellBordersInfoStore();
            base.ᜁ(clone);
            return clone;
        }
    }
}
