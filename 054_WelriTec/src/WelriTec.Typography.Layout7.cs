/*
 * Builds one formatted string describing the current process's resource use: handle count,
 * private, virtual and working-set memory, managed heap size, and GDI and USER object counts from
 * user32.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using WelriTec;

internal class ProcessSummary
{
	[DllImport("user32.dll", CharSet = CharSet.Auto)]
	public static extern long GetGuiResources(IntPtr processHandle, long flags);

	public static string GetProcessSummary()
	{
		Process currentProcess = Process.GetCurrentProcess();
		long handleCount = currentProcess.HandleCount;
		long privateMemorySize = currentProcess.PrivateMemorySize64;
		long virtualMemorySize = currentProcess.VirtualMemorySize64;
		long workingSet = currentProcess.WorkingSet64;
		// Passing false returns the current estimate without forcing a collection first.
		long totalMemory = GC.GetTotalMemory(false);
		int gdiObjects = (int)GetGuiResources(currentProcess.Handle, 0L);
		int userObjects = (int)GetGuiResources(currentProcess.Handle, 1L);
		// Each memory figure is shifted right by 10, turning bytes into whole kibibytes, so 5000
		// bytes becomes 4.
		return string.Format(BookmarkStart.b("", 11), handleCount, privateMemorySize >> 10, virtualMemorySize >> 10, workingSet >> 10, totalMemory >> 10, gdiObjects, userObjects);
	}
}
