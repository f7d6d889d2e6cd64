/*
 * Label modes with implicit values 0 to 3 in declared order, ColumnLabels first.
 */
namespace MellaRio
{
    public enum FormulaLabelType
    {
        ColumnLabels,
        MixedLabels,
        NoLabels,
        RowLabels
    }
}
