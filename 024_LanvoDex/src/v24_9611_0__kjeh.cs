/*
 * Declares a callback that receives an IByteSource.
 */
using System.Runtime.CompilerServices;

internal delegate void ByteSourceHandler(IByteSource source);
