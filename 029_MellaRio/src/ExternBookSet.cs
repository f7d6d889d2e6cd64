/*
 * Adds nothing to its base collection; the constructor only passes the handle and parent through.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class ExternBookSet : XlsExternBookCollection
{
    internal ExternBookSet(NativeHandle handle, object parent) : base(handle, parent)
    {
    }
}
