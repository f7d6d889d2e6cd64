// Types held by no folder: the workbook's OnReadOnlyFile event (raised when a save would overwrite a read-only
// file; the handler sets ShouldRewrite to let the save clear the read-only attribute), written from its raiser
// XlsWorkbook.ClearReadOnly.
using System;

namespace MellaRio
{
    public delegate void ReadOnlyFileEventHandler(object sender, ReadOnlyFileEventArgs args);

    public class ReadOnlyFileEventArgs : EventArgs
    {
        public bool ShouldRewrite { get; set; }
    }
}
