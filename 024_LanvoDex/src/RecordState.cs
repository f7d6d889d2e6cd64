/*
 * Reads and writes a record whose body is the afzy header followed by the afzx value. Deserialize
 * first checks the stream against the header from CreateDefaultHeader and throws on mismatch,
 * while Serialize writes only the body.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class RecordState : RecordBase {

    #region Methods

    /// <summary>
    /// afzy is created here so that Deserialize and Serialize always have an instance to call into.
    /// </summary>
    internal RecordState() {
        afzy = new RecordHeader2();
    }

    public static ChunkHeader CreateDefaultHeader() {
        ChunkHeader header = new ChunkHeader();
        header.vmf(0);
        header.vme(15);
        header.vmd((short)0);
        header.vmd(61453);
        header.vmc(4L);
        return header;
    }

    protected override void Deserialize(BinaryReader reader) {
        // A failed check throws before anything is read into afzy or afzx.
        if (!ChunkHeader.vmc(CreateDefaultHeader(), reader)) {
            throw new Exception(PdfNamedAction.b("", 1));
        }

        afzy.__n5feceb66ffc86f38d952786c(reader);
        afzx = BinaryHelper.hyg(reader);
    }

    protected override void Serialize(BinaryWriter writer) {
        // Write order must mirror Deserialize: afzy first, then afzx.
        afzy.__n06de973bb45531d52cdbd483(writer);
        BinaryHelper.hyf(writer, afzx);
    }

    #endregion
}
