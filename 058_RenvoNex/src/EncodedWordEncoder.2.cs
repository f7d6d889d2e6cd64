/*
 * Encodes a byte stream into RFC 2047 encoded words, written as =?charset?B?...?= or
 * =?charset?Q?...?=, across repeated rht calls that may each supply only part of the input or
 * output room. Each word is built in _outCache and then copied out, possibly over several calls,
 * before the next word starts. Words after the first begin with a single space rather than a line
 * break. Q encoding is tried first unless the code page or SetForceBase64 demands B, and a Q word
 * switches to B once it needs more than 15 escapes. Lead bytes flagged by CharsetTable.tkg are
 * held back so a multibyte character stays within one word, and a finished flush or rht() resets
 * state for the next stream.
 */
using System;
using System.Runtime.CompilerServices;

internal class EncodedWordEncoder : Base64Transform
{
	private static readonly byte[] _base64Marker;
	private static readonly byte[] _wordEnd;
	private static readonly byte[] _wordStart;
	private static readonly byte[] _quotedMarker;
	/// <summary>
	/// Only its trailing space is ever copied, since every word skips at least the first two bytes
	/// of _preHandler_QP.
	/// </summary>
	private static readonly byte[] _foldPrefix;

	private readonly string _charset;
	private readonly int _codePage;
	/// <summary>
	/// Raw bytes of the current Q word, kept so the word can be re-encoded as B from _textStart.
	/// </summary>
	private readonly byte[] _unicodeBuffer;
	private readonly byte[] _tempData;
	/// <summary>
	/// Holds one encoded word. _offsetStored is the number of bytes it holds, and
	/// _postHandlerOffSet is how many of them were already copied out.
	/// </summary>
	private readonly byte[] _outCache;
	private byte[] _preHandler_QP;
	private bool _bIsStatefulXMimeEncodingSupported;
	private bool _bNeedInit;
	private bool _bEOSChunckAdded;
	private bool _bFirstLine;
	private bool _bStayBase64;
	private bool _bHoldSelf;
	private byte _lastPerhapsHoldByte;
	private bool _bWrite_B64;
	private int _tempCount;
	private int _postHandlerOffSet;
	private int _offsetStored;
	private int _textStart;
	private int _unicodeCount;
	private int _encodedCount;
	private int _lineLimit;

	internal EncodedWordEncoder(string str)
	{
		this._unicodeBuffer = new byte[75];
		this._bNeedInit = true;
		this._tempData = new byte[3];
		if (str.Length > 46)
		{
			throw new ArgumentException();
		}
		this._charset = str;
		this._outCache = new byte[78];
		CodePageLookup spr;
		CodePageLookup.TryGetByName(str, out spr);
		this._codePage = spr.CodePage;
		// For the listed code pages, every word is B-encoded from its start.
		this._bIsStatefulXMimeEncodingSupported = 932 == this._codePage || 936 == this._codePage || 950 == this._codePage || 949 == this._codePage || 874 == this._codePage || 10001 == this._codePage;
	}

	/// <summary>
	/// Splits each group of three bytes into four 6-bit table lookups and pads short groups with
	/// 61. Two source bytes give three looked-up characters plus one 61, and five source bytes
	/// return 8.
	/// </summary>
	internal static int EncodeBase64(byte[] source, int offset, int count, byte[] target, int targetOffset)
	{
		int num = 0;
		while (count > 0)
		{
			target[targetOffset++] = Base64Transform.aj.epq[source[offset] >> 2 & 63];
			target[targetOffset++] = count < 2
				? Base64Transform.aj.epq[source[offset] << 4 & 63]
				: Base64Transform.aj.epq[(source[offset] << 4 | source[offset + 1] >> 4) & 63];
			target[targetOffset++] = count < 2
				? (byte)61
				: Base64Transform.aj.epq[(source[offset + 1] << 2 | (count < 3 ? 0 : source[offset + 2] >> 6)) & 63];
			target[targetOffset++] = count < 3 ? (byte)61 : Base64Transform.aj.epq[source[offset + 2] & 63];
			count -= 3;
			offset += 3;
			num += 4;
		}
		return num;
	}

	/// <summary>
	/// With a null output only positions are counted. On each return, options holds the bytes
	/// consumed and produced and is marked strict once all input is taken and, when flushing,
	/// nothing is left cached.
	/// </summary>
	internal sealed override void rht(byte[] input, int inOffset, int inCount, byte[] output, int outOffset, int outCount, bool flush, ValidationOptions options)
	{
		if (inCount != 0)
		{
			if (inOffset < 0)
			{
				throw new IndexOutOfRangeException();
			}
			if (inCount < 0)
			{
				throw new IndexOutOfRangeException();
			}
			if (input.Length - inOffset < inCount)
			{
				throw new ArgumentOutOfRangeException("sizeIn");
			}
		}
		if (output == null)
		{
			outOffset = 0;
			outCount = int.MaxValue;
		}
		else
		{
			if (outOffset < 0)
			{
				throw new IndexOutOfRangeException();
			}
			if (outCount < 0)
			{
				throw new IndexOutOfRangeException();
			}
			if (output.Length - outOffset < outCount)
			{
				throw new ArgumentOutOfRangeException("sizeOut");
			}
		}
		// Start offsets are saved here so every return below can turn them into consumed and
		// produced counts.
		options.SetDepth(inOffset);
		options.SetLimit(outOffset);
		if (this._bNeedInit)
		{
			this._bEOSChunckAdded = false;
			this._offsetStored = 0;
			this._postHandlerOffSet = 0;
			this._bFirstLine = true;
			this._bStayBase64 = false;
			this._bHoldSelf = false;
			this._bNeedInit = false;
			// _preHandler_QP becomes CRLF, space, the word start and the charset name, and is
			// sliced per word below.
			byte[] array = AsciiWriter.cdc(this._charset);
			this._preHandler_QP = new byte[_foldPrefix.Length + _wordStart.Length + array.Length];
			Buffer.BlockCopy(_foldPrefix, 0, this._preHandler_QP, 0, _foldPrefix.Length);
			Buffer.BlockCopy(_wordStart, 0, this._preHandler_QP, _foldPrefix.Length, _wordStart.Length);
			Buffer.BlockCopy(array, 0, this._preHandler_QP, _foldPrefix.Length + _wordStart.Length, array.Length);
		}
		for (;;)
		{
			// A closed word waits here. If it does not fit the remaining output, the rest is kept
			// and resumed from _postHandlerOffSet on the next call.
			if (this._bEOSChunckAdded)
			{
				int num = Math.Min(this._offsetStored, outCount);
				if (output != null)
				{
					Buffer.BlockCopy(this._outCache, this._postHandlerOffSet, output, outOffset, num);
					outCount -= num;
				}
				outOffset += num;
				this._offsetStored -= num;
				if (this._offsetStored != 0)
				{
					this._postHandlerOffSet += num;
					options.SetDepth(inOffset - options.GetDepth());
					options.SetLimit(outOffset - options.GetLimit());
					options.SetStrict(inCount == 0 && (!flush || 0 == this._offsetStored));
					if (flush && options.GetStrict())
					{
						this._bNeedInit = true;
					}
					return;
				}
				this._postHandlerOffSet = 0;
				this._bEOSChunckAdded = false;
				// Once the first word is fully written, later words begin with a space instead.
				this._bFirstLine = false;
			}
			if (this._offsetStored == 0)
			{
				// Nothing more to encode: return, unless a flush still has a held lead byte to
				// write.
				if (inCount == 0 && (!flush || !this._bHoldSelf))
				{
					options.SetDepth(inOffset - options.GetDepth());
					options.SetLimit(outOffset - options.GetLimit());
					options.SetStrict(inCount == 0 && (!flush || 0 == this._offsetStored));
					if (flush && options.GetStrict())
					{
						this._bNeedInit = true;
					}
					return;
				}
				// The first word gets 75 - 2 = 73 positions and later words 76 - 2 = 74, because
				// the leading space costs one. Subtracting the two-byte _wordStart length keeps
				// room for the two-byte _wordEnd.
				this._lineLimit = 75;
				int skip;
				if (this._bFirstLine)
				{
					skip = 3;
				}
				else
				{
					skip = 2;
					this._lineLimit++;
				}
				Buffer.BlockCopy(this._preHandler_QP, skip, this._outCache, this._offsetStored, this._preHandler_QP.Length - skip);
				this._offsetStored += this._preHandler_QP.Length - skip;
				this._lineLimit -= _wordStart.Length;
				// The marker starts here, so a Q word can later be rewritten as B in place.
				this._textStart = this._offsetStored;
				if (this._bIsStatefulXMimeEncodingSupported || this._bStayBase64)
				{
					Buffer.BlockCopy(_base64Marker, 0, this._outCache, this._offsetStored, _base64Marker.Length);
					this._offsetStored += _base64Marker.Length;
					this._tempCount = 0;
					this._bWrite_B64 = true;
				}
				else
				{
					Buffer.BlockCopy(_quotedMarker, 0, this._outCache, this._offsetStored, _quotedMarker.Length);
					this._offsetStored += _quotedMarker.Length;
					this._bWrite_B64 = false;
					this._unicodeCount = 0;
					this._encodedCount = 0;
				}
			}
			int value;
			if (inCount == 0)
			{
				if (!flush)
				{
					options.SetDepth(inOffset - options.GetDepth());
					options.SetLimit(outOffset - options.GetLimit());
					options.SetStrict(inCount == 0 && (!flush || 0 == this._offsetStored));
					if (flush && options.GetStrict())
					{
						this._bNeedInit = true;
					}
					return;
				}
				// 256 lies outside the byte range and serves as a sentinel that closes the word,
				// also emitting any partial B group.
				value = 256;
				if (this._bHoldSelf)
				{
					this._bHoldSelf = false;
					value = this._lastPerhapsHoldByte;
				}
			}
			else if (this._bHoldSelf)
			{
				value = this._lastPerhapsHoldByte;
				this._bHoldSelf = false;
			}
			else
			{
				value = input[inOffset++];
				inCount--;
				if (this._codePage != 0 && CharsetTable.tkg(this._codePage, (byte)value))
				{
					this._bHoldSelf = true;
					this._lastPerhapsHoldByte = (byte)value;
					if (this._bWrite_B64)
					{
						// The lead byte is kept only if it and its follower fit in this word. In B
						// that means the open group has room for both (fewer than two pending) or
						// two more groups fit; in Q it means two 3-byte escapes fit. Otherwise the
						// word closes and the held byte opens the next one.
						if (this._tempCount < 2 || this._offsetStored + 4 + 4 <= this._lineLimit)
						{
							continue;
						}
					}
					else if (this._offsetStored + 3 + 3 <= this._lineLimit)
					{
						continue;
					}
					value = 256;
				}
			}
			if (this._bWrite_B64)
			{
				if (value <= 255)
				{
					this._tempData[this._tempCount++] = (byte)value;
				}
				// With two bytes pending at the sentinel, this yields three lookups and one 61.
				if (this._tempCount == 3 || (this._tempCount > 0 && value > 255))
				{
					this._outCache[this._offsetStored++] = Base64Transform.aj.epq[this._tempData[0] >> 2 & 63];
					this._outCache[this._offsetStored++] = this._tempCount < 2
						? Base64Transform.aj.epq[this._tempData[0] << 4 & 63]
						: Base64Transform.aj.epq[(this._tempData[0] << 4 | this._tempData[1] >> 4) & 63];
					this._outCache[this._offsetStored++] = this._tempCount < 2
						? (byte)61
						: Base64Transform.aj.epq[(this._tempData[1] << 2 | (this._tempCount < 3 ? 0 : this._tempData[2] >> 6)) & 63];
					this._outCache[this._offsetStored++] = this._tempCount < 3 ? (byte)61 : Base64Transform.aj.epq[this._tempData[2] & 63];
					this._tempCount = 0;
				}
				// Close the word when another 4-character group would pass the limit.
				if (this._offsetStored + 4 > this._lineLimit || value > 255)
				{
					Buffer.BlockCopy(_wordEnd, 0, this._outCache, this._offsetStored, _wordEnd.Length);
					this._offsetStored += _wordEnd.Length;
					this._bEOSChunckAdded = true;
				}
				continue;
			}
			if (value <= 255)
			{
				this._unicodeBuffer[this._unicodeCount++] = (byte)value;
				if (NeedsEncoding((byte)value))
				{
					this._encodedCount++;
					// On the 16th escape, everything after _textStart is discarded and the
					// buffered bytes are re-encoded as B. One or two leftover bytes stay in
					// _tempData for the next group. On the first line, _bStayBase64 makes later
					// words B as well until the next reinit.
					if (this._encodedCount > 15)
					{
						if (this._bFirstLine)
						{
							this._bStayBase64 = true;
						}
						this._offsetStored = this._textStart;
						Buffer.BlockCopy(_base64Marker, 0, this._outCache, this._offsetStored, _base64Marker.Length);
						this._offsetStored += _base64Marker.Length;
						this._bWrite_B64 = true;
						this._tempCount = 0;
						for (int i = 0; i < this._unicodeCount; i++)
						{
							this._tempData[this._tempCount++] = this._unicodeBuffer[i];
							if (this._tempCount == 3)
							{
								this._outCache[this._offsetStored++] = Base64Transform.aj.epq[this._tempData[0] >> 2 & 63];
								this._outCache[this._offsetStored++] = Base64Transform.aj.epq[(this._tempData[0] << 4 | this._tempData[1] >> 4) & 63];
								this._outCache[this._offsetStored++] = Base64Transform.aj.epq[(this._tempData[1] << 2 | this._tempData[2] >> 6) & 63];
								this._outCache[this._offsetStored++] = Base64Transform.aj.epq[this._tempData[2] & 63];
								this._tempCount = 0;
							}
						}
						continue;
					}
					// For example, byte 0xE9 becomes 61 followed by epn[14] and epn[9].
					if (this._offsetStored + 3 <= this._lineLimit)
					{
						this._outCache[this._offsetStored++] = 61;
						this._outCache[this._offsetStored++] = Base64Transform.epn[value >> 4];
						this._outCache[this._offsetStored++] = Base64Transform.epn[value & 15];
					}
					else
					{
						// No room for the escape, so the byte is un-read to start the next word
						// and the sentinel closes this one.
						inCount++;
						inOffset--;
						value = 256;
					}
				}
				else
				{
					// A space is written as 95 in Q text.
					if (value == 32)
					{
						value = 95;
					}
					this._outCache[this._offsetStored++] = (byte)value;
				}
			}
			// Close the word when it reaches the limit or on the sentinel.
			if (this._offsetStored == this._lineLimit || value > 255)
			{
				Buffer.BlockCopy(_wordEnd, 0, this._outCache, this._offsetStored, _wordEnd.Length);
				this._offsetStored += _wordEnd.Length;
				this._postHandlerOffSet = 0;
				this._bEOSChunckAdded = true;
			}
		}
	}

	protected override void rht(bool disposing)
	{
		base.epo(disposing);
	}

	private static bool NeedsEncoding(byte value)
	{
		// Bytes of 128 and above are escaped, as are those whose ept entry has bit 16 set.
		return value >= 128 || 0 != (Base64Transform.aj.ept[value] & 16);
	}

	internal sealed override void rht()
	{
		// The next rht call rebuilds the prefix and starts a fresh stream.
		this._bNeedInit = true;
	}

	[SpecialName]
	internal void SetForceBase64(bool value)
	{
		// The choice can only change before a stream starts, or after a reset or completed flush.
		if (!this._bNeedInit)
		{
			throw new InvalidStateException();
		}
		this._bIsStatefulXMimeEncodingSupported = value;
	}

	static EncodedWordEncoder()
	{
		_base64Marker = AsciiWriter.cdc("?B?");
		_wordEnd = AsciiWriter.cdc("?=");
		_wordStart = AsciiWriter.cdc("=?");
		_quotedMarker = AsciiWriter.cdc("?Q?");
		_foldPrefix = AsciiWriter.cdc("\r\n ");
	}
}
