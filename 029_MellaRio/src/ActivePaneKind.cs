using System.Collections.Generic;

// The active pane of a sheet view: the BIFF PANE record's pane number (pnnAct) and the xlsx pane names
// (sheetView/pane activePane, selection pane) of the same four panes.
internal static class ActivePaneKind
{
    internal enum ActivePane
    {
        bottomRight = 0,
        topRight = 1,
        bottomLeft = 2,
        topLeft = 3
    }

    // xlsx pane name -> pane number (the sheet reader).
    internal static readonly Dictionary<string, ActivePane> ByName = new Dictionary<string, ActivePane>
    {
        { "bottomRight", ActivePane.bottomRight },
        { "topRight", ActivePane.topRight },
        { "bottomLeft", ActivePane.bottomLeft },
        { "topLeft", ActivePane.topLeft }
    };
}
