/*
 * Declares fields for a shared static instance and an in-memory stream.
 */
using System.IO;

internal partial class InstanceProvider
{
    private static InstanceProvider instance;
    private MemoryStream payloadStream;
}
