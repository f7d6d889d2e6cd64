/*
 * Declares the interop shapes for reading and writing property storage through COM, plus small
 * managed contracts for name-based document storage and counting. NativeEntry and PropertySetStat
 * are plain field layouts, and Stat fills the latter through its ref argument.
 * IPropertyStorageNative hands out an IEnumStatStorage from Enumerate for walking entries.
 * IDocumentStorage pairs named byte and text reads and existence checks with Store and Load of
 * ShapeFormatProperties and a Flush step.
 */
using System;
using System.Runtime.InteropServices;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

/// <summary>
/// Native entry information.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct NativeEntry
{
    /// <summary>
    /// Kind.
    /// </summary>
    public int Kind;
    /// <summary>
    /// Flags.
    /// </summary>
    public int Flags;
    /// <summary>
    /// Length.
    /// </summary>
    public int Length;
    /// <summary>
    /// Handle.
    /// </summary>
    public IntPtr Handle;
}

internal delegate void StorageEntryHandler(object sender, StorageEntryArgs args);

/// <summary>
/// The structure describes the statistical information about a property set.
/// </summary>
[CLSCompliant(false)]
internal struct PropertySetStat
{
    /// <summary>
    /// Creation time.
    /// </summary>
    public FILETIME creationTime;
    /// <summary>
    /// Class id.
    /// </summary>
    public Guid classId;
    /// <summary>
    /// Modified time.
    /// </summary>
    public FILETIME modifiedTime;
    /// <summary>
    /// Mode.
    /// </summary>
    public uint mode;
    /// <summary>
    /// Lock class id.
    /// </summary>
    public Guid lockClassId;
    /// <summary>
    /// Lock flags.
    /// </summary>
    public uint lockFlags;
    /// <summary>
    /// Access time.
    /// </summary>
    public FILETIME accessTime;
}

/// <summary>
/// With InterfaceIsIUnknown, calls bind to vtable slots in declaration order, so members must not
/// be reordered, inserted or removed; the Guid attribute is the identity the runtime uses when
/// casting a COM object to this interface.
/// </summary>
[CLSCompliant(false),
InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
ComConversionLoss,
Guid("00000138-0000-0000-c000-000000000046")]
internal interface IPropertyStorageNative
{
    /// <summary>
    /// The variant array is marshaled In and Out, so values the native side writes into it are
    /// copied back into the caller's array.
    /// </summary>
    void ReadMultiple(
        uint grfFlags,
        [In, MarshalAs(UnmanagedType.LPArray)]
            PropertySpec[] rgelt,
        [In, Out, MarshalAs(UnmanagedType.LPArray)]
            PropertyVariant[] pcelt
    );
    /// <summary>
    /// Both arrays are marshaled In only, so any change the native side makes to them does not come
    /// back to managed code.
    /// </summary>
    void WriteMultiple(
        uint grfFlags,
        [In, MarshalAs(UnmanagedType.LPArray)]
            PropertySpec[] rgelt,
        [In, MarshalAs(UnmanagedType.LPArray)]
            PropertyVariant[] pcelt,
        int pceltFetched
    );
    void DeleteMultiple(
        uint grfFlags,
        ref PropertySpec dien
    );
    void ReadPropertyNames(
        uint type,
        ref uint reserved,
        [MarshalAs(UnmanagedType.LPWStr)]
            out string lpszName);
    void WritePropertyNames(
        uint grfmode,
        ref uint reserved,
        [MarshalAs(UnmanagedType.LPWStr)] ref string itemName
    );
    void DeletePropertyNames(
        uint grfMode,
        ref uint type
    );
    void Commit(
        uint type
    );

    void Revert();

    /// <summary>
    /// The enumerator comes back through the out parameter rather than as a return value.
    /// </summary>
    void Enumerate(
        out IEnumStatStorage enumStorage
    );
    void SetTimes(
        ref FILETIME pctime,
        ref FILETIME patime,
        ref FILETIME pmtime
    );

    void SetClass(
        ref Guid pclsid
    );

    /// <summary>
    /// The caller passes a PropertySetStat by ref, and the native side fills its fields in place.
    /// </summary>
    void Stat(
        ref PropertySetStat stat
    );

    void ReadProperty(
        uint lType,
        ref PropertySpec pStgElem,
        IntPtr pStgOpal
    );

    void WriteProperty(
        uint lType,
        ref PropertySpec pStgElem,
        IntPtr pStgOpal,
        Spire.CompoundFile.Doc.Native.PID pID
    );
    void CommitChanges(
        Spire.CompoundFile.Doc.Native.STGC commitFlags
    );
}

internal interface IDocumentStorage
{
    WelriTec.Document Document
    {
        get;
    }

    MarkupReader Options { get; }

    StorageEntry GetEntry(string name);

    byte[] ReadBytes(string name);

    string ReadText(string name);

    bool Exists(string name);

    void Flush();

    void Store(string name, ShapeFormatProperties value);

    ShapeFormatProperties Load(string name);
}

internal interface ICountable
{
    int Count
    {
        get;
    }
}
