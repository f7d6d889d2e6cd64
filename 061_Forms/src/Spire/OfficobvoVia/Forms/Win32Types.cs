// Win32 scroll-bar types of 061 held by no folder, written from their caller DocumentViewer (GetScrollInfo/SetScrollInfo
// through NativeScrollMethods, the WM_HSCROLL/WM_VSCROLL request codes): the Win32 SCROLLINFO and SB_* values, as their
// twins in 064 (Win32Utilities.cs) and 056 (Win32Types.cs), under the field names of 064's twin.
using System.Runtime.InteropServices;
using Spire.OfficobvoVia.Forms;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
internal struct ScrollInfo
{
    public uint structSize;   // cbSize
    public Fmask mask;        // fMask
    public int minimum;       // nMin
    public int maximum;       // nMax
    public uint pageSize;     // nPage
    public int position;      // nPos
    public int trackPosition; // nTrackPos
}

namespace Spire.OfficobvoVia.Forms
{
    internal enum SBNotification
    {
        SB_LINEUP = 0,
        SB_LINEDOWN = 1,
        SB_PAGEUP = 2,
        SB_PAGEDOWN = 3,
        SB_THUMBPOSITION = 4,
        SB_THUMBTRACK = 5,
        SB_TOP = 6,
        SB_BOTTOM = 7,
        SB_ENDSCROLL = 8
    }
}
