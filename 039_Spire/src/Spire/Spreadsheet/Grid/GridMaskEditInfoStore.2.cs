/*
 * Defines a serializable store for masked-edit cell settings tied to GridMaskEditInfo. The static
 * constructor builds one StaticData held in ᜀ and obtains ten entries from it: six strings, one
 * char, two ints and a StringValidation value. StaticDataStore hands that object to the base
 * class, and Clone builds a fresh store and passes it to the base ᜁ.
 */
using System.Runtime.CompilerServices;

using Spire.Windows.Controls;
using Spire.Windows.Styles;

using System;

namespace Spire.Spreadsheet.Grid
{
    [ᤞ("sd")]
    [Serializable]
    internal partial class GridMaskEditInfoStore : ᴂ
    {
        static GridMaskEditInfoStore()
        {
            var settings = typeof(Spire.Spreadsheet.Grid.GridMaskEditInfo);

            ᜀ = new StaticData(typeof(Spire.Spreadsheet.Grid.GridMaskEditInfoStore), settings, true);
            // Every default except the last comes from a constant on GridMaskEditInfo. Each is
            // read once, here, when the type is first initialized.
            ᜁ = ᜀ.ᜀ(typeof(System.String), Spire.Spreadsheet.Grid.GridMaskEditInfo.ᕫ);
            ᜂ = ᜀ.ᜀ(typeof(System.String), Spire.Spreadsheet.Grid.GridMaskEditInfo.ᕓ);
            ᜃ = ᜀ.ᜀ(typeof(System.String), Spire.Spreadsheet.Grid.GridMaskEditInfo.ᕬ);
            ᜄ = ᜀ.ᜀ(typeof(System.String), Spire.Spreadsheet.Grid.GridMaskEditInfo.ᕭ);
            ᜅ = ᜀ.ᜀ(typeof(System.String), Spire.Spreadsheet.Grid.GridMaskEditInfo.ᕮ);
            ᜆ = ᜀ.ᜀ(typeof(System.Char), Spire.Spreadsheet.Grid.GridMaskEditInfo.ᕒ);
            ᜇ = ᜀ.ᜀ(typeof(System.String), Spire.Spreadsheet.Grid.GridMaskEditInfo.ᕯ);
            ᜈ = ᜀ.ᜀ(typeof(System.Int32), Spire.Spreadsheet.Grid.GridMaskEditInfo.ᕰ);
            ᜉ = ᜀ.ᜀ(typeof(System.Int32), Spire.Spreadsheet.Grid.GridMaskEditInfo.ᕱ);
            // This is the only default given directly: StringValidation.Standard.
            ᜊ = ᜀ.ᜀ(typeof(Spire.Windows.Controls.StringValidation), Spire.Windows.Controls.StringValidation.Standard);
        }

        public GridMaskEditInfoStore()
        { }

        protected override StaticData StaticDataStore
        {
            get { return ᜀ; }
        }

        /// <summary>
        /// Returns one copy of this instance.
        /// </summary>
        /// <returns>Return one copy of this instance.</returns>
        public override object Clone()
        {
            ᴂ clone = new Spire.Spreadsheet.Grid.GridMaskEditInfoStore();
            base.ᜁ(clone);
            return clone;
        }
    }
}
