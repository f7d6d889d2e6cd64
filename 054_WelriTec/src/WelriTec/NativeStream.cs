/*
 * Binds the COM IStream interface by its IID. Its eleven members follow IStream's vtable order,
 * with Read and Write first, so none may be moved.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace WelriTec
{
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("0000000c-0000-0000-C000-000000000046")]
    [CLSCompliant(false)]
    internal interface NativeStream
    {
        /// <summary>
        /// Fills A_0 with up to A_1 bytes and reports the count actually read in A_2, which can be
        /// smaller at the end of the stream.
        /// </summary>
        int Read([MarshalAs(UnmanagedType.LPArray)] byte[] A_0, uint A_1, ref uint A_2);

        int Write([MarshalAs(UnmanagedType.LPArray)] byte[] A_0, uint A_1, ref uint A_2);

        /// <summary>
        /// Moves by A_0 from the origin in A_1 and returns the new position in A_2; SeekOrigin's
        /// Begin, Current and End (0, 1, 2) line up with the native origin values.
        /// </summary>
        int Seek(long A_0, SeekOrigin A_1, out long A_2);

        int SetSize(ulong A_0);

        int CopyTo(NativeStream A_0, ulong A_1, ref ulong A_2, ref ulong A_3);

        int Commit(uint A_0);

        int Revert();

        int LockRegion(ulong A_0, ulong A_1, uint A_2);

        int UnlockRegion(ulong A_0, ulong A_1, uint A_2);

        int Stat(ref StorageStatistics A_0, uint A_1);

        int Clone(ref NativeStream A_0);
    }
}
