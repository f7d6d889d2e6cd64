/*
 * Holds one int-keyed map of weak references, which serves as the inner level that GridRowsCache
 * stores per outer key.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Spire.Spreadsheet.Grid.Primitives;
using Spire.Spreadsheet.Grid.Primitives.Logical;
using Spire.Spreadsheet.Core.Specification;
using System.Runtime;
using System.Windows;
using Spire.Spreadsheet.Grid.Primitives;
using Spire.Spreadsheet.Grid.Primitives.Logical;
using Spire.Spreadsheet.Core.Specification.Rules;
using Spire.Spreadsheet.Grid;
using System.Windows.Controls;
using Spire.Spreadsheet.Grid.Primitives.Collections;
using Spire.Spreadsheet.Core.Specification;
using Spire.Spreadsheet.Core.Collections;
using Spire.Spreadsheet.Core;

namespace Spire.Spreadsheet.Grid
{
    internal class SpreadCellsInRowCache
    {
        /// <summary>
        /// A WeakReference lets the garbage collector reclaim its target while the entry stays in
        /// the map, so readers must check Target for null before use; the field is public and
        /// writable, so callers can replace the whole dictionary.
        /// </summary>
        public Dictionary<int, WeakReference> CellReferences = new Dictionary<int, WeakReference>();
    }

}
