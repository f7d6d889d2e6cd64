/*
 * Reads a fixed number of sized record entries first, then reads a body for each entry that is
 * visible and has a positive Offset. Each body's type is chosen from the entry header's
 * Attributes. All entries come before any body in the stream, so the two loops cannot be merged.
 * Writing follows the same layout: all entries, then the bodies of visible entries that have one
 * attached.
 */
using System.IO;
using System.Collections;

internal partial class RecordCollection : SerializableBase
{
    [System.Runtime.CompilerServices.SpecialName]
    public ArrayList Records()
    {
        return adbm;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public byte[] Payload()
    {
        return adbn;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPayload(byte[] A_0)
    {
        adbn = A_0;
    }
     
    /// <summary>
    /// Only the second argument is kept, as the count of entries to read; the first is ignored.
    /// </summary>
    public RecordCollection(int A_0, int A_1)
    {
        adbm = new ArrayList();
        adbo = A_1;
    }
    /// <summary>
    /// With this constructor the count is never set, so reading starts straight with the body pass
    /// over an empty list.
    /// </summary>
    public RecordCollection()
    {
        adbm = new ArrayList();
    }

    protected override void SerializeBody(System.IO.BinaryReader A_0)
    {
        RecordEntry.Properties pVar = RecordEntry.Properties.pGuides;
        for (int i = 0; i < adbo; i++)
        {
            SizedRecord spr = new SizedRecord();
            spr.__n5feceb66ffc86f38d952786c(A_0);
            Records().Add(spr);
        }
        foreach (SizedRecord spr in Records())
        {
            // Entries that are hidden or have zero Offset get no body and consume no further
            // bytes.
            if (spr.Header().IsVisible() && spr.Offset() > 0)
            {
                pVar = spr.Header().Attributes();
                switch (pVar)
                {
                    case RecordEntry.Properties.pGuides:
                        spr.Header().ryc(new CellFactory());
                        break;
                    case RecordEntry.Properties.pSegmentInfo:
                        spr.Header().ryc(new RecordFactory());
                        break;
                    case RecordEntry.Properties.pVertices:
                        spr.Header().ryc(new VerticesRecord());
                        break;
                    case RecordEntry.Properties.pConnectionSites:
                        spr.Header().ryc(new ConnectionSitesRecord());
                        break;
                    default:
                        // Unrecognised attributes fall back to a FixedBytesField built with the
                        // entry's Offset as its size.
                        spr.Header().ryc(new FixedBytesField((int)spr.Offset()));
                        break;
                }
                // Each body is read as soon as it is attached, so bodies must appear in the stream
                // in the same order as their entries.
                spr.Header().Parent().__n5feceb66ffc86f38d952786c(A_0);
            }
        }
    }
    protected override void SerializeBody(System.IO.BinaryWriter A_0)
    {
        foreach (SizedRecord spr in Records())
        {
            spr.Write(A_0);
        }
        foreach (SizedRecord spr in Records())
        {
            if (spr.Header().IsVisible())
            {
                // This skips visible entries whose body was never attached, for example those read
                // with zero Offset.
                if (spr.Header().Parent() != null)
                {
                    spr.Header().Parent().Write(A_0);
                }
            }
        }
    }
}
