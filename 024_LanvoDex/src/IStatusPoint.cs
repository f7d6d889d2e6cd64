/*
 * COM interface imported by GUID, with start, stop, integer report and flush calls; without
 * PreserveSig, any failing HRESULT surfaces as an exception.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[ComImport, Guid("B196B288-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IStatusPoint
{
    void Start();
    void Stop();
    void Report(int value);
    void Flush();
}
