using System;
using System.Runtime.InteropServices;

/// <summary>
/// Enumerate entries in storage.
/// </summary>
[CLSCompliant(false),
System.Runtime.InteropServices.GuidAttribute("00000139-0000-0000-C000-000000000046"),
System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
internal interface IEnumStatStorage
{
    /// <summary>
    /// Get Next stat.
    /// </summary>
    /// <param name="celt"></param>
    /// <param name="rgelt"></param>
    /// <param name="pceltFetched"></param>
    void Next(
        int celt,
        [In, Out, 
        MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] 
        StorageStatEntry[] rgelt,
        out int pceltFetched);

    /// <summary>
    /// Skip stats.
    /// </summary>
    /// <param name="celt"></param>
    void Skip(uint celt);

    /// <summary>
    /// Reset stat.
    /// </summary>
    void Reset();

    /// <summary>
    /// Copy stat.
    /// </summary>
    /// <param name="enumSTATSTG"></param>
    void Clone(out IEnumStatStorage enumSTATSTG);
}
