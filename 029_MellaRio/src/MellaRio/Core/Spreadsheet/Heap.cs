// Written from its callers (XlsWorkbook.HeapHandle, XlsWorkbook.DisposeAll on close): the workbook's heap for the
// cell rows' byte stores. Those stores are managed (UnitConverter.CreateDataProvider, among the written files: the handle is
// not needed), so the heap is a handle of its own per workbook, a GCHandle over an owner object, freed on destroy;
// the arguments (flags, initial and maximum size as the Win32 HeapCreate takes them) size nothing here.
using System;
using System.Runtime.InteropServices;

namespace MellaRio.Core.Spreadsheet
{
    internal static class Heap
    {
        internal static IntPtr HeapCreate(int options, int initialSize, int maximumSize)
        {
            return GCHandle.ToIntPtr(GCHandle.Alloc(new object()));
        }

        internal static bool HeapDestroy(IntPtr heap)
        {
            if (heap == IntPtr.Zero)
                return false;
            GCHandle.FromIntPtr(heap).Free();
            return true;
        }
    }
}
