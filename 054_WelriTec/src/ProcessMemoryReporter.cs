/*
 * Reports the current process's handle count, memory sizes and GDI and USER object counts as one
 * string, built from a format pattern returned by WelriTec.BookmarkStart.b.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal class ProcessMemoryReporter
{
    [DllImport("user32.dll", EntryPoint = "GetGuiResources", CharSet = CharSet.Auto)]
    public static extern long GetGuiResources([In] IntPtr processHandle, [In] long resourceFlags);

    public static string FormatMemoryReport()
    {
        System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess();
        long handleCount = process.HandleCount;
        long privateMemory = process.PrivateMemorySize64;
        long virtualMemory = process.VirtualMemorySize64;
        long workingSet = process.WorkingSet64;
        // Passing false reads the managed heap size without forcing a collection first.
        long managedMemory = GC.GetTotalMemory(false);
        int gdiObjects = (int)GetGuiResources(process.Handle, 0L);
        int userObjects = (int)GetGuiResources(process.Handle, 1L);
        // Each byte count is shifted right by 10, dividing by 1024 to give KiB, so 3,145,728 bytes
        // becomes 3072.
        string report = string.Format(WelriTec.BookmarkStart.b("", 19), handleCount, privateMemory >> 10, virtualMemory >> 10, workingSet >> 10, managedMemory >> 10, gdiObjects, userObjects);
        return report;
    }

    public ProcessMemoryReporter() { }
}
