/*
 * Samples the current process's handle count, private, virtual and working-set memory, managed
 * heap size, and GDI and USER object counts, then passes them to a formatted string.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;

internal class ResourceMonitor
{
    [DllImport("user32.dll", EntryPoint = "GetGuiResources", CharSet = CharSet.Auto)]
    public static extern long GetGuiResources(IntPtr hProcess, long flags);  

    public static string GetMemoryReport()
    {
        Process process = Process.GetCurrentProcess();
        long handleCount = process.HandleCount;
        long privateMemory = process.PrivateMemorySize64;
        long virtualMemory = process.VirtualMemorySize64;
        long workingSet = process.WorkingSet64;
        // Passing false reads the heap size without forcing a collection first.
        long managedMemory = GC.GetTotalMemory(false);
        int gdiObjects = (int)GetGuiResources(process.Handle, 0);
        int userObjects = (int)GetGuiResources(process.Handle, 1);
        // Byte sizes are shifted right by 10, which divides them by 1024; for example, 2,097,152
        // bytes becomes 2048.
        return string.Format("", 
            handleCount, 
            privateMemory >> 10,
            virtualMemory >> 10,  
            workingSet >> 10, 
            managedMemory >> 10,
            gdiObjects,
            userObjects);  
    }
}
