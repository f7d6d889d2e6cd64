/*
 * Maps an integer key to a per-key cell cache, adding nothing to Dictionary, so Add with a
 * duplicate key throws and the indexer throws KeyNotFoundException for an absent key.
 */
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
    /// <summary>
    /// Each value is a SpreadCellsInRowCache holding its own int-keyed map, so a lookup takes two
    /// steps: outer int key, then inner int key.
    /// </summary>
    internal class GridRowsCache : Dictionary<int, SpreadCellsInRowCache>
    {
    }
}
