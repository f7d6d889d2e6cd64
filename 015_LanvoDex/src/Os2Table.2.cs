/*
 * Reads and writes the OpenType OS/2 table: metrics, weight and width classes, Unicode and
 * code-page ranges, and the vendor and PANOSE bytes. Read seeks to the table's offset and pulls
 * the fields in their stored order, reading the later blocks only when the version is high enough.
 * Serialize returns the base class's bytes when the table is unmodified. Otherwise it first
 * overwrites most fields with fixed values, then writes every field in the same order and under
 * the same version tests that Read uses, and lets WriteTable produce the data, checksum and
 * length.
 */
using System;
using System.IO;


internal class Os2Table : FontTable
{
    /// <summary>
    /// Four-character tag of the table; LowerTableTag is the same tag in lower case.
    /// </summary>
    public const string TableTag="OS/2";
    public const string LowerTableTag="os/2";
    
    #region OpenTypeOS2TableFields
    
    /// <summary>
    /// The version decides which optional trailing blocks Read consumes and Serialize emits.
    /// </summary>
    private ushort version;
    private short averageCharWidth;
    private ushort weightClass;
    private ushort widthClass;
    private ushort fsType;
    private short subscriptXSize;
    private short subscriptYSize;
    private short subscriptXOffset;
    private short subscriptYOffset;
    private short superscriptXSize;
    private short superscriptYSize;
    private short superscriptXOffset;
    private short superscriptYOffset;
    private short strikeoutSize;
    private short strikeoutPosition;
    private short familyClass;
    private ushort selection;
    private ushort firstCharIndex;
    private ushort lastCharIndex;
    private short typoAscender;
    private short typoDescender;
    private short typoLineGap;
    private ushort winAscent;
    private ushort winDescent;
    private short xHeight;
    private short capHeight;
    private ushort defaultChar;
    private ushort breakChar;
    private ushort maxContext;
    /// <summary>
    /// The two optical point sizes have no public getter; they are only read and written when
    /// version is 5 or higher.
    /// </summary>
    private ushort lowerOpticalPointSize;
    private ushort upperOpticalPointSize;
    /// <summary>
    /// Fixed-size buffers: ReadInto fills panose (10 bytes) and vendorId (4 bytes) in place, and
    /// the writer emits each array whole, so their lengths set how many bytes are written.
    /// </summary>
    private byte[] panose=new byte[10];
    private uint[] unicodeRange=new uint[4];
    private byte[] vendorId=new byte[4];     
    private uint[] codePageRange=new uint[2];       
    
    #endregion
    
    /// <summary>
    /// A table built for a new document starts at version 3, so Serialize writes the code-page and
    /// x-height blocks but not the optical sizes. Every other field stays zero until Serialize
    /// assigns it.
    /// </summary>
    public Os2Table(FontDocument document):base(document)
    {
        version=3;
    }

    /// <summary>
    /// Used for a table found in an existing file; the fields keep their defaults until Read runs.
    /// </summary>
    public Os2Table(FontFile file, uint checksum, uint offset, uint length):base(file,checksum,offset,length)
    {
    }
    
    public ushort Version
    {
        get { return version; }
    }
    
    public int[] Reserved
    {
        get { return new int[1]; }
    }
    
    public short AverageCharWidth
    {
        get { return averageCharWidth; }
    }
    
    public ushort WeightClass
    {
        get { return weightClass; }
    }
    
    public ushort WidthClass
    {
        get { return widthClass; }
    }
    
    public ushort FsType
    {
        get { return fsType; }
    }
    
    public short SubscriptXSize
    {
        get { return subscriptXSize; }
    }
    
    public short SubscriptYSize
    {
        get { return subscriptYSize; }
    }
    
    public short SubscriptXOffset
    {
        get { return subscriptXOffset; }
    }
    
    public short SubscriptYOffset
    {
        get { return subscriptYOffset; }
    }
    
    public short SuperscriptXSize
    {
        get { return superscriptXSize; }
    }
    
    public short SuperscriptYSize
    {
        get { return superscriptYSize; }
    }
    
    public short SuperscriptXOffset
    {
        get { return superscriptXOffset; }
    }
    
    public short SuperscriptYOffset
    {
        get { return superscriptYOffset; }
    }
    
    public short StrikeoutSize
    {
        get { return strikeoutSize; }
    }
    
    public short StrikeoutPosition
    {
        get { return strikeoutPosition; }
    }
    
    public short FamilyClass
    {
        get { return familyClass; }
    }
    
    /// <summary>
    /// Returns the stored array itself rather than a copy, so a caller's edits reach the bytes
    /// Serialize writes, except for indexes 0 and 2, which Serialize overwrites.
    /// </summary>
    public byte[] Panose
    {
        get { return panose; }
    }
    
    public uint[] UnicodeRange
    {
        get { return unicodeRange; }
    }
    
    public byte[] VendorId
    {
        get { return vendorId; }
    }
    
    public ushort Selection
    {
        get { return selection; }
    }
    
    public ushort FirstCharIndex
    {
        get { return firstCharIndex; }
    }
    
    public ushort LastCharIndex
    {
        get { return lastCharIndex; }
    }
    
    public short TypoAscender
    {
        get { return typoAscender; }
    }
    
    public short TypoDescender
    {
        get { return typoDescender; }
    }
    
    public short TypoLineGap
    {
        get { return typoLineGap; }
    }
    
    public ushort WinAscent
    {
        get { return winAscent; }
    }
    
    public ushort WinDescent
    {
        get { return winDescent; }
    }
    
    public uint[] CodePageRange
    {
        get { return codePageRange; }
    }
    
    public short XHeight
    {
        get { return xHeight; }
    }
    
    public short CapHeight
    {
        get { return capHeight; }
    }
    
    public ushort DefaultChar
    {
        get { return defaultChar; }
    }
    
    public ushort BreakChar
    {
        get { return breakChar; }
    }
    
    public ushort MaxContext
    {
        get { return maxContext; }
    }
    
    internal override void Read(BigEndianReader reader)
    {
        // Field order must match the stored layout exactly: each read advances the reader, so
        // dropping or reordering one read shifts every later field.
        reader.SeekTo(Offset());
        version=reader.ReadUInt16BigEndian();
        
        averageCharWidth=reader.ReadInt16();
        weightClass=reader.ReadUInt16BigEndian();
        widthClass=reader.ReadUInt16BigEndian();
        fsType=reader.ReadUInt16BigEndian();
        subscriptXSize=reader.ReadInt16();
        subscriptYSize=reader.ReadInt16();
        subscriptXOffset=reader.ReadInt16();
        subscriptYOffset=reader.ReadInt16();
        superscriptXSize=reader.ReadInt16();
        superscriptYSize=reader.ReadInt16();
        superscriptXOffset=reader.ReadInt16();
        superscriptYOffset=reader.ReadInt16();
        strikeoutSize=reader.ReadInt16();
        strikeoutPosition=reader.ReadInt16();
        familyClass=reader.ReadInt16();
        
        // Copies 10 bytes into panose starting at index 0; the existing array is filled rather
        // than replaced.
        reader.ReadInto(10,panose,0);
        
        unicodeRange[0]=reader.ReadUInt32BigEndian();
        unicodeRange[1]=reader.ReadUInt32BigEndian();
        unicodeRange[2]=reader.ReadUInt32BigEndian();
        unicodeRange[3]=reader.ReadUInt32BigEndian();
        
        reader.ReadInto(4,vendorId,0);
        
        selection=reader.ReadUInt16BigEndian();
        firstCharIndex=reader.ReadUInt16BigEndian();
        lastCharIndex=reader.ReadUInt16BigEndian();
        typoAscender=reader.ReadInt16();
        typoDescender=reader.ReadInt16();
        typoLineGap=reader.ReadInt16();
        winAscent=reader.ReadUInt16BigEndian();
        winDescent=reader.ReadUInt16BigEndian();
        
        // Version 0 tables end after winDescent, so the code-page ranges are set to zero instead
        // of being read.
        if (version>=1)
        {
            codePageRange[0]=reader.ReadUInt32BigEndian();
            codePageRange[1]=reader.ReadUInt32BigEndian();
        }
        else
        {
            codePageRange[0]=0;
            codePageRange[1]=0;
        }
        
        // Version 2 and later add x-height, cap height, the default and break characters and the
        // context length. For versions 0 and 1 these fields keep whatever they held before.
        if (version>=2)
        {
            xHeight=reader.ReadInt16();
            capHeight=reader.ReadInt16();
            defaultChar=reader.ReadUInt16BigEndian();
            breakChar=reader.ReadUInt16BigEndian();
            maxContext=reader.ReadUInt16BigEndian();
        }
        
        // Version 5 and later add the lower and upper optical point sizes.
        if (version>=5)
        {
            lowerOpticalPointSize=reader.ReadUInt16BigEndian();
            upperOpticalPointSize=reader.ReadUInt16BigEndian();
        }
        
        base.Read(reader);
    }

    internal override void Serialize(out byte[] data, out uint checksum, out uint length)
    {
        // An unmodified table is passed through as the base class produces it, and none of the
        // fixed values below are applied.
        if (!IsModified())
        {
            base.Serialize(out data, out checksum, out length);
            return;
        }
        
        MemoryStream stream;
        BigEndianWriter writer;
        
        // When the table is modified, the fields below are replaced by constants regardless of
        // what Read loaded. Version, vendorId, unicodeRange[2] and [3], the other PANOSE bytes and
        // the optical sizes keep their current values.
        codePageRange[0]=0x20000111;
        codePageRange[1]=0x41000000;
        
        selection=0x40;
        weightClass=400;
        widthClass=0x5;
        fsType=8;
        typoAscender=0x59a;
        typoDescender=-0x19a;
        typoLineGap=0xcd;
        averageCharWidth=0x430;
        subscriptXSize=0x59a;
        subscriptYSize=0x533;
        subscriptXOffset=0;
        subscriptYOffset=0x11b;
        superscriptXSize=0x59a;
        superscriptYSize=0x533;
        superscriptXOffset=0;
        superscriptYOffset=0x3d1;
        strikeoutSize=0x66;
        strikeoutPosition=0x212;
        unicodeRange[0]=0x800000A7;
        unicodeRange[1]=0x5000004A;
        capHeight=0x59a;
        xHeight=0x400;
        panose[0]=2;
        panose[2]=5;
        winAscent=0x6B4;
        winDescent=0x1A2;
        firstCharIndex=32;
        lastCharIndex=0xFB02;
        breakChar=0x20;
        defaultChar=0;
        maxContext=0;
        familyClass=0;
        stream=new MemoryStream();
        writer=new BigEndianWriter(stream,true);
        
        try
        {
            // The writes mirror Read field by field, with identical version tests, so a table
            // written here reads back with the same layout.
            writer.WriteUInt16(version);
            writer.WriteInt16(averageCharWidth);
            writer.WriteUInt16(weightClass);
            writer.WriteUInt16(widthClass);
            writer.WriteUInt16(fsType);
            writer.WriteInt16(subscriptXSize);
            writer.WriteInt16(subscriptYSize);
            writer.WriteInt16(subscriptXOffset);
            writer.WriteInt16(subscriptYOffset);
            writer.WriteInt16(superscriptXSize);
            writer.WriteInt16(superscriptYSize);
            writer.WriteInt16(superscriptXOffset);
            writer.WriteInt16(superscriptYOffset);
            writer.WriteInt16(strikeoutSize);
            writer.WriteInt16(strikeoutPosition);
            writer.WriteInt16(familyClass);
            writer.WriteBytes(panose);
            writer.WriteUInt32(unicodeRange[0]);
            writer.WriteUInt32(unicodeRange[1]);
            writer.WriteUInt32(unicodeRange[2]);
            writer.WriteUInt32(unicodeRange[3]);
            writer.WriteBytes(vendorId);
            writer.WriteUInt16(selection);
            writer.WriteUInt16(firstCharIndex);
            writer.WriteUInt16(lastCharIndex);
            writer.WriteInt16(typoAscender);
            writer.WriteInt16(typoDescender);
            writer.WriteInt16(typoLineGap);
            writer.WriteUInt16(winAscent);
            writer.WriteUInt16(winDescent);
            
            if (version>=1)
            {
                writer.WriteUInt32(codePageRange[0]);
                writer.WriteUInt32(codePageRange[1]);
            }
            
            if (version>=2)
            {
                writer.WriteInt16(xHeight);
                writer.WriteInt16(capHeight);
                writer.WriteUInt16(defaultChar);
                writer.WriteUInt16(breakChar);
                writer.WriteUInt16(maxContext);
            }
            
            if (version>=5)
            {
                writer.WriteUInt16(lowerOpticalPointSize);
                writer.WriteUInt16(upperOpticalPointSize);
            }

            // WriteTable takes the filled writer and stream and yields the returned data, checksum
            // and length.
            WriteTable(writer, stream, out data, out checksum, out length);
        }
        finally
        {
            // Disposal sits in finally so the writer is released even if a write or WriteTable
            // throws.
            if (writer != null)
            {
                ((IDisposable)writer).Dispose();
            }
        }
    }
}
