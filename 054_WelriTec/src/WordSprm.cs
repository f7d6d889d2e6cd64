using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using WelriTec.Core.Biff_Records;

/// <summary>
/// Represents a sprm, not to be confused with SPRM actions.  This is just a packaging whereas SPRM actions are what Word actually does.
/// </summary>
[CLSCompliant(false)]
internal class WordSprm : BinaryHelper
{
	#region Fields
	private ushort rawValue = 0;
	private int presetLength;
	private byte[] data;
	#endregion

    #region Vars
    private const int OpcodeMask = 0x01FF;  //0000 0001 1111 1111
    private const int OpcodeShift = 0;      //0000 0000 0000 0000
    private const int ComplexBit = 9;
    private const int TypeMask = 0x1C00;    //0001 1100 0000 0000
    private const int TypeShift = 10;
    private const int SizeMask = 0xE000;    //1110 0000 0000 0000
    private const int SizeShift = 13;
    private const int WordMask = 0xFFFF;    //1111 1111 1111 1111
    private const int LongLengthSprm = 0xD608;
    #endregion

    #region Properties
    /// <summary>
    /// Gets the opcode bits stored in the SPRM.
    /// </summary>
    internal int GetOpcode()
    {
        return BinaryHelper.dvx( rawValue, OpcodeMask, OpcodeShift );
    }

    /// <summary>
    /// Sets the opcode bits stored in the SPRM.
    /// </summary>
    internal void SetOpcode( int value )
    {
        rawValue = (ushort)( BinaryHelper.dvw( rawValue, OpcodeMask, value << OpcodeShift ) & WordMask );
    }

    internal bool GetComplexFlag()
    {
        return BinaryHelper.dvw( rawValue, ComplexBit );
    }

    internal void SetComplexFlag( bool value )
    {
        rawValue = (ushort)( BinaryHelper.dvw( rawValue, ComplexBit, value ) & WordMask );
    }

    /// <summary>
    /// Gets the type of action this SPRM contains.
    /// </summary>
    internal WordSprmType GetSprmType()
    {
        return (WordSprmType)BinaryHelper.dvx( rawValue, TypeMask, TypeShift );
    }

    /// <summary>
    /// Sets the type of action this SPRM contains.
    /// </summary>
    internal void SetSprmType( WordSprmType value )
    {
        rawValue = (ushort)( BinaryHelper.dvw( rawValue, TypeMask, (int)value << TypeShift ) & WordMask );
    }

    /// <summary>
    /// Gets the size of the operand stored in this SPRM.
    /// </summary>
    internal WordSprmOperandSize GetOperandSize()
    {
        return (WordSprmOperandSize)BinaryHelper.dvx( rawValue, SizeMask, SizeShift );
    }

    /// <summary>
    /// Sets the size of the operand stored in this SPRM.
    /// </summary>
    internal void SetOperandSize( WordSprmOperandSize value )
    {
        rawValue = (ushort)( BinaryHelper.dvw( rawValue, SizeMask, (int)value << SizeShift ) & WordMask );
    }

    /// <summary>
    /// Gets the number of bytes in the operand that has been filled in.
    /// </summary>
    internal int GetDataLength()
    {
        if( data == null ) return 0;
        return data.Length;
    }

    /// <summary>
    /// Gets the sprm operand as a series of bytes.
    /// </summary>
    internal byte[] GetDataBuffer()
    {
        if( presetLength > 0 && data == null )
            data = new byte[ presetLength ];
        return data;
    }

    /// <summary>
    /// Sets the sprm operand as a series of bytes.
    /// </summary>
    internal void SetData( byte[] value )
    {
        data = value;
    }

    /// <summary>
    /// Gets the operand as if it is a <see langword="bool"/>.
    /// </summary>
    internal bool ReadBool()
    {
        if( GetDataLength() > 0 )
            return ( data[ 0 ] != 0 );

        return false;
    }

    /// <summary>
    /// Sets the operand as if it is a <see langword="bool"/>.
    /// </summary>
    internal void WriteBool( bool value )
    {
        data = new byte[ GetOperandByteCount( GetOperandSize() ) ];

        data[ 0 ] = (byte)( value ? 1 : 0 );
    }

    /// <summary>
    /// Gets the operand as if it is a <see langword="byte"/>.
    /// </summary>
    internal byte ReadByte()
    {
        if( GetDataLength() > 0 )
            return GetDataBuffer()[ 0 ];

        return 0;
    }

    /// <summary>
    /// Sets the operand as if it is a <see langword="byte"/>.
    /// </summary>
    internal void WriteByte( byte value )
    {
        if( ReadByte() != value )
            SetData( new byte[] { value } );
    }

    /// <summary>
    /// Gets the operand as if it is an <see langword="ushort"/>.
    /// </summary>
    internal ushort ReadUInt16()
    {
        if( GetDataLength() != 2 ) return 0;

        return BitConverter.ToUInt16( GetDataBuffer(), 0 );
    }

    /// <summary>
    /// Sets the operand as if it is an <see langword="ushort"/>.
    /// </summary>
    internal void WriteUInt16( ushort value )
    {
        if( ReadUInt16() != value )
            SetData( BitConverter.GetBytes( value ) );
    }

    /// <summary>
    /// Gets the operand as if it is an <see langword="short"/>.
    /// </summary>
    internal short ReadInt16()
    {
        if( GetDataLength() != 2 ) return 0;

        return BitConverter.ToInt16( GetDataBuffer(), 0 );
    }

    /// <summary>
    /// Sets the operand as if it is an <see langword="short"/>.
    /// </summary>
    internal void WriteInt16( short value )
    {
        if( ReadInt16() != value )
            SetData( BitConverter.GetBytes( value ) );
    }

    /// <summary>
    /// Gets the operand as if it is an <see langword="int"/>.
    /// </summary>
    internal int ReadInt32()
    {
        if( GetDataLength() != 4 ) return 0;

        return BitConverter.ToInt32( GetDataBuffer(), 0 );
    }

    /// <summary>
    /// Sets the operand as if it is an <see langword="int"/>.
    /// </summary>
    internal void WriteInt32( int value )
    {
        if( ReadInt32() != value )
            SetData( BitConverter.GetBytes( value ) );
    }

    /// <summary>
    /// Gets the operand as if it is an <see langword="uint"/>.
    /// </summary>
    internal uint ReadUInt32()
    {
        if( GetDataLength() != 4 ) return 0;

        return BitConverter.ToUInt32( GetDataBuffer(), 0 );
    }

    /// <summary>
    /// Sets the operand as if it is an <see langword="uint"/>.
    /// </summary>
    internal void WriteUInt32( uint value )
    {
        if( ReadUInt32() != value )
            SetData( BitConverter.GetBytes( value ) );
    }

    /// <summary>
    /// Gets the operand as if it is a byte array.
    /// </summary>
    internal byte[] ReadBytes()
    {
        return GetDataBuffer();
    }

    /// <summary>
    /// Sets the operand as if it is a byte array.
    /// </summary>
    internal void WriteBytes( byte[] value )
    {
        SetData( value );
    }

    internal int GetRawValue()
    {
        return rawValue;
    }

    internal void SetRawValue( int value )
    {
        rawValue = (ushort)value;
    }

    internal ushort GetRawWord()
    {
        return rawValue;
    }

    internal void SetRawWord( ushort value )
    {
        rawValue = value;
    }

    internal override int GetSize()
    {
        if( cachedSize == 0x7FFF )
            cachedSize = CalculateSize();
        return cachedSize;
    }

    internal WordSprmOptionType GetOptionType()
    {
        return (WordSprmOptionType)rawValue;
    }

    #endregion

    #region Constructors
    internal WordSprm(  )
    {
    }

    internal WordSprm( int reserved )
    {
        rawValue = (ushort)reserved;

        presetLength = GetOperandByteCount( GetOperandSize() );
    }

    /// <summary>
    /// Creates a new SPRM from a stream.
    /// </summary>
    /// <param name="stream">The stream to read the SPRM from.</param>
    internal WordSprm( Stream stream)
        : this( )
    {
        ReadFromStream( stream );
    }
    #endregion

    #region Converters
    internal int ParseFrom( byte[] bytes, int position )
    {
        int self_size = 0;

        if( position + 2 > bytes.Length )
            throw new ArgumentOutOfRangeException( "This apparently should never happen." );

        rawValue = BitConverter.ToUInt16( bytes, position );
        position += 2;

        if( position + 1 > bytes.Length )
            return position + 1;

        if( GetOperandSize() != WordSprmOperandSize.Variable )
        {
            self_size = GetOperandByteCount( GetOperandSize() );
        }
        else if( rawValue == LongLengthSprm )
        {
            if( position + 2 > bytes.Length )
                return position + 2;
            self_size = BitConverter.ToUInt16( bytes, position ) - 1;
            position += 2;
        }
        else
        {
            self_size = bytes[ position ];
            position++;
        }

        if( self_size < 0 )
            self_size = 0;

        data = new byte[ self_size ];
        int available = Math.Min( self_size, Math.Max( 0, bytes.Length - position ) );
        if( available > 0 )
            Array.Copy( bytes, position, data, 0, available );
        position += self_size;
        return position;
    }
    
    /// <param name="stream">The stream to load self from.</param>
    internal void ReadFromStream( Stream stream )
    {
        int self_size = 0;
        byte[] datain = new byte[ 2 ];
        stream.Read( datain, 0, 2 );
        rawValue = BitConverter.ToUInt16( datain, 0 );

        if( GetOperandSize() != WordSprmOperandSize.Variable )
        {
            self_size = GetOperandByteCount( GetOperandSize() );
        }
        else if( rawValue == LongLengthSprm )
        {
            stream.Read( datain, 0, 2 );
            self_size = BitConverter.ToUInt16( datain, 0 ) - 1;
        }
        else
        {
            self_size = stream.ReadByte();
        }

        if( self_size < 0 )
            self_size = 0;

        data = new byte[ self_size ];
        stream.Read( data, 0, self_size );
    }

    /// <summary>
    /// Converts this Sprm into a byte array that can be copied into the given
    /// byte array.
    /// </summary>
    internal override int WriteTo(byte[] bytes, int position)
    {
        int start = 0;

        if( bytes == null )
            throw new ArgumentNullException( "Not gonna happen." );

        if( position < 0 || position + GetSize() > bytes.Length )
            throw new ArgumentOutOfRangeException( "This is not supposed to happen, seeing as if it did, " +
                "we're trying to copy from or to an array outside the range " +
                "of that array:\r\n(srcPos=" + position + ",dstPos" + start +
                "). This can be (not to say is all the time) checked. " +
                "Resolve your bugs BEFORE EXECUTION!\r\n" +
                "Anyone who actually finds this text thrown in an exception " +
                "somewhere can it to me." );

        start = position;
        BitConverter.GetBytes( rawValue ).CopyTo( bytes, position );
        position += 2;

        if( GetOperandSize() == WordSprmOperandSize.Variable )
        {
            if( rawValue == LongLengthSprm )
            {
                ushort tSize = (ushort)(data.Length + 1);
                byte[] tByte = BitConverter.GetBytes( tSize );
                bytes[position++] = tByte[0];
                bytes[position++] = tByte[1];
            }
            else
            {
                byte size = (byte)(data.Length);
                bytes[position++] = size;
            }
        }

        if( data == null )
            return position - start;

        data.CopyTo( bytes, position );
        return position - start + data.Length;
    }

    internal int WriteRecord( BinaryWriter writer, Stream stream )
    {
        int start = 0;

        if( writer == null )
            throw new ArgumentNullException( "If the writer is empty, we can't exactly write to " +
                "it." );

        start = (int)stream.Position;
        writer.Write( rawValue );

        if( GetOperandSize() == WordSprmOperandSize.Variable )
        {
            if( rawValue == LongLengthSprm )
            {
                ushort tSize = (ushort)(data.Length + 1);
                writer.Write( tSize );
            }
            else
            {
                byte size = (byte)(data.Length);
                writer.Write( size );
            }
        }

        if( data == null )
            data = new byte[ GetOperandByteCount( GetOperandSize() ) ];

        writer.Write( data );
        return (int)( stream.Position - start );
    }
    #endregion

    #region Misc Methods.
    internal WordSprm Clone()
    {
        WordSprm clone = null;

        if( GetDataBuffer() == null )
            return null;

        clone = new WordSprm();
        clone.SetRawValue( GetRawValue() );

        if( GetDataLength() > 0 )
            clone.SetData( new byte[ GetDataLength() ] );

        if( clone.GetDataBuffer() != null )
            GetDataBuffer().CopyTo( clone.GetDataBuffer(), 0 );

        return clone;
    }
    #endregion

    #region Statics
    /// <summary>
    /// Attempts to convert the given <see cref="WordSprmOperandSize"/>
    /// into a number of bytes.
    /// </summary>
    /// <param name="size">The operand size that represents a certain number of bytes.</param>
    /// <returns>The number of bytes that the given operand size represents.  -1 for variable size.</returns>
    internal static int GetOperandByteCount( WordSprmOperandSize size )
    {
        switch( size )
        {
            case WordSprmOperandSize.OneBit:
            case WordSprmOperandSize.OneByte:
                return 1;
            case WordSprmOperandSize.TwoBytes:
            case WordSprmOperandSize.TwoBytes2:
            case WordSprmOperandSize.TwoBytes3:
                return 2;
            case WordSprmOperandSize.FourBytes:
                return 4;
            case WordSprmOperandSize.Variable:
                return -1;   // Variable so -1 = Unknown.
            case WordSprmOperandSize.ThreeBytes:
                return 3;
        }
        throw new ArgumentOutOfRangeException( "WordSprmID is invalid." );
    }

    /// <summary>
    /// Tries to split an integer containing a sprm action into an actual
    /// action and operand size.
    /// </summary>
    /// <param name="reserved">The 16-bit value containing the action and operand size.</param>
    /// <param name="type">The word sprm type (action) of the 16-bit value.</param>
    /// <param name="size">The operand size of the 16-bit value.</param>
    internal static void DecodeSprm( int reserved, out WordSprmType type, out WordSprmOperandSize size )
    {
        type = (WordSprmType)BinaryHelper.dvx( reserved, TypeMask, TypeShift );
        
        int tSize = BinaryHelper.dvx(reserved,SizeMask,SizeShift);
        size = (WordSprmOperandSize)tSize;
    }
    #endregion

    #region Old
    private short cachedSize = 0x7FFF;
    
    private short CalculateSize()
    {
        int pos = 2;

        if( GetOperandSize() == WordSprmOperandSize.Variable )
            pos++;

        if( rawValue == LongLengthSprm )
            pos++;

        return (short) ( pos + ( ( GetDataBuffer() == null ) ? 0 : data.Length ) );
    }
    #endregion
}
