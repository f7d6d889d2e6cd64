/*
 * Table style elements numbered 0 to 24 by position, from wholeTable to totalRow; since values are
 * implicit, inserting or reordering a member renumbers every later one and changes what stored
 * integers mean.
 */
namespace MellaRio
{
    public enum PivotTableElement
    {
        wholeTable,
        pageFieldLabels,
        pageFieldValues,
        firstColumnStripe,
        secondColumnStripe,
        firstRowStripe,
        secondRowStripe,
        firstColumn,
        headerRow,
        firstHeaderCell,
        firstSubtotalColumn,
        secondSubtotalColumn,
        thirdSubtotalColumn,
        blankRow,
        firstSubtotalRow,
        secondSubtotalRow,
        thirdSubtotalRow,
        firstColumnSubheading,
        secondColumnSubheading,
        thirdColumnSubheading,
        firstRowSubheading,
        secondRowSubheading,
        thirdRowSubheading,
        lastColumn,
        totalRow
    }
}
