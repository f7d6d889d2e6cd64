/*
 * Declares fields for a static instance of the class and an in-memory byte stream.
 */
using System.IO;
using System.Security.Cryptography;

internal partial class ByteBuffer2
{
    private static ByteBuffer2 instance;
    private MemoryStream stream;
}
