/*
 * Holds a CellFormulaSource owner and an integer index as open fields.
 */
using System.Linq.Expressions;

internal class RowHolder
{
    internal CellFormulaSource owner;
    internal int index;

    internal RowHolder(CellFormulaSource owner)
    {
        this.owner = owner;
    }
}
