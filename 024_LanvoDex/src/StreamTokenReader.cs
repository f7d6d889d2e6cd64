using System;
using System.IO;
using System.Text;

/// <summary>
/// Reads characters from a stream through a buffer, detects the stream's
/// encoding from its byte order mark and offers the decoded text for scanning.
/// </summary>
internal class StreamTokenReader
{
    private const int anyChar = -1;
    private const int READ_BLOCK_SIZE = 512;
    private static readonly byte[][] lookup = {
        ArraySearchHelper.ryj,
        CodePageMap.ᜏ,
        CodePageMap.ᜎ,
        CodePageMap.ᜑ,
        CodePageMap.ᜐ,
        CodePageMap.ᜌ,
        CodePageMap.ᜍ
    };
    private static readonly Encoding[] encodings = {
        Encoding.GetEncoding(1252),
        Encoding.BigEndianUnicode,
        Encoding.Unicode,
        Encoding.GetEncoding(12001),
        Encoding.UTF32,
        Encoding.UTF7,
        Encoding.UTF8
    };
    private static readonly int[] lookupReverse = {
        0,
        2,
        5,
        1,
        4,
        3
    };
    private static readonly int encoding_UTF8 =
        encodings.Length - 1;

    private static readonly int
        encoding_UTF7 = encoding_UTF8 - 1;
    private readonly Stream data;
    private readonly long startingPosition;
    private int encoding;
    private int bufferMin;
    private int bufferMax;
    private int remainingChars;
    private String cachedData;
    private int cachedDataPosition;
    private int searchOffsetWhenCached;
    private int searchIndex = anyChar;
    private byte[] buffer = ArraySearchHelper.ryj;
    private bool seekableStream = true;

    /// <summary> Constructor.
    /// 
    /// </summary>
    /// <param name="input">The stream to read from.
    /// </param>
    /// <exception cref="IOException">If there was a problem reading from the stream.
    /// </exception>
    public StreamTokenReader(Stream input)
    {
        Initialize();

        this.data = input;
        startingPosition = input.Position;

        growBuffer();
        determineEncoding();
    }

    /// <summary> This will get the index of the encoding in use.
    /// 
    /// </summary>
    /// <returns> The encoding index.
    /// 
    /// </returns>
    private int EncodingType
    {
        get
        {
            return (searchIndex != anyChar) ? lookupReverse[searchIndex] : encoding;
        }
    }

    public void ReturnToMark()
    {
        data.Position = startingPosition + searchOffsetWhenCached;
    }

    private void reset()
    {
        data.Position = startingPosition;
        cachedData = null;
        cachedDataPosition = 0;
        seekableStream = true;

        Initialize();
    }

    private bool growBuffer()
    {
        //the stream ended before the buffer was filled, nothing more to read
        if (HasUnreadBytes())
            return false;

        var previousCount = bufferMax;
        var newBufferCount = buffer.Length == 0 ? READ_BLOCK_SIZE : buffer.Length * 4;
        buffer = new Byte[newBufferCount];
        readBuffer();
        return bufferMax > previousCount;
    }

    private void readBuffer()
    {
        var charactersRead = 0;

        data.Position = startingPosition;
        bufferMax = 0;

        while ((charactersRead = data.Read(buffer, bufferMax, buffer.Length - bufferMax)) > 0)
        {
            bufferMax += charactersRead;
        }
    }

    private void determineEncoding()
    {
        if (bufferMax < CodePageMap.ᜌ.Length)
            return;

        for (encoding = lookup.Length - 1; encoding >= 0; encoding--)
        {
            var check = lookup[encoding];
            bufferMin = check.Length;
            var pos = 0;
            while (pos < bufferMin && check[pos] == buffer[pos])
            {
                pos++;
            }
            //all bytes of the byte order mark match
            if (pos == bufferMin)
                break;
        }

        searchOffsetWhenCached = (encoding == encoding_UTF7) ? bufferMin : 0;
    }

    /// <summary>
    /// Determines whether the buffer starts with the given text.  
    /// </summary>
    /// <param name="text1">The text to look for.</param>
    /// <returns>True if the buffer starts with the text.</returns>
    public bool MatchesText(String text1)
    {
        if (bufferMax < text1.Length)
            return false;

        for (var i = 0; i < text1.Length; i++)
        {
            if (buffer[i] != text1[i])
                return false;
        }
        return true;
    }

    public XmlEntryDocument ReadBlock()
    {
        reset();
        return new XmlEntryDocument(data);
    }

    public sprῦ ReadNamedAction()
    {
        reset();
        if (!MatchesText(""))
            return null;
        return new sprῦ(data);
    }

    public BwsReader ReadBws()
    {
        reset();
        if (!BwsReader.ᜀ(buffer, bufferMax))
            return null;
        return new BwsReader(data);
    }

    /// <summary> This will check to see if there are any characters left
    /// to read, reading more of the stream if needed.
    /// </summary>
    /// <returns> true if there are more characters to read.
    /// </returns>
    /// <exception cref="IOException">If there is an IO error while checking for more data.
    /// </exception>
    public bool AdvanceText()
    {
        if (remainingChars <= 0)
            return false;

        if (cachedDataPosition < cachedData.Length)
            return true;

        if (!HasUnreadBytes() && growBuffer())
        {
            cachedData = CurrentEncoding().GetString(buffer, bufferMin, bufferMax - bufferMin);
        }
        return cachedDataPosition < cachedData.Length;
    }

    /// <summary> This will check whether the buffer was left unfilled by the stream.
    /// 
    /// </summary>
    /// <returns> true if the end of the stream was reached before the buffer was full.
    /// 
    /// </returns>
    public bool HasUnreadBytes()
    {
        return bufferMax != buffer.Length;
    }

    /// <summary> A getter for current encoding object. </summary>
    /// <returns> current encoding.
    /// </returns>
    public Encoding CurrentEncoding()
    {
        return encodings[EncodingType];
    }

    public void ReadTextFromStart()
    {
        reset();
        searchIndex = 0;
        cachedData = CurrentEncoding().GetString(buffer, bufferMin, bufferMax - bufferMin);
    }

    public void ReadTextReset()
    {
        reset();
        searchIndex = anyChar;
        cachedData = CurrentEncoding().GetString(buffer, bufferMin, bufferMax - bufferMin);
    }

    public bool MoveToNextMatch()
    {
        reset();
        searchIndex++;
        if (searchIndex == lookupReverse.Length)
            return false;

        //skip the encoding that was already detected
        if (lookupReverse[searchIndex] == encoding)
            searchIndex++;

        if (searchIndex == lookupReverse.Length)
            return false;

        cachedData = CurrentEncoding().GetString(buffer, bufferMin, bufferMax - bufferMin);
        return true;
    }

    public void Initialize()
    {
        if (seekableStream)
        {
            remainingChars = READ_BLOCK_SIZE;
        }
    }

    /// <summary> This will look to see if the start of the text contains the string.
    /// 
    /// </summary>
    /// <param name="potentialMatch">The string to check for.
    /// 
    /// </param>
    /// <returns> true If the string is found.
    /// 
    /// </returns>
    public bool ContainsText(String potentialMatch)
    {
        var hasString = cachedData.IndexOf(potentialMatch, 0, Math.Min(cachedData.Length, READ_BLOCK_SIZE)) != -1;
        return hasString;
    }

    public void DisableBuffering()
    {
        seekableStream = false;
    }

    /// <summary>
    /// Gets the next character.
    /// </summary>
    /// <returns>the next character.</returns>
    /// <exception cref="IOException">If there is an IO error.</exception>
    public char ReadChar()
    {
        if (!AdvanceText())
        {
            return char.MinValue;
        }
        remainingChars--;
        return cachedData[cachedDataPosition++];
    }

    public void UnreadChar()
    {
        remainingChars++;
        cachedDataPosition--;
    }

    public void Rewind()
    {
        cachedDataPosition = 0;
        seekableStream = true;
        Initialize();
    }
}
