/// <summary>
/// Holds a collection of property entries keyed by numeric codes and moves it to and from a
/// length-prefixed binary form. The stream constructor reads a 2-byte size, then reads WordSprm
/// entries until that many bytes are consumed. CopyToBuffer writes the same layout back, and
/// ComputeSize reports its length. Typed accessor pairs read an entry or fall back to a default,
/// and store a value only when it differs from that default.
/// </summary>
[System.CLSCompliant(false)]
internal class DocumentProperties : BinaryIoHelper
{
    /// <summary>
    /// Every accessor reads and writes this collection. Store(PropertyCollection) replaces it, so
    /// later reads and writes go to the new collection.
    /// </summary>
    private PropertyCollection properties = new PropertyCollection();

    [System.Runtime.CompilerServices.SpecialName]
    internal PropertyCollection Store()
    {
        return properties;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Store( PropertyCollection A_0 )
    {
        properties = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Columns()
    {
        // Counts the stored entries, not the value that Columns2 reports.
        return properties.Count;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override int ComputeSize()
    {
        // The extra 2 bytes are the size prefix that CopyToBuffer writes ahead of the collection.
        return 2 + properties.ComputeSize();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ushort PageWidth()
    {
        return properties.GetUShortOrDefault( 45079, 0 );
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void PageWidth( ushort A_0 )
    {
        // Zero is the getter's fallback when the entry is absent, so it is not stored.
        if( A_0 != 0 )
        {
            properties.SetValue( 45079, A_0 );
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ushort PageHeight()
    {
        return properties.GetUShortOrDefault( 45080, 0 );
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void PageHeight( ushort A_0 )
    {
        if( A_0 != 0 )
        {
            properties.SetValue( 45080, A_0 );
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool Visible()
    {
        return properties.GetBoolOrDefault( 12298, false );
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Visible( bool A_0 )
    {
        // False is the getter's fallback, so only true is stored.
        if( A_0 )
        {
            properties.SetValue( 12298, A_0 );
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal byte Scale()
    {
        return properties.GetByteOrDefault( 12297, 2 );
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Scale( byte A_0 )
    {
        // 2 is the getter's fallback when the entry is absent, so only other values are stored.
        if( A_0 != 2 )
        {
            properties.SetValue( 12297, A_0 );
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Columns2()
    {
        // The entry holds the count minus one, so an absent entry gives 0 + 1 = 1.
        return properties.GetUShortOrDefault( 20491, 0 ) + 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Columns( int A_0 )
    {
        if( A_0 < 1 )
        {
            throw new System.ArgumentOutOfRangeException();
        }
        // Example: Columns(3) stores 2, and Columns2 then returns 3.
        properties.SetValue( 20491, (ushort)( A_0 - 1 ) );
    }

    internal DocumentProperties()
    {
        
    }

    internal DocumentProperties( bool A_0 ) : this()
    {
        // A false argument leaves the collection empty, the same as the parameterless constructor.
        if( A_0 )
        {
            properties.SetValue( 45071, (ushort)720 );
            properties.SetValue( 45072, (ushort)720 );
            properties.SetValue( 12306, true );
            properties.SetValue( 12293, true );
            properties.SetValue( 45087, (ushort)12240 );
            properties.SetValue( 45088, (ushort)15840 );
            // These two entries are the ones PageWidth and PageHeight read, so both start at 720
            // here.
            properties.SetValue( 45079, (ushort)720 );
            properties.SetValue( 45080, (ushort)720 );
            properties.SetValue( 12317, true );
            properties.SetValue( 36876, (ushort)720 );
            properties.SetValue( 36899, (ushort)1440 );
            properties.SetValue( 45089, (ushort)1440 );
            properties.SetValue( 36900, (ushort)1440 );
            properties.SetValue( 45090, (ushort)1440 );
            properties.SetValue( 20508, (ushort)1 );
        }
    }

    internal DocumentProperties( System.IO.Stream A_0 ) : this()
    {
        ReadFrom( A_0 );
    }

    private void ReadFrom( System.IO.Stream A_0 )
    {
        byte[] array = new byte[2];
        int num = A_0.Read( array, 0, 2 );
        if( num != 2 )
        {
            throw new System.Exception(Spire.CompoundFile.Doc.ClipboardData.DecodeString("\x56b7\x1b72\x2b4c\x11d9\xb775\xc69f\xa01\x3beb\x5b0c\x2bb0\x126a\xb86b\xc51d\x70d\x5b29\x2bfa\x125c\xb877\xc5b0\x72a\x5ba7\x2bf4\x1178\xb17e\xc590\x78b\x5b2f\x2ba2\x1179", 9 ));
        }
        // The prefix is read in the machine's byte order and counts the bytes after itself.
        // Example: a prefix of 12 with Position at 102 after the read gives an end of 114.
        int num2 = (int)( System.BitConverter.ToUInt16( array, 0 ) + (ulong)A_0.Position );
        // Each WordSprm is built from the stream, and the loop reaches its end only as those reads
        // advance Position.
        while( A_0.Position < num2 )
        {
            WordSprm item = new WordSprm(A_0);
            properties.Add( item );
        }
    }

    internal override int CopyToBuffer( byte[] A_0, int A_1 )
    {
        // The collection size is cast to ushort to fit the two-byte prefix.
        ushort num = (ushort)properties.ComputeSize();
        if( A_0 == null )
        {
            throw new System.ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.DecodeString("\x56b7\x1b74\x2b6b\x11fe\xb744\xc6a5\xa03\x3bf7\x5b23\x2bb9\x1264\xb868\xc52b\x70c\x5b10\x2bea\x1244\xb86a\xc5a2\x725\x5ba0\x2be8\x1262\xb15d\xc58a\x78d\x5b10\x2bf5\x1262", 6 ));
        }
        if( A_1 < 0 || A_1 + num > A_0.Length )
        {
            throw new System.ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.DecodeString("\x56b7\x1b75\x2b6b\x11fe\xb744\xc6a5\xa03\x3bf7\x5b23\x2bb9\x1264\xb868\xc52b\x70c\x5b10\x2bea\x1244\xb86a\xc5a2\x725\x5ba0\x2be8\x1262\xb15d\xc58a\x78d\x5b10\x2bf5\x1262", 6 ));
        }
        int num2 = A_1;
        System.BitConverter.GetBytes( num ).CopyTo( A_0, A_1 );
        A_1 += 2;
        A_1 += properties.CopyToBuffer( A_0, A_1 );
        // Returns the bytes written: the 2-byte prefix plus the count the collection reported.
        return A_1 - num2;
    }
}
