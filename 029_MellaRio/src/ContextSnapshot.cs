/*
 * Records a cell's computed index and its Value at the moment of construction.
 */
using System.Xml.Serialization;

class ContextSnapshot
{
    // Fields
    internal int Position;
    internal object Source;

    // Methods
    internal ContextSnapshot(Cell cell)
    {
        this.Position = cell.ComputeIndex();
        this.Source = cell.Value;
    }
}
