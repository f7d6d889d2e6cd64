/*
 * Win32 scroll bar interop: a sequential struct shaped like SCROLLINFO plus enums for its mask
 * flags, bar kinds, message ids and scroll notification codes.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Spire.PdfViewer.Win32Utilities;

[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
struct ScrollInfo
{
    /// <summary>
    /// Must be set to the struct's marshalled size before the struct is passed to the native scroll
    /// calls.
    /// </summary>
    public uint structSize;
    public Fmask mask;
    public int minimum;
    public int maximum;
    public uint pageSize;
    public int position;
    public int trackPosition;
}

namespace Spire.PdfViewer.Win32Utilities
{
    [Flags]
    enum Fmask
    {
        SIF_RANGE = 0x0001,
        SIF_PAGE = 0x0002,
        SIF_POS = 0x0004,
        SIF_TRACKPOS = 0x0010,
        SIF_ALL = (0x0001 | 0x0002 | 0x0004 | 0x0010),
    }
    enum ScrollBarType
    {
        Horizontal = 0,
        Vertical = 1,
        Control = 2,
        Both = 3,
    }
    enum WindowsMessages
    {
        WM_SIZE = 0x0005,
        WM_PAINT = 0x000F,
        WM_VSCROLL = 0x0115,
        WM_HSCROLL = 0x0114,
        WM_MOUSHEWHEEL = 0x020A
    }
    enum SBNotification
    {
        /// <summary>
        /// Vertical and horizontal codes share numbers; which one applies depends on whether the
        /// message was WM_VSCROLL or WM_HSCROLL.
        /// </summary>
        SB_LINEUP = 0,
        SB_LINELEFT = 0,
        SB_LINEDOWN = 1,
        SB_LINERIGHT = 1,
        SB_PAGEUP = 2,
        SB_PAGELEFT = 2,
        SB_PAGEDOWN = 3,
        SB_PAGERIGHT = 3,
        SB_THUMBPOSITION = 4,
        SB_THUMBTRACK = 5,
        SB_TOP = 6,
        SB_LEFT = 6,
        SB_BOTTOM = 7,
        SB_RIGHT = 7,
        SB_ENDSCROLL = 8
    }
}
