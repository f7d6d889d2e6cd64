/*
 * Stream-backed reader that passes its stream straight to ContentReaderBase.
 */
using System.IO;

internal class StreamDocumentReader : ContentReaderBase
{
    internal StreamDocumentReader(Stream A_0)
        : base(A_0)
    {
    }
}
