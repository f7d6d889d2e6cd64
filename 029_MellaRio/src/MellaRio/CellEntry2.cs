/*
 * Plain holder for a label and five more string fields.
 */
namespace MellaRio {
    internal class CellEntry2 {
		internal string Label;
		internal string Field1;
		internal string Field2;
		internal string Field3;
		internal string Field4;
		internal string Field5;
    }
}
