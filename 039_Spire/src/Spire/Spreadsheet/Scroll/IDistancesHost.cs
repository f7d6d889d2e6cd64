/*
 * Disposable owner that exposes one distance counter collection.
 */
using System;

namespace Spire.Spreadsheet.Scroll
{
    interface IDistancesHost : IDisposable
    {
        IDistanceCounterCollection Distances { get; }
     }
}
