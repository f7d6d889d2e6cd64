/*
 * Enumerations for MIME decoding and encoding: transfer encodings, decoding and encoding flags,
 * encoding schemes, encoder stream direction, line ending states, and the states of
 * QPDecodeerState and QPEncoderState.
 */
using System;

namespace RenvoNex.Implementation.Parsing.Mime
{
    internal enum ContentTransferEncoding
    {
        /// <summary>
        /// QuotedPrintable, not Unknown, is zero, so an unassigned ContentTransferEncoding reads as
        /// QuotedPrintable; Unknown has to be set explicitly as -1.
        /// </summary>
        Unknown = -1,
        SevenBit = 2,
        EightBit = 3,
        Binary = 4,
        QuotedPrintable = 0,
        Base64 = 1,
        UUEncode = 5,
        BinHex = 6,
    }
    
    [Flags]
    internal enum DecodingFlags
    {
        /// <summary>
        /// AllEncodings masks the low 16 bits, covering Rfc2047, Rfc2231 and Jis (1, 2, 4), while
        /// FallbackToRaw at 0x10000 and AllowControlCharacters at 0x20000 lie outside it.
        /// </summary>
        AllEncodings = 0x0000FFFF,
        AllowControlCharacters = 0x00020000,
        FallbackToRaw = 0x00010000,
        Jis = 4,
        None = 0,
        Rfc2047 = 1,
        Rfc2231 = 2
    }
    
    internal enum EncoderStreamAccess : byte
    {
        Read = 0x00,
        Write = 0x01
	}
	
	[Flags]
	internal enum EncodingFlags
	{
		EnableRfc2231 = 0x00000002,
		ForceReencode = 0x00000001,
		None = 0
	}
    
    internal enum EncodingScheme
    {
        EightBit = 4,
        Jis = 3,
        None = 0,
        Rfc2047 = 1,
        Rfc2231 = 2
    }
    
    /// <summary> 
    /// Enumerates internal state values.
    /// </summary>
    internal enum LineTerminationState
    {
		CR = 1,
		CRLF = 0,
        NotInteresting = 4,
		Other = 2,
        Unknown = 3
	}
    
    internal enum QPDecodeerState
    {
        Normal,
        ExpectFirstByte,
        ExpectSecondByte,
        OmmitNextByte,
        WriteEqualsSign
    }
    
    internal enum QPEncoderState
    {
        Normal = 0,
        LastCr,
        LastSpace,
        LastSpaceCr,
        LastTab,
        LastTabCr,
        FinalCrLf
    }
}
