/*
 * Declares the managed shapes for a COM interface whose two methods take a window-handle structure
 * by reference, strings marshalled as wide-character pointers, and unsigned flags. ElementData
 * nests ElementInfo and is passed as the hwnd argument. ElementDescriptor is passed by value as
 * the mouse position to ShowHelp.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal class BrowserInterop
  {
    /// <summary>
    /// Sequential with Pack = 4 keeps the fields in declared order and caps alignment at four
    /// bytes, so the long field need not start on an eight-byte boundary; reordering fields changes
    /// the marshalled layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct ElementDescriptor
    {
      private byte flags;
      public int X;
      private string text;
      private bool visible;
      private bool[] states;
      private long stamp;
      public int Size;
    }

    /// <summary>
    /// ComImport with InterfaceIsIUnknown maps methods to vtable slots in declaration order after
    /// the IUnknown methods, so ShowMessage and ShowHelp must keep their order and signatures.
    /// </summary>
    [ComImport]
    [Guid("C4D244B0-D43E-11CF-893B-00AA00BDCE1A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IWebBrowserEvents
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      void ShowMessage([In, ComAliasName("ExtendedWebBrowser2.UnsafeNativeMethods.wireHWND")] ref BrowserInterop.ElementData hwnd, [In, MarshalAs(UnmanagedType.LPWStr)] string text, [In, MarshalAs(UnmanagedType.LPWStr)] string caption, [In] uint type, [In, MarshalAs(UnmanagedType.LPWStr)] string helpFile, [In] uint helpContext, [ComAliasName("ExtendedWebBrowser2.UnsafeNativeMethods.LONG_PTR"), Out] out int result);

      [MethodImpl(MethodImplOptions.InternalCall)]
      void ShowHelp([In, ComAliasName("ExtendedWebBrowser2.UnsafeNativeMethods.wireHWND")] ref BrowserInterop.ElementData hwnd, [In, MarshalAs(UnmanagedType.LPWStr)] string helpFile, [In] uint command, [In] uint data, [In] BrowserInterop.ElementDescriptor mousePosition, [Out, MarshalAs(UnmanagedType.IDispatch)] object hitObject);
    }

    public struct ElementInfo
    {
      private int count;
      private string[] names;
      private string title;
      private byte kind;
      public int Width;
      private bool[] flags;
      public int Height;
    }

    /// <summary>
    /// Passed by ref as the hwnd argument; Handle is the first field, so it sits at offset zero of
    /// the marshalled structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct ElementData
    {
      public int Handle;
      private string[] items;
      private byte mode;
      public BrowserInterop.ElementInfo Info;
    }
  }
