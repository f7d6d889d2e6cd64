/*
 * Reads and writes a fixed sequence of six spr5716 parts after the marker value 24, overriding
 * ClipBase's Read and Write. Read checks that BinaryHelper.hmd on the reader returns 24, then
 * reads Header, Body, Trailer, Index, Extra and Footer in that order. Write emits (short)24
 * followed by the same six parts in the same order. The constructor creates all six, since neither
 * method checks for null.
 */
using System;
using System.IO;

class RecordGroup : ClipBase
{
    private spr5716 header;
    private spr5716 body;
    private spr5716 trailer;
    private spr5716 index;
    private spr5716 extra;
    private spr5716 footer;

    internal spr5716 Header() { return header; }
    internal void Header(spr5716 value) { this.header = value; }
    internal spr5716 Body() { return body; }
    internal void Body(spr5716 value) { this.body = value; }
    internal spr5716 Trailer() { return trailer; }
    internal void Trailer(spr5716 value) { this.trailer = value; }
    internal spr5716 Index() { return index; }
    internal void Index(spr5716 value) { this.index = value; }
    internal spr5716 Extra() { return extra; }
    internal void Extra(spr5716 value) { this.extra = value; }
    internal spr5716 Footer() { return footer; }
    internal void Footer(spr5716 value) { this.footer = value; }

    protected override void Read(BinaryReader reader)
    {
        // Any value other than 24 throws before any part is read, leaving all six parts unchanged.
        if (BinaryHelper.hmd(reader) != 24)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }

        // The parts are read back to back with no check between them, so this order must stay
        // identical to Write's.
        Header().__n5feceb66ffc86f38d952786c(reader);
        Body().__n5feceb66ffc86f38d952786c(reader);
        Trailer().__n5feceb66ffc86f38d952786c(reader);
        Index().__n5feceb66ffc86f38d952786c(reader);
        Extra().__n5feceb66ffc86f38d952786c(reader);
        Footer().__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void Write(BinaryWriter writer)
    {
        BinaryHelper.hmd(writer, (short)24);
        Header().__n353767b239099863e13ca954(writer);
        Body().__n353767b239099863e13ca954(writer);
        Trailer().__n353767b239099863e13ca954(writer);
        Index().__n353767b239099863e13ca954(writer);
        Extra().__n353767b239099863e13ca954(writer);
        Footer().__n353767b239099863e13ca954(writer);
    }

    public RecordGroup()
    {
        header = new spr5716();
        body = new spr5716();
        trailer = new spr5716();
        index = new spr5716();
        extra = new spr5716();
        footer = new spr5716();
    }
}
