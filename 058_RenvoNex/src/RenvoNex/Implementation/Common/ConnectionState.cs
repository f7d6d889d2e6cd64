/*
 * Bit flags for connection state; Closed is 0, so HasFlag(Closed) is always true.
 */
using System;

namespace RenvoNex.Implementation.Common
{
    [Flags]
    internal enum ConnectionState
    {
        Broken = 0x10,
        Closed = 0x0,
        Connecting = 0x2,
        Executing = 0x4,
        Fetching = 0x8,
        Open = 0x1
    }
}
