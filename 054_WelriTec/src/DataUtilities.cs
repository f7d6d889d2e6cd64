using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.Text;
using System.Reflection;
using System.Windows.Forms;

using WelriTec;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;


internal class DataUtilities
{
	// Methods
	#region Static methods



	static DataUtilities()
	{
		DefaultText = WelriTec.BookmarkStart.b("۩", 14);
		semicolonSeparators = new char[1]
		{
			';'
		};
		commaSeparators = new char[1]
		{
			','
		};
		hexDigits = new char[16]
		{
			'0',
			'1',
			'2',
			'3',
			'4',
			'5',
			'6',
			'7',
			'8',
			'9',
			'A',
			'B',
			'C',
			'D',
			'E',
			'F'
		};
	}

	private DataUtilities()
	{
    }


    #endregion



    #region Methods


    /// <summary>
    /// Stores the 32 bit integer value at the specified offset in the buffer.
    /// </summary>
    /// <param name="value"></param>
    /// <param name="buffer"></param>
    /// <param name="offset"></param>
    public static void WriteInt32(int value, byte[] buffer, int offset)
    {
        for (int i = 0; i < 4; i++)
        {
            buffer[offset + i] = (byte)value;
            value >>= 8;
        }
    }

    /// <summary>
    /// Stores the 32 bit integer value at the current position in the specified stream.
    /// </summary>
    /// <param name="value"></param>
    /// <param name="stream"></param>
    public static void WriteUInt32(uint value, Stream stream)
    {
        for (int i = 0; i < 4; i++)
        {
            stream.WriteByte((byte)value);
            value >>= 8;
        }
    }

    /// <summary>
    /// Writes the low byte of every character of the given string to the stream.
    /// </summary>
    /// <param name="text"></param>
    /// <param name="stream"></param>
    public static void WriteStringBytes(string text, Stream stream)
    {
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            stream.WriteByte((byte)c);
        }
    }



    /// <summary>
    /// Returns whether a 64 bit integer value is odd.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static bool IsOdd(long value)
    {
        return ((value & 1) != 0);
    }

	/// <summary>
	/// 64 bit quotient rounded up when there is a residual
	/// </summary>
	/// <param name="value"></param>
	/// <param name="divisor"></param>
	/// <returns></returns>
	public static int CeilingDivide(long value, int divisor)
	{
            long quo = value / divisor;
            if (value % divisor != 0)
                quo++;
            return (int)quo;
	}

	/// <summary>
	/// Rounds a 64 bit value up to the next multiple of the given number
	/// </summary>
	/// <param name="value"></param>
	/// <param name="multiple"></param>
	/// <returns></returns>
	public static int RoundUpToMultiple(long value, int multiple)
	{
		return CeilingDivide(value, multiple) * multiple;
	}

	/// <summary>
	/// Moves the stream position to the next multiple of the alignment, growing the stream if needed
	/// </summary>
	/// <param name="stream"></param>
	/// <param name="alignment"></param>
	public static void AlignStream(Stream stream, int alignment)
	{
		long alignedPosition = RoundUpToMultiple(stream.Position, alignment);      
		if(stream.Length < alignedPosition)
			stream.SetLength(alignedPosition); 
		stream.Position = alignedPosition;
	}

	/// <summary>
	/// Peeks a few bytes from the current cursor position in a stream.
	/// </summary>
	/// <param name="stream"></param>
	/// <param name="count"></param>
	/// <returns></returns>
	public static byte[] PeekBytes(Stream stream, int count)
	{  
		long originalPosition = stream.Position;
		byte[] b = new byte[count];
		stream.Read(b,0,b.Length);
		stream.Position = originalPosition;			
		return b;
	}


                       
    public static void CopyStream(Stream source, Stream target)
    {
        byte[] buf = new byte[4096];
        int size;
        if (source == null)
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("ब", 11));
        if (target == null)
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("ब", 11));
        while ((size = source.Read(buf, 0, buf.Length)) > 0)
            target.Write(buf, 0, size);
    }

    public static MemoryStream ToMemoryStream(Stream stream)
    {
        if (stream is MemoryStream)
            return (MemoryStream)stream;
        MemoryStream ms = new MemoryStream((int)stream.Length);
        DataUtilities.CopyStream(stream, ms);
        return ms;
    }

    public static byte[] StreamToBytes(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("ब", 11));
        byte[] B = new byte[(int)stream.Length];
        using (MemoryStream ms = new MemoryStream(B))
        {
            stream.Position = 0;
            DataUtilities.CopyStream(stream, ms);
            return B;
        }
    }

    public static void CopyFileToStream(string path, Stream target)
    {
        using (Stream s = File.OpenRead(path))
            CopyStream(s, target);
    }

    public static byte[] ReadFileBytes(string path)
    {
        using (Stream s = File.OpenRead(path))
            return StreamToBytes(s);
    }

    public static Stream OpenResourceStream()
    {
        return CultureHelper.OpenEmbeddedResource(WelriTec.BookmarkStart.b("Ŗ", 13));
    }


    public static byte[] ReadResourceBytes()
    {
        using (Stream s = OpenResourceStream())
            return DataUtilities.StreamToBytes(s);
    }



	/// <summary>
	/// Converts all fields and values of an object into a string containing a line
	/// break after each entry.
	/// </summary>
	/// <param name="value"></param>
	/// <param name="title"></param>
	/// <returns></returns>
	public static string DumpFields(object value, string title)
	{
		StringBuilder text = new StringBuilder();			
		text.AppendFormat("\n{0}\n", title);
		Type objectType = value.GetType();
		FieldInfo[] fields = objectType.GetFields();	
		foreach(FieldInfo field in fields)
			text.AppendFormat("{0}: {1}, in hex: {2:x}\n", field.Name, field.GetValue(value), field.GetValue(value));		
		text.AppendFormat("{0}\n", title);
		return text.ToString();	
	}

	/// <summary>
	/// Checks if a string is not null and not empty.
	/// </summary>
	/// <param name="text"></param>
	/// <returns></returns>
	public static bool HasText(string text)
	{
		return(text != null && text.Length > 0);
	}

	/// <summary>
	/// Cuts a string to the given number of characters, ending it with a suffix when it is shortened.
	/// </summary>
	/// <param name="text"></param>
	/// <param name="length"></param>
	/// <returns></returns>
	public static string TruncateWithSuffix(string text, int length)
	{
		if(length <= 0)
            return string.Empty;

		if(!HasText(text))
            return string.Empty;

		if(length >= text.Length)
            return text;

		if(length <= WelriTec.BookmarkStart.b("ास", 0).Length)
            return text.Substring(0, length);

		return text.Substring(0, length - WelriTec.BookmarkStart.b("ास", 0).Length) + WelriTec.BookmarkStart.b("ास", 0);
	}

	/// <summary>
	/// Replaces a null string with an empty string.
	/// </summary>
	/// <param name="text"></param>
	/// <returns></returns>
	public static string NullToEmpty(string text)
	{
		if(text == null)
            return "";

		return text;
	}

	/// <summary>
	/// Throws an ArgumentException if a string is null or empty
	/// </summary>
	/// <param name="value"></param>
	/// <param name="paramName"></param>
	public static void ThrowIfEmpty(string value, string paramName)
	{
		if(!HasText(value))
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("Ɨ", 19), paramName);
    }

	/// <summary>
	/// Throws an ArgumentNullException if an object fails a null check.
	/// </summary>
	/// <param name="value"></param>
	/// <param name="paramName"></param>
	public static void ThrowIfNull(object value, string paramName)
	{
		if(value == null)
            throw new ArgumentNullException(paramName);
	}

	/// <summary>
	/// Throws an ArgumentOutOfRangeException if a value is not in range.
	/// </summary>
	/// <param name="value"></param>
	/// <param name="min"></param>
	/// <param name="max"></param>
	/// <param name="paramName"></param>
	public static void ValidateRange(int value, int min, int max, string paramName)
	{
		if(value < min || value > max)
            throw new ArgumentOutOfRangeException(paramName, string.Format(WelriTec.BookmarkStart.b("Ŗ", 17), min, max));
	}

	/// <summary>
	/// Throws an ArgumentOutOfRangeException if a value is not positive.
	/// </summary>
	/// <param name="value"></param>
	/// <param name="paramName"></param>
	public static void ValidatePositive(int value, string paramName)
	{
		if(value <= 0)
            throw new ArgumentOutOfRangeException(paramName, WelriTec.BookmarkStart.b("ॺ", 13));
	}

	public static double ClampToRange(double value, double min, double belowValue, double max, double aboveValue, bool throwOnError, string paramName)
	{
		if(value < min)
        {
            if(throwOnError)
                throw new ArgumentOutOfRangeException(paramName);
            else
                return belowValue;
        }
		if(value > max)
        {
            if(throwOnError)
                throw new ArgumentOutOfRangeException(paramName);
            else
                return aboveValue;
        }
		return value;
	}





	/// <summary>
	/// Returns an int after truncating a double.
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public static int TruncateToInt(double value)
	{
		long truncated = (long)value;
		return (int)truncated;
	}



	/// <summary>
	/// Returns whether the search string occurs in the specified string.
	/// </summary>
	/// <param name="text"></param>
	/// <param name="search"></param>
	/// <param name="ignoreCase"></param>
	/// <returns></returns>
	public static bool ContainsText(string text, string search, bool ignoreCase)
	{
		if(ignoreCase)
		{
			text = text.ToUpper();
			search = search.ToUpper();
		}
		return (text.IndexOf(search) >= 0);
	}
 
	/// <summary>
	/// Returns whether all characters in a string are in the ASCII range.
	/// </summary>
	/// <param name="text"></param>
	/// <returns></returns>
	public static bool IsAllAscii(string text)
	{
		foreach(char c in text)
		{
			if(c > 127) 
				return false;
		}
		return true;
	}



	/// <summary>
	/// Returns true if the string contains spaces only.
	/// </summary>
	/// <param name="text"></param>
	/// <returns></returns>
	public static bool IsAllSpaces(string text)
	{
		foreach(char c in text)
		{
			if(c != ' ')
				return false;
		}
		return true;
	}

	/// <summary>
	/// Returns true if the string contains white spaces only.
	/// </summary>
	/// <param name="text"></param>
	/// <returns></returns>
	public static bool IsAllWhiteSpace(string text)
	{
		foreach(char c in text)
		{
			if(!char.IsWhiteSpace(c))
				return false;
		}
		return true;
	}

	/// <summary>
	/// Returns true if the string contains one of the white spaces.
	/// </summary>
	/// <param name="text"></param>
	/// <returns></returns>
	public static bool HasNonWhiteSpace(string text)
	{
		foreach(char c in text)
		{
			if(char.IsWhiteSpace(c))
				return true;
		}
		return false;
	}



	/// <summary>
	/// Returns true if the given character code is a space, tab, line feed or carriage return. 
	/// </summary>
	/// <param name="code"></param>
	/// <returns></returns>
	public static bool IsWhiteSpaceCode(int code)
	{
		switch(code)
		{
			case ' ':
			case '\n':
			case '\r':
			case '\t':
				return true;
			default:
				return false;
		}
	}

		/// <summary>
	/// Converts a hexadecimal digit character to its integer value
	/// </summary>
	/// <param name="ch"></param>
	/// <returns></returns>	
	public static int HexValue(char ch)
	{
		int value;
		if (ch > '9')
            value = AlphabetIndex(ch) + 10;
		else
            value = ch - '0';

		if (value < 0 || value > 15)
            throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("Ɩ", 8));

		return value;
	}

	/// <summary>
	/// Returns the zero based position of a letter in the alphabet, ignoring case.
	/// </summary>
	/// <param name="ch"></param>
	/// <returns></returns>
	public static int AlphabetIndex(char ch)
	{
		int index = ch - (ch <= 'Z' ? 'A' : 'a');
		if(index < 0 || index > 25)
			throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("Ɩ", 0));
		return index;
	}

	/// <summary>
	/// Returns whether or not a given dec char is letter.
	/// </summary>
	/// <param name="code"></param>
	/// <returns></returns>
	public static bool IsAsciiLetter(int code)
	{
		if(code < 65)
            return false;
		if(code <= 122)
		{
			if(code >= 97) 
				return true;
			if(code <= 90) 
				return true;
			return false;
		}
		return false;
	}

	/// <summary>
	/// Returns whether or not a given dec char is letter or a digit.
	/// </summary>
	/// <param name="code"></param>
	/// <returns></returns>
	public static bool IsAsciiLetterOrDigit(int code)
	{			
		return(IsAsciiLetter(code) || IsAsciiDigit(code));
	}

	/// <summary>
	/// Returns true if the given char is in the hexadecimal number range.
	/// </summary>
	/// <param name="ch"></param>
	/// <returns></returns>
	public static bool IsHexDigit(char ch)
	{
            return (ch >= '0' && ch <= '9' ||
                ch >= 'A' && ch <= 'F' ||
                ch >= 'a' && ch <= 'f');
	}

	/// <summary>
	/// Returns whether a given string contains digits only.
	/// </summary>
	/// <param name="text"></param>
	/// <returns></returns>
	public static bool IsAllDigits(string text)
	{
		foreach(char c in text)
		{			
			if(!IsAsciiDigit(c))
				return false;
		}
		return true;
	}

	/// <summary>
	/// Returns whether a given string contains hexadecimal digits only.
	/// </summary>
	/// <param name="text"></param>
	/// <returns></returns>
	public static bool IsAllHexDigits(string text)
	{
		foreach(char c in text)
		{
			if(!IsHexDigit(c))
				return false;
		}
		return true;
	}

	/// <summary>
	/// Converts a byte array to a string in hexadecimal format.
	/// </summary>
	/// <param name="buffer"></param>
	/// <param name="offset"></param>
	/// <param name="count"></param>
	/// <param name="reverse"></param>
	/// <returns></returns>
	public static string ToHexString(byte[] buffer, int offset, int count, bool reverse)
	{
		StringBuilder Text = new StringBuilder(count * 2);		
		int step;			
		if(reverse)
		{
			offset += count - 1;
			step = -1;
		}
		else
			step = 1;
		for(int c = 0; c < count; c++)
		{
			Text.Append(ToHexChars(buffer[offset]));
			offset += step;
		}
		return Text.ToString();
	}

	/// <summary>
	/// Converts a byte to a char array in hexadecimal format.
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public static char[] ToHexChars(byte value)
	{
            char[] result = new char[2];
		result[0] = hexDigits[(value >> 4) & 0xf];
		result[1] = hexDigits[value   & 0xf];
		return result;
	}

	/// <summary>
	/// Converts a byte array to a string in hexadecimal format.
	/// </summary>
	/// <param name="buffer"></param>
	/// <returns></returns>
	public static string ToHexString(byte[] buffer)
	{
		return ToHexString(buffer, 0, buffer.Length, false);
	}

	/// <summary>
	/// Returns whether two strings are equal by ordinal comparison.
	/// </summary>
	/// <param name="first"></param>
	/// <param name="second"></param>
	/// <returns></returns>
	public static bool EqualsOrdinal(string first, string second)
	{
		return StringHelper.EqualsIgnoreCase(first, second);
	}

	/// <summary>
	/// Returns whether size 1 equals size 2 with a given accuracy,
	/// comparing against the rotated size 2 when requested.
	/// </summary>
	/// <param name="first"></param>
	/// <param name="second"></param>
	/// <param name="rotated"></param>
	/// <param name="tolerance"></param>
	/// <returns></returns>
	public static bool SizesApproximatelyEqual(SizeF first, SizeF second, bool rotated, double tolerance)
	{
		if(rotated)
			return Math.Abs(first.Width  - second.Height) <= tolerance && 
			       Math.Abs(first.Height - second.Width ) <= tolerance;
		return Math.Abs(first.Width  - second.Width ) <= tolerance && 
		       Math.Abs(first.Height - second.Height) <= tolerance;
	}

	/// <summary>
	/// Converts a byte to an array of boolean values.
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public static bool[] ByteToBits(byte value)
	{
            bool[] temp = new bool[8];
            for(int i = 0; i < temp.Length; i++)
                temp[i] = ((value & (0x1 << i)) != 0);
            return temp;
	}

	/// <summary>
	/// Converts a guid to a byte array.
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public static byte[] GuidToBigEndianBytes(Guid value)
	{
            byte[] temp = value.ToByteArray();
            Array.Reverse(temp, 0, 4);
            Array.Reverse(temp, 4, 2);
            Array.Reverse(temp, 6, 2);
            return temp;
    }

    /// <summary>
    /// Returns the separators to use, semicolons when the decimal separator is a comma.
    /// </summary>
    /// <returns></returns>
    public static char[] GetSeparators()
    {
        switch (ValueConverter2.GetDecimalSeparatorChar())
        {
            case ',':
                return semicolonSeparators;
            default:
                return commaSeparators;
        }
    }

    // Fields and Properties

    internal const int ModeZero = 0;
    internal const int ModeOne = 1;
    internal const int ModeTwo = 2;
    internal const int ModeThree = 3;
    internal const int ModeFour = 4;

    /// <summary>
    /// Default text.
    /// </summary>
    public static readonly string DefaultText;

    // separator sets returned by GetSeparators: semicolons and commas respectively.
    private static readonly char[] semicolonSeparators;
    private static readonly char[] commaSeparators;

    /// <summary>
    /// Map used for converting bytes to chars.
    /// </summary>
    private static readonly char[] hexDigits;

    /// <summary>
    /// Returns a fixed label text.
    /// </summary>
    internal static string GetLabel()
	{
		return WelriTec.BookmarkStart.b("्‍", 4);
    }

    /// <summary>
    /// Determines whether the data left to be read in the specified stream is equal to, 
    /// or greater than the given size.
    /// </summary>
    public static bool HasRemainingBytes(BinaryReader reader, int size)
	{
            return (size <= reader.BaseStream.Length - reader.BaseStream.Position);
	}

	/// <summary>
	/// Adds a SizeF object to a PointF object.
	/// </summary>
	/// <param name="point"></param>
	/// <param name="size"></param>
	/// <returns></returns>
	public static PointF OffsetPoint(PointF point, SizeF size)
	{
            return new PointF(point.X + size.Width, point.Y + size.Height);
	}

	/// <summary>
	/// Returns true if an Int is between '0' and '9'
	/// </summary>
	/// <param name="code"></param>
	/// <returns></returns>
	public static bool IsAsciiDigit(int code)
	{
            return (48 <= code && code <= 57);
	}

    /// <summary>
    /// Returns all files contained in the specified folder and optionally all sub folders.
    /// </summary>
    public static StringCollection ListFiles(string path, bool recursive)
    {
        StringCollection coll = new StringCollection();
        if (!recursive)
        {
            coll.AddRange(Directory.GetFiles(path));
            return coll;
        }
        GetFilesWorker(coll, path);
        return coll;
    }

    /// <summary>
    /// Worker method for the recursive ListFiles call.
    /// </summary>
    /// <param name="files"></param>
    /// <param name="path"></param>
    private static void GetFilesWorker(StringCollection files, string path)
    {
        files.AddRange(Directory.GetFiles(path));

        string[] subDirs = Directory.GetDirectories(path);
        foreach (string dir in subDirs)
            GetFilesWorker(files, dir);
    }

		/// <summary>
		/// Ignores the given exception.
		/// </summary>
		/// <param name="exception"></param>
		public static void IgnoreException(Exception exception)
		{
		}

		/// <summary>
		/// Returns whether or not a character is a member of a given chars array.
		/// </summary>
		/// <param name="chars"></param>
		/// <param name="ch"></param>
		/// <returns></returns>
		public static bool ContainsChar(char[] chars, char ch)
		{
			foreach(char c in chars)
			{
				if(ch == c) 
					return true;
			}
			return false;		
		}

		/// <summary>
		/// Removes all non digit characters from the end of the given string.
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		public static string TrimTrailingDigits(string text)
		{
			for(int i = text.Length - 1; i >= 0; i--)
			{
				if(char.IsDigit(text[i]))
					return text.Substring(0, i+1);
			}
			return text;
		}

		/// <summary>
		/// Creates a Uri if the given string is not empty and well formed,
		/// else returns null.
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		public static Uri CreateUriOrNull(string text)
		{
			if(!HasText(text))
                return null;

			try
			{
				return new Uri(text);
			}
            catch (UriFormatException)
			{
                return null;
			}
		}

    /// <summary>
    /// Disposes the given memory stream
    /// </summary>
    /// <param name="stream"></param>
    public static void DisposeStream(MemoryStream stream)
    {
        stream.Dispose();
    }

    /// <summary>
    /// Reverses the given string.
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public static string ReverseString(string text)
    {
        char[] chars = text.ToCharArray();
        Array.Reverse(chars);
        return new string(chars);
    }

    /// <summary>
    /// Rebuilds a string from its code points, stopping at the first zero code point.
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public static string EncodeCharsHex(string text)
    {
        StringBuilder Str = new StringBuilder();

        foreach (int c in new CodePointEnumerator(text))
        {
            if (c == 0) break;
            Str.Append(SurrogateHelper.ConvertFromCodePoint(c));
        }
        return Str.ToString();
    }

    #endregion
}
