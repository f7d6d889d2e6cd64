/*
 * Holds a table of 6-byte entries, each a 2-byte id and a 4-byte value, and exposes seven known
 * ids as fields where uint.MaxValue means unset. ReadBody keeps the raw body bytes and also parses
 * the known ids into fields. WriteBody has two paths: with raw bytes it patches set fields into
 * them in place and writes them back, keeping unknown entries and their order; without them it
 * writes only the set fields. Reset drops the raw bytes, which forces the second path.
 */
using System;
using System.IO;
using WelriTec.Core.Escher;


internal class ShapeProperties : EscherRecord {
    private uint pictureId;

    private uint pictureName;

    private uint pictureFlags;

    private uint picturePrint;

    private uint protection;

    private uint layout;

    private uint visibilityFlags;

    private byte[] rawData;

    public uint PictureId() {
        return pictureId;
    }

    public void PictureId(uint value) {
        pictureId = value;
    }

    public uint PictureName() {
        return pictureName;
    }

    public void PictureName(uint value) {
        pictureName = value;
    }

    public uint PictureFlags() {
        return pictureFlags;
    }

    public void PictureFlags(uint value) {
        pictureFlags = value;
    }

    public uint PicturePrint() {
        return picturePrint;
    }

    public void PicturePrint(uint value) {
        picturePrint = value;
    }

    public uint VisibilityFlags() {
        return visibilityFlags;
    }

    public void VisibilityFlags(uint value) {
        visibilityFlags = value;
    }

    public byte[] RawData() {
        return rawData;
    }

    public void RawData(byte[] value) {
        rawData = value;
    }

    public uint Protection() {
        return this.protection;
    }

    public void Protection(uint value) {
        this.protection = value;
    }

    public uint Layout() {
        return layout;
    }

    public void Layout(uint value) {
        layout = value;
    }

    /// <summary>
    /// Only the exact value 2147483648 counts as hidden; unset and any other value read as visible.
    /// </summary>
    internal bool IsVisible() {
        if (visibilityFlags == 2147483648u) {
            return false;
        }

        return true;
    }

    internal void IsVisible(bool value) {
        if (!value) {
            visibilityFlags = 2147483648u;
            return;
        }

        // Setting visible clears a hidden value to zero so it is written out; otherwise the field
        // goes back to unset, so WriteProperty leaves it out and UpdateRawData keeps the stored value.
        visibilityFlags = visibilityFlags == 2147483648u ? 0u : uint.MaxValue;
    }

    /// <summary>
    /// Every field starts at uint.MaxValue, the unset marker that WriteProperty skips and
    /// UpdateRawData does not apply.
    /// </summary>
    internal ShapeProperties()
        : base(MSOFBT.msofbtShapePosition, 3) {
        pictureId = uint.MaxValue;
        pictureName = uint.MaxValue;
        pictureFlags = uint.MaxValue;
        picturePrint = uint.MaxValue;
        this.protection = uint.MaxValue;
        layout = uint.MaxValue;
        visibilityFlags = uint.MaxValue;
    }

    protected override void ReadBody(Stream stream) {
        int length = x().g();
        // Rejects a negative length or one longer than what is left in the stream, before any
        // buffer is allocated.
        if (length < 0 || length > stream.Length - stream.Position) {
            throw new InvalidDataException("Shape property record length exceeds the available data.");
        }

        rawData = new byte[length];
        int position = (int)stream.Position;
        stream.Read(rawData, 0, rawData.Length);
        // The position goes back to where the copy began, so the same bytes are parsed again into
        // fields below.
        stream.Position = position;
        length = x().g();

        // Entries are 6 bytes and ids not listed are ignored. Example: length 20 gives three
        // entries and leaves 2 bytes, skipped after the loop so the stream ends at the end of the
        // body.
        while (length >= 6) {
            ushort id = BinaryHelper.f(stream);
            uint value = BinaryHelper.d(stream);
            length -= 6;
            switch (id) {
            case 447:
                this.protection = value;
                break;
            case 911:
                pictureId = value;
                break;
            case 912:
                pictureName = value;
                break;
            case 913:
                pictureFlags = value;
                break;
            case 914:
                picturePrint = value;
                break;
            case 959:
                visibilityFlags = value;
                break;
            case 1343:
                layout = value;
                break;
            }
        }

        if (length > 0) {
            stream.Position += length;
        }
    }

    protected override void WriteBody(Stream stream) {
        // Reusing the stored bytes lets entries this class does not know survive a read and write.
        if (rawData != null) {
            UpdateRawData();
            stream.Write(rawData, 0, rawData.Length);
            x().c(3);
            return;
        }

        // x().b(0) runs first; each entry written then passes header.d() + 1 to header.b, so unset
        // fields, which write nothing, leave the header alone. The order of these calls sets the
        // order of the entries.
        x().b(0);
        this.WriteProperty(stream, 447, this.protection);
        this.WriteProperty(stream, 911, pictureId);
        this.WriteProperty(stream, 912, pictureName);
        this.WriteProperty(stream, 913, pictureFlags);
        this.WriteProperty(stream, 914, picturePrint);
        this.WriteProperty(stream, 959, visibilityFlags);
        this.WriteProperty(stream, 1343, layout);
    }

    private void UpdateRawData() {
        int readOffset = 0;
        int writeOffset = 0;
        // Only entries already in rawData are visited, so a set field whose id is absent is not
        // added; a tail shorter than 6 bytes is left as it is.
        int remaining = rawData.Length;
        // Reading and writing move together over the same buffer, so each entry overwrites only
        // itself.
        while (remaining >= 6) {
            ushort id = BitConverter.ToUInt16(rawData, readOffset);
            readOffset += 2;
            uint value = BitConverter.ToUInt32(rawData, readOffset);
            readOffset += 4;
            remaining -= 6;
            switch (id) {
            case 447:
                // A set field replaces the stored value and an unset one keeps it, the same rule
                // as every case below. Example: protection 5 turns an entry (447, 9) into (447,
                // 5).
                if (this.protection != uint.MaxValue) {
                    value = this.protection;
                }

                break;
            case 1343:
                if (layout != uint.MaxValue) {
                    value = layout;
                }

                break;
            case 911:
                if (pictureId != uint.MaxValue) {
                    value = pictureId;
                }

                break;
            case 912:
                if (pictureName != uint.MaxValue) {
                    value = pictureName;
                }

                break;
            case 913:
                if (pictureFlags != uint.MaxValue) {
                    value = pictureFlags;
                }

                break;
            case 914:
                if (picturePrint != uint.MaxValue) {
                    value = picturePrint;
                }

                break;
            case 959:
                if (visibilityFlags != uint.MaxValue) {
                    value = visibilityFlags;
                }

                break;
            }

            BinaryHelper.a(rawData, id, ref writeOffset);
            BinaryHelper.a(rawData, value, ref writeOffset);
        }
    }

    internal override EscherRecord Duplicate() {
        // MemberwiseClone copies the value fields; rawData gets its own array, so patching one
        // instance's bytes in WriteBody does not alter the other.
        ShapeProperties copy = (ShapeProperties)MemberwiseClone();
        if (rawData != null) {
            copy.rawData = new byte[rawData.Length];
            rawData.CopyTo(copy.rawData, 0);
        }

        return copy;
    }

    internal override void Reset() {
        base.Reset();
        // With rawData gone, the next WriteBody builds the body from the set fields alone.
        rawData = null;
    }

    private void WriteProperty(Stream stream, ushort id, uint value) {
        if (value == uint.MaxValue) {
            return;
        }

        BinaryHelper.a(stream, id);
        BinaryHelper.a(stream, value);
        RecordHeader header = x();
        header.b(header.d() + 1);
    }
}
