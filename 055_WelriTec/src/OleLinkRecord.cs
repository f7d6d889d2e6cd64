/*
 * Parses and builds a link record. Its fixed part holds a required 0x02000001 value, two values ᜈ
 * and ᜉ, and a field that must be zero. Unless ᜈ is 0 or 8, it continues with length-prefixed path
 * blocks, a 16-byte header and five trailing integers. LinkPathData wraps each block as a
 * LinkMonikerHeader followed by raw bytes, and can also build a new block from a path string. A
 * record built from a stream is parsed at once. A record built from a type and path only sets
 * fields, which WriteRecord later writes out.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using WelriTec.Collections;
using WelriTec.Core.Escher;
using WelriTec.Core.Biff_Records.Structures;
using WelriTec.Documents;

internal partial class OleLinkRecord : DataStructure
{
    internal override int GetSize()
    {
        // Parsing sets ᜆ to the whole input length; until then the size falls back to ᜂ.
        if( ᜆ == 0 )
            ᜆ = ᜂ;
        return ᜆ;
    }

    internal OleLinkRecord( InputStream stream )
    {
        this.bul = string.Empty;
        // The buffer is sized to the full stream length and parsed from offset zero.
        byte[] inputBytes = new byte[stream.Length];
        stream.Read(inputBytes, 0, inputBytes.Length);

        this.__neec3542752978f9ed482b336(inputBytes, 0);
    }

    internal OleLinkRecord( OleLinkType linkType, string path )
    {
        this.bul = string.Empty;

        buk = linkType;
        this.ᜇ = 0x02000001;
        ᜊ = 0;
        ᜋ = 0;
        // Embed sets ᜈ to 8, which parsing treats as having no variable part. A link sets ᜈ to 1,
        // ᜉ to 3 and keeps the path in bul.
        if( linkType == OleLinkType.Embed )
        {
            ᜈ = 8;
            return;
        }

        ᜈ = 1;
        bul = path;
        ᜉ = 3;
    }

    internal override void __neec3542752978f9ed482b336(byte[] data, int offset)
    {
        // The record is taken to fill its whole buffer, so the buffer length becomes its size.
        ᜆ = data.Length;

        this.ᜇ = DataStructure.ᜃ(data, ref offset);
        if (this.ᜇ != 0x02000001)
            throw new InvalidDataException(BookmarkCollection.b("", 10));

        ᜈ = DataStructure.ᜃ(data, ref offset);
        ᜉ = DataStructure.ᜃ(data, ref offset);
        ᜊ = DataStructure.ᜃ(data, ref offset);
        if (ᜊ != 0)
            throw new InvalidDataException(BookmarkCollection.b("", 10));

        // For example, an embed record with ᜈ = 8 ends right after ᜇ, ᜈ, ᜉ and ᜊ.
        if (ᜈ == 0 || ᜈ == 8)
            return;

        // Each of the first two blocks is prefixed by its byte length, and a length of zero means
        // the block is absent.
        ᜋ = DataStructure.ᜃ(data, ref offset);
        if( ᜋ != 0 )
        {
            byte[] bytes1 = DataStructure.ᜀ( data, ᜋ, ref offset );
            this.ᜌ = new LinkPathData(bul);
            this.ᜌ.__neec3542752978f9ed482b336( bytes1, 0 );
        }

        ᜍ = DataStructure.ᜃ(data, ref offset);
        if( ᜍ != 0 )
        {
            byte[] bytes = DataStructure.ᜀ(data, ᜍ, ref offset);
            ᜎ = new LinkPathData(bul);
            ᜎ.__neec3542752978f9ed482b336(bytes, 0);
        }

        // Unlike the two blocks before it, this block is read whatever its stored length.
        ᜏ = DataStructure.ᜃ( data, ref offset );
        byte[] bytes2 = DataStructure.ᜀ( data, ᜏ, ref offset );
        this.ᜐ = new LinkPathData(bul);
        this.ᜐ.__neec3542752978f9ed482b336( bytes2, 0 );

        ᜑ = DataStructure.ᜃ( data, ref offset );

        if( ᜑ == -1 )
            throw new InvalidDataException(BookmarkCollection.b("", 10));

        // A fixed 16-byte header follows, parsed as its own LinkMonikerHeader.
        byte[] bytes3 = DataStructure.ᜀ( data, 16, ref offset );
        bue = new LinkMonikerHeader();
        bue.__neec3542752978f9ed482b336( bytes3, 0 );

        buf = DataStructure.ᜃ( data, ref offset );
        bug = DataStructure.ᜃ( data, ref offset );
        buh = DataStructure.ᜃ( data, ref offset );
        bui = DataStructure.ᜃ( data, ref offset );
        buj = DataStructure.ᜃ( data, ref offset );
    }

    internal override int Serialize(byte[] buffer, int offset)
    {
        DataStructure.ᜀ(buffer, ref offset, this.ᜇ);
        DataStructure.ᜀ(buffer, ref offset, ᜈ);
        DataStructure.ᜀ(buffer, ref offset, ᜉ);
        DataStructure.ᜀ(buffer, ref offset, ᜊ);

        // Only ᜈ == 0 stops after the fixed part here. The return value is always the full buffer
        // length, not the bytes written.
        if( ᜈ == 0 )
            return buffer.Length;

        DataStructure.ᜀ( buffer, ref offset, ᜋ );
        if( ᜋ != 0 )
        {
            // Block Serialize returns 0, so the offset is moved on by the block's Length instead.
            this.ᜌ.Serialize( buffer, offset );
            offset += this.ᜌ.Length;
        }

        DataStructure.ᜀ(buffer, ref offset, ᜍ);
        if( ᜍ != 0 )
        {
            ᜎ.Serialize(buffer, offset);
            offset += ᜎ.Length;
        }

        DataStructure.ᜀ(buffer, ref offset, ᜏ);
        this.ᜐ.Serialize( buffer, offset );
        offset += this.ᜐ.Length;
        
        DataStructure.ᜀ( buffer, ref offset, ᜑ );
        bue.Serialize( buffer, offset );
        offset += bue.Length;
        DataStructure.ᜀ( buffer, ref offset, buf );
        DataStructure.ᜀ( buffer, ref offset, bug );
        DataStructure.ᜀ( buffer, ref offset, buh );
        DataStructure.ᜀ( buffer, ref offset, bui );
        DataStructure.ᜀ( buffer, ref offset, buj );

        return buffer.Length;
    }

    /// <summary>
    /// Fills a buffer of size ᜂ with the fixed fields, but only Embed adds ᜋ and writes the buffer;
    /// for other kinds nothing reaches the stream.
    /// </summary>
    internal void WriteFixedPart( InputStream stream )
    {
        int offset = 0;
        byte[] buffer = new byte[ᜂ];

        DataStructure.ᜀ(buffer, ref offset, this.ᜇ);
        DataStructure.ᜀ( buffer, ref offset, ᜈ );
        DataStructure.ᜀ( buffer, ref offset, ᜉ );
        DataStructure.ᜀ( buffer, ref offset, ᜊ );
        if( buk == OleLinkType.Embed )
        {
            DataStructure.ᜀ( buffer, ref offset, ᜋ );
            stream.Write( buffer, 0, buffer.Length );
        }
    }

    /// <summary>
    /// The fixed fields plus ᜋ are always written. Only Link records go on to add padding, a block
    /// named after the last path segment, and a block holding the short form of the full path.
    /// </summary>
    internal void WriteRecord( OutputStream stream )
    {
        int offset = 0;
        byte[] buffer = new byte[ᜂ];
        DataStructure.ᜀ(buffer, ref offset, this.ᜇ);
        DataStructure.ᜀ( buffer, ref offset, ᜈ );
        DataStructure.ᜀ( buffer, ref offset, ᜉ );
        DataStructure.ᜀ( buffer, ref offset, ᜊ );
        DataStructure.ᜀ( buffer, ref offset, ᜋ );
        stream.Write( buffer, 0, buffer.Length );

        if( buk != OleLinkType.Link )
            return;

        int length = 4;
        this.WritePadding( stream, length );

        // Takes the text after the last backslash, so C:\docs\a.xls gives a.xls, and a path with
        // no backslash yields itself.
        string[] sourceNames = bul.Split('\\');
        string DerivedClass = sourceNames[sourceNames.Length - 1];

        ᜎ = new LinkPathData( DerivedClass );
        ᜎ.WriteStringData( stream, false );
        this.ᜐ = new LinkPathData( bul );
        this.ᜐ.WriteStringData( stream, true );

        // Zero bytes close the record: 16, then five groups of four, 36 in total.
        WritePadding( stream, 16 );
        WritePadding( stream, length );
        WritePadding( stream, length );
        WritePadding( stream, length );
        WritePadding( stream, length );
        WritePadding( stream, length );
    }

    private void WritePadding( OutputStream stream, int count )
    {
        byte[] padding = new byte[count];
        stream.Write( padding, 0, count );
    }

    private void WriteAnsiString( OutputStream stream, string text )
    {
        // Writes a length prefix and then the ASCII bytes, so an empty string leaves only the zero
        // prefix. ASCIIEncoding turns characters outside ASCII into '?'.
        byte[] lengthBytes = new byte[4];
        ASCIIEncoding encoding = new ASCIIEncoding();
        int offset = 0;
        byte[] textBytes = encoding.GetBytes( text );
        DataStructure.ᜀ( lengthBytes, ref offset, textBytes.Length );

        stream.Write( lengthBytes, 0, lengthBytes.Length );

        if( textBytes.Length > 0 )
            stream.Write( textBytes, 0, textBytes.Length );
    }

    /// <summary>
    /// Windows API that writes the short form of a path into the supplied buffer.
    /// </summary>
    [DllImport( "kernel32", CharSet = CharSet.Auto )]
    private static extern long GetShortPathName( string longPath,
                                                 StringBuilder shortPath,
                                                 int bufferSize );

    private partial class LinkPathData : DataStructure
    {
        internal override int GetSize()
        {
            // The raw byte count plus 16 for the header, or 0 before any bytes have been parsed.
            return this.ᜄ != null ? this.ᜄ.Length + 16 : 0;
        }

        internal LinkPathData( string path )
        {
            this.ᜅ = path;
        }

        /// <summary>
        /// The header is read at offset, and the rest of the array after the header length becomes
        /// the raw bytes. This fits only when the block starts at the beginning of data, as every
        /// caller here passes 0.
        /// </summary>
        internal override void __neec3542752978f9ed482b336( byte[] data, int offset )
        {
            ᜃ = new LinkMonikerHeader();
            ᜃ.__neec3542752978f9ed482b336( data, offset );
            offset += ᜃ.Length;

            int count = data.Length - ᜃ.Length;
            ᜄ = DataStructure.ᜀ( data, count, ref offset );
        }

        internal override int Serialize(byte[] buffer, int offset)
        {
            ᜃ.Serialize( buffer, offset );
            offset += ᜃ.Length;

            DataStructure.ᜀ( buffer, ref offset, ᜄ );
            // Returns 0 rather than the bytes written, so callers advance by Length.
            return 0;
        }

        /// <summary>
        /// Writes a size prefix, a fresh 16-byte header, the ASCII name, the bytes of ᜁ and the
        /// UTF-16 name. The size leaves out its own four bytes, so "a.xls" without a short path
        /// gives 16 + 5 + that byte count + 10.
        /// </summary>
        internal void WriteStringData( OutputStream stream, bool useShortPath )
        {
            ᜃ = new LinkMonikerHeader();
            byte[] bytes = new byte[16];
            ᜃ.Serialize( bytes, 0 );

            ASCIIEncoding ansiEncoding = new ASCIIEncoding();
            UnicodeEncoding unicodeEncoding = new UnicodeEncoding();

            string ansiName = string.Empty;
            string derivedName = string.Empty;

            if( !useShortPath )
            {
                ansiName = this.ᜅ;
                derivedName = this.ᜅ;
            }
            else
            {
                StringBuilder shortFileName = new StringBuilder( 0xff );
                // With useShortPath, the short form fills both names, bounded by the builder's
                // capacity of 255.
                GetShortPathName( this.ᜅ, shortFileName, shortFileName.Capacity );
                string tempString = shortFileName.ToString();
                ansiName = tempString;
                derivedName = tempString;
            }

            byte[] ansi = ansiEncoding.GetBytes( ansiName );
            byte[] nullBytes = BitConverter.GetBytes( LinkPathData.ᜁ );
            byte[] unicode = unicodeEncoding.GetBytes( derivedName );
            int size = bytes.Length + ansi.Length + nullBytes.Length + unicode.Length;
            int length = 4;

            // BitConverter uses machine byte order, and only the four bytes of the int size are
            // written.
            stream.Write( BitConverter.GetBytes( size ), 0, length );
            stream.Write( bytes, 0, bytes.Length );
            stream.Write( ansi, 0, ansi.Length );
            stream.Write( nullBytes, 0, nullBytes.Length );
            stream.Write( unicode, 0, unicode.Length );
        }
    }

    private partial class LinkMonikerHeader : DataStructure
    {
        internal override int GetSize()
        {
            // The same ᜀ that Serialize returns, so size and serialized length agree.
            return ᜀ;
        }

        internal LinkMonikerHeader()
        {
        }

        internal override void __neec3542752978f9ed482b336( byte[] data, int offset )
        {
            // Reads one value with ᜃ, two with ᜄ and one with ᜂ, in the order Serialize writes
            // them.
            this.ᜁ = DataStructure.ᜃ( data, ref offset );
            ᜂ = DataStructure.ᜄ( data, ref offset );
            ᜃ = DataStructure.ᜄ( data, ref offset );
            ᜄ = DataStructure.ᜂ( data, ref offset );
        }

        internal override int Serialize(byte[] buffer, int offset)
        {
            DataStructure.ᜀ( buffer, ref offset, this.ᜁ );
            DataStructure.ᜀ( buffer, ref offset, ᜂ );
            DataStructure.ᜀ( buffer, ref offset, ᜃ );
            DataStructure.ᜀ( buffer, ref offset, ᜄ );
            return ᜀ;
        }
    }
}
