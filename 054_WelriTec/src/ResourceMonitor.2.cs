using System;
using System.Diagnostics;

internal class ResourceMonitor
{
    [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern long GetGuiResources(System.IntPtr p, long op);

    /// <summary>
    /// Returns all allocated resources as a formatted string.
    /// </summary>
    /// <returns>A formatted string, which contains following resouce informations:
    /// Handles, GDI Handles, User Handles, Private Bytes, Virtual Bytes, Working Set and .NET GC Total.</returns>
    public static string GetResourceInfo()
    {
        Process p = Process.GetCurrentProcess();
        long handles = p.HandleCount;
        long memPrivate = p.PrivateMemorySize64;
        long memVirtual = p.VirtualMemorySize64;
        long memWorkingSet = p.WorkingSet64;
        long memotyNet = GC.GetTotalMemory(false);
        int hGDI = (int)GetGuiResources(p.Handle, 0);
        int hUser = (int)GetGuiResources(p.Handle, 1);

        return string.Format(" Handles:{0} User:{5} GDI:{6} \n Private(KB):{1} Virtual(KB):{2} Working Set(KB):{3} .Net(KB):{4}",
            handles, memPrivate >> 10, memVirtual >> 10, memWorkingSet >> 10, memotyNet >> 10, hGDI, hUser);
    }
}
