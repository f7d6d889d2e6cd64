/*
 * Editable line-size host with a padding distance and a disposable padding scope.
 */
using System;

namespace Spire.Spreadsheet.Scroll
{
    interface IPaddedEditableLineSizeHost : IEditableLineSizeHost
    {
        double PaddingDistance { get; set; }

        IDisposable BeginPadding();
    }
}
