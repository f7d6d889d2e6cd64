/*
 * Names the table nesting level being built: none, table, row or cell.
 */
namespace LanvoDex.General.Paper.Word.ToFlowDoucment.Analysis
{
    internal enum TableCreationStatusType
    {
        None,
        Table,
        Row,
        Cell
    }
}
