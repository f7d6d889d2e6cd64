using System;
using System.IO;
using System.Text;

internal class StreamLexer
{
    private const int ENCODING_UNSETTLED = -1;
    private const int ENCODING_ASCII = 0;
    private const int START_OFFSET = 0;
    private const int READ_BUFFER_SIZE = 512;

    private static readonly byte[][] kUTFBOMPreambles = new byte[][]
    {
        ArrayUtil.EmptyBytes, CodePages.Utf16BePreamble, CodePages.Utf16LePreamble,
        CodePages.Utf32BePreamble, CodePages.Utf32LePreamble, CodePages.Utf7Characters, CodePages.Utf8Preamble
    };
    private static readonly Encoding[] kUTFBOMs = new Encoding[]
    {
        Encoding.GetEncoding(1252), Encoding.BigEndianUnicode, Encoding.Unicode,
        Encoding.GetEncoding(12001),Encoding.UTF32, Encoding.UTF7, Encoding.UTF8
    };

    private static readonly int[] _byteOrders = new int[] { 0, 2, 5, 1, 4, 3 };

    private static readonly int _utf8BomIndex = kUTFBOMs.Length - 1;
    private static readonly int _lastBomIndex = _utf8BomIndex - 1;

    private readonly System.IO.Stream _stream;
    private readonly long _position;

    private int _bomIndex;
    private int _bomLength;
    private int _size;
    private int _remaining;
    private string _text;
    private int _index;
    private int _parsed;

    private int _encodingHint = ENCODING_UNSETTLED;
    private byte[] _current = ArrayUtil.EmptyBytes;
    private bool _limitRead = true;

    public StreamLexer(System.IO.Stream stream)
    {
        ResetReadLimit();

        this._stream = stream;
        _position = stream.Position;

        ResizeBuffer();
        CheckForBom();
    }

    private int HeadCode => _encodingHint != ENCODING_UNSETTLED ? _byteOrders[_encodingHint] : _bomIndex;

    public void ResetAHead()
    {
        _stream.Position = (_position + _parsed);
    }

    /// <summary>Resets the read position to start over a new parse round.</summary>
    private void InitBuffers()
    {
        _stream.Position=(_position);
        _text = null;
        _index = 0;
        _limitRead = true;
        ResetReadLimit();
    }

    /// <summary>Enlarges the backing buffer and reads the stream into it again.</summary>
    /// <returns>Whether more data was read.</returns>
    private bool ResizeBuffer()
    {
        if (ReachedEOF)
            return false;

        int previousSize = _size;
        _current = new byte[_current.Length == 0 ? READ_BUFFER_SIZE : _current.Length * 4];

        ReadToEndOfBuffer();
        return _size > previousSize;
    }

    private void ReadToEndOfBuffer()
    {
        _stream.Position = _position;
        int readSize;
        _size = 0;
        while ((readSize = _stream.Read(_current, _size, _current.Length - _size)) > 0)
            _size += readSize;
    }

    private void CheckForBom()
    {
        if (_size < CodePages.Utf7Characters.Length)
            return;

        for (_bomIndex = kUTFBOMPreambles.Length - 1; _bomIndex >= 0; _bomIndex--)
        {
            byte[] bom = kUTFBOMPreambles[_bomIndex];
            _bomLength = bom.Length;

            int i;
            for (i = 0; i < _bomLength; i++)
            {
                if (bom[i] != _current[i])
                    break;
            }
            if (i == _bomLength)
                break;
        }

        _parsed = _bomIndex == _lastBomIndex ? _bomLength : 0;
    }

    public bool StartsWith(string signature)
    {
        if (_size < signature.Length)
            return false;

        for (int i = 0; i < signature.Length; i++)
        {
            if (_current[i] != signature[i])
                return false;
        }
        return true;
    }

    public XmlFormDocument OpenXml()
    {
        InitBuffers();
        return new XmlFormDocument(_stream);
    }

    public ZipReader OpenZip()
    {
        InitBuffers();
        if (!StartsWith(""))
            return null;
        return new ZipReader(_stream);
    }

    public CompoundFile OpenCompoundFile()
    {
        InitBuffers();
        if (!CompoundFile.HasCompoundSignature(_current, _size))
            return null;
        return new CompoundFile(_stream);
    }

    public bool HasNextChar
    {
        get
        {
            if (_remaining <= 0)
                return false;
            if (_index < _text.Length)
                return true;

            if (!ReachedEOF && ResizeBuffer())
                _text = CurrentEncoding.GetString(_current, _bomLength, _size - _bomLength);

            return _index < _text.Length;
        }
    }

    public bool ReachedEOF => _size != _current.Length;

    public Encoding CurrentEncoding => kUTFBOMs[HeadCode];

    public void ResetToFirstEncoding()
    {
        InitBuffers();
        _encodingHint = 0;
        _text = CurrentEncoding.GetString(_current, _bomLength, _size - _bomLength);
    }

    public void ResetToDetectedEncoding()
    {
        InitBuffers();
        _encodingHint = ENCODING_UNSETTLED;
        _text = CurrentEncoding.GetString(_current, _bomLength, _size - _bomLength);
    }

    public bool TryNextEncoding()
    {
        InitBuffers();
        _encodingHint++;
        if (_encodingHint == _byteOrders.Length)
            return false;

        if (_byteOrders[_encodingHint] == _bomIndex)
            _encodingHint++;
        if (_encodingHint == _byteOrders.Length)
            return false;

        _text = CurrentEncoding.GetString(_current, _bomLength, _size - _bomLength);
        return true;
    }

    public void ResetReadLimit()
    {
        if (_limitRead)
            _remaining = 512;
    }

    public bool HeadContains(string value)
        => _text.IndexOf(value, 0, Math.Min(_text.Length, 512)) != -1;

    public void DisableReadLimit() => _limitRead = false;

    // Gets current character.
    // RETURN: Current character.
    public char GetNextChar()
    {
        if (!HasNextChar)
            return '\0';
        _remaining--;
        return _text[_index++];
    }

    /// <summary>Goes back one character. Useful to reparse current character.</summary>
    public void UndoGetNextChar()
    {
        _remaining++;
        _index--;
    }

    // Resets the stream.
    public void Reset()
    {
        _index = 0;
        _limitRead = true;
        ResetReadLimit();
    }
}
