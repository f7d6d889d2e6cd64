/*
 * Record selection over nodes that are both selectable and comparable: maps rows to nodes and
 * records to indexes, exposes the selected nodes and an enable switch.
 */
using System;

namespace Spire.Spreadsheet.Grid
{
    interface ISupportsRecordSelection<T> where T : ISelectable, IComparable
    {
        T GetNodeAt(int rowIndex);

        int IndexOfNode(object record);

        GridSelectedObjectsBase<T> SelectedNodes { get; }

        bool EnableNodeSelection { get; set; }

        GridControlBase InternalGrid { get; }
    }
}
