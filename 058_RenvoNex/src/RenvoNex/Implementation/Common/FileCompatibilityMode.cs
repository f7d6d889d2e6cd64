/*
 * Bit flags that combine freely; no member names the zero value.
 */
using System;


namespace RenvoNex.Implementation.Common
{
    [Flags]
    internal enum FileCompatibilityMode
    {
        AllowCROnly = 0x1,
        PreserveTnefAttachments = 0x2,
        SkipValidityChecking = 0x4,
    }
}
