/*
 * Holds two PageEntry4 arrays, storing the constructor's first argument as primary and its second
 * as secondary, and returns them through getters.
 */
using System.Runtime.CompilerServices;

internal class ArrayPair {
    internal PageEntry4[] secondary;
    internal PageEntry4[] primary;
    internal PageEntry4[] GetPrimary() {
        return primary;
    }

    internal PageEntry4[] GetSecondary() {
        return secondary;
    }
    public ArrayPair(PageEntry4[] first, PageEntry4[] second) {
        primary = first;
        secondary = second;
    }

}
