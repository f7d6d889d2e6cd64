// Interface held by no folder: a record data store that lives on an unmanaged heap (RawRecordBase.Clone asks a store
// for its heap). The library's DataProvider keeps its bytes in a managed array, so no store implements it.
using System;

internal interface HeapOwner
{
    IntPtr acte();
}
