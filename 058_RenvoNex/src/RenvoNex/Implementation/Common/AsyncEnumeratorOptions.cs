/*
 * Flags enum with a single option bit, CancelAllowed; None clears it.
 */
using System;

namespace RenvoNex.Implementation.Common
{
    [Flags]
    internal enum AsyncEnumeratorOptions
    {
        None = 0x0,
        CancelAllowed = 0x1
    }
}
