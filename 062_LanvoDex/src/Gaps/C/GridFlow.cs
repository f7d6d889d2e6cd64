// CSS keyword set GridFlow, with the members its callers name (order as in GridFlowConverter.3.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum GridFlow
    {
        None,
        Rows,
        Columns
    }
}
