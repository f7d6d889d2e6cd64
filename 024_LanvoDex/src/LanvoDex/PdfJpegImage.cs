/*
 * Reads a JPEG from a path, byte array or stream and keeps its bytes as the image's PDF stream. It
 * also scans the header segments for the pixel size, component count, resolution, an ICC profile
 * split over several segments and a flag from marker 238. The constructor runs init once, and init
 * walks the segments until the first frame marker and then puts the ICC pieces together. Save
 * later turns these fields into the image's dictionary entries and may compress the data. After
 * that it disposes the source stream and drops the profile.
 */
using System;
using System.IO;
using System.Text;

using LanvoDex.Graphics;

namespace LanvoDex
{
    internal sealed class PdfJpegImage:PdfImage
    {
        /// <summary>
        /// Marker code tables used by GetMarkerType; the static constructor fills them.
        /// </summary>
        private static object syncRoot;
        private static int[] FrameMarkers;
        private static int[] UnsupportedMarkers;
        private static int[] StandaloneMarkers;
        private static byte[] JfifHeader;
        private static byte[] PhotoshopResolutionHeader;

        /// <summary>
        /// Source stream that init reads a second time to parse headers; it is disposed in
        /// ReleaseResources once Save has run.
        /// </summary>
        private Stream rawData;
        /// <summary>
        /// Set by init from marker 238; Save uses it only for four-component images.
        /// </summary>
        private bool isAdobe;
        private float displayWidth;
        private float displayHeight;
        private int imageWidth;
        private int imageHeight;
        private int pixelWidth;
        private int pixelHeight;
        private int imageType;
        private int componentCount;
        private int bitsPerComponent;
        private string imageName;
        private Guid formatId;
        private float quality;
        /// <summary>
        /// Resolution taken from the header segments; 0 means none was found, and the Dpi
        /// properties then fall back to the converter's resolution.
        /// </summary>
        private int dpiX;
        private int dpiY;
        private IccProfile iccProfile;
        /// <summary>
        /// ICC pieces indexed by sequence number minus one; only used inside init, which sets it
        /// back to null.
        /// </summary>
        private byte[][] iccChunks;
        /// <summary>
        /// Makes Save run only once, since it rewrites Stream's data and releases rawData.
        /// </summary>
        private bool saved;

        /// <summary>
        /// Frame markers map to type 0, unsupported ones to 1 and segments with no length field to
        /// 2.
        /// </summary>
        static PdfJpegImage()
        {
            syncRoot = 0L;
            FrameMarkers = new int[]{192, 193, 194};
            UnsupportedMarkers = new int[]{195, 197, 198, 199, 200, 201, 202, 203, 205, 206, 207};
            StandaloneMarkers = new int[]{208, 209, 210, 211, 212, 213, 214, 215, 216, 1};
            JfifHeader = new byte[]{74, 70, 73, 70, 0};
            PhotoshopResolutionHeader = new byte[]{56, 66, 73, 77, 3, 237};
        }

        public PdfJpegImage(String path):this(File.ReadAllBytes(path))
        {
        }
        public PdfJpegImage(byte[] buffer):this(new MemoryStream(buffer))
        {
        }
        /// <summary>
        /// Until init finds a frame marker, componentCount stays -1 and bitsPerComponent stays 1.
        /// </summary>
        public PdfJpegImage(Stream stream)
        {
            displayWidth = float.NaN;
            displayHeight = float.NaN;
            imageType = -1;
            componentCount = -1;
            bitsPerComponent = 1;
            imageName = "";
            formatId = Guid.Empty;
            quality = 100f;
            rawData = stream;
            // The whole stream is copied into the PDF stream first, so init must rewind rawData
            // before parsing, and the stream has to be seekable.
            Stream = new PdfStream(StreamUtils.ReadAll(stream));
            init();
        }

        /// <summary>
        /// For example, a header density of 300 gives 300; with no density, dpiX stays 0 and the
        /// converter's horizontal resolution is returned.
        /// </summary>
        public override float HorizontalDpi
        {
            get
            {
                return dpiX > 0 ? dpiX : PdfUnitConvertor.HorizontalResolution;
            }
        }

        public override float VerticalDpi
        {
            get
            {
                return dpiY > 0 ? dpiY : PdfUnitConvertor.VerticalResolution;
            }
        }

        public override int PixelWidth
        {
            get
            {
                return pixelWidth;
            }
        }

        public override int PixelHeight
        {
            get
            {
                return pixelHeight;
            }
        }

        /// <summary>
        /// No System.Drawing image is built; only the JPEG bytes in Stream are used.
        /// </summary>
        internal override System.Drawing.Image Image
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Returns 0 for a frame marker, 2 for a marker with no length field, 1 for an unsupported
        /// marker and -1 for any other, which init skips by its length. The frame table is checked
        /// first, then standalone, then unsupported.
        /// </summary>
        private static int GetMarkerType(int marker)
        {
            for(int i = 0; i < FrameMarkers.Length; i++)
            {
                if(marker==FrameMarkers[i])
                {
                    return 0;
                }
            }
            for(int i = 0; i < StandaloneMarkers.Length; i++)
            {
                if(marker==StandaloneMarkers[i])
                {
                    return 2;
                }
            }
            for(int i = 0; i < UnsupportedMarkers.Length; i++)
            {
                if(marker==UnsupportedMarkers[i])
                {
                    return 1;
                }
            }
            return -1;
        }

        /// <summary>
        /// Walks the segments from the start. Any exception, including a missing start marker, end
        /// of data or a precision other than 8, is caught and ends parsing with whatever fields
        /// were set so far.
        /// </summary>
        private void init()
        {
            rawData.Position=0L;
            try
            {
                if(rawData.ReadByte()!=255||rawData.ReadByte()!=216)
                {
                    throw new IOException("");
                }
                bool firstMarker = true;
                while(true)
                {
                    // Bytes other than 255 are skipped one at a time until the next marker prefix.
                    int c = rawData.ReadByte();
                    if(c<0)
                    {
                        throw new IOException("");
                    }
                    if(c!=255)
                    {
                        continue;
                    }
                    int marker = rawData.ReadByte();
                    // Marker 224 is parsed only when it is the first marker. Later, it takes the
                    // generic skip path.
                    if(firstMarker&&marker==224)
                    {
                        firstMarker=false;
                        int length = StreamHelper.ReadUInt16(rawData);
                        // A segment shorter than 16 bytes cannot hold the header plus the density
                        // fields, so its remaining length-2 bytes are skipped.
                        if(length<16)
                        {
                            StreamHelper.Skip(rawData, length-2);
                            continue;
                        }
                        byte[] header = new byte[JfifHeader.Length];
                        int read = rawData.Read(header, 0, header.Length);
                        if(read!=header.Length)
                        {
                            throw new IOException("");
                        }
                        bool isJfif = true;
                        for(int h = 0; h < header.Length; h++)
                        {
                            if(header[h]!=JfifHeader[h])
                            {
                                isJfif=false;
                                break;
                            }
                        }
                        if(!isJfif)
                        {
                            StreamHelper.Skip(rawData, length-2-header.Length);
                            continue;
                        }
                        // Skips two bytes after the header, then reads a units byte and two 16-bit
                        // densities. Units 1 are used as they are, and units 2 are scaled by 2.54
                        // and rounded. For example, 118 gives 118*2.54+0.5 = 300.22, which becomes
                        // 300. Other units leave dpi at 0.
                        StreamHelper.Skip(rawData, 2);
                        int units = rawData.ReadByte();
                        int densityX = StreamHelper.ReadUInt16(rawData);
                        int densityY = StreamHelper.ReadUInt16(rawData);
                        if(units==1)
                        {
                            dpiX=densityX;
                            dpiY=densityY;
                        }
                        else if(units==2)
                        {
                            dpiX=(int)(densityX*2.54f+0.5f);
                            dpiY=(int)(densityY*2.54f+0.5f);
                        }
                        // Skips what is left: the length field (2), the header (5) and the 7 bytes
                        // just read. For length 16, that leaves 2 bytes.
                        StreamHelper.Skip(rawData, length-2-header.Length-7);
                    }
                    else if(marker==238)
                    {
                        // The segment body is read in full before the signature test, so the
                        // stream stays positioned on the next marker even when the test fails.
                        int length = StreamHelper.ReadUInt16(rawData)-2;
                        byte[] data = new byte[length];
                        for(int i = 0; i < length; i++)
                        {
                            data[i]=(byte)rawData.ReadByte();
                        }
                        // Bodies shorter than 12 bytes are ignored.
                        if(data.Length<12)
                        {
                            continue;
                        }
                        string signature = Encoding.ASCII.GetString(data, 0, 5);
                        if(signature.Equals("", StringComparison.CurrentCultureIgnoreCase))
                        {
                            isAdobe=true;
                        }
                    }
                    else if(marker==226)
                    {
                        // ICC piece: bytes 0-10 hold the signature, byte 12 the 1-based sequence
                        // number and byte 13 the piece count. The profile bytes start at offset
                        // 14.
                        int length = StreamHelper.ReadUInt16(rawData)-2;
                        byte[] data = new byte[length];
                        for(int i = 0; i < length; i++)
                        {
                            data[i]=(byte)rawData.ReadByte();
                        }
                        if(data.Length<14)
                        {
                            continue;
                        }
                        string signature = Encoding.ASCII.GetString(data, 0, 11);
                        if(!signature.Equals(""))
                        {
                            continue;
                        }
                        int sequence = data[12]&255;
                        int count = data[13]&255;
                        // A zero sequence or count is treated as 1.
                        if(sequence<1)
                        {
                            sequence=1;
                        }
                        if(count<1)
                        {
                            count=1;
                        }
                        // The array is sized by the count in the first piece seen; a later piece
                        // whose sequence number goes beyond it is dropped.
                        if(iccChunks==null)
                        {
                            iccChunks=new byte[count][];
                        }
                        if(sequence>iccChunks.Length)
                        {
                            continue;
                        }
                        // A duplicate sequence number overwrites the earlier piece.
                        iccChunks[sequence-1]=data;
                    }
                    else if(marker==237)
                    {
                        int length = StreamHelper.ReadUInt16(rawData)-2;
                        byte[] data = new byte[length];
                        for(int i = 0; i < length; i++)
                        {
                            data[i]=(byte)rawData.ReadByte();
                        }
                        int pos = 0;
                        // Searches the body for the PhotoshopResolutionHeader bytes. If none is
                        // found, pos ends at length-6, the +6 below makes it length, and the
                        // segment is skipped.
                        while(pos<length-PhotoshopResolutionHeader.Length)
                        {
                            bool found = true;
                            for(int j = 0; j < PhotoshopResolutionHeader.Length; j++)
                            {
                                if(data[pos+j]!=PhotoshopResolutionHeader[j])
                                {
                                    found=false;
                                    break;
                                }
                            }
                            if(found)
                            {
                                break;
                            }
                            pos++;
                        }
                        pos+=PhotoshopResolutionHeader.Length;
                        if(pos>=length-PhotoshopResolutionHeader.Length)
                        {
                            continue;
                        }
                        // The byte after the header is a name length. It is increased by one and
                        // then padded to even, so length 0 advances 2 bytes and length 3 advances
                        // 4.
                        byte nameLength = data[pos];
                        nameLength++;
                        if(nameLength%2==1)
                        {
                            nameLength++;
                        }
                        pos+=nameLength;
                        // Needs 4 size bytes plus 14 bytes of resolution data past pos.
                        if(pos+18>length)
                        {
                            continue;
                        }
                        int size = (data[pos]<<24)+(data[pos+1]<<16)+(data[pos+2]<<8)+data[pos+3];
                        if(size!=16)
                        {
                            continue;
                        }
                        pos+=4;
                        // The 16-byte block holds horizontal resolution, 2 skipped bytes, its
                        // unit, 2 skipped bytes, vertical resolution, 2 skipped bytes and its
                        // unit. Each value is a big-endian 16-bit number.
                        int hRes = (data[pos]<<8)+(data[pos+1]&255);
                        pos+=2;
                        pos+=2;
                        int hResUnit = (data[pos]<<8)+(data[pos+1]&255);
                        pos+=2;
                        pos+=2;
                        int vRes = (data[pos]<<8)+(data[pos+1]&255);
                        pos+=2;
                        pos+=2;
                        int vResUnit = (data[pos]<<8)+(data[pos+1]&255);
                        // Unit 1 is used as is and unit 2 is scaled by 2.54 with rounding. The
                        // value is stored only if dpiX is still 0, so a density from marker 224
                        // takes priority.
                        if(hResUnit==1||hResUnit==2)
                        {
                            hRes=hResUnit==2 ? (int)(hRes*2.54f+0.5f) : hRes;
                            if(dpiX==0)
                            {
                                dpiX=hRes;
                            }
                        }
                        if(vResUnit==1||vResUnit==2)
                        {
                            vRes=vResUnit==2 ? (int)(vRes*2.54f+0.5f) : vRes;
                            if(dpiY==0)
                            {
                                dpiY=vRes;
                            }
                        }
                    }
                    else
                    {
                        firstMarker=false;
                        int markerType = GetMarkerType(marker);
                        if(markerType==0)
                        {
                            // Skips the 2-byte length and requires a precision byte of 8. Height
                            // is read before width, then the component count. The loop ends here,
                            // so later segments are never read.
                            StreamHelper.Skip(rawData, 2);
                            if(rawData.ReadByte()!=8)
                            {
                                throw new IOException("");
                            }
                            pixelHeight=StreamHelper.ReadUInt16(rawData);
                            pixelWidth=StreamHelper.ReadUInt16(rawData);
                            componentCount=rawData.ReadByte();
                            bitsPerComponent=8;
                            break;
                        }
                        if(markerType==1)
                        {
                            throw new IOException("");
                        }
                        if(markerType!=2)
                        {
                            // Segments with a length field are skipped by that length. Standalone
                            // markers carry none, so scanning simply continues.
                            StreamHelper.Skip(rawData, StreamHelper.ReadUInt16(rawData)-2);
                        }
                    }
                }
            }
            catch(Exception)
            {
            }
            // Copied from the base Width and Height after parsing.
            imageWidth=Width;
            imageHeight=Height;
            if(iccChunks==null)
            {
                return;
            }
            // Total profile size is each piece's length minus its 14-byte prefix. For example,
            // pieces of 65519 and 1000 bytes give 65505 + 986 = 66491. If any piece is missing, no
            // profile is built.
            int total = 0;
            for(int k = 0; k < iccChunks.Length; k++)
            {
                if(iccChunks[k]==null)
                {
                    iccChunks=null;
                    return;
                }
                total+=iccChunks[k].Length-14;
            }
            byte[] profileData = new byte[total];
            total=0;
            for(int k = 0; k < iccChunks.Length; k++)
            {
                Array.Copy(iccChunks[k], 14, profileData, total, iccChunks[k].Length-14);
                total+=iccChunks[k].Length-14;
            }
            try
            {
                // A profile that IccProfile.Create rejects is ignored, and Save then picks a
                // device colour space by component count.
                iccProfile=IccProfile.Create(profileData, componentCount);
            }
            catch
            {
            }
            iccChunks=null;
        }

        /// <summary>
        /// Writes the image's dictionary entries, picks a colour space and optionally compresses
        /// the JPEG data a second time. It then marks itself saved and frees rawData and the
        /// profile, so a second call does nothing.
        /// </summary>
        internal override void Save()
        {
            if(saved)
            {
                return;
            }
            Stream.SetProperty("", new PdfName(""));
            Stream.SetProperty("", new PdfName(""));
            Stream.SetProperty("", new PdfNumber(Width));
            Stream.SetProperty("", new PdfNumber(Height));
            Stream.SetProperty("", new PdfNumber(bitsPerComponent));
            if(iccProfile==null)
            {
                // The colour space name is chosen from componentCount: 1, 3 or any other value,
                // including -1 when no frame marker was read.
                switch(componentCount)
                {
                    case 1:
                        Stream.SetProperty("", new PdfName(""));
                        break;
                    case 3:
                        Stream.SetProperty("", new PdfName(""));
                        break;
                    default:
                        Stream.SetProperty("", new PdfName(""));
                        break;
                }
            }
            else
            {
                // Builds a two-element array holding a name and a reference to a profile stream.
                // That stream carries the compressed profile, a name chosen by componentCount, the
                // compressed length and the profile's component count.
                PdfArray colorSpace = new PdfArray();
                colorSpace.Add(new PdfName(""));
                byte[] profileData = StreamHelper.Compress(iccProfile.GetData());
                PdfStream profileStream = new PdfStream();
                profileStream.SetData(profileData);
                switch(componentCount)
                {
                    case 1:
                        profileStream.SetProperty("", new PdfName(""));
                        break;
                    case 3:
                        profileStream.SetProperty("", new PdfName(""));
                        break;
                    default:
                        profileStream.SetProperty("", new PdfName(""));
                        break;
                }
                profileStream.SetProperty("", new PdfNumber(profileData.Length));
                profileStream.SetProperty("", new PdfNumber(iccProfile.GetNumComponents()));
                profileStream.SetProperty("", new PdfName(""));
                // The profile data is already compressed here, so automatic compression is turned
                // off.
                profileStream.SetCompression(false);
                colorSpace.Add(new PdfReferenceHolder(profileStream));
                Stream.SetProperty("", new PdfReferenceHolder(colorSpace));
            }
            if(isAdobe&&componentCount==4)
            {
                // For four-component images flagged by marker 238, an array of four 1,0 pairs is
                // set, one pair per component.
                Stream.SetProperty("", new PdfArray(new int[]{1,0,1,0,1,0,1,0}));
            }
            // The JPEG bytes are compressed again. If the result is not smaller, the original data
            // is kept with a single name property; otherwise the compressed data is stored with a
            // two-name filter array.
            byte[] compressed = StreamHelper.Compress(Stream.GetData());
            if(compressed.Length>=Stream.GetData().Length)
            {
                Stream.SetProperty("", new PdfName(""));
            }
            else
            {
                Stream.SetData(compressed);
                PdfArray filters = new PdfArray();
                filters.AddRange(new IPdfPrimitive[]{new PdfName(""), new PdfName("")});
                Stream.SetProperty("", filters);
            }
            // The data has already been handled above, so no further compression is applied when
            // the stream is written.
            Stream.SetCompression(false);
            saved=true;
            ReleaseResources();
        }

        /// <summary>
        /// The structure parent argument is ignored; this does the same work as Save().
        /// </summary>
        internal override void Save(int struct_parent)
        {
            Save();
        }

        /// <summary>
        /// Runs at the end of Save; the data needed later is already in Stream.
        /// </summary>
        private void ReleaseResources()
        {
            if(rawData!=null)
            {
                rawData.Dispose();
                rawData=null;
            }
            iccProfile=null;
        }
    }
}
