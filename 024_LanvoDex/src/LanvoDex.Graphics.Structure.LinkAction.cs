internal partial class LinkAction : ActionBase3 {
    /// <summary>
    /// Reads everything by seeking A_0 to offsets held in A_3; a zero offset is rejected with
    /// InvalidOperationException. The three arrays are parallel, with one slot per entry of the
    /// table read at ajkb.
    /// </summary>
    public LinkAction(ByteReader A_0, Tokenizer A_1, PackedByteTable A_2, OperatorDictionary A_3, PackedByteTable A_4, PackedByteTable A_5, PackedByteTable A_6, Scope A_7) : base(A_1, A_2, A_3, A_4, A_5, A_6, A_7) {
        if (A_3.ajkl() == 0)
        {
            throw new System.InvalidOperationException("");
        }
        if (A_3.ajkb() == 0) {
            throw new System.InvalidOperationException("");
        }
        A_0.afet(A_3.ajkl());
        this.adtl = TrailerReader.xda(A_0, A_6.Count());
        A_0.afet(A_3.ajkb());
        PackedByteTable spr2 = A_0.afeu();
        this.adtk = new OperatorDictionary[spr2.Count()];
        this.adtn = new OperatorDictionary[spr2.Count()];
        this.adtm = new PackedByteTable[spr2.Count()];
        for (int i = 0; i < spr2.Count(); i++) {
            OperatorDictionary spr3 = CharStringCodec.Decode(spr2.GetBytes(i));
            this.adtk[i] = spr3;
            if (spr3.ajkf() == 0) {
                throw new System.InvalidOperationException("");
            }
            A_0.afet(spr3.ajkf());
            // Reads ajkh bytes starting at the entry's ajkf offset.
            OperatorDictionary spr4 = CharStringCodec.Decode(A_0.afer(spr3.ajkh()));
            this.adtn[i] = spr4;
            if (spr4.ajkj() != 0) {
                // This offset is relative to the entry's start; for example, ajkf 1000 with ajkj
                // 40 reads the table at 1040. A zero ajkj leaves a null table.
                A_0.afet(spr3.ajkf() + spr4.ajkj());
                this.adtm[i] = A_0.afeu();
            }
            else {
                this.adtm[i] = null;
            }
        }
    }
    /// <summary>
    /// The order is required: WriteOffsets emits the ajkg values that ComputeOffsets assigns, so
    /// writing before computing would emit stale offsets.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(BigEndianWriter A_0) {
        this.PrepareDictionaries();
        this.ComputeOffsets();
        this.WriteTables(A_0);
    }
    private void PrepareDictionaries() {
        this.reader.ajkk();
        this.reader.ajkn();
        if (this.context == null) {
            // ajkm runs on the reader only when there is no context.
            this.reader.ajkm();
        }
        for (int i = 0; i < this.adtk.Length; i++) {
            this.adtk[i].ajkm();
            this.adtk[i].ajkk();
            if (this.adtm[i] == null) {
                // ajko runs only for entries that have no table.
                this.adtn[i].ajko();
            }
        }
    }
    private void ComputeOffsets() {
        int a = this.reader.ajkd();
        int b = PackedByteTable.ComputeSize(1, a);
        // Adds the sizes of the pieces WriteTables emits before the context, in the same order, to
        // get where the context starts.
        int num4 = this.parent.afew() + this.content.Size() + b + this.rxz.Size() + this.name.Size();
        int num5 = 0;
        if (this.context != null) {
            this.reader.ajkd(num4);
            num5 = this.context.mdt();
        }
        this.reader.ajkc(num4 + num5);
        // The trailer and argument sizes are added to the reader's existing ajkl and ajke values.
        this.reader.ajjz(this.reader.ajkl() + this.adtl.xda());
        this.reader.ajke(this.reader.ajke() + this.arguments.Size());
        int num6 = 0;
        int num7 = 0;
        while (num7 < this.adtk.Length) {
            num6 += this.adtk[num7].ajkd();
            num7++;
        }
        int num8 = PackedByteTable.ComputeSize(this.adtk.Length, num6);
        // Entries are laid out one after another after the entry table. Example: ajkb 500 and num8
        // 20 place entry 0 at 520; with a size of 30 and a 10-byte table, that table sits at 550
        // and entry 1 at 560.
        int num9 = this.reader.ajkb() + num8;
        for (int i = 0; i < this.adtk.Length; i++) {
            this.adtk[i].ajkg(num9);
            int num11 = this.adtn[i].ajkd();
            this.adtk[i].ajka(num11);
            int num12 = 0;
            if (this.adtm[i] != null) {
                // The table offset is set to the entry's own size, so the table directly follows
                // the entry.
                this.adtn[i].ajkk(num11);
                num12 = this.adtm[i].Size();
            }
            num9 += num11 + num12;
        }
    }
    private void WriteTables(BigEndianWriter A_0) {
        // Write order must match the layout ComputeOffsets assumed, or the stored offsets point to
        // the wrong bytes.
        ByteWriter engine = new ByteWriter(A_0);
        this.parent.afew(engine);
        this.content.WriteTo(engine);
        this.AppendEntry(engine);
        this.rxz.WriteTo(engine);
        this.name.WriteTo(engine);
        if (this.context != null) {
            this.context.mdt(engine);
        }
        this.adtl.xda(engine);
        this.arguments.WriteTo(engine);
        this.WriteOffsets(engine);
        for (int j = 0; j < this.adtn.Length; j++) {
            this.adtn[j].ajki(A_0);
            if (this.adtm[j] != null) {
                this.adtm[j].WriteTo(engine);
            }
        }
    }
    private void WriteOffsets(ByteWriter A_0) {
        // Collects each entry's ajkg value, assigned in ComputeOffsets, into one table.
        System.Collections.ArrayList sequenceNumbers = new System.Collections.ArrayList();
        for (int i = 0; i < this.adtk.Length; i++) {
            sequenceNumbers.Add(this.adtk[i].ajkg());
        }
        PackedByteTable spr2 = new PackedByteTable(sequenceNumbers);
        spr2.WriteTo(A_0);
    }
}
