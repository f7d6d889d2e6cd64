/*
 * Reads and writes objects by integer index and exposes the whole set as a SortedList.
 */
using System.Collections;
using Spire.Layouting.Shapes;
using Spire.Layouting;
using Spire.Layouting.Layout;
using Spire.Layouting.Intefaces;

internal interface IValueTable
{
    #region Methods

    object GetValue(int index);

    object GetEntry(int index);

    void SetValue(int index, object value);

    SortedList Values();

    #endregion
}
