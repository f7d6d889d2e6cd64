internal partial class LocaTable : FontTable
{
    public const string TableTag = "loca";
    public const string TableTagAlias = "loca";
    /// <summary>
    /// Glyph offsets always held in bytes, whatever the stored format; assigned only in
    /// ReadContent.
    /// </summary>
    private LocaTable.OffsetList offsets;

    public LocaTable(ActionCollection2 A_0) : base(A_0)
    {
    }

    public LocaTable(LinkedNode A_0, uint A_1, uint A_2, uint A_3) : base(A_0, A_1, A_2, A_3)
    {
    }

    /// <summary>
    /// Calls EnsureLoaded before returning the field, so callers should use this property rather
    /// than offsets directly.
    /// </summary>
    internal virtual LocaTable.OffsetList Offsets
    {
        get
        {
            this.EnsureLoaded();
            return this.offsets;
        }
    }

    internal override void ReadTable(BigEndianReader A_0)
    {
        base.ReadTable(A_0);
    }

    protected override void ReadContent(BigEndianReader A_0)
    {
        base.ReadContent(A_0);
        // In SourceOnly mode nothing is read and the list stays empty, created with capacity 1.
        if (this.SourceOnly)
        {
            this.offsets = new LocaTable.OffsetList(1);
            return;
        }
        A_0.Seek(this.Offset);
        // The table holds NumGlyphs + 1 entries, so the last entry marks the end of the final
        // glyph; with 3 glyphs, 4 values are read.
        int num = this.Source.Parent.NumGlyphs;
        int format = this.Source.Next.IndexToLocFormat();
        this.offsets = new LocaTable.OffsetList(num + 1);
        // Any non-zero format reads 32-bit byte offsets; format 0 reads 16-bit values that store
        // half the offset.
        if (format != 0)
        {
            int i = 0;
            while (i < num + 1)
            {
                this.offsets.Add(A_0.ReadUInt32());
                i++;
            }
        }
        else
        {
            int j = 0;
            while (j < num + 1)
            {
                // Doubled back to bytes: a stored 100 becomes offset 200.
                this.offsets.Add(A_0.ReadUInt16() * 2u);
                j++;
            }
        }
    }

    internal override void ReadRawTable(out byte[] A_0, out uint A_1, out uint A_2)
    {
        if (!this.SourceOnly)
        {
            base.ReadRawTable(out A_0, out A_1, out A_2);
        }
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        using (BigEndianWriter3 writer = new BigEndianWriter3(stream, true))
        {
            int num = 0;
            while (num < this.Offsets.Count)
            {
                // The format is looked up for each entry; format 0 writes the halved value (offset
                // 200 becomes 100), format 1 writes the full value, and any other format writes
                // nothing for that entry.
                switch (this.Source.Next.IndexToLocFormat())
                {
                    case 0:
                        writer.WriteInt16((short)(this.Offsets[num] / 2u));
                        break;
                    case 1:
                        writer.WriteInt32((int)this.Offsets[num]);
                        break;
                }
                num++;
            }
            this.WriteTable(writer, stream, out A_0, out A_1, out A_2);
        }
    }

    internal partial class OffsetList
    {
        private System.Collections.Generic.List<uint> items;

        public OffsetList(int A_0)
        {
            this.items = new System.Collections.Generic.List<uint>(A_0);
        }

        public int Count
        {
            get
            {
                return this.items.Count;
            }
        }

        public uint this[int A_0]
        {
            get
            {
                return this.items[A_0];
            }
            set
            {
                this.items[A_0] = value;
            }
        }

        public void Add(uint A_0)
        {
            this.items.Add(A_0);
        }

        public void AddInt(int A_0)
        {
            this.items.Add((uint)A_0);
        }
    }
}
