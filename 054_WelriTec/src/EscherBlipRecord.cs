/*
 * Reads the GUIDs of an Escher BLIP record and maps the header's type to a codec and an image
 * format. ReadGuids always reads a 16-byte primary GUID and reads a second one only if
 * ValidateHeader accepts the header's type and instance, so the header must be set before it is
 * called. Subclasses supply the picture bytes, texture and cloning.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core.Escher;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using System;
using System.IO;

internal abstract class EscherBlipRecord : EscherRecordBase2 {
    protected const int GuidLength = 16;
    /// <summary>
    /// These BLIP types have no named MSOFBT member here, and each one is checked in
    /// ValidateHeader.
    /// </summary>
    private const MSOFBT BlipPictType = (MSOFBT) 0xF01C;
    private const MSOFBT BlipTiffType = (MSOFBT) 0xF029;
    private const MSOFBT BlipCmykJpegType = (MSOFBT) 0xF02A;
    private Guid primaryGuid;
    private Guid secondaryGuid;
    private byte[] imageData;

    protected EscherBlipRecord(Document document) : base(document) {
    }

    /// <summary>
    /// Call this with the stream at the first GUID; it leaves the stream after the one or two GUIDs
    /// it read.
    /// </summary>
    protected void ReadGuids(Stream stream) {
        byte[] buffer = new byte[0x10];
        stream.Read(buffer, 0, buffer.Length);
        this.primaryGuid = new Guid(buffer);
        if (this.ValidateHeader()) {
            buffer = new byte[0x10];
            stream.Read(buffer, 0, buffer.Length);
            this.secondaryGuid = new Guid(buffer);
        }
    }

    /// <summary>
    /// Returns true only for the listed type and instance pairs, which are the cases where
    /// ReadGuids reads a second GUID. JPEG and CMYK JPEG accept either of two instances, and any
    /// other pair gives false, including a listed type with a different instance.
    /// </summary>
    internal bool ValidateHeader() {
        MSOFBT type = base.GetHeader().Type;
        int instance = base.GetHeader().Instance;
        if (type == MSOFBT.msofbtBlipEMF && instance == 0x3D5) {
            return true;
        }
        if (type == MSOFBT.msofbtBlipWMF && instance == 0x217) {
            return true;
        }
        if (type == BlipPictType && instance == 0x543) {
            return true;
        }
        if ((type == MSOFBT.msofbtBlipJPEG || type == BlipCmykJpegType) && (instance == 0x46B || instance == 0x6E3)) {
            return true;
        }
        if (type == MSOFBT.msofbtBlipPNG && instance == 0x6E1) {
            return true;
        }
        if (type == MSOFBT.msofbtBlipDIB && instance == 0x7A9) {
            return true;
        }
        if (type == BlipTiffType) {
            return instance == 0x6E5;
        }
        return false;
    }

    /// <summary>
    /// Codecs are numbered by their offset from 0xF018, so BlipPictType 0xF01C gives codec 4 and
    /// BlipTiffType 0xF029 gives codec 17.
    /// </summary>
    internal Codec GetBlipType() {
        return (Codec) (base.GetHeader().Type - 0xF018);
    }

    /// <summary>
    /// DIB data is reported as Bmp. Any codec outside the five cases reaches the throw, and the
    /// Exception message begins with the codec's name.
    /// </summary>
    internal WelriTec.Documents.ImageFormat GetImageFormat() {
        int num = 15;
        switch (this.GetBlipType()) {
            case Codec.Emf:
                return ImageFormat.Emf;
            case Codec.Wmf:
                return ImageFormat.Wmf;
            case Codec.Jpeg:
                return ImageFormat.Jpeg;
            case Codec.Png:
                return ImageFormat.Png;
            case Codec.Dib:
                return ImageFormat.Bmp;
        }
        throw new Exception(this.GetBlipType().ToString() + ColumnCollection.b("橱幾페區堄曼嘎渐嫾戼㸩⼫⇭㴯⌱⤳⠵㌷灹敻宽牴暾憿献궁☃旅☇潉嵋宍ⴏⰑ™▓≕㈗㴙減甝或਑噓㴕撗琙晛琝戟歡攥攧꼩⸫頭キ‱ⰳ㔵⁷敹瀻画扅暇昉景敋ⴍ苏稌癚潜癒⼞⌠堢⼤愦唨€ꄄ㥆작ႈᐊ", num));
    }

    internal Guid GetPrimaryGuid() {
        return this.primaryGuid;
    }

    internal void SetPrimaryGuid(Guid value) {
        this.primaryGuid = value;
    }

    internal Guid GetSecondaryGuid() {
        return this.secondaryGuid;
    }

    internal void SetSecondaryGuid(Guid value) {
        this.secondaryGuid = value;
    }

    internal bool IsDibBlip() {
        return (this.GetBlipType() == Codec.Dib);
    }

    internal abstract PresetTexture GetPresetTexture();
    internal abstract override EscherRecordBase2 CloneRecord();
    internal abstract byte[] GetPictureData();
    internal abstract void SetPictureData(byte[] data);
    internal abstract ImageData GetBlipRecord();
    internal abstract void SetBlipRecord(ImageData image);
}
