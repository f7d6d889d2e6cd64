/*
 * Gathers the current process's handle count, its private, virtual and working-set sizes, the
 * managed heap size, and its GDI and USER object counts, then passes them to string.Format. The
 * sizes are shifted right by 10 to give kilobytes.
 */
using System;
using System.Runtime.InteropServices;
using WelriTec;

internal class ProcessMemoryReporter
{
    #region static
    /// <summary>
    /// User GUI Resources Function Declarations 
    /// </summary> 
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    public static extern long GetGuiResources(IntPtr hProcess, long uiFlags);

    public static string FormatMemoryUsage()
    {
        System.Diagnostics.Process p = System.Diagnostics.Process.GetCurrentProcess();
        long HCount = p.HandleCount;
        long PMS64 = p.PrivateMemorySize64;
        long VMS64 = p.VirtualMemorySize64;
        long WS64 = p.WorkingSet64;
        // Passing false reads the heap size without forcing a collection first.
        long mem = GC.GetTotalMemory(false);
        // Flag 0 asks Windows for the GDI object count, and flag 1 asks for the USER object count.
        int GuiGDI = (int)GetGuiResources(p.Handle, 0);
        int GuiUser = (int)GetGuiResources(p.Handle, 1);

        return string.Format("", HCount, PMS64 >> 10, VMS64 >> 10, WS64 >> 10, mem >> 10, GuiGDI, GuiUser);
    }
    #endregion

}
