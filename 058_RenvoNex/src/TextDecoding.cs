/*
 * Converts between raw header or body bytes and .NET strings, and builds encoded-word output for
 * text that needs it. TryDecodeWithCharset is the central decoder: it clears the SessionState,
 * picks an encoding from the flags and the byte content, and records the charset name and kind in
 * that state. If no encoding resolves, it falls back to TryDecodeBytes, which widens each byte to
 * a char. Decoded text goes through SanitizeControlChars unless KeepControlChars is set. On the
 * encoding side, EncodeBase64Text sends some code pages to EncodeEncodedWord, which splits text
 * into size-limited "=?charset?B?...?=" words.
 */
using System;
using System.IO;

internal static class TextDecoding
{
    internal static string DecodeAsciiText(string text)
    {
        byte[] bytes;
        if (text != null)
        {
            bytes = System.Text.Encoding.ASCII.GetBytes(text);
        }
        else
        {
            bytes = new byte[0];
        }

        // A fresh SessionState is used because TryDecodeWithCharset writes the charset it picks
        // into it. The boolean result is ignored; on every path, result is assigned before the
        // method returns.
        var state = new SessionState();
        var result = "";
        TryDecodeWithCharset(bytes, EncodingInfo.Invalid, state, out result);
        return result;
    }

    /// <summary>
    /// These five characters are the ones turned into spaces when control characters are not kept.
    /// </summary>
    private static readonly char[] ControlChars = { '\0', '\r', '\n', '\f', '\v' };

    internal static EncoderBase CreateDecoder(RetryPolicy3 transferEncoding)
    {
        switch (transferEncoding)
        {
            case RetryPolicy3.QuotedPrintable:
                return new QuotedPrintableEncoder();
            case RetryPolicy3.Base64:
                return new Base64Decoder();
            case RetryPolicy3.UuEncode:
                return new UuDecoder();
            case RetryPolicy3.QEncoding:
                return new QEncodingDecoder();
            default:
                return null;
        }
    }

    /// <summary>
    /// The stream argument is not read; only transferEncoding chooses the instance, and unknown
    /// values give null.
    /// </summary>
    internal static EncoderBase CreateStreamDecoder(Stream stream, RetryPolicy3 transferEncoding)
    {
        switch (transferEncoding)
        {
            case RetryPolicy3.QuotedPrintable:
                return new StreamCopyDecoder();
            case RetryPolicy3.Base64:
                return new StreamPassThroughDecoder();
            case RetryPolicy3.UuEncode:
                return new UuEncoder();
            case RetryPolicy3.QEncoding:
                return new StreamPassThroughDecoder();
            default:
                return null;
        }
    }

    /// <summary>
    /// Overwrites matches in the caller's array in place and then builds the string from it, so the
    /// array passed in is changed.
    /// </summary>
    internal static string ReplaceControlChars(char[] chars)
    {
        for (var i = 0; i < ControlChars.Length; ++i)
        {
            for (var j = 0; j < chars.Length; ++j)
            {
                if (chars[j] == ControlChars[i])
                {
                    chars[j] = ' ';
                }
            }
        }

        return new string(chars);
    }

    internal static string SanitizeControlChars(string text)
    {
        // The string is returned as it is when there is nothing to replace, which avoids copying
        // it.
        if (text.IndexOfAny(ControlChars) == -1) return text;

        return ReplaceControlChars(text.ToCharArray());
    }

    /// <summary>
    /// Fails with a null result unless AllowRawBytes is set. A null array gives an empty string.
    /// </summary>
    internal static bool TryDecodeBytes(byte[] bytes, AccessFlags2 flags, out string result)
    {
        if ((flags & AccessFlags2.AllowRawBytes) == 0)
        {
            result = null;
            return false;
        }

        if (bytes == null)
        {
            result = string.Empty;
            return true;
        }

        var chars = new char[bytes.Length];
        for (var j = 0; j < bytes.Length; ++j)
        {
            // Each byte becomes the char with the same numeric value, so byte 0xE9 becomes U+00E9
            // and no charset is involved.
            chars[j] = (char)bytes[j];
        }

        if ((flags & AccessFlags2.KeepControlChars) != 0)
        {
            result = new string(chars);
        }
        else
        {
            result = ReplaceControlChars(chars);
        }
        return true;
    }

    internal static bool TryDecodeWithCharset(byte[] bytes, EncodingInfo info, SessionState state, out string result)
    {
        // Clearing first means the title, parent and enabled flag seen by the caller describe only
        // this call.
        state.Clear();

        if (bytes == null || bytes.Length == 0)
        {
            result = string.Empty;
            return true;
        }

        // With no flags set at all, the bytes are read as ASCII and the result is always
        // sanitized, because KeepControlChars is also clear.
        if (info.Source() == 0)
        {
            state.SetTitle(System.Text.Encoding.ASCII.WebName);
            result = System.Text.Encoding.ASCII.GetString(bytes);
            if ((info.Source() & AccessFlags2.KeepControlChars) == 0)
            {
                result = SanitizeControlChars(result);
            }
            return true;
        }

        System.Text.Encoding encoding = null;

        if ((info.Source() & AccessFlags2.DecodeEncodedWords) != 0)
        {
            var decoded = new byte[bytes.Length];
            var decoder = new EncodedWordDecoder();
            var settings = new WindowSettings();
            // Encoded words are decoded into a buffer the size of the input. Decoding never makes
            // the text longer, and settings.Height gives the number of bytes actually produced.
            decoder.fqt(bytes, 0, bytes.Length, decoded, 0, decoded.Length, true, settings);
            // A non-null charset name from the encoded-word decoder settles the encoding. If it is
            // null, decoding continues with the byte scan below on the original bytes.
            string charset = decoder.GetCharsetName();
            if (charset != null)
            {
                state.SetParent(PageLayout.Base64);
                state.SetTitle(charset);
                if (!CharsetResolver.TryGetEncoding(state.GetTitle(), out encoding))
                {
                    // IsEnabled marks that the named charset could not be resolved and the raw
                    // byte fallback was used.
                    state.SetIsEnabled(true);
                    return TryDecodeBytes(bytes, info.Source(), out result);
                }

                if (settings.Height != 0)
                {
                    result = encoding.GetString(decoded, 0, settings.Height);
                }
                else
                {
                    result = string.Empty;
                }

                if ((info.Source() & AccessFlags2.KeepControlChars) == 0)
                {
                    result = SanitizeControlChars(result);
                }
                return true;
            }
        }

        // The scan notes any ESC byte (27) and stops at the first byte above 127. For example,
        // "ab\x1B$B" gives hasEscape only, while "a\xE9\x1B" stops at 0xE9 and so never sees the
        // escape.
        var index = 0;
        var remaining = bytes.Length;
        var hasEscape = false;
        var hasHighBit = false;
        while (0 < remaining--)
        {
            if (bytes[index] == 27)
            {
                hasEscape = true;
            }
            else if (bytes[index] > 127)
            {
                state.SetParent(PageLayout.EightBit);
                hasHighBit = true;
                break;
            }
            index++;
        }

        // ASCII is chosen only for pure 7-bit input without escapes. Escapes without high bytes
        // count as ISO-2022-JP only when DetectIso2022Jp is set. Any other mix uses the default
        // encoding.
        if (!hasEscape && !hasHighBit)
        {
            encoding = System.Text.Encoding.ASCII;
        }
        else if (hasEscape && !hasHighBit && (info.Source() & AccessFlags2.DetectIso2022Jp) != 0)
        {
            state.SetParent(PageLayout.Iso2022Jp);
            state.SetTitle("iso-2022-jp");
            if (!CharsetResolver.TryGetEncoding(state.GetTitle(), out encoding))
            {
                state.SetIsEnabled(true);
                return TryDecodeBytes(bytes, info.Source(), out result);
            }
        }
        else
        {
            encoding = EncodingInfo.DefaultEncoding();
        }

        // The title is still unset on the ASCII and default-encoding paths, so it is filled from
        // the encoding's code page.
        if (state.GetTitle() == null)
        {
            state.SetTitle(CodePageLookup.GetByCodePage(encoding.CodePage).Name);
        }

        result = encoding.GetString(bytes);
        if ((info.Source() & AccessFlags2.KeepControlChars) == 0)
        {
            result = SanitizeControlChars(result);
        }
        return true;
    }

    /// <summary>
    /// Classifies a chunk by how it ends. A trailing CRLF gives Text, and a trailing CR gives
    /// ContainsCr. A lone LF gives Text only when the previous chunk ended in CR (mode ContainsCr),
    /// as in "...\r" followed by "\n". An empty chunk keeps the previous mode.
    /// </summary>
    internal static CacheMode DetectLineEnding(CacheMode mode, byte[] buffer, int offset, int count)
    {
        if (count == 0)
        {
            return mode;
        }

        var last = buffer[offset + count - 1];
        if (last != 10)
        {
            if (last != 13)
            {
                return CacheMode.Binary;
            }
            return CacheMode.ContainsCr;
        }

        if (count < 2)
        {
            if (mode != CacheMode.ContainsCr)
            {
                return CacheMode.Binary;
            }
            return CacheMode.Text;
        }

        if (buffer[offset + count - 2] != 13)
        {
            return CacheMode.Binary;
        }

        return CacheMode.Text;
    }

    internal static void ValidateBufferArguments(byte[] buffer, int offset, int count)
    {
        if (buffer == null) throw new ArgumentNullException("buffer");
        // offset + count is checked before the sign checks, so some negative arguments are
        // reported as ArgumentException rather than out of range.
        if (buffer.Length < (offset + count)) throw new ArgumentException();
        if (offset < 0) throw new ArgumentOutOfRangeException("offset");
        if (count < 0) throw new ArgumentOutOfRangeException("count");
    }

    internal static ByteSegment EncodeBase64Text(string text, EncodingDescriptor descriptor)
    {
        if (string.IsNullOrEmpty(text))
        {
            return ByteSegment.xld();
        }

        // When IsPlainAsciiSafe returns false, the text is wrapped as it is without charset work.
        if (!IsPlainAsciiSafe(text))
        {
            return new ByteSegment(text);
        }

        string charset;
        var encoding = descriptor.GetEncoding(out charset);
        if (IsLegacyCodePage(encoding))
        {
            return EncodeEncodedWord(text, encoding, charset);
        }

        var bytes = encoding.GetBytes(text);
        if (bytes == null)
        {
            return ByteSegment.xld();
        }

        var encoder = new EncodedWordEncoder(charset);
        if (IsEncodedWordCharset(encoding))
        {
            encoder.SetForceBase64(true);
        }

        // Buffer guess of three output bytes per input byte plus room for the charset name and the
        // markers.
        var output = new byte[bytes.Length * 3 + charset.Length + 10];
        var settings = new WindowSettings();
        encoder.fqt(bytes, 0, bytes.Length, output, 0, output.Length, true, settings);
        // When settings.Visible comes back false, the encoder is reset with the parameterless fqt.
        // It is then run once with no output buffer so settings.Height gives the size, and run
        // again into an array of exactly that size.
        if (!settings.Visible)
        {
            encoder.fqt();
            encoder.fqt(bytes, 0, bytes.Length, null, 0, 0, true, settings);
            output = new byte[settings.Height];
            encoder.fqt(bytes, 0, bytes.Length, output, 0, output.Length, true, settings);
        }
        return new ByteSegment(output, 0, settings.Height);
    }

    internal static ByteSegment EncodeEncodedWord(string text, System.Text.Encoding encoding, string charset)
    {
        // Each word is kept within 75 characters, and the 7 covers the fixed "=?", "?B?" and "?="
        // markers. Example: charset "utf-8" gives a maxPayload of 75 - 12 = 63. A 50-character
        // charset would leave 18, so the payload is raised to 20 and the line to 77.
        var lineLength = 75;
        var maxPayload = lineLength - (7 + charset.Length);
        if (maxPayload < 20)
        {
            lineLength = 7 + charset.Length + 20;
            maxPayload = 20;
        }

        var byteCount = encoding.GetByteCount(text);
        if (byteCount == 0)
        {
            return ByteSegment.xld();
        }

        // This estimates the word count from the base64 length of the whole text. Example: 30
        // ASCII chars give 40 encoded chars. Then charsPerWord is 63*30/40 = 47, reduced to 46.
        // That gives wordCount 30/46 + 1 = 1, and since 46 - 30 = 16 is below 23, wordCount
        // becomes 2.
        var encodedLength = (byteCount + 2) / 3 * 4;
        var charsPerWord = maxPayload * text.Length / encodedLength;
        if (charsPerWord > 10)
        {
            charsPerWord--;
        }
        var wordCount = text.Length / charsPerWord + 1;
        if (wordCount * charsPerWord - text.Length < charsPerWord / 2)
        {
            wordCount++;
        }

        var shiftOverhead = 0;
        // For these code pages, wordCount * shiftOverhead extra bytes are added to the estimate,
        // and the per-word split is worked out again.
        if (encoding.CodePage == 50220 || encoding.CodePage == 50221 || encoding.CodePage == 50222)
        {
            shiftOverhead = 8;
        }
        else if (encoding.CodePage == 50225)
        {
            shiftOverhead = 4;
        }
        else if (encoding.CodePage == 52936)
        {
            shiftOverhead = 2;
        }

        if (shiftOverhead != 0)
        {
            encodedLength += wordCount * shiftOverhead;
            charsPerWord = maxPayload * text.Length / encodedLength;
            if (charsPerWord > 10)
            {
                charsPerWord--;
            }
            wordCount = text.Length / charsPerWord + 1;
            if (wordCount * charsPerWord - text.Length < charsPerWord / 2)
            {
                wordCount++;
            }
        }

        var chars = text.ToCharArray();
        // This is sized for wordCount lines of lineLength plus a separator. If the estimate is
        // low, the loop below grows the array one line at a time.
        var output = new byte[wordCount * (lineLength + 1)];
        var buffer = new byte[maxPayload];
        var outputLength = 0;
        var position = 0;
        while (chars.Length - position != 0)
        {
            if (outputLength + lineLength + 1 > output.Length)
            {
                var larger = new byte[outputLength + lineLength + 1];
                Buffer.BlockCopy(output, 0, larger, 0, outputLength);
                output = larger;
            }

            // Words after the first are separated by a single space.
            if (position != 0)
            {
                output[outputLength++] = 32;
            }

            // Writes the header "=?charset?B?" in ASCII.
            output[outputLength++] = 61;
            output[outputLength++] = 63;
            outputLength += System.Text.Encoding.ASCII.GetBytes(charset, 0, charset.Length, output, outputLength);
            output[outputLength++] = 63;
            output[outputLength++] = 66;
            output[outputLength++] = 63;

            var remaining = chars.Length - position;
            var chunk = Math.Min(charsPerWord, remaining);
            // A word does not end on a high surrogate unless it is the last one, so a surrogate
            // pair is never split across words.
            if (IsHighSurrogate(chars[position + chunk - 1]) && chunk != remaining)
            {
                chunk--;
            }

            // The chunk shrinks until its base64 form fits in maxPayload. This also keeps the
            // encoded bytes within the maxPayload-sized buffer, since base64 output is at least as
            // long as its input.
            while ((encoding.GetByteCount(chars, position, chunk) + 2) / 3 * 4 > maxPayload)
            {
                chunk--;
                if (IsHighSurrogate(chars[position + chunk - 1]))
                {
                    chunk--;
                }
            }

            var written = encoding.GetBytes(chars, position, chunk, buffer, 0);
            position += chunk;
            outputLength += EncodedWordEncoder.EncodeBase64(buffer, 0, written, output, outputLength);
            output[outputLength++] = (byte)'?';
            output[outputLength++] = (byte)'=';
        }

        return new ByteSegment(output, 0, outputLength);
    }

    internal static bool IsEncodedWordCharset(System.Text.Encoding encoding)
    {
        switch (encoding.CodePage)
        {
            case 874:
            case 932:
            case 936:
            case 949:
            case 950:
            case 1258:
            case 10001:
            case 50220:
            case 50221:
            case 50222:
            case 50225:
            case 51932:
            case 51949:
            case 52936:
            case 54936:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Returns true as soon as a char above 127 or a separator is seen, or as soon as a run of
    /// non-space characters reaches 998. A space resets the run. Returns false when none of these
    /// happen.
    /// </summary>
    internal static bool IsPlainAsciiSafe(string text)
    {
        var lineLength = 0;
        for (var i = 0; i < text.Length; i++)
        {
            var ch = text[i];
            // The truncation to a byte only matters for chars up to 127, because larger chars
            // return before IsSeparator is consulted.
            var value = (byte)ch;
            if (127 < ch || CharScanner.IsSeparator(value))
            {
                return true;
            }

            if (CharScanner.IsSpace(value))
            {
                lineLength = 0;
            }
            else
            {
                lineLength++;
            }

            if (998 < (lineLength + 1))
            {
                return true;
            }
        }

        return false;
    }

    public static bool IsHighSurrogate(char ch)
    {
        // Covers U+D800 through U+DBFF, the leading half of a UTF-16 surrogate pair.
        return (ch >= '\ud800' && ch < '\udc00');
    }

    internal static bool IsLegacyCodePage(System.Text.Encoding encoding)
    {
        switch (encoding.CodePage)
        {
            case 932:
            case 936:
            case 949:
            case 950:
            case 1200:
            case 1201:
            case 50220:
            case 50221:
            case 50222:
            case 50225:
            case 51932:
            case 51949:
            case 52936:
            case 54936:
            case 65000:
            case 65001:
                return true;
            default:
                return false;
        }
    }

    internal static void ThrowDecodingError(SessionState state)
    {
        // An unknown charset is reported as such (GetEncoding throws for it) before the decoding error.
        CharsetResolver.GetEncoding(state.GetTitle());
        throw new DecodingException2("internal value decoding error");
    }
}
