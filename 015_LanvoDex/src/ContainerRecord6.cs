/*
 * Reads and writes a container made of a one-byte length followed by Sprm2 entries that fill
 * exactly that many bytes. Size holds the byte count, not the entry count. After editing Children,
 * call UpdateSize before writing so the stored length matches the content.
 */
using System;
using System.Collections;
using System.IO;

internal partial class ContainerRecord6 : SerializableBase
{
    internal short Size
    {
        get
        {
            return this.zwo;
        }
        set
        {
            this.zwo = value;
        }
    }

    internal ArrayList Children
    {
        get
        {
            return this.zwp;
        }
    }

    internal ContainerRecord6()
    {
        this.zwp = new ArrayList();
    }

    protected override void SerializeBody(BinaryReader A_0)
    {
        this.Size = BinaryHelper.ReadByteAsShort(A_0);
        // Entries are read until the stream reaches this end position; with Size 6 and two 3-byte
        // entries, two children are added.
        long k = A_0.BaseStream.Position + this.Size;

        while (A_0.BaseStream.Position < k)
        {
            Sprm2 j = new Sprm2();
            j.__n5feceb66ffc86f38d952786c(A_0);
            this.Children.Add(j);
        }
    }

    protected override void SerializeBody(BinaryWriter A_0)
    {
        // Size is written exactly as stored, so a length that is out of date corrupts the record
        // boundary.
        BinaryHelper.WriteByteFromShort(A_0, this.Size);
        foreach (Sprm2 l in this.Children)
            l.Write(A_0);
    }

    public override bool Equals12(object A_0)
    {
        ContainerRecord6 i = A_0 as ContainerRecord6;

        if (!this.Size.Equals(i.Size))
            return false;
        // Equality also depends on order: children are compared pairwise by index.
        if (this.Children.Count != i.Children.Count)
            return false;
        int k = 0;

        while (k < this.Children.Count)
        {
            if (!((Sprm2)this.Children[k]).Equals((Sprm2)i.Children[k]))
                return false;
            k++;
        }

        return true;
    }

    internal void UpdateSize()
    {
        this.Size = (short)0;

        foreach (Sprm2 g in this.Children)
            this.Size = (short)(this.Size + g.GetSize());
    }
}
