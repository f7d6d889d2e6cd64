/*
 * Holds an optional page record whose presence flag decides whether it is read from or written to
 * a binary stream.
 */
using System.IO;
internal partial class PageCacheRecord : RecordBase
{
    internal bool HasPage
    {
        get
        {
            return qwt;
        }
        set
        {
            qwt = value;
        }
    }

    internal FlaggedRecord3 Page
    {
        get
        {
            return qwu;
        }
        set
        {
            // Assigning null clears the flag, so serialization skips the page.
            qwt = value != null;
            qwu = value;
        }
    }

    protected override void Deserialize(BinaryReader reader)
    {
        // When the flag is unset, nothing is consumed from the stream.
        if (qwt == true)
        {
            Page = new FlaggedRecord3();
            Page.Read(reader);
        }
    }

    protected override void Serialize(BinaryWriter writer)
    {
        if (qwt == true)
        {
            Page.Write(writer);
        }
    }
}
