/*
 * Holds one 32-bit Unicode scalar value and converts a UTF-16 surrogate pair into it, after
 * checking that each half lies in the right range. Values come in through the explicit uint cast
 * or the private constructors and go out through the explicit cast back to uint, while the
 * comparison and equality operators all compare the stored scalar.
 */
using System;
namespace Spire.PdfViewer.Font.OpenType
{
    public struct CodePoint
    {
        int _unicodeMax;
        string[] _unicodes;

        uint _char32;

        private CodePoint(char char32)
        {
            _char32 = char32;
        }

        private CodePoint(uint char32)
        {
            _char32 = char32;
        }

        private CodePoint(char char32High, char char32Low)
        {
            // Both halves are checked by SurrogatePairToUnicodeScalar, which throws
            // ArgumentOutOfRangeException if either one is out of range.
            _char32 = (uint)CodePoint.SurrogatePairToUnicodeScalar(char32High, char32Low);
        }

        public static bool IsHighSurrogate(char c)
        {
            // 55296 to 56319 is the range 0xD800 to 0xDBFF.
            return (c >= 55296) && (c <= 56319);
        }

        public static bool IsLowSurrogate(char c)
        {
            // 56320 to 57343 is the range 0xDC00 to 0xDFFF.
            return (c >= 56320) && (c <= 57343);
        }

        public static CodePoint SurrogatePairToUnicodeScalar(char SurrogateHigh, char SurrogateLow)
        {
            if (!IsHighSurrogate(SurrogateHigh))
            {
                throw new ArgumentOutOfRangeException("SurrogateHight Value is not a High Surrogate.");
            }
            if (!IsLowSurrogate(SurrogateLow))
            {
                throw new ArgumentOutOfRangeException("SurrogateLow Value is not a Low Surrogate.");
            }
            // For high 0xD83D and low 0xDE00, the sum is 0x3D * 0x400 + 0x200 + 0x10000, which
            // gives 0x1F600. Valid pairs map into 0x10000 to 0x10FFFF.
            uint result = ((uint)SurrogateHigh - 0xd800) * 0x400 + ((uint)SurrogateLow - 0xdc00) + 0x10000;
            return (CodePoint)result;
        }

        // conversion
        static public explicit operator uint(CodePoint char32)
        {
            return char32._char32;
        }

        static public explicit operator CodePoint(uint char32)
        {
            return new CodePoint(char32);
        }

        static public bool operator < (CodePoint bg1, CodePoint bg2)
        {
            return bg1._char32 < bg2._char32;
        }

        static public bool operator > (CodePoint bg1, CodePoint bg2)
        {
            return bg1._char32 > bg2._char32;
        }

        static public bool operator == (CodePoint bg1, CodePoint bg2)
        {
            return bg1._char32 == bg2._char32;
        }

        static public bool operator != (CodePoint bg1, CodePoint bg2)
        {
            return bg1._char32 != bg2._char32;
        }

        public override bool Equals(Object o)
        {
            // This returns false for null and for any other type, including a boxed uint with the
            // same value.
            return (o is CodePoint) && this == ((CodePoint)o);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
