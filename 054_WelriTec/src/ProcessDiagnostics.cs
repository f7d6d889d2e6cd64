/*
 * Builds a one-line resource summary for the current process from Process counters, the managed
 * heap size and two Win32 GetGuiResources counts.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

internal class ProcessDiagnostics
{
    public static string GetResourceSummary()
    {
        Process proc = Process.GetCurrentProcess();
        long HandleCount = proc.HandleCount;
        long PeakMemorySize64 = proc.PrivateMemorySize64;
        long pagedmemsize = proc.VirtualMemorySize64;
        long workingset64 = proc.WorkingSet64;
        // Passing false measures without forcing a collection first, so the figure can include
        // objects that are no longer reachable.
        long heapsize = GC.GetTotalMemory(false);
        int guiCount = (int)GetGuiResources(proc.Handle, 0);
        int userCount = (int)GetGuiResources(proc.Handle, 1);
        // Each ">> 10" divides bytes by 1024, so 5,242,880 bytes is shown as 5120KB.
        return string.Format("GDI:{0},PrivateBytes:{1}KB,VirtualBytes:{2}KB,WorkingSet:{3}KB"
            + ",JSheap:{4}KB, userobject:{5},gdiobject:{6}",
            HandleCount, PeakMemorySize64 >> 10, pagedmemsize >> 10, workingset64 >> 10
            , heapsize >> 10, guiCount, userCount);
    }
    [DllImport("user32.dll", EntryPoint = "GetGuiResources", CharSet = CharSet.Auto)]
    public static extern long GetGuiResources(IntPtr p, long ptr);
}
