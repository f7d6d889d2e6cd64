/*
 * A value type with eleven private fields and no other members, so code outside the struct cannot
 * read or set those fields directly.
 */
using System;

namespace LanvoDex.HtmlConverter.Natives
{
    /// <summary>
    /// Defines message information.
    /// </summary>
    public struct tagMSG
    {
        private float scale;
        private float[] values;
        private IntPtr handle;
        private int code;
        private string text;
        private uint flags;
        private SizePair size;
        private long wParam;
        private long lParam;
        private uint time;
        private uint state;
    }
}
