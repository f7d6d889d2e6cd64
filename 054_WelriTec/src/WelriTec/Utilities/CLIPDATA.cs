/*
 * Value type bundling a size, handle, flags and long array.
 */
using System;
using System.Drawing;

namespace WelriTec.Utilities
{
    public struct CLIPDATA
    {
        internal uint Size;
        /// <summary>
        /// Null in default instances; nothing here allocates it.
        /// </summary>
        private long[] mov;
        internal IntPtr Handle;
        internal int Flags;
    }
}
