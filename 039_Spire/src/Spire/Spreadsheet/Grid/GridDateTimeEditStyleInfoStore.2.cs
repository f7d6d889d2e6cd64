/*
 * Defines a serializable store for date-time editor cell styles tied to GridDateTimeEditStyleInfo.
 * The static constructor builds one StaticData held in ᜀ and obtains twenty-seven entries from it,
 * each given a type and a default. StaticDataStore hands that object to the base class. Unlike the
 * border store, the instance constructor changes nothing on the entries. Clone builds a fresh
 * store and passes it to the base ᜁ.
 */
using System.Runtime.CompilerServices;

using Spire.Windows.Controls;
using Spire.Windows.Styles;

using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Spire.Spreadsheet.Grid
{
    [ᤞ("sd")]
    [Serializable]
    internal partial class GridDateTimeEditStyleInfoStore : ᴂ
    {
        static GridDateTimeEditStyleInfoStore()
        {
            var settings = typeof(Spire.Spreadsheet.Grid.GridDateTimeEditStyleInfo);

            ᜀ = new StaticData(typeof(Spire.Spreadsheet.Grid.GridDateTimeEditStyleInfoStore), settings, true);
            // Reference-typed entries such as the brushes, the cursor and the control template
            // default to null. This double defaults to NaN, and most other defaults come from
            // constants on GridDateTimeEditStyleInfo.
            ᜁ = ᜀ.ᜀ(typeof(System.Double), System.Double.NaN);
            ᜂ = ᜀ.ᜀ(typeof(System.Windows.Media.Brush), null);
            ᜃ = ᜀ.ᜀ(typeof(System.Windows.Input.Cursor), null);
            ᜄ = ᜀ.ᜀ(typeof(System.Windows.Media.Brush), null);
            // This entry defaults to the smallest value DateTime can hold, and the next one to the
            // largest.
            ᜅ = ᜀ.ᜀ(typeof(System.DateTime), System.DateTime.MinValue);
            ᜆ = ᜀ.ᜀ(typeof(System.DateTime), System.DateTime.MaxValue);
            ᜇ = ᜀ.ᜀ(typeof(System.TimeSpan), Spire.Spreadsheet.Grid.GridDateTimeEditStyleInfo.ᕭ);
            ᜈ = ᜀ.ᜀ(typeof(System.Windows.Media.Brush), null);
            // Enum entries take named members as defaults: None here, and a
            // GridDateTimeEditStyleInfo constant for the CloseCalendarAction entry below.
            ᜉ = ᜀ.ᜀ(typeof(Spire.Windows.Controls.DateTimePattern), Spire.Windows.Controls.DateTimePattern.None);
            ᜊ = ᜀ.ᜀ(typeof(System.String), Spire.Spreadsheet.Grid.GridDateTimeEditStyleInfo.ᕮ);
            ᜋ = ᜀ.ᜀ(typeof(System.Boolean), Spire.Spreadsheet.Grid.GridDateTimeEditStyleInfo.ᕯ);
            ᜌ = ᜀ.ᜀ(typeof(System.Boolean), Spire.Spreadsheet.Grid.GridDateTimeEditStyleInfo.ᕰ);
            ᜍ = ᜀ.ᜀ(typeof(System.Windows.Controls.ControlTemplate), null);
            ᜎ = ᜀ.ᜀ(typeof(Spire.Windows.Controls.CloseCalendarAction), Spire.Spreadsheet.Grid.GridDateTimeEditStyleInfo.ᕱ);
            ᜏ = ᜀ.ᜀ(typeof(System.Boolean), Spire.Spreadsheet.Grid.GridDateTimeEditStyleInfo.ᕲ);
            ᜐ = ᜀ.ᜀ(typeof(System.Boolean), Spire.Spreadsheet.Grid.GridDateTimeEditStyleInfo.ᕳ);
            ᜑ = ᜀ.ᜀ(typeof(System.Boolean), Spire.Spreadsheet.Grid.GridDateTimeEditStyleInfo.ᕴ);
            // The Boolean entries continue here through crr, each with its own
            // GridDateTimeEditStyleInfo constant as default.
            crl = ᜀ.ᜀ(typeof(System.Boolean), Spire.Spreadsheet.Grid.GridDateTimeEditStyleInfo.ᕵ);
            crm = ᜀ.ᜀ(typeof(System.Boolean), Spire.Spreadsheet.Grid.GridDateTimeEditStyleInfo.ᕶ);
            crn = ᜀ.ᜀ(typeof(System.Boolean), Spire.Spreadsheet.Grid.GridDateTimeEditStyleInfo.ᕷ);
            cro = ᜀ.ᜀ(typeof(System.Boolean), Spire.Spreadsheet.Grid.GridDateTimeEditStyleInfo.ᕸ);
            crp = ᜀ.ᜀ(typeof(System.Boolean), Spire.Spreadsheet.Grid.GridDateTimeEditStyleInfo.ᕹ);
            crq = ᜀ.ᜀ(typeof(System.Boolean), Spire.Spreadsheet.Grid.GridDateTimeEditStyleInfo.ᕺ);
            crr = ᜀ.ᜀ(typeof(System.Boolean), Spire.Spreadsheet.Grid.GridDateTimeEditStyleInfo.ᕻ);
            crs = ᜀ.ᜀ(typeof(System.String), Spire.Spreadsheet.Grid.GridDateTimeEditStyleInfo.ᕼ);
            crt = ᜀ.ᜀ(typeof(System.Windows.Media.Brush), null);
            cru = ᜀ.ᜀ(typeof(System.Windows.Media.Brush), null);
        }

        public GridDateTimeEditStyleInfoStore()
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
            ᴂ clone = new Spire.Spreadsheet.Grid.GridDateTimeEditStyleInfoStore();
            base.ᜁ(clone);
            return clone;
        }
    }
}
