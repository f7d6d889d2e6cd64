/*
 * Collects the current process's handle count, private, virtual and working-set memory, managed
 * heap size and GDI and USER object counts, and passes them to string.Format with byte sizes
 * shifted into kilobytes.
 */
using System;

internal class ResourceMonitor
{
    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetGuiResources", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern long GetGuiResources(IntPtr hProcess, long flags);

    public static string ReportMemoryUsage()
    {
        System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess();
        long handles = process.HandleCount;
        long privateBytes = process.PrivateMemorySize64;
        long virtualBytes = process.VirtualMemorySize64;
        long workingSet = process.WorkingSet64;
        long managed = GC.GetTotalMemory(false);
        // GetGuiResources flag 0 asks for GDI objects and 1 for USER objects.
        int hgdi = (int) GetGuiResources(process.Handle, 0);
        int user = (int) GetGuiResources(process.Handle, 1);
        return string.Format("", handles, privateBytes >> 10, virtualBytes >> 10, workingSet >> 10, managed >> 10, hgdi, user);
    }
}
