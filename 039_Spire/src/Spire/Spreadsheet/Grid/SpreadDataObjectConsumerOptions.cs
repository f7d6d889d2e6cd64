/*
 * Flags selecting styles, text or both; All equals Styles | Text and is hidden from property
 * browsers.
 */
using System;
using System.ComponentModel;


namespace Spire.Spreadsheet.Grid
{
    [Flags]
    public enum SpreadDataObjectConsumerOptions
    {
        None = 0, // 0000 
        Styles = 1, //0001

        Text = 2, // 0010
       
        [Browsable(false)]
        All = 3 //0011
    }
}
