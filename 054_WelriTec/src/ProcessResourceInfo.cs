/*
 * Takes a snapshot of the current process's resource use (handle count, private, virtual and
 * working-set memory, managed heap size, GDI and USER object counts) and formats it into one
 * summary string.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.ComponentModel.Design;
using System.Xml.Serialization;
using System.Resources;
using System.Timers;
using System.Security.Cryptography;
using LanvoDex;
using Spire.License;

    internal class ProcessResourceInfo
    {
        /// <summary>
        /// Win32 call that returns how many GUI objects of the kind chosen by flags the given
        /// process holds.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetGuiResources", CharSet = CharSet.Auto)]
        public static extern long GetGuiResources(IntPtr processHandle, long flags);
        public static string GetSummary()
        {
            int key = 15;
            Process process;
            long handleCount;
            long privateMemory;
            long virtualMemory;
            long workingSet;
            process = Process.GetCurrentProcess();
            handleCount = process.HandleCount;
            privateMemory = process.PrivateMemorySize64;
            virtualMemory = process.VirtualMemorySize64;
            workingSet = process.WorkingSet64;
            // Passing false reads the managed heap size without first forcing a garbage
            // collection.
            long managedMemory = System.GC.GetTotalMemory(false);
            int gdiObjects;
            int userObjects;
            // Flag 0 asks for the GDI object count, and flag 1 on the next line asks for the USER
            // object count.
            gdiObjects = (int)GetGuiResources(process.Handle, 0L);
            userObjects = (int)GetGuiResources(process.Handle, 1L);
            // Shifting right by 10 divides by 1024, turning byte counts into whole kilobytes
            // rounded down, e.g. 5,000 bytes gives 4.
            return string.Format(WelriTec.BookmarkStart.b("", key), handleCount, privateMemory >> 10, virtualMemory >> 10, workingSet >> 10, managedMemory >> 10, gdiObjects, userObjects);
        }
    }
