/*
 * Resolves a ReferenceInfo to a Stream through its single method.
 */
using System.IO;

namespace WelriTec
{
    internal interface DocumentContext6
    {
        Stream OpenStream(ReferenceInfo A_0);
    }
}
