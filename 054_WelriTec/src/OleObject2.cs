/*
 * Loads an embedded OLE object by filling a memory stream from the reader's base stream, opening
 * it as OLE2 storage and looping over the children of the root element. Each child's name,
 * compared with encoded strings, sends it to ReadItems, ReadData or the ArchiveInfo header. A null
 * or unrecognised name throws InvalidOperationException. ReadData fills objectData and
 * presentationData from base64 element text. The accessors return whatever was read, so each can
 * be null if its element never appeared.
 */
using System;
using System.IO;

internal partial class OleObject2 : EmbeddedObjectBase
{
    private byte[] objectData;
    private byte[] presentationData;
    private readonly ArchiveInfo header;

    internal OleObject2(BinaryReader reader)
    {
        MemoryStream memoryStream = new MemoryStream();
        Utilities2.CopyStream(reader.BaseStream, memoryStream);
        OLE2Storage oLE2Storage = new OLE2Storage(memoryStream);
        // The root name is read once, and the loop runs for as long as MoveToChildOf with that
        // name succeeds.
        string text = oLE2Storage.GetElementName();
        while (oLE2Storage.MoveToChildOf(text))
        {
            string name = oLE2Storage.GetElementName();
            if (name == null)
            {
                throw new InvalidOperationException(WelriTec.BookmarkStart.b("\u0001Glfvbbhn{3qwxhs~hs$ljVx{~o|u}Bmk\u007ft", 8));
            }
            if (name == WelriTec.BookmarkStart.b("O|v\u0011Xxw}kNx}w|k7|Ud|~?Yx{~", 8))
            {
                this.ReadItems(oLE2Storage);
            }
            else if (name == WelriTec.BookmarkStart.b("\u0001Glfvbbhn{3kax", 8))
            {
                this.ReadData(oLE2Storage);
            }
            else if (name != WelriTec.BookmarkStart.b("O|v\u0011Xxw}kNx}w|k7|Ud|~?Yx{~", 8)
                && name != WelriTec.BookmarkStart.b("O|v\u0011Xxw}kNx}w|k7|Ud|~?Yx{~", 8))
            {
                if (name != WelriTec.BookmarkStart.b("\u0001Glfvbbhn{3kax", 8))
                {
                    throw new InvalidOperationException(WelriTec.BookmarkStart.b("\u0001Glfvbbhn{3qwxhs~hs$ljVx{~o|u}Bmk\u007ft", 8));
                }
                this.header = new ArchiveInfo(oLE2Storage);
            }
        }
    }

    private void ReadItems(OLE2Storage reader)
    {
        int key = 11;
        // Every following element must be accepted by TryReadItem; the first one it rejects stops
        // loading with an exception.
        while (reader.MoveToNextElement())
        {
            if (!this.TryReadItem(reader))
            {
                throw new InvalidOperationException(WelriTec.BookmarkStart.b("Ggd?Oe~z<Cu~~|k}ji", key));
            }
        }
    }

    private void ReadData(OLE2Storage reader)
    {
        int key = 13;
        // Each element must match one of the two known names. A repeated element overwrites the
        // earlier value, and bad base64 makes Convert throw FormatException.
        while (reader.MoveToNextElement())
        {
            string name = reader.GetElementName();
            if (name == null)
            {
                throw new InvalidOperationException(WelriTec.BookmarkStart.b("e=Ggd?Oe~z<Cu~~|k}ji", key));
            }
            if (name == WelriTec.BookmarkStart.b("O|v\u0011Gls", key))
            {
                this.objectData = Convert.FromBase64String(reader.ReadElementString());
            }
            else if (name == WelriTec.BookmarkStart.b("Z|u>[xt}|k<^oo0", key))
            {
                this.presentationData = Convert.FromBase64String(reader.ReadElementString());
            }
            else
            {
                throw new InvalidOperationException(WelriTec.BookmarkStart.b("e=Ggd?Oe~z<Cu~~|k}ji", key));
            }
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal byte[] ObjectData()
    {
        // Returns the stored array itself, so a caller that changes it also changes this object's
        // data.
        return this.objectData;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal byte[] PresentationData()
    {
        return this.presentationData;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ArchiveInfo Header()
    {
        return this.header;
    }
}
