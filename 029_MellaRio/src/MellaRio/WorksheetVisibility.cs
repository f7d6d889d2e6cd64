// Enum held by no folder: whether a sheet tab shows, by the file's numbers (the BIFF BOUNDSHEET hsState and the
// order of the xlsx state names the readers look the read name up in and cast): visible, hidden, very hidden.
namespace MellaRio
{
    public enum WorksheetVisibility
    {
        Visible = 0,
        Hidden = 1,
        StrongHidden = 2
    }
}
