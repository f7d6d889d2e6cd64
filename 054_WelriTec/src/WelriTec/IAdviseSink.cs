/*
 * A COM enumerator-style interface bound by its IID, with Clone, Next, Reset and Skip declared in
 * vtable slot order, so the members must not be reordered. PreserveSig makes each method hand its
 * HRESULT back as a uint instead of throwing.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WelriTec
{
    [ComImport]
    [Guid("00000103-0000-0000-c000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [CLSCompliant(false)]
    internal interface IAdviseSink
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint Clone(ref IAdviseSink A_0);

        /// <summary>
        /// Next asks for up to A_0 items, fills A_1 and writes the count fetched to A_2.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint Next(uint A_0, ref TabStopInfo A_1, ref uint A_2);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint Reset();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        uint Skip(uint A_0);
    }
}
