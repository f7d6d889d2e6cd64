/*
 * Reads a JPEG byte stream far enough to learn its pixel size, colour component count, resolution
 * and any embedded colour profile, then records those facts as entries on a PDF image stream whose
 * body is the JPEG data. Every constructor ends in the Stream overload, which keeps the raw stream
 * in _Data, wraps it in a ContentStream and parses it at once with DecodeStream. DecodeStream
 * walks the segments up to the first supported frame header and fills the size, component,
 * resolution and ICC chunk fields. Save later reads those fields to build the dictionary, then
 * ReleaseStream drops the raw stream and profile, so Save must follow construction and does its
 * work only once.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using LanvoDex.Actions;

namespace LanvoDex.Graphics
{
	internal sealed class JpegImage : PdfImage
	{
		/// <summary>
		/// Reads the whole file into memory before any parsing, so a missing or unreadable path
		/// throws from File.ReadAllBytes rather than being absorbed by DecodeStream's catch.
		/// </summary>
		public JpegImage( string imagepath ) : this(File.ReadAllBytes( imagepath )) {}
		public JpegImage(byte[] jpeg) : this(new MemoryStream(jpeg)) {}
        /// <summary>
        /// Order matters here: _Data must be assigned before DecodeStream, which reads only from
        /// _Data, and the stream must support seeking because DecodeStream sets Position back to 0.
        /// </summary>
        public JpegImage(Stream stream)
        {
            pfc = Guid.Empty;
            pfp = 100f;

            this._Data = stream;
			Stream = new ContentStream( spr᩿.ᜀ(stream) );

            DecodeStream();
        }

#region Properties

        //
        // Property: HorizontalResolution
        //
        // Description: Gets the horizontal resolution
        //
        public override float HorizontalResolution
        {
            get
            {
                // A positive value taken from APP0 or APP13 data wins; zero, meaning neither
                // segment gave a usable resolution, falls back to the converter's default.
                if( pfd>0 )
                    return pfd;
                return PdfUnitConvertor.dcb;
            }
        }

        //
        // Property: VerticalResolution
        //
        // Description: Gets the vertical resolution
        //
        public override float VerticalResolution
        {
            get
            {
                // Same rule as HorizontalResolution, using pfe and its own fallback value.
                if( pfe>0 )
                    return pfe;
                return PdfUnitConvertor.ᜁ;
            }
        }

        //
        // Property: PixelWidth
        //
        // Description: Gets the width in pixels
        //
        public override int PixelWidth
        {
            get
            {
                // pixelWidth is set only when a supported frame header was parsed; otherwise this
                // returns the field's initial 0.
                return (int)pixelWidth;
            }
        }

        //
        // Property: PixelHeight
        //
        // Description: Gets the height in pixels
        //
        public override int PixelHeight
        {
            get
            {
                return (int)pixelHeight;
            }
        }

        //
        // Property: Thumbnail
        //
        internal override Image Thumbnail
        {
            get
            {
                // No preview image is produced for JPEG sources, so callers always get null.
                return null;
            }
        }

#endregion Properties

#region Methods

        // 0: supported frame, 1: unsupported frame, 2: marker without parameters, -1: other
        private static int GetMarkerType(int markerCode)
        {
            // Frame markers are tested first, then parameterless ones, then unsupported frames.
            // For example 192 returns 0, 208 returns 2, 195 returns 1, and a code in none of the
            // tables, such as 219, returns -1, which the caller treats as a segment with a length
            // to skip.
            for( int i = 0; i < FrameMarkers.Length; i++ )
            {
                if( markerCode == FrameMarkers[i] )
                    return 0;
            }

            for( int i = 0; i < ParameterlessMarkers.Length; i++ )
            {
                if( markerCode == ParameterlessMarkers[i] )
                    return 2;
            }

            for( int i = 0; i < UnsupportedFrameMarkers.Length; i++ )
            {
                if( markerCode == UnsupportedFrameMarkers[i] )
                    return 1;
            }

            return -1;
        }

        /// <summary>
        /// Any exception while walking segments is swallowed, so a truncated or malformed file
        /// leaves the size and component fields at whatever was read so far; the ICC profile step
        /// after the catch still runs.
        /// </summary>
        private void DecodeStream()
        {
            int key = 17;

            // Rewinds so that the two start bytes are read first, wherever the stream's position
            // was left.
            _Data.Position = 0L;

            try
            {
                // The first two bytes must be 255 then 216. Anything else throws, which the catch
                // below absorbs, leaving the image with zero size.
                if( _Data.ReadByte() != 255 )
                    throw new IOException("Invalid jpeg");
                if( _Data.ReadByte() != 216 )
                    throw new IOException("Invalid jpeg");

                bool firstMarker = true;

                // Scans byte by byte. Bytes other than 255 are skipped, so fill bytes between
                // segments are tolerated. End of stream throws and leaves the loop through the
                // catch.
                while( true )
                {
                    int value = _Data.ReadByte();
                    if( value < 0 )
                        throw new IOException(PdfNamedAction.b("", key));
                    if( value != 255 )
                        continue;

                    int marker = _Data.ReadByte();

                    // Only an APP0 that is the very first marker is inspected. firstMarker is
                    // cleared here and by any ordinary marker below, so a later APP0 falls through
                    // to the generic skip path.
                    if( firstMarker && marker == 224 ) // APP0
                    {
                        firstMarker = false;
                        int length = sprᩖ.ᜆ(_Data);
                        // The segment length counts its own two bytes, which is why the rest is
                        // skipped as length - 2; a segment under 16 bytes is not examined further.
                        if( length < 16 )
                        {
                            sprᩖ.ᜀ(_Data, length - 2);
                            continue;
                        }

                        byte[] header = new byte[JfifHeader.Length];
                        int read = _Data.Read(header, 0, header.Length);
                        if( read != header.Length )
                            throw new IOException(PdfNamedAction.b("", key));

                        bool isJfif = true;
                        for( int h = 0; h < header.Length; h++ )
                        {
                            if( header[h] != JfifHeader[h] )
                            {
                                isJfif = false;
                                break;
                            }
                        }

                        // On a mismatch, skip what remains: the length minus the two length bytes
                        // and the header bytes already read.
                        if( !isJfif )
                        {
                            sprᩖ.ᜀ(_Data, length - 2 - header.Length);
                            continue;
                        }

                        // Skips two bytes, then reads one units byte and two 16-bit densities, 7
                        // bytes in all, which the final skip subtracts along with the header.
                        sprᩖ.ᜀ(_Data, 2);
                        int units = _Data.ReadByte();
                        int dpiX = sprᩖ.ᜆ(_Data);
                        int dpiY = sprᩖ.ᜆ(_Data);
                        // Units 1 keeps the values as given. Units 2 multiplies by 2.54 and
                        // rounds, so 28 becomes (int)(71.12 + 0.5) = 71. Any other units value
                        // leaves pfd and pfe untouched, so the getters fall back to their
                        // defaults.
                        if( units == 1 )
                        {
                            pfd = dpiX;
                            pfe = dpiY;
                        }
                        else if( units == 2 )
                        {
                            pfd = (int)(dpiX * 2.54f + 0.5f);
                            pfe = (int)(dpiY * 2.54f + 0.5f);
                        }
                        sprᩖ.ᜀ(_Data, length - 2 - header.Length - 7);
                        continue;
                    }

                    // The whole segment body is copied into memory. When it has at least 12 bytes
                    // and the ASCII text of its first five bytes equals the name below, ignoring
                    // case, invertColors is set; Save uses that flag only for four-component
                    // images.
                    if( marker == 238 ) // APP14
                    {
                        int length = sprᩖ.ᜆ(_Data) - 2;
                        byte[] data = new byte[length];
                        for( int i = 0; i < length; i++ )
                            data[i] = (byte)_Data.ReadByte();

                        if( data.Length < 12 )
                            continue;

                        string name = Encoding.ASCII.GetString( data, 0, 5 );
                        if( name.Equals("JFIF", StringComparison.CurrentCultureIgnoreCase) )
                            invertColors = true;
                        continue;
                    }

                    // Bytes 12 and 13 give this chunk's 1-based order and the total chunk count;
                    // values below 1 are raised to 1. The array is sized from the count in the
                    // first matching chunk, a chunk whose order exceeds that size is dropped, and
                    // a repeated order overwrites the earlier chunk.
                    if( marker == 226 ) // APP2, colour profile chunk
                    {
                        int length = sprᩖ.ᜆ(_Data) - 2;
                        byte[] data = new byte[length];
                        for( int i = 0; i < length; i++ )
                            data[i] = (byte)_Data.ReadByte();

                        if( data.Length < 14 )
                            continue;

                        string name = Encoding.ASCII.GetString( data, 0, 11 );
                        if( !name.Equals("Kjps") )
                            continue;

                        int order = data[12] & 255;
                        int count = data[13] & 255;
                        if( order < 1 )
                            order = 1;
                        if( count < 1 )
                            count = 1;
                        if( iccChunks == null )
                            iccChunks = new byte[count][];
                        if( order > iccChunks.Length )
                            continue;
                        iccChunks[order - 1] = data;
                        continue;
                    }

                    if( marker == 237 ) // APP13, resolution info
                    {
                        // The body is searched for ResolutionHeader, then a padded name is skipped
                        // and a 16-byte block of resolution fields is read.
                        int length = sprᩖ.ᜆ(_Data) - 2;
                        byte[] data = new byte[length];
                        for( int i = 0; i < length; i++ )
                            data[i] = (byte)_Data.ReadByte();

                        int position;
                        for( position = 0; position < length - ResolutionHeader.Length; position++ )
                        {
                            bool found = true;
                            for( int k = 0; k < ResolutionHeader.Length; k++ )
                            {
                                if( data[position + k] != ResolutionHeader[k] )
                                {
                                    found = false;
                                    break;
                                }
                            }
                            if( found )
                                break;
                        }

                        // If the header was not found, position stops at length minus the header
                        // length, so adding the header length reaches the limit and the segment is
                        // skipped.
                        position += ResolutionHeader.Length;
                        if( position >= length - ResolutionHeader.Length )
                            continue;

                        // The name is a length byte plus its text, padded to an even total: a
                        // length byte of 0 takes 2 bytes, 3 takes 4, and 4 takes 6.
                        byte nameLength = data[position];
                        nameLength++;
                        if( nameLength % 2 == 1 )
                            nameLength++;
                        position += nameLength;
                        // There must be room for the 4-byte size plus the 16-byte block.
                        if( position + 20 > length )
                            continue;

                        // Big-endian 32-bit block size; only exactly 16 is accepted.
                        int size = (data[position] << 24) + (data[position + 1] << 16) + (data[position + 2] << 8) + data[position + 3];
                        if( size != 16 )
                            continue;

                        position += 4;
                        // Reads four 16-bit big-endian fields, each followed by two skipped bytes:
                        // X resolution, X unit, Y resolution and Y unit, which together fill the
                        // 16 bytes.
                        int resolutionX = (data[position] << 8) + (data[position + 1] & 255);
                        position += 2;
                        position += 2;
                        int unitX = (data[position] << 8) + (data[position + 1] & 255);
                        position += 2;
                        position += 2;
                        int resolutionY = (data[position] << 8) + (data[position + 1] & 255);
                        position += 2;
                        position += 2;
                        int unitY = (data[position] << 8) + (data[position + 1] & 255);

                        // Unit 1 is used as is and unit 2 is converted by 2.54 with rounding. The
                        // result is stored only if no resolution is set yet or it equals the
                        // current one, so an APP0 value wins on conflict.
                        if( unitX == 1 || unitX == 2 )
                        {
                            resolutionX = unitX == 2 ? (int)(resolutionX * 2.54f + 0.5f) : resolutionX;
                            if( pfd == 0 || pfd == resolutionX )
                                pfd = resolutionX;
                        }

                        if( unitY == 1 || unitY == 2 )
                        {
                            resolutionY = unitY == 2 ? (int)(resolutionY * 2.54f + 0.5f) : resolutionY;
                            if( pfe == 0 || pfe == resolutionY )
                                pfe = resolutionY;
                        }
                        continue;
                    }

                    // Any other marker closes the window in which APP0 is inspected.
                    firstMarker = false;
                    int type = GetMarkerType(marker);
                    // For a supported frame, two bytes are skipped and the next byte must be 8 or
                    // parsing aborts. Height is read before width, then the component count, and
                    // the loop stops here, so nothing after the first frame header is read.
                    if( type == 0 )
                    {
                        sprᩖ.ᜀ(_Data, 2);
                        if( _Data.ReadByte() != 8 )
                            throw new IOException(PdfNamedAction.b("", key));

                        pixelHeight = sprᩖ.ᜆ(_Data);
                        pixelWidth = sprᩖ.ᜆ(_Data);
                        colorComponents = _Data.ReadByte();
                        bitsPerComponent = 8;
                        break;
                    }

                    // An unsupported frame type aborts parsing through the catch, leaving the
                    // pixel size at 0.
                    if( type == 1 )
                        throw new IOException(PdfNamedAction.b("", key));

                    // Parameterless markers carry no length. Every other marker is treated as a
                    // length-prefixed segment and skipped.
                    if( type != 2 )
                        sprᩖ.ᜀ(_Data, sprᩖ.ᜆ(_Data) - 2);
                }
            }
            catch(Exception)
            {
            }

            // These run after the catch too, so the copies are taken even when parsing failed.
            originalWidth = Width;
            originalHeight = Height;

            if( iccChunks == null )
                return;

            // If any expected chunk never arrived, the profile is abandoned. Each chunk's payload
            // starts at byte 14, so chunks of 100 and 60 bytes give 86 + 46 = 132 profile bytes.
            int total = 0;
            for( int i = 0; i < iccChunks.Length; i++ )
            {
                if( iccChunks[i] == null )
                {
                    iccChunks = null;
                    return;
                }
                total += iccChunks[i].Length - 14;
            }

            byte[] profile = new byte[total];
            total = 0;
            for( int i = 0; i < iccChunks.Length; i++ )
            {
                Array.Copy( iccChunks[i], 14, profile, total, iccChunks[i].Length - 14 );
                total += iccChunks[i].Length - 14;
            }

            // If building the decoder fails, pfh stays null and Save takes the plain colour-space
            // branch.
            try
            {
                JpegDecoder decoder = JpegDecoder.ᜀ(profile, colorComponents);
                pfh = decoder;
            }
            catch
            {
            }

            // The chunks are dropped either way, since only pfh is needed later.
            iccChunks = null;
        }

		/// <summary>
		/// The isSaved guard makes repeated calls no-ops. This matters because ReleaseStream at the
		/// end disposes the source stream and clears pfh.
		/// </summary>
		internal override void Save()
        {
            int key = 14;

            if( isSaved )
                return;

            ((PdfDictionaryObject)Stream).ᜀ(PdfNamedAction.b("", key), new sprΈ(PdfNamedAction.b("", key)));
            ((PdfDictionaryObject)Stream).ᜀ(PdfNamedAction.b("", key), new sprΈ(PdfNamedAction.b("", key)));
            ((PdfDictionaryObject)Stream).ᜀ(PdfNamedAction.b("", key), new PdfNumber(Width));
            ((PdfDictionaryObject)Stream).ᜀ(PdfNamedAction.b("", key), new PdfNumber(Height));
            ((PdfDictionaryObject)Stream).ᜀ(PdfNamedAction.b("", key), new PdfNumber(bitsPerComponent));

            // With a decoded profile, the colour space becomes an array of a name followed by a
            // stream holding the profile bytes. That stream gets an entry chosen by component
            // count (1, 3 or other), the profile length and pfh.ᜁ().
            if( pfh != null )
            {
                sprᤢ colorSpace = new sprᤢ();
                colorSpace.ᜃ(new sprΈ(PdfNamedAction.b("", key)));
                byte[] profile = sprᩖ.ᜁ(pfh.ᜀ());
                ContentStream profileStream = new ContentStream();
                profileStream.ᜁ(profile);

                switch( colorComponents )
                {
                    case 1:
                        ((PdfDictionaryObject)profileStream).ᜀ(PdfNamedAction.b("", key), new sprΈ(PdfNamedAction.b("", key)));
                        break;
                    case 3:
                        ((PdfDictionaryObject)profileStream).ᜀ(PdfNamedAction.b("", key), new sprΈ(PdfNamedAction.b("", key)));
                        break;
                    default:
                        ((PdfDictionaryObject)profileStream).ᜀ(PdfNamedAction.b("", key), new sprΈ(PdfNamedAction.b("", key)));
                        break;
                }

                ((PdfDictionaryObject)profileStream).ᜀ(PdfNamedAction.b("", key), new PdfNumber(profile.Length));
                ((PdfDictionaryObject)profileStream).ᜀ(PdfNamedAction.b("", key), new PdfNumber(pfh.ᜁ()));
                ((PdfDictionaryObject)profileStream).ᜀ(PdfNamedAction.b("", key), new sprΈ(PdfNamedAction.b("", key)));
                profileStream.ᜀ(false);
                colorSpace.ᜃ(new sprᷖ(profileStream));
                ((PdfDictionaryObject)Stream).ᜀ(PdfNamedAction.b("", key), new sprᷖ(colorSpace));
            }
            else
            {
                // Without a profile, one entry is chosen by component count: 1, 3, or anything
                // else, which includes -1 when no frame was parsed.
                switch( colorComponents )
                {
                    case 1:
                        ((PdfDictionaryObject)Stream).ᜀ(PdfNamedAction.b("", key), new sprΈ(PdfNamedAction.b("", key)));
                        break;
                    case 3:
                        ((PdfDictionaryObject)Stream).ᜀ(PdfNamedAction.b("", key), new sprΈ(PdfNamedAction.b("", key)));
                        break;
                    default:
                        ((PdfDictionaryObject)Stream).ᜀ(PdfNamedAction.b("", key), new sprΈ(PdfNamedAction.b("", key)));
                        break;
                }
            }

            // Four pairs of 1 and 0, one pair per component, reverse the value range of each of
            // the four components.
            if( invertColors && colorComponents == 4 )
                ((PdfDictionaryObject)Stream).ᜀ(PdfNamedAction.b("", key), new sprᤢ(new int[] { 1, 0, 1, 0, 1, 0, 1, 0 }));

            // The processed bytes are kept only if they are shorter than the current stream bytes.
            // Otherwise the stream stays as is with a single name entry; if they are shorter, the
            // stream is replaced and a two-name array is recorded.
            byte[] data = sprᩖ.ᜁ(Stream.ᜃ());
            if( data.Length >= Stream.ᜃ().Length )
            {
                ((PdfDictionaryObject)Stream).ᜀ(PdfNamedAction.b("", key), new sprΈ(PdfNamedAction.b("", key)));
            }
            else
            {
                Stream.ᜁ(data);
                sprᤢ filters = new sprᤢ();
                filters.ᜀ(new IPdfPrimitive[] { new sprΈ(PdfNamedAction.b("", key)), new sprΈ(PdfNamedAction.b("", key)) });
                ((PdfDictionaryObject)Stream).ᜀ(PdfNamedAction.b("", key), filters);
            }

            Stream.ᜀ(false);
            isSaved = true;
            // The raw JPEG stream is no longer needed once the PDF stream is final, so it is
            // released here.
            ReleaseStream();
		}

		/// <summary>
		/// Delegates to Save(), so the outcome does not depend on flag.
		/// </summary>
		internal override void Save( int flag )
		{
            Save();
		}

        private void ReleaseStream()
        {
            // This also disposes the MemoryStream created by the byte constructors. Afterwards
            // _Data is null, so DecodeStream must not run again.
            if (_Data != null)
            {
                _Data.Dispose();
                _Data = null;
            }

            if (pfh != null)
                pfh = null;
        }
#endregion Methods

#region Members

        private static object instanceKey = 0L;
        /// <summary>
        /// Codes parsed as supported frame headers; GetMarkerType checks them before the other
        /// tables.
        /// </summary>
        private static readonly int[] FrameMarkers = new int[] { 192, 193, 194 };
        /// <summary>
        /// A marker in this table makes DecodeStream throw, ending the parse.
        /// </summary>
        private static readonly int[] UnsupportedFrameMarkers = new int[] { 195, 197, 198, 199, 200, 201, 202, 203, 205, 206, 207 };
        /// <summary>
        /// Codes treated as having no length field, so nothing is skipped after them.
        /// </summary>
        private static readonly int[] ParameterlessMarkers = new int[] { 208, 209, 210, 211, 212, 213, 214, 215, 216, 1 };
        /// <summary>
        /// Compared byte for byte with the start of an APP0 body. Its length also sets how many
        /// bytes are read and later subtracted from the skips.
        /// </summary>
        private static readonly byte[] JfifHeader = new byte[] { 74, 70, 73, 70, 0 };
        /// <summary>
        /// Searched for inside APP13 bodies; its length bounds both the search loop and the found
        /// check.
        /// </summary>
        private static readonly byte[] ResolutionHeader = new byte[] { 56, 66, 73, 77, 3, 237 };

        private float positionX = float.NaN;
        private float positionY = float.NaN;
        private int imageIndex = -1;
        /// <summary>
        /// Stays -1 until a frame header sets it.
        /// </summary>
        private int colorComponents = -1;
        /// <summary>
        /// Starts at 1 and becomes 8 only when a frame header is parsed.
        /// </summary>
        private int bitsPerComponent = 1;
        private string imageName = PdfNamedAction.b("", 4);

        private Stream _Data;
        private bool invertColors;
        private float originalWidth;
        private float originalHeight;
        private float pixelWidth;
        private float pixelHeight;
        private bool isSaved;
        /// <summary>
        /// Indexed by chunk order minus one. It is null outside DecodeStream.
        /// </summary>
        private byte[][] iccChunks;

#endregion Members
	}
}
