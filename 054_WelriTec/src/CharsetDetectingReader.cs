using System;
using System.IO;
using System.Text;

internal class CharsetDetectingReader : TextReader
{
	private const int BufferSize=16384;
	private const int EndOfStream=-1;
	private Stream stream=null;
	/// <summary>
	/// byteBuffer holds raw bytes from the stream; bytePosition marks the first byte not yet
	/// decoded and byteLength the number of valid bytes, so bytes between them are still waiting
	/// for FillCharBuffer.
	/// </summary>
	private byte[] byteBuffer=null;
	private int bytePosition;
	private int byteLength;
	private Encoding detectedEncoding;
	private Decoder decoder;
	/// <summary>
	/// charBuffer holds decoded text; charPosition is the next character to hand out and charLength
	/// the end of the valid characters, so ReadChar and the scanning helpers work between them.
	/// </summary>
	private char[] charBuffer;
	private int charLength;
	private int charPosition;
	/// <summary>
	/// Detection runs in stages: first a fixed four-byte prefix check, then, if that finds nothing,
	/// decoding with defaultEncoding and scanning the text for a declared charset; afterwards the
	/// stream is rewound and every buffer reset so normal reads start again from the beginning.
	/// </summary>
	public CharsetDetectingReader(Stream source,Encoding defaultEncoding)
	{
		int bomLength;
		Decoder charsetDecoder;
		if(defaultEncoding==null)
		{
			defaultEncoding=Encoding.UTF8;
		}
		// The constructor must seek back to the start after probing, so a stream that cannot seek
		// is first copied in full into memory.
		if(!source.CanSeek)
		{
			source=CopyToMemory(source);
		}
		stream=source;
		byteBuffer=new byte[16384];
		// Only four bytes are needed for the prefix check in DetectDecoder; fewer may arrive on a
		// short stream, which makes DetectDecoder return null.
		byteLength=source.Read(byteBuffer,0,4);
		charBuffer=new char[16384];
		decoder=DetectDecoder(byteBuffer,ref bytePosition,byteLength);
		// DetectDecoder advances bytePosition past the prefix it matched, so this is the count of
		// prefix bytes (0 when none matched) to skip again after the rewind.
		bomLength=bytePosition;
		if(decoder==null)
		{
			decoder=defaultEncoding.GetDecoder();
			// The remaining 16380 bytes fill the buffer to 16384, so the charset scan sees at most
			// the first 16384 bytes, decoded with the default encoding.
			byteLength+=source.Read(byteBuffer,4,16380);
			FillCharBuffer();
			charsetDecoder=ResolveCharsetDecoder();
			if(charsetDecoder!=null)
			{
				decoder=charsetDecoder;
			}
		}
		// Rewinding discards everything decoded during detection; the text is decoded again from
		// byte zero with the chosen decoder.
		stream.Seek(0L,SeekOrigin.Begin);
		charPosition=charLength=0;
		// When a prefix was matched, its bytes are read and thrown away so they never appear as
		// text.
		if(bomLength>0)
		{
			source.Read(byteBuffer,0,bomLength);
		}
		// With both buffers empty, the first Read finds charPosition equal to charLength and
		// refills from the stream.
		bytePosition=byteLength=0;
	}
	/// <summary>
	/// Null unless a charset name was found in the text; a prefix match or the default encoding
	/// leaves it unset.
	/// </summary>
	public Encoding CurrentEncoding
	{
		get
		{
			return detectedEncoding;
		}
	}
	/// <summary>
	/// Reads in 100000-byte chunks until Read returns 0, then rewinds the copy to position 0 and
	/// closes the source, so the reader owns only the memory copy.
	/// </summary>
	private static Stream CopyToMemory(Stream source)
	{
		const int chunkSize=100000;
		var chunk=new byte[chunkSize];
		var memory=new MemoryStream();
		int read;
		while(true)
		{
			if((read=source.Read(chunk,0,chunkSize))>0)
			{
				memory.Write(chunk,0,read);
				continue;
			}
			break;
		}
		memory.Seek(0L,SeekOrigin.Begin);
		source.Close();
		return memory;
	}
	/// <summary>
	/// Compacts unread characters to the front, grows the buffer if needed, then decodes every
	/// pending byte after them. Example: charPosition 10, charLength 30 moves 20 characters to
	/// index 0; if 16384 more characters are needed, free is 16364, so the buffer grows to 32768.
	/// </summary>
	internal void FillCharBuffer()
	{
		int needed;
		int free;
		char[] larger;
		if(charPosition>0)
		{
			if(charPosition<charLength)
			{
				Array.Copy(charBuffer,charPosition,charBuffer,0,charLength-charPosition);
			}
			charLength-=charPosition;
			charPosition=0;
		}
		needed=decoder.GetCharCount(byteBuffer,bytePosition,byteLength-bytePosition);
		free=charBuffer.Length-charLength;
		if(free<needed)
		{
			larger=new char[charBuffer.Length+needed];
			Array.Copy(charBuffer,charPosition,larger,0,charLength-charPosition);
			charBuffer=larger;
		}
		// After compaction charPosition is 0, so new characters are written right after the kept
		// ones, and all pending bytes count as consumed.
		charLength=charPosition+decoder.GetChars(byteBuffer,bytePosition,byteLength-bytePosition,charBuffer,charPosition);
		bytePosition=byteLength;
	}
	/// <summary>
	/// Packs the next four bytes big-endian into one value and compares it against four-, three-
	/// and two-byte patterns in that order, advancing position by the length of the first match.
	/// With fewer than four bytes available it returns null without looking.
	/// </summary>
	internal static Decoder DetectDecoder(byte[] bytes,ref int position,int length)
	{
		uint value;
		uint head;
		if(4>length-position)
		{
			return null;
		}
		// Example: bytes 01 02 03 04 give 0x01020304; byte order in the value follows byte order
		// in the stream.
		value=(uint)(bytes[position]<<24|bytes[position+1]<<16|bytes[position+2]<<8|bytes[position+3]);
		head=value;
		if(value>1006632960U)
		{
			if(value==4278189823U)
			{
				position+=4;
				return new Utf32LittleEndianDecoder();
			}
			if(value==4294901758U)
			{
				position+=4;
				return new Utf32BigEndianDecoder();
			}
		}
		else
		{
			if(value==60U)
			{
				position+=4;
				return new Utf32BigEndianDecoder();
			}
			if(value==1006632960U)
			{
				position+=4;
				return new Utf32LittleEndianDecoder();
			}
		}
		// Dropping the low byte leaves the first three stream bytes for the three-byte comparison.
		head>>=8;
		if(head==15711167U)
		{
			position+=3;
			return Encoding.UTF8.GetDecoder();
		}
		// A second shift leaves only the first two bytes for the two-byte comparisons.
		head>>=8;
		if(head>15360U)
		{
			if(head==65279U)
			{
				position+=2;
				return Encoding.BigEndianUnicode.GetDecoder();
			}
			if(head==65534U)
			{
				position+=2;
				return new UnicodeEncoding(false,false).GetDecoder();
			}
		}
		else
		{
			if(head==60U)
			{
				position+=2;
				return new UnicodeEncoding(false,false).GetDecoder();
			}
			if(head==15360U)
			{
				position+=2;
				return Encoding.BigEndianUnicode.GetDecoder();
			}
		}
		return null;
	}
	/// <summary>
	/// Reads only from the decoded buffer and never refills, so the parsing helpers stay inside the
	/// text decoded during detection.
	/// </summary>
	private int ReadChar()
	{
		if(charPosition<charLength)
		{
			return charBuffer[charPosition++];
		}
		return EndOfStream;
	}
	private int PeekChar()
	{
		int c=ReadChar();
		if(c!=EndOfStream)
		{
			charPosition--;
		}
		return c;
	}
	/// <summary>
	/// A mismatch after the first character leaves the characters read so far consumed; only a
	/// failure on the first character leaves the position unchanged.
	/// </summary>
	private bool TryConsume(string text)
	{
		int c;
		int index;
		int length;
		c=PeekChar();
		if(c!=text[0])
		{
			return false;
		}
		index=0;
		length=text.Length;
		while(c!=EndOfStream&&index<length)
		{
			c=ReadChar();
			if(c!=text[index])
			{
				return false;
			}
			index++;
		}
		return true;
	}
	private void SkipWhitespace()
	{
		int mark;
		char c;
		c=(char)PeekChar();
		while(c==' '||c=='\t'||c=='\r'||c=='\n')
		{
			mark=charPosition;
			c=(char)ReadChar();
			if(!(c==' '||c=='\t'||c=='\r'||c=='\n'))
			{
				charPosition=mark;
			}
		}
	}
	/// <summary>
	/// Returns null when no quote character is next; otherwise it reads up to the matching quote of
	/// the same kind and returns the text between the quotes.
	/// </summary>
	private string ReadQuotedValue()
	{
		int start;
		int quote;
		int c;
		quote=PeekChar();
		if(quote!='\''&&quote!='"')
		{
			return null;
		}
		ReadChar();
		start=charPosition;
		c=ReadChar();
		while(c!=EndOfStream&&c!=quote)
		{
			c=ReadChar();
		}
		if(charPosition>start)
		{
			return new string(charBuffer,start,charPosition-start-1);
		}
		return "";
	}
	/// <summary>
	/// The attribute name must match case-insensitively, or null is returned.
	/// </summary>
	private string ReadAttributeValue(string name)
	{
		string actualName;
		SkipWhitespace();
		actualName=ReadTagName();
		if(!string.Equals(name,actualName,StringComparison.OrdinalIgnoreCase))
		{
			return null;
		}
		SkipWhitespace();
		if(!TryConsume(""))
		{
			return null;
		}
		SkipWhitespace();
		return ReadQuotedValue();
	}
	private string ReadAttribute(out string name)
	{
		SkipWhitespace();
		name=ReadTagName();
		if(name==null)
		{
			return null;
		}
		SkipWhitespace();
		if(!TryConsume(""))
		{
			return null;
		}
		SkipWhitespace();
		return ReadQuotedValue();
	}
	/// <summary>
	/// Consumes characters until the whole text has been matched in a row; any mismatch resets the
	/// match count to 0.
	/// </summary>
	private void SkipPastText(string text)
	{
		int c;
		int matched;
		int length;
		c=ReadChar();
		matched=0;
		length=text.Length;
		while(matched<length&&c!=EndOfStream)
		{
			if(text[matched]!=c)
			{
				matched=0;
			}
			else
			{
				matched++;
				if(matched==length)
				{
					return;
				}
			}
			c=ReadChar();
		}
	}
	/// <summary>
	/// When the opening test passes, the second attribute value is taken as the charset name; an
	/// unknown name makes Encoding.GetEncoding throw ArgumentException, which is ignored. Any
	/// failure falls back to the tag scan in ParseMetaCharsetDecoder.
	/// </summary>
	internal Decoder ResolveCharsetDecoder()
	{
		string version;
		string charset;
		Encoding encoding;
		if(TryConsume(""))
		{
			version=ReadAttributeValue("");
			if(version!=null)
			{
				charset=ReadAttributeValue("");
				if(charset!=null)
				{
					try
					{
						encoding=Encoding.GetEncoding(charset);
						if(encoding!=null)
						{
							detectedEncoding=encoding;
							return encoding.GetDecoder();
						}
					}
					catch(ArgumentException)
					{
					}
				}
				SkipPastText("");
			}
		}
		return ParseMetaCharsetDecoder();
	}
	/// <summary>
	/// Walks the decoded text for '&lt;' tags that pass the oo.ᜀ check, collecting two attribute
	/// values per tag; the first tag whose values yield a known encoding name wins, and null means
	/// none did.
	/// </summary>
	internal Decoder ParseMetaCharsetDecoder()
	{
		int c;
		string tagName;
		string attributeName;
		string attributeValue;
		string httpEquiv;
		string content;
		int start;
		int end;
		string charset;
		c=ReadChar();
		while(c!=EndOfStream)
		{
			if((char)c=='<')
			{
				tagName=ReadTagName();
				if(tagName!=null&&oo.ᜀ(tagName,""))
				{
					httpEquiv=null;
					content=null;
					while(true)
					{
						attributeValue=ReadAttribute(out attributeName);
						if(attributeName==null)
						{
							break;
						}
						if(oo.ᜀ(attributeName,""))
						{
							httpEquiv=attributeValue;
						}
						else if(oo.ᜀ(attributeName,""))
						{
							content=attributeValue;
						}
					}
					if(httpEquiv!=null&&oo.ᜀ(httpEquiv,"")&&content!=null)
					{
						// The name is cut from just after the second marker up to the next marker
						// or the end of content, then trimmed of surrounding spaces.
						start=content.IndexOf("");
						if(start>=0)
						{
							start=content.IndexOf("",start);
							if(start>=0)
							{
								start++;
								end=content.IndexOf("",start);
								if(end<0)
								{
									end=content.Length;
								}
								charset=content.Substring(start,end-start).Trim();
								try
								{
									Encoding encoding=Encoding.GetEncoding(charset);
									detectedEncoding=encoding;
									return encoding.GetDecoder();
								}
								catch(ArgumentException)
								{
								}
							}
						}
					}
				}
			}
			c=ReadChar();
		}
		return null;
	}
	/// <summary>
	/// Reads letters, digits, '-', '_' and ':' directly from charBuffer and returns null when the
	/// first character is not one of them.
	/// </summary>
	internal string ReadTagName()
	{
		int c;
		char ch;
		int start;
		c=PeekChar();
		if(c==EndOfStream)
		{
			return null;
		}
		ch=(char)c;
		start=charPosition;
		while(charPosition<charLength-1&&(char.IsLetterOrDigit(ch)||ch=='-'||ch=='_'||ch==':'))
		{
			ch=charBuffer[++charPosition];
		}
		if(start!=charPosition)
		{
			return new string(charBuffer,start,charPosition-start);
		}
		return null;
	}
	/// <summary>
	/// Skips spaces, CR and LF only; tabs are not skipped here, unlike SkipWhitespace.
	/// </summary>
	internal void SkipSpaces()
	{
		char c;
		c=(char)PeekChar();
		while(charPosition<charLength-1&&(c==' '||c=='\r'||c=='\n'))
		{
			c=charBuffer[++charPosition];
		}
	}
	/// <summary>
	/// Stops on the target without consuming it.
	/// </summary>
	internal void SkipPastChar(char target)
	{
		char c;
		c=(char)PeekChar();
		while(charPosition<charLength-1&&c!=target)
		{
			c=charBuffer[++charPosition];
		}
	}
	/// <summary>
	/// Example: for `x = 'ab'` it skips to '=', steps over it and the spaces, takes the quote as
	/// delimiter and returns "ab" with the position after the closing quote.
	/// </summary>
	internal string ReadDelimitedToken()
	{
		int start;
		char delimiter;
		string token;
		SkipPastChar('=');
		if(charPosition>=charLength)
		{
			return null;
		}
		charPosition++;
		SkipSpaces();
		if(charPosition>=charLength)
		{
			return null;
		}
		delimiter=charBuffer[charPosition];
		charPosition++;
		start=charPosition;
		SkipPastChar(delimiter);
		if(charPosition>=charLength)
		{
			return null;
		}
		token=new string(charBuffer,start,charPosition-start);
		charPosition++;
		return token;
	}
	/// <summary>
	/// Read may refill the buffer, but the character it returned is always at charPosition-1, so
	/// stepping back one position undoes it.
	/// </summary>
	public override int Peek()
	{
		int c=Read();
		if(c!=EndOfStream)
		{
			charPosition--;
		}
		return c;
	}
	/// <summary>
	/// Refills a whole 16384-byte chunk only when every decoded character has been handed out; the
	/// decoder carries partial byte sequences from one chunk into the next.
	/// </summary>
	public override int Read()
	{
		if(charPosition==charLength)
		{
			byteLength=stream.Read(byteBuffer,0,byteBuffer.Length);
			bytePosition=0;
			if(byteLength==0)
			{
				return EndOfStream;
			}
			FillCharBuffer();
		}
		if(charPosition>=charLength)
		{
			return EndOfStream;
		}
		return charBuffer[charPosition++];
	}
	/// <summary>
	/// Returns at most the characters already buffered, so one call never spans more than one
	/// refilled chunk.
	/// </summary>
	public override int Read(char[] buffer,int index,int count)
	{
		if(charPosition==charLength)
		{
			byteLength=stream.Read(byteBuffer,0,byteBuffer.Length);
			bytePosition=0;
			if(byteLength==0)
			{
				return EndOfStream;
			}
			FillCharBuffer();
		}
		if(charPosition>=charLength)
		{
			return 0;
		}
		count=Math.Min(charLength-charPosition,count);
		Array.Copy(charBuffer,charPosition,buffer,index,count);
		charPosition+=count;
		return count;
	}
	/// <summary>
	/// Because this delegates to Read, it can return fewer characters than count.
	/// </summary>
	public override int ReadBlock(char[] buffer,int index,int count)
	{
		return Read(buffer,index,count);
	}
	/// <summary>
	/// limit is an absolute index into buffer, not a count. Example: "ab\r\nc" with index 0 writes
	/// "ab\r\n" and returns 4. It reads only what is already buffered and never refills.
	/// </summary>
	public int ReadLineInto(char[] buffer,int index,int limit)
	{
		int count;
		int c;
		count=0;
		c=ReadChar();
		while(c!=EndOfStream)
		{
			buffer[count+index]=(char)c;
			count++;
			if(count+index==limit)
			{
				return count;
			}
			if(c==13)
			{
				if(PeekChar()==10)
				{
					c=ReadChar();
					buffer[count+index]=(char)c;
					count++;
				}
				return count;
			}
			if(c==10)
			{
				return count;
			}
			c=ReadChar();
		}
		return count;
	}
	/// <summary>
	/// Keeps appending 100000-character chunks until Read returns 0 or less.
	/// </summary>
	public override string ReadToEnd()
	{
		char[] chunk=new char[100000];
		int read;
		StringBuilder result;
		read=0;
		result=new StringBuilder();
		while(true)
		{
			if((read=Read(chunk,0,chunk.Length))>0)
			{
				result.Append(chunk,0,read);
				continue;
			}
			return result.ToString();
		}
	}
	/// <summary>
	/// Closes the underlying stream, or the memory copy made for a stream that could not seek.
	/// </summary>
	public override void Close()
	{
		stream.Close();
	}
}
