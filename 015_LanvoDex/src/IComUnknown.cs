/*
 * A COM import based on IUnknown. The runtime binds its methods to vtable slots in declaration
 * order, so reordering members changes which native entry each call reaches.
 */
using System;
using System.Runtime.InteropServices;

[ComImport]
[Guid("00000118-0000-0000-C000-000000000046")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IComUnknown
{
    int SaveObject();

    int GetMoniker(UInt32 assign, UInt32 whichMoniker, object moniker);

    int GetContainer(object container);

    int Release();

    int OnShowWindow(bool show);

    int AddRef();
}
