/*
 * Declares the COM interop types the browser site implements: the IUnknown-based IDocHostShowUi
 * interface, identified by its GUID, and three fixed-layout structs passed to its methods. Strings
 * cross as wide LPWStr strings, and every struct uses 4-byte packing so its field offsets are
 * fixed.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal class NativeMethods
{
    public NativeMethods()
    {
    }

    /// <summary>
    /// With InterfaceIsIUnknown the runtime builds the vtable from declaration order, so
    /// ShowMessage and ShowHelp must stay in this order for native calls to reach the right method.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("C4D244B0-D43E-11CF-893B-00AA00BDCE1A")]
    public interface IDocHostShowUi
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ShowMessage([ComAliasName("ExtendedWebBrowser2.UnsafeNativeMethods.wireHWND"), In] ref NativeMethods.ComRecord hwnd, [MarshalAs(UnmanagedType.LPWStr), In] string text, [MarshalAs(UnmanagedType.LPWStr), In] string caption, [In] uint type, [MarshalAs(UnmanagedType.LPWStr), In] string helpFile, [In] uint helpContext, [ComAliasName("ExtendedWebBrowser2.UnsafeNativeMethods.LONG_PTR"), Out] out int result);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void ShowHelp([ComAliasName("ExtendedWebBrowser2.UnsafeNativeMethods.wireHWND"), In] ref NativeMethods.ComRecord hwnd, [In][MarshalAs(UnmanagedType.LPWStr)] string helpFile, [In] uint command, [In] uint data, [In] NativeMethods.ComPackedRecord mousePosition, [Out][MarshalAs(UnmanagedType.IDispatch)] object dispatch);
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct ComRecord
    {
        public int Size;

        public NativeMethods.ComUnion Data;
    }

    /// <summary>
    /// Both fields sit at offset 0, so IntValue and Bits share the same four bytes, like a C union.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 4)]
    public struct ComUnion
    {
        [FieldOffset(0)]
        public int IntValue;

        [FieldOffset(0)]
        public int Bits;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct ComPackedRecord
    {
        public int Width;

        public int Height;
    }
}
