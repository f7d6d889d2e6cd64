/*
 * Extends IHasIdentity with a layout, three int values whose methods are marked SpecialName like
 * property accessors, a cell looked up by two ints and a child looked up by one.
 */
using System.Runtime.CompilerServices;

namespace WelriTec
{
    internal interface TableModel : IHasIdentity
    {
        [SpecialName]
        ITableLayout GetLayout();

        [SpecialName]
        int Count();

        [SpecialName]
        int Position();

        [SpecialName]
        int Length();

        IIndexedCollection GetCell(int A_0, int A_1);

        IHasIdentity GetChild(int A_0);
    }
}
