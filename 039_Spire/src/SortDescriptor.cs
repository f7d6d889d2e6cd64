/*
 * Pairs a column name with a sort direction; both are plain settable fields with no checks, so a
 * null or empty column name is accepted as is.
 */
using System.ComponentModel;

internal class SortDescriptor
{
    /// <summary>
    /// Stays null until ColumnName is assigned, since the constructor sets only the direction.
    /// </summary>
    private string columnName;

    private ListSortDirection sortDirection;

    public SortDescriptor()
    {
        SortDirection = ListSortDirection.Ascending;
    }

    public string ColumnName
    {
        get
        {
            return columnName;
        }

        set
        {
            columnName = value;
        }
    }

    public ListSortDirection SortDirection
    {
        get
        {
            return sortDirection;
        }

        set
        {
            sortDirection = value;
        }
    }
}
