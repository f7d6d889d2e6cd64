/*
 * Associates an ImageAttributesRecord key with a native IntPtr handle.
 */
using System;

internal struct PairRecord
{
    public ImageAttributesRecord key;
    public IntPtr handle;
}
