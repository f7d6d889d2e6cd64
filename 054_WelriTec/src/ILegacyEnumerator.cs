/// <summary>
/// IUnknown-based COM enumerator under a fixed GUID. Next fills a caller array with up to count
/// ParamInfo items, the array length being marshalled from count, and reports how many were
/// fetched; Skip, Reset and Clone move or copy the position.
/// </summary>
[System.Runtime.InteropServices.Guid("00000139-0000-0000-C000-000000000046")]
[System.CLSCompliant(false)]
[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
internal interface ILegacyEnumerator {
    void Next(int count, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray, SizeParamIndex = 0)] ParamInfo[] items, out int fetched);
    void Skip(uint count);
    void Reset();
    void Clone(out ILegacyEnumerator clone);
}
