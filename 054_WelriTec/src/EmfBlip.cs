internal partial class EmfBlip : EscherRecord {
    /// <summary>
    /// Returns the zip method as a constant; it does not reflect the compression byte that Load
    /// reads from the stream.
    /// </summary>
    internal WelriTec.Core.Escher.CompressionMethod Compression {
        get {
            return WelriTec.Core.Escher.CompressionMethod.msocompressionZip;
        }
    }
    /// <summary>
    /// Reads the bytes through the image object, and returns null until an image has been set,
    /// loaded or passed to the constructor.
    /// </summary>
    internal override byte[] Data {
        get {
            if (image == null) {
                return null;
            }
            return image.GetImageBytes();
        }
        set {
            // Registers the bytes with the document's image list as uncompressed; if Add returns
            // null the count step is skipped and the getter later returns null.
            image = document.Images.Add(value, false);
            if (image != null) {
                // Lowers by one the reference count that the image has after Add.
                image.SetReferenceCount(image.GetReferenceCount() - 1);
            }
        }
    }
    internal override ImageData Image {
        get {
            return image;
        }
        set {
            image = value;
        }
    }
    internal EmfBlip(WelriTec.Document doc) : base(doc) {
    }
    /// <summary>
    /// With null image data the blip keeps only what the base constructor set; otherwise it gets a
    /// fresh Guid, used for both Uid and SecondaryUid.
    /// </summary>
    internal EmfBlip(ImageData imageData, WelriTec.Document doc) : base(doc) {
        if (imageData != null) {
            Header.Type = WelriTec.Core.Escher.MSOFBT.msofbtBlipEMF;
            Header.Instance = 980;
            base.Uid = System.Guid.NewGuid();
            SecondaryUid = Uid;
            image = imageData;
            uncompressedSize = image.GetDataLength();
            filter = 254;
            // Scales the image size by 12700, so a width of 100 is stored as 1,270,000.
            sizeWidth = imageData.GetSize().Width * 12700;
            sizeHeight = imageData.GetSize().Height * 12700;
        }
    }
    /// <summary>
    /// MemberwiseClone copies fields shallowly, so the image, header and both Guids are replaced
    /// with new copies to keep the clone from sharing them, while the document stays shared.
    /// </summary>
    internal override EscherBase Clone() {
        EmfBlip blip = (EmfBlip)base.MemberwiseClone();
        if (image != null) {
            blip.image = image.Clone();
        }
        blip.Header = Header.Clone();
        blip.Uid = new System.Guid(Uid.ToByteArray());
        blip.SecondaryUid = new System.Guid(SecondaryUid.ToByteArray());
        blip.document = document;
        return blip;
    }
    internal override void Finish() {
        base.Finish();
    }
    protected override void Load(System.IO.Stream stream) {
        // The size check and the final seek are both measured from this start offset.
        int start = (int)stream.Position;
        this.ReadUids(stream);
        uncompressedSize = StreamIO.ReadInt32(stream);
        boundsLeft = StreamIO.ReadInt32(stream);
        boundsTop = StreamIO.ReadInt32(stream);
        boundsRight = StreamIO.ReadInt32(stream);
        boundsBottom = StreamIO.ReadInt32(stream);
        sizeWidth = StreamIO.ReadInt32(stream);
        sizeHeight = StreamIO.ReadInt32(stream);
        int savedSize = StreamIO.ReadInt32(stream);
        WelriTec.Core.Escher.CompressionMethod compression = (WelriTec.Core.Escher.CompressionMethod)stream.ReadByte();
        filter = (byte)stream.ReadByte();
        // Bytes left in the record after the fixed fields; e.g. fields ending 50 bytes into a
        // 120-byte record leave 70, so a stored size of 80 or a negative one throws before any
        // buffer is allocated.
        long available = (long)start + Header.Length - stream.Position;
        if (savedSize < 0 || savedSize > available) {
            throw new System.IO.InvalidDataException("Invalid EMF blip data size.");
        }
        byte[] data = new byte[savedSize];
        stream.Read(data, 0, savedSize);
        // Only the deflate method is added as compressed; every other value, zip included, is
        // added as raw bytes.
        if (compression != WelriTec.Core.Escher.CompressionMethod.msocompressionDeflate) {
            image = document.Images.Add(data, false);
        } else {
            image = document.Images.Add(data, true);
        }
        // Seeks to the record end so any bytes after the data are skipped and the next record
        // starts in the right place.
        stream.Position = (long)(start + Header.Length);
    }
    protected override void Save(System.IO.Stream stream) {
        // Fields are written in the order Load reads them; the second Guid is written only when
        // HasSecondaryUid is set.
        byte[] uidBytes = Uid.ToByteArray();
        stream.Write(uidBytes, 0, uidBytes.Length);
        if (HasSecondaryUid) {
            uidBytes = SecondaryUid.ToByteArray();
            stream.Write(uidBytes, 0, uidBytes.Length);
        }
        StreamIO.WriteInt32(stream, uncompressedSize);
        StreamIO.WriteInt32(stream, boundsLeft);
        StreamIO.WriteInt32(stream, boundsTop);
        StreamIO.WriteInt32(stream, boundsRight);
        StreamIO.WriteInt32(stream, boundsBottom);
        StreamIO.WriteInt32(stream, sizeWidth);
        StreamIO.WriteInt32(stream, sizeHeight);
        // The stored size is the length of the image's compressed bytes, which follow the filter
        // byte.
        StreamIO.WriteInt32(stream, Image.compressedData.Length);
        stream.WriteByte((byte)0);
        stream.WriteByte(filter);
        stream.Write(Image.compressedData, 0, Image.compressedData.Length);
    }
}
