/*
 * Reads a fixed number of ContentNode entries, then makes a second pass to read extra data for
 * each locked node of positive size. The section type read for a node is chosen by the node's
 * property kind. Write keeps the same layout: all nodes first, then the owner section of each
 * locked node that has one. Only the two-argument constructor sets count.
 */
using System;

using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Collections;
using System.IO;

using LanvoDex.Graphics;
using LanvoDex.Exceptions;
using LanvoDex.General;
using LanvoDex.General.Paths;
using LanvoDex.Annotations;
internal partial class ObjectListRecord : RecordBase
{
    public System.Collections.ArrayList Items
    {
        get { return items; }
    }

    public byte[] Data
    {
        get { return data; }
        set { data = value; }
    }

    public ObjectListRecord(int type, int count)
    {
        items = new System.Collections.ArrayList();
        this.count = count;
    }

    public ObjectListRecord()
    {
        items = new System.Collections.ArrayList();
    }

    protected override void Read(System.IO.BinaryReader reader)
    {
        long position = reader.BaseStream.Position;
        for (int i = 0; i < count; i++)
        {
            ContentNode path1 = new ContentNode();
            path1.Deserialize(reader);
            this.Items.Add(path1);
        }

        // The second pass depends on every node header coming before any payload in the stream, so
        // payloads are read in node order.
        foreach (ContentNode path in this.Items)
        {
            // Unlocked nodes, and nodes with a size of zero or less, have no payload in the stream
            // and keep their existing Owner.
            if (!path.Flags.IsLocked || path.Size <= 0L)
            {
                continue;
            }

            FlagsRecord.Properties pType = path.Flags.Properties;

            if (pType == FlagsRecord.Properties.pConnectionSites)
            {
                path.Flags.Owner = new ConnectionSitesSection();
                path.Flags.Owner.Deserialize(reader);
                continue;
            }

            if (pType == FlagsRecord.Properties.pGuides)
            {
                path.Flags.Owner = new RecordFactory();
                path.Flags.Owner.Deserialize(reader);
                continue;
            }

            if (pType == FlagsRecord.Properties.pSegmentInfo)
            {
                path.Flags.Owner = new SegmentInfoSection();
                path.Flags.Owner.Deserialize(reader);
                continue;
            }

            if (pType == FlagsRecord.Properties.pVertices)
            {
                path.Flags.Owner = new DefaultFactory();
                path.Flags.Owner.Deserialize(reader);
                continue;
            }

            // Any other property kind falls back to a CountSection sized by the node, so a node of
            // size 12 gets CountSection(12).
            path.Flags.Owner = new CountSection((int)path.Size);
            path.Flags.Owner.Deserialize(reader);
        }

    }

    protected override void Write(System.IO.BinaryWriter writer)
    {
        foreach (ContentNode path in this.Items)
        {
            path.Serialize(writer);
        }

        foreach (ContentNode path in this.Items)
        {
            // Only IsLocked is checked here, not Size, and null owners are skipped. A locked node
            // with size 0 therefore writes nothing extra unless an Owner was assigned.
            if (path.Flags.IsLocked)
            {
                if (path.Flags.Owner != null)
                {
                    path.Flags.Owner.Serialize(writer);
                }
            }
        }

    }

}
