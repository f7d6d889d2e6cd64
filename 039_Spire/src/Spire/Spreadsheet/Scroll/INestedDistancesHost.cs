/*
 * Disposable source of a nested distance collection for each index.
 */
using System;

namespace Spire.Spreadsheet.Scroll
{
    interface INestedDistancesHost : IDisposable
    {
        IDistanceCounterCollection GetNestedDistances(int index);
    }
}
