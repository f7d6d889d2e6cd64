/*
 * Part of StreamBuffer declaring a static StreamBuffer field and an in-memory stream field.
 */
using System.IO;

internal partial class StreamBuffer
{
private static StreamBuffer instance;
private System.IO.MemoryStream stream;
}
