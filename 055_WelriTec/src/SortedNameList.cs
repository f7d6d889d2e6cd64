/*
 * A sorted list whose parameterless constructor chains to its bool constructor, passing true.
 */
using System.Collections.Generic;
using System.Collections;

internal partial class SortedNameList : SortedList
{
    #region Constructors

    public SortedNameList()
        : this(true)
    { }

    #endregion
}
