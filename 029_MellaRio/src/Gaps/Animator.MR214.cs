// Written from its callers (session 29, MR214): the chart area (fill) format, MS-XLS 2.4.3 AreaFormat, held by the chart
// data format CellFormat12 (mws/mwv), the frame LayerState, the cell properties CellProperties, the marker format
// ShapeFormat (Interior.cs, its LineFormat) and copied through StyleFormat. Only the members built callers use: the kind
// (LockState: muq sets it, GetLockState reads it), the colour, the owner (mug) and the copy. A new format
// is automatic (fAuto). Not written (no caller tells what they are): IsEnabled() and Settings() (SheetXmlWriter2.2), the
// pattern fill mut(), the invert flag muq(bool) (BiffSheetReader.9, out) and muj() (ShapeFormat4's owner case, made by no
// built code).
using System.Drawing;

internal class Animator
{
    private Worksheet2 sheet;

    internal object mug;

    private LockState kind = LockState.Automatic;

    private Color color = Color.Empty;

    internal Animator(Worksheet2 sheet, object owner)
    {
        this.sheet = sheet;
        mug = owner;
    }

    internal void muq(LockState value)
    {
        kind = value;
    }

    internal LockState GetLockState()
    {
        return kind;
    }

    internal Color GetColor()
    {
        return color;
    }

    internal void SetValue(Color value)
    {
        color = value;
    }

    internal void muq(Animator source)
    {
        kind = source.kind;
        color = source.color;
    }
}
