/*
 * Sets values by int, reads keys and values by int, and exposes all entries as a SortedList, which
 * keeps them ordered by key.
 */
using System.Collections;
using System.Runtime.CompilerServices;

namespace WelriTec
{
    internal interface IKeyedStore
    {
        object GetValue(int A_0);

        object GetKey(int A_0);

        void SetValue(int A_0, object A_1);

        [SpecialName]
        SortedList GetItems();
    }
}
