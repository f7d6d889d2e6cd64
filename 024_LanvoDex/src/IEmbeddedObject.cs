/*
 * Declares an imported COM interface whose 21 methods are reached through the native object's
 * vtable. With InterfaceIsIUnknown, each method binds by declaration order to the slot after
 * QueryInterface, AddRef and Release. The order, not the names, therefore decides which native
 * method runs, and reordering, removing or inserting a member shifts every later call. Without
 * PreserveSig, a failing HRESULT from any method is thrown as an exception.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using LanvoDex.Native;

[ComImport]
[Guid("00000112-0000-0000-C000-000000000046")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IEmbeddedObject {
    /// <summary>
    /// Occupies the first slot after the three IUnknown methods, so everything below is positioned
    /// relative to it.
    /// </summary>
    void SetClientSite(spr2967 site);

    void Unadvise(spr2967 site);

    void SetHostNames(object containerApp, object containerObject);

    void Close(uint saveOption);

    void SetMoniker(uint whichMoniker, object moniker);

    void GetMoniker(uint assign, uint whichMoniker, object moniker);

    void InitFromData(System.Windows.Forms.IDataObject data, bool creation, uint reserved);

    void GetClipboardData(uint reserved, System.Windows.Forms.IDataObject data);

    void DoVerb(uint verb, uint message, object activeSite, uint index, uint parentWindow, uint positionRect);

    void EnumVerbs(object enumerator);

    void Update();

    void Save();

    /// <summary>
    /// Binds to a slot of this interface, not to IUnknown's Release, which the runtime calls on its
    /// own.
    /// </summary>
    void Release(uint value);

    void GetUserType(uint formOfType, uint userType);

    void Unlock(uint first, uint second);

    void Resize(uint width, uint height);

    void Advise(object sink, uint connection);

    void Detach(uint connection);

    void Reset(object enumerator);

    void GetMiscStatus(uint aspect, uint status);

    void Flush(object palette);
}
