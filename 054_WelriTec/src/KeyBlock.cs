/*
 * Reads and writes a fixed-layout key record: a 32-bit header size that must be 16, the 16-byte
 * header, a 16-byte salt, a 32-bit integer, and a payload of 32 bytes when the reading flag is set
 * or 20 bytes otherwise.
 */
using System;
using System.IO;
using WelriTec;

internal class KeyBlock
{
    internal int HeaderSize = 0;

    internal byte[] Header;

    internal byte[] Salt;

    internal int Checksum;

    internal byte[] Payload = null;

    internal KeyBlock()
    {
    }

    internal KeyBlock(BinaryReader A_0, bool A_1)
    {
        HeaderSize = A_0.ReadInt32();
        if (HeaderSize != 16)
        {
            throw new InvalidOperationException(BookmarkStart.b("", 7));
        }
        Header = A_0.ReadBytes(HeaderSize);
        Salt = A_0.ReadBytes(16);
        Checksum = A_0.ReadInt32();
        Payload = A_0.ReadBytes(A_1 ? 32 : 20);
    }

    internal void Write(BinaryWriter A_0)
    {
        A_0.Write(16);
        A_0.Write(Header);
        A_0.Write(Salt);
        A_0.Write(20);
        A_0.Write(Payload);
    }
}
