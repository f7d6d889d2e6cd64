/*
 * Managed mirror of the MSHTML DOCHOSTUIINFO structure, marshalled in field order as three
 * unsigned 32-bit integers followed by two wide-string pointers.
 */
using System.Runtime.InteropServices;

namespace LanvoDex.HtmlConverter.Natives
{
    [ComVisible(true)]
    public struct DOCHOSTUIINFO
    {
        /// <summary>
        /// cbSize must hold the marshalled size of the structure before native code reads it.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public uint cbSize;
        [MarshalAs(UnmanagedType.U4)]
        public uint dwFlags;
        /// <summary>
        /// Takes a DOCHOSTUIDBLCLK value, 0 to 2.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public uint dwDoubleClick;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pchHostCss;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pchHostNS;

    }
}
