/// <summary>
/// Declares an imported COM interface identified by its Guid attribute, whose methods map URLs to
/// security zones, query URL action and custom policies, and read or set zone mappings. Because it
/// is imported and IUnknown-based, the runtime calls these methods through the native vtable in
/// declaration order, so members must not be reordered, added or removed. PreserveSig on every
/// method returns the HRESULT as an int instead of throwing, so callers must check each result,
/// where negative values mean failure.
/// </summary>
[System.Runtime.InteropServices.ComImport]
[System.Runtime.InteropServices.Guid("79EAC9EE-BAF9-11CE-8C82-00AA004BA90B")]
[System.Runtime.InteropServices.ComVisible(true)]
[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
internal interface IStorageProvider
{
    /// <summary>
    /// The site is a raw pointer passed as is, and the int result is an HRESULT, not a count or a
    /// boolean.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    int SetSecuritySite([System.Runtime.InteropServices.In] System.IntPtr site);
    /// <summary>
    /// Hands back the current site as a raw IntPtr through an out parameter, and the marshaler does
    /// no reference handling for it.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    int GetSecuritySite(out System.IntPtr site);
    /// <summary>
    /// Strings marked LPWStr are marshaled as null-terminated UTF-16, and the zone comes back as an
    /// unsigned integer through the out parameter.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    int MapUrlToZone([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string url, out uint zone, [System.Runtime.InteropServices.In] uint flags);
    /// <summary>
    /// securityId is a caller-supplied buffer passed by value, while securityIdSize goes in and out
    /// by reference, so the caller gives the capacity and reads back the updated size.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    int GetSecurityId([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string url, [System.Runtime.InteropServices.Out] System.IntPtr securityId, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] ref uint securityIdSize, [System.Runtime.InteropServices.In] ref uint reserved);
    /// <summary>
    /// Policy and context are raw buffers with explicit sizes, and the marshaler copies nothing
    /// through these pointers.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    int ProcessUrlAction([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string url, uint action, System.IntPtr policy, uint policySize, System.IntPtr context, uint contextSize, uint flags, uint reserved);
    /// <summary>
    /// Returns a policy pointer and its size through out parameters, keyed by the Guid passed by
    /// reference, and the marshaler does not free that memory.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    int QueryCustomPolicy([System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string url, ref System.Guid key, out System.IntPtr policy, out uint policySize, System.IntPtr context, uint contextSize, uint reserved);
    /// <summary>
    /// Associates a pattern string with a zone number under the given flags.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    int SetZoneMapping(uint zone, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string pattern, uint flags);
    /// <summary>
    /// Returns the mappings for a zone as a COM IEnumString enumerator.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    int GetZoneMappings([System.Runtime.InteropServices.In] uint zone, out System.Runtime.InteropServices.ComTypes.IEnumString mappings, [System.Runtime.InteropServices.In] uint flags);
}
