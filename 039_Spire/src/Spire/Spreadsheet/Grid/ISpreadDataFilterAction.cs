/*
 * Disposable filter action that can be invoked directly or applied through a filter wrapper.
 */
using System;

namespace Spire.Spreadsheet.Grid
{
    interface ISpreadDataFilterAction : IDisposable
    {
        void Invoke();

        void ApplyFilter( SpreadDataFilterWrapper wrapper );
    }
}
