/*
 * Style bits. Regular has its own bit, 1, so Bold|Italic is 6 and does not include Regular.
 */
using System;


namespace LanvoDex.General.Paper.Font.Common
{
    [Flags]
    internal enum FontStyle : int
    {
        Regular=0x0001,
        Bold=0x0002,
        Italic=0x0004  
    }
}
