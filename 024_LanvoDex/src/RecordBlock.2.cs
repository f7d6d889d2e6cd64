/*
 * Holds a RecordHeader4 and a list of ColorEntry items, read and written as one block of four
 * entries. Deserialize checks the input with RecordHeader3.wfk against the header from
 * CreateDefault, then reads the header and four entries. Serialize rebuilds the header from
 * CreateDefault before writing it and the first four items.
 */
using System;
using System.Collections;
using System.IO;
using System.Security;
using Microsoft.Win32;

internal class RecordBlock : RecordBase {
    private RecordHeader4 header;
    private ArrayList items;

    [System.Runtime.CompilerServices.SpecialName]
    public RecordHeader4 Header() {
        return this.header;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetHeader(RecordHeader4 A_0) {
        this.header = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ArrayList Items() {
        return this.items;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetItems(ArrayList A_0) {
        this.items = A_0;
    }
    public static RecordHeader3 CreateDefault() {
        RecordHeader3 record 
= new RecordHeader3();
        record.wfm((short) 0);
        record.wfl(0x4);
        record.wfm(0xf11e);
        record.wfm(0x10L);
        return record;
    }

    /// <summary>
    /// Entries are appended to Items, so deserializing into a block whose list is not empty leaves
    /// more than four entries.
    /// </summary>
    protected override void Deserialize(BinaryReader A_0) {
        if (!RecordHeader3.wfk(CreateDefault(), A_0))
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
        this.Header().__n5feceb66ffc86f38d952786c(A_0);
        int i = 0;
        while ((i < 0x4))
        {
            ColorEntry entry 
= new ColorEntry();
            entry.__n5feceb66ffc86f38d952786c(A_0);
            this.Items().Add(entry);
            i++;
        }
    }

    protected override void Serialize(BinaryWriter A_0) {
        // The header is replaced on every write, so a header set through SetHeader is not the one
        // written.
        this.SetHeader(CreateDefault().wfm());
        this.Header().__n06de973bb45531d52cdbd483(A_0);
        int i = 0;
        // Items must hold at least four entries and each must be a ColorEntry, or the ArrayList
        // indexer or the cast throws.
        while ((i < 0x4))
        {
            ((ColorEntry) this.Items()[i]).__n06de973bb45531d52cdbd483(A_0);
            i++;
        }
    }

    /// <summary>
    /// Both fields start non-null, so Deserialize can fill them straight away.
    /// </summary>
    public RecordBlock() {
        this.header = new RecordHeader4();
        this.items = new ArrayList();
    }
}
