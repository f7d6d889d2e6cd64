// Bodies of two EMF records the GDI record player (015 EmfRecordPlayer.2.2) marshals from a record after its type/size header, as the EMF format lays them out.
using System.Runtime.InteropServices;

// EMR_SETWINDOWEXTEX / EMR_SETVIEWPORTEXTEX (and the player's window-origin record): one 32-bit width/height pair.
[StructLayout(LayoutKind.Sequential)]
internal struct ExtentRecord2
{
    public IntSize Extent;
}

// EMR_MOVETOEX / EMR_LINETO: one 32-bit point.
[StructLayout(LayoutKind.Sequential)]
internal struct MoveToRecord
{
    public PackedPoint Point;
}
