/*
 * Reads a stream to its end and returns all of its bytes as one array, appending each chunk until
 * Read returns zero.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace OldtimerPrinterService
{
    static class StreamUtility
    {
        public static byte[] ToByteArray(Stream stream)
        {
            var data = new List<byte>();
            var buffer = new byte[128];
            int read = 0;
            while ((read = stream.Read(buffer, 0, buffer.Length)) != 0)
            {
                Array.Resize(ref buffer, read);
                data.AddRange(buffer);
            }
            return data.ToArray();
        }
    }
}
