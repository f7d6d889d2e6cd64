/*
 * Binds the COM IStorage interface by its IID so that a compound-file storage object can be called
 * through it. The fifteen members follow IStorage's vtable order, from CreateStream to Stat, so
 * moving or inserting one would send every later call to the wrong slot.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

namespace WelriTec
{
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("0000000b-0000-0000-C000-000000000046")]
    [CLSCompliant(false)]
    internal interface NativeStorage
    {
        int CreateStream([MarshalAs(UnmanagedType.LPWStr)] string A_0, SaveOptions A_1, uint A_2, uint A_3, ref NativeStream A_4);

        /// <summary>
        /// Takes the name, a reserved value, the access mode and another reserved value, in
        /// IStorage's argument order, and returns the stream through A_4.
        /// </summary>
        int OpenStream([MarshalAs(UnmanagedType.LPWStr)] string A_0, uint A_1, SaveOptions A_2, uint A_3, out NativeStream A_4);

        int CreateStorage([MarshalAs(UnmanagedType.LPWStr)] string A_0, SaveOptions A_1, uint A_2, uint A_3, out NativeStorage A_4);

        /// <summary>
        /// The IntPtr arguments stand where IStorage takes a priority storage and an exclusion
        /// list.
        /// </summary>
        int OpenStorage([MarshalAs(UnmanagedType.LPWStr)] string A_0, IntPtr A_1, SaveOptions A_2, IntPtr A_3, uint A_4, out NativeStorage A_5);

        int CopyTo(uint A_0, IntPtr A_1, IntPtr A_2, NativeStorage A_3);

        int MoveElementTo(string A_0, NativeStorage A_1, string A_2, uint A_3);

        int Commit(uint A_0);

        int Revert();

        /// <summary>
        /// A_3 receives the element enumerator, and the three arguments before it are reserved in
        /// IStorage.
        /// </summary>
        int EnumElements(uint A_0, IntPtr A_1, uint A_2, ref INativeItem A_3);

        int DestroyElement(string A_0);

        int RenameElement(string A_0, string A_1);

        int SetElementTimes(string A_0, ref FILETIME A_1, ref FILETIME A_2, ref FILETIME A_3);

        int SetClass(ref Guid A_0);

        int SetStateBits(uint A_0, uint A_1);

        int Stat(ref StorageStatistics A_0, uint A_1);
    }
}
